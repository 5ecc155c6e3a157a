using System;
using System.Windows.Input;

namespace Vh4qBGb27ohM3pE4nQ
{
    /// <summary>
    /// A command the view can bind to; it can always run.
    /// </summary>
    internal class Command2 : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public virtual void Execute(object parameter)
        {
        }
    }
}
