/*
 * Backs an activation dialog. SetActivation serializes the given activation to XML text and
 * exposes it as ActivationRequest. The Save command writes that text to a file the user picks, and
 * the Copy command puts it on the clipboard. The Import command copies a user-picked license file
 * into a product-specific directory, publishes the current activation's key and raises Imported.
 * Because Import reads the stored activation, SetActivation must have been called before it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using ICommand = System.Windows.Input.ICommand;
using Devart.SytaTor;
using Devart.SytaTor.Trial;
using Devart.Shell;
using Devart.Shell.Mvvm;

namespace App.Activation
{
    internal class ActivationViewModel : ViewModelBase
    {
        string _activationRequest;
        private IProductInfo _productInfo;
        #region Events
        /// <summary>
        /// Import raises this event without a null check, so a handler must be added through
        /// AddImportedHandler before importing; otherwise the raise throws and surfaces as a
        /// MessageException.
        /// </summary>
        private event EventHandler Imported;

        public void AddImportedHandler(EventHandler handler)
        {
            Imported += handler;
        }

        public void RemoveImportedHandler(EventHandler handler)
        {
            Imported -= handler;
        }
        #endregion

        #region Commands
        private ICommand _importCommand;
        private ICommand _saveCommand;
        private ICommand _copyCommand;
        #endregion

        #region Fields
        private LicenseActivation _activation;
        #endregion

        #region Constructor
        public ActivationViewModel(IProductInfo productInfo)
        {
            _productInfo = productInfo;
            // Each command is created once here and returned unchanged by its getter, so bindings
            // always see the same instance.
            _importCommand = new RelayCommand(Import);
            _saveCommand = new RelayCommand(Save);
            _copyCommand = new RelayCommand(Copy);
        }
        #endregion

        #region ActivationRequest
        public string ActivationRequest
        {
            get { return _activationRequest; }
            set
            {
                // Comparing first avoids raising PropertyChanged when the same text is assigned
                // again.
                if (_activationRequest != value)
                {
                    _activationRequest = value;
                    OnPropertyChanged("ActivationRequest");
                }
            }
        }
        #endregion

        #region Import
        public ICommand GetImportCommand()
        {
            return _importCommand;
        }

        private void Import()
        {
            var ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = SR.LicenseFilesFilter;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    var dir = LicenseUtils.IsMJsjdEHX(_productInfo);
                    // CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    
string apppathlicense = Path.Combine(dir, LicenseUtils.EJDJnuNctI(_productInfo));
                    // Passing true overwrites any license file already stored at the target path.
                    File.Copy(ofd.FileName, apppathlicense, true);
                    
                                            ServiceManager.Events.GetEvent<ActivationKeyEvent>().Publish(
                        GetActivation().ActivationKey);
                    Imported(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    // Failures from directory creation, copying, publishing or the Imported
                    // handlers are all rewrapped, keeping only the message text.
                    throw new MessageException(ex.Message);
                }
            }
        }
        #endregion

        #region Save
        public ICommand GetSaveCommand()
        {
            return _saveCommand;
        }

        private void Save()
        {
            var sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = GlossaryRes.TextFileFilter;
            sfd.FileName = @"request.txt";
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Encoding.Unicode writes UTF-16 little-endian with a byte order mark.
                    File.WriteAllText(sfd.FileName, ActivationRequest, System.Text.Encoding.Unicode);
                }
                catch (Exception ex)
                {
                    throw new MessageException(ex.Message);
                }
            }
        }
        #endregion

        #region Copy
        public ICommand GetCopyCommand()
        {
            return _copyCommand;
        }

        private void Copy()
        {
            try
            {
                // Any clipboard failure is swallowed, including a null request when no activation
                // was set. Copy then does nothing visible.
                System.Windows.Forms.Clipboard.SetText(_activationRequest);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Activation
        public LicenseActivation GetActivation()
        {
            return _activation;
        }

        public void SetActivation(LicenseActivation value)
        {
            // A reference check means passing the same instance again does not re-serialize, even
            // if its contents changed.
            if (!ReferenceEquals(_activation, value))
            {
                _activation = value;
                ActivationRequest = SerializeActivation(_activation);
            }
        }

        public static string SerializeActivation(LicenseActivation activation)
        {
            var tempDataContractSerializer = new System.Runtime.Serialization.DataContractSerializer(typeof(LicenseActivation));
            using (var tempMemoryStream = new System.IO.MemoryStream())
            {
                tempDataContractSerializer.WriteObject(tempMemoryStream, activation);
                // The stream must be rewound after writing, or ReadToEnd would start at the end
                // and return an empty string.
                tempMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                using (var sr = new System.IO.StreamReader(tempMemoryStream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
        #endregion
    }
}
