using System.Drawing;
using Devart.Shell.Interfaces.Utils;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Loading operations with timer
  /// </summary>
  public abstract class AsyncUIOperation : AsyncOperation, IAsyncUIOperation
  {
    protected Bitmap animation;
    private readonly int uiPriority;

    #region Event
    public event StatusTextChangedEventHandler StatusTextChanged;
    #endregion

    /// <summary>
    /// Создание класса для асинхройнной работы с отображением StatusBar-а.
    /// </summary>
    public AsyncUIOperation():this(0)
    {
    }

    string statusText = string.Empty;

    /// <summary>
    /// Создание класса для асинхройнной работы с отображением StatusBar-а.
    /// </summary>
    /// <param name="uiPriority">Приоритет запуска, если задано значение 0 - приоритет не учитывается</param>
    public AsyncUIOperation(int uiPriority): base(null)
    {
      this.uiPriority = uiPriority;
      // Status display is on by default for every UI operation.
      ShowStatus = true;
    }

    /// <summary>
    /// Получение анимации
    /// </summary>
    public Bitmap Animation
    {
      get { return animation; }
    }

    /// <summary>
    /// Текст сообщения
    /// </summary>
    public string StatusText
    {
      get
      {
        // The status text is read and written under the same lock(this) as the base class state.
        lock (this)
          return statusText;
      }
      set
      {
        lock (this)
          if (statusText != value)
          {
            statusText = value;
            // Off the UI thread the change is raised through BeginInvoke with the value captured
            // now.
            if (Target.InvokeRequired)
              FireAsync(StatusTextChanged, this, statusText);
            else if (StatusTextChanged != null)
              StatusTextChanged((IAsyncUIOperation)this, statusText);
          }
      }
    }

    /// <summary>
    /// Приоритет запуска, если задано значение 0 - приоритет не учитывается
    /// </summary>
    public int UIPriority
    {
      get { return uiPriority; }
    }

    /// <summary>
    /// Показывать текстовое сообщение
    /// </summary>
    public bool ShowStatus { get; set; }
  }
}
