/*
 * Backs a compare window for two SQL Server databases, a source and a target, each taken from a
 * database explorer node. Assigning a node stores a clone of it, shows its server and database,
 * and starts a background check of the database state; the result comes back as a warning string
 * that the bound view displays. Compare refuses to run while either node is missing or either
 * warning is set. Otherwise it starts a comparison through a COM-backed service client that is
 * created once and reused. SetCompareControl must be called before nodes are assigned, because the
 * node setters and the completion handler call the control without a null check.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Devart.SytaTor.SqlServer.AddIn;
using Devart.SytaTor.MSSMS.AddIn;
using Devart.SytaTor.SchemaCompare.SqlServer.AddIn;
using Devart.SytaTor.Wcf;
using CompareAddIn;
using Commands;
using ComServiceClient;
using DatabaseStatus;
using Links;
using SessionRestore;

namespace CompareViewModels
{
	internal class CompareViewModel : ICompareHost, INotifyPropertyChanged, IDisposable
	{
		private string sourceServer;

		private string sourceWarning = string.Empty;

		private string sourceDatabase;

		private string targetWarning = string.Empty;

		private string targetServer;

		private string targetDatabase;
		private IDbExplorerNode sourceNode;
		private IDbExplorerNode targetNode;
		private SytaTorServiceClient serviceClient;

		private AddInProductInfo productInfo;

		/// <summary>
		/// Builds the link commands from the product info and attaches both workers to the same two
		/// handlers; OnCheckCompleted tells them apart by sender.
		/// </summary>
		public CompareViewModel(AddInProductInfo addInProductInfo)
		{
			this.productInfo = addInProductInfo;
			this.DevartCommand = new BrowserLinkCommand(null, addInProductInfo.WwwDevart);
			this.HelpCommand = new BrowserLinkCommand(null, addInProductInfo.DocumentationLink);
			this.SupportCommand = new BrowserLinkCommand(addInProductInfo.ProductFullName, addInProductInfo.SupportLink);
			this.ForumCommand = new BrowserLinkCommand(addInProductInfo.ProductFullName, addInProductInfo.ForumLink);
			this.BlogCommand = new BrowserLinkCommand(addInProductInfo.ProductFullName, addInProductInfo.BlogLink);
			this.OrderCommand = new BrowserLinkCommand(addInProductInfo.ProductFullName, addInProductInfo.OrderLink);
			this.CompareCommand = new ActionCommand(new Action(this.Compare));
			this.sourceWorker.DoWork += new DoWorkEventHandler(this.CheckDatabaseState);
			this.targetWorker.DoWork += new DoWorkEventHandler(this.CheckDatabaseState);
			this.sourceWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnCheckCompleted);
			this.targetWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnCheckCompleted);
		}

		/// <summary>
		/// Field initializers run before the constructor body, so both workers exist by the time
		/// the constructor attaches handlers to them.
		/// </summary>
		private BackgroundWorker sourceWorker = new BackgroundWorker();

		private BackgroundWorker targetWorker = new BackgroundWorker();


		public AddInCompareControl GetCompareControl()
		{
			return this.compareControl;
		}

		public void SetCompareControl(AddInCompareControl value)
		{
			this.compareControl = value;
		}

		[Bindable(true)]
		public string ProductFullName
		{
			get
			{
				return "sytaTor Schema Compare for SQL Server";
			}
		}

		[Bindable(true)]
		public string ProductDescription
		{
			get
			{
				return "Compares and synchronizes SQL Server database data.";
			}
		}

		public ICommand DevartCommand
		{
			get
			{
				return this.devartCommand;
			}
			set
			{
				this.devartCommand = value;
			}
		}

		public ICommand HelpCommand
		{
			get
			{
				return this.helpCommand;
			}
			set
			{
				this.helpCommand = value;
			}
		}

		public ICommand SupportCommand
		{
			get
			{
				return this.supportCommand;
			}
			set
			{
				this.supportCommand = value;
			}
		}

		public ICommand ForumCommand
		{
			get
			{
				return this.forumCommand;
			}
			set
			{
				this.forumCommand = value;
			}
		}

		public ICommand BlogCommand
		{
			get
			{
				return this.blogCommand;
			}
			set
			{
				this.blogCommand = value;
			}
		}

		public ICommand OrderCommand
		{
			get
			{
				return this.orderCommand;
			}
			set
			{
				this.orderCommand = value;
			}
		}

		public ICommand CompareCommand
		{
			get
			{
				return this.compareCommand;
			}
			set
			{
				this.compareCommand = value;
			}
		}

		[Bindable(true)]
		public string SourceServer
		{
			get
			{
				return this.sourceServer;
			}
			set
			{
				if (this.sourceServer != value)
				{
					this.sourceServer = value;
					this.OnPropertyChanged("SourceServer");
				}
			}
		}

		[Bindable(true)]
		public string SourceWarning
		{
			get
			{
				return this.sourceWarning;
			}
			// Raises a change for SourceWarningVisible as well, because that property is derived
			// from this one and has no setter logic of its own.
			set
			{
				if (this.sourceWarning != value)
				{
					this.sourceWarning = value;
					this.OnPropertyChanged("SourceWarning");
					this.OnPropertyChanged("SourceWarningVisible");
				}
			}
		}

		[Bindable(true)]
		public string SourceDatabase
		{
			get
			{
				return this.sourceDatabase;
			}
			set
			{
				if (this.sourceDatabase != value)
				{
					this.sourceDatabase = value;
					this.OnPropertyChanged("SourceDatabase");
				}
			}
		}

		[Bindable(true)]
		public string TargetServer
		{
			get
			{
				return this.targetServer;
			}
			set
			{
				if (this.targetServer != value)
				{
					this.targetServer = value;
					this.OnPropertyChanged("TargetServer");
				}
			}
		}

		[Bindable(true)]
		public string TargetDatabase
		{
			get
			{
				return this.targetDatabase;
			}
			set
			{
				if (this.targetDatabase != value)
				{
					this.targetDatabase = value;
					this.OnPropertyChanged("TargetDatabase");
				}
			}
		}

		[Bindable(true)]
		public string TargetWarning
		{
			get
			{
				return this.targetWarning;
			}
			set
			{
				if (this.targetWarning != value)
				{
					this.targetWarning = value;
					this.OnPropertyChanged("TargetWarning");
					this.OnPropertyChanged("TargetWarningVisible");
				}
			}
		}

		[Bindable(true)]
		public bool SourceWarningVisible
		{
			get
			{
				return !string.IsNullOrEmpty(this.SourceWarning);
			}
			// Ignores writes; the value is always derived from SourceWarning, so an empty or null
			// warning hides it.
			set
			{
			}
		}

		[Bindable(true)]
		public bool TargetWarningVisible
		{
			get
			{
				return !string.IsNullOrEmpty(this.TargetWarning);
			}
			// Ignores writes; the value is always derived from TargetWarning.
			set
			{
			}
		}

		[Bindable(true)]
		public bool SourceControlInstalled
		{
			get
			{
				return false;
			}
		}

		public IDbExplorerNode SourceNode
		{
			set
			{
				if (this.sourceNode != value)
				{
					// The stored node is the result of Clone, not the passed instance; a null
					// value would fail here on the Clone call.
					this.sourceNode = (IDbExplorerNode)value.Clone();
					this.SourceServer = this.sourceNode.InstanceName;
					this.SourceDatabase = this.sourceNode.DatabaseName;
					// The array order (connection string, then database name) must match the
					// indexes read in CheckDatabaseState.
					this.sourceWorker.RunWorkerAsync(new string[]
					{
						BuildConnectionString(this.sourceNode),
						this.sourceNode.DatabaseName
					});
					GetCompareControl().RefreshSourceView();
				}
			}
		}

		public IDbExplorerNode TargetNode
		{
			set
			{
				if (this.targetNode != value)
				{
					this.targetNode = (IDbExplorerNode)value.Clone();
					this.TargetServer = this.targetNode.InstanceName;
					this.TargetDatabase = this.targetNode.DatabaseName;
					this.targetWorker.RunWorkerAsync(new string[]
					{
						BuildConnectionString(this.targetNode),
						this.targetNode.DatabaseName
					});
					GetCompareControl().RefreshTargetView();
				}
			}
		}

		/// <summary>
		/// True while the state check started by the last SourceNode assignment has not yet
		/// completed.
		/// </summary>
		public bool IsSourceBusy
		{
			get
			{
				return this.sourceWorker.IsBusy;
			}
		}

		public bool IsTargetBusy
		{
			get
			{
				return this.targetWorker.IsBusy;
			}
		}

		/// <summary>
		/// Checks run in a fixed order and only the first failing one is reported. For example,
		/// with both nodes set, SourceWarning "A" and TargetWarning "B", only "A" is shown and no
		/// comparison starts.
		/// </summary>
		private void Compare()
		{
			string text = string.Empty;
			if (this.sourceNode == null)
			{
				text = "Source database is not specified. Please drop a database node from database explorer tree to the compare window.";
			}
			else if (this.targetNode == null)
			{
				text = "Target database is not specified. Please drop a database node from database explorer tree to the compare window.";
			}
			else if (!string.IsNullOrEmpty(this.SourceWarning))
			{
				text = this.SourceWarning;
			}
			else if (!string.IsNullOrEmpty(this.TargetWarning))
			{
				text = this.TargetWarning;
			}
			if (!string.IsNullOrEmpty(text))
			{
				System.Windows.Forms.MessageBox.Show(text);
				return;
			}
			try
			{
				// The client is created on the first successful Compare and kept until Dispose. A
				// COM failure here shows its message and aborts, leaving the field null so the
				// next Compare tries again.
				if (this.serviceClient == null)
				{
					this.serviceClient = new SytaTorServiceClient(new Guid("C2CE8619-311B-46FE-8F52-A8DA35BA21E9"));
				}
			}
			catch (InvalidComObjectException ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
				return;
			}
			catch (COMException ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
				return;
			}
			ISchemaComparisonFeature comparisonFeature = (ISchemaComparisonFeature)this.serviceClient.GetService();
			// Connection strings are rebuilt from the stored nodes at compare time, so current
			// User and Password values are applied.
			comparisonFeature.CompareSchema(this.BuildConnectionString(this.sourceNode), this.sourceNode.DatabaseName, this.BuildConnectionString(this.targetNode), this.targetNode.DatabaseName);
		}

		/// <summary>
		/// Starts from the node's own connection string and overrides the password and user only
		/// when they are non-null. For example, "Data Source=s;User ID=a" with User "b" yields User
		/// ID=b; an empty string still overrides.
		/// </summary>
		private string BuildConnectionString(IDbExplorerNode db)
		{
			SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(db.ConnectionString);
			if (db.Password != null)
			{
				sqlConnectionStringBuilder.Password = db.Password;
			}
			if (db.User != null)
			{
				sqlConnectionStringBuilder.UserID = db.User;
			}
			return sqlConnectionStringBuilder.ToString();
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Each member is disposed and then nulled, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.serviceClient != null)
			{
				this.serviceClient.Dispose();
				this.serviceClient = null;
			}
			if (this.sourceWorker != null)
			{
				this.sourceWorker.Dispose();
				this.sourceWorker = null;
			}
			if (this.targetWorker != null)
			{
				this.targetWorker.Dispose();
				this.targetWorker = null;
			}
		}

		/// <summary>
		/// Runs on the worker thread. Any state other than the default value of SessionState
		/// produces the fixed warning text, and a null result means the database is usable. An
		/// exception thrown by the query reaches OnCheckCompleted as e.Error.
		/// </summary>
		private void CheckDatabaseState(object sender, DoWorkEventArgs e)
		{
			string[] args = (string[])e.Argument;
			SessionState state = DatabaseStatusQuery.GetDatabaseState(args[0], args[1]);
			if (state != default(SessionState))
			{
				e.Result = "Database is under invalid state.";
				return;
			}
			e.Result = null;
		}

		/// <summary>
		/// Runs on the synchronization context captured when RunWorkerAsync was called. An error
		/// message takes precedence over the result, and a null result clears the warning. Any
		/// sender other than sourceWorker is handled as the target.
		/// </summary>
		private void OnCheckCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (sender == this.sourceWorker)
			{
				if (e.Error != null)
				{
					this.SourceWarning = e.Error.Message;
				}
				else if (e.Result != null)
				{
					this.SourceWarning = e.Result.ToString();
				}
				else
				{
					this.SourceWarning = string.Empty;
				}
				// Notifies the control once the warning is set, whether the check succeeded or
				// failed.
				GetCompareControl().SourceLoadCompleted();
				return;
			}
			if (e.Error != null)
			{
				this.TargetWarning = e.Error.Message;
			}
			else if (e.Result != null)
			{
				this.TargetWarning = e.Result.ToString();
			}
			else
			{
				this.TargetWarning = string.Empty;
			}
			GetCompareControl().TargetLoadCompleted();
		}

		private AddInCompareControl compareControl;
		private ICommand devartCommand;
		private ICommand helpCommand;
		private ICommand supportCommand;
		private ICommand forumCommand;
		private ICommand blogCommand;
		private ICommand orderCommand;
		private ICommand compareCommand;
	}
}
