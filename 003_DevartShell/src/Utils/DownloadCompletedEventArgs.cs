/*
 * Carries a typed download result together with the error, cancellation flag and user state from
 * AsyncCompletedEventArgs.
 */
using System;
using System.ComponentModel;

namespace Devart.Shell.Utils {
  public class DownloadCompletedEventArgs<T> : AsyncCompletedEventArgs {
    private T result;
    public DownloadCompletedEventArgs(T result, Exception error, bool cancelled,
      object userState) : base(error, cancelled, userState) {
      this.result = result;
    }
    public T Result { get { return this.result; } }
  }
}
