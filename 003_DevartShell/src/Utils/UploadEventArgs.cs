/*
 * Event data carrying the caller's user state for a started upload.
 */
using System;

namespace Devart.Shell.Utils {
  public class UploadEventArgs : EventArgs {
    public UploadEventArgs(object userState)
      : base() {
      this.UserState = userState;
    }

    public object UserState {
      get;
      private set;
    }
  }
}
