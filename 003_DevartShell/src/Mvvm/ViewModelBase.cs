/*
 * Base class for view models. It raises PropertyChanged from either a property name or a lambda
 * such as () => Title, whose name comes from BindingHelper.Name. OnPropertyChanged(string) is
 * virtual, so subclasses can override it.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Devart.Shell.Mvvm
{
  public class ViewModelBase : INotifyPropertyChanged
  {
    protected void OnPropertyChanged<T>(Expression<Func<T>> propAccess)
    {
      OnPropertyChanged(BindingHelper.Name<T>(propAccess));
    }

    protected virtual void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(name));
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
