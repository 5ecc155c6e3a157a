using System;

namespace Devart.Shell.Mvvm
{
	/// <summary>
	/// A command for view models that runs the action it is given; it can always run.
	/// </summary>
	public class RelayCommand : System.Windows.Input.ICommand
	{
		private readonly Action execute;

		public RelayCommand(Action execute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");
			this.execute = execute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			execute();
		}
	}
}
