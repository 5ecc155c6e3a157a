/*
 * Uploads local files to an FTP directory, either synchronously or as several concurrent
 * asynchronous uploads keyed by a caller-supplied user state. Every upload gets an FtpState that
 * carries the request, the cancel flag and any error from creation through to the completion
 * event. A public entry point raises UploadStarted, builds the FtpWebRequest, then copies the file
 * into the request stream either on the calling thread or in the BeginGetRequestStream callback.
 * Both events are marshalled through the shared ISynchronizeInvoke when it requires it.
 * Synchronous and asynchronous uploads exclude each other.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using Ionic.Zip;
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.Shell.Utils {
  /// <summary>
  /// Per-upload state: one instance is created for each upload and is passed through every step,
  /// including as the AsyncState of the asynchronous request.
  /// </summary>
  internal class FtpState {
    public System.Net.FtpWebRequest Request { get; set; }
    public string FileName { get; set; }
    public bool Cancelled { get; set; }
    public IAsyncResult AsyncResult { get; set; }
    public Exception Error { get; set; }
    public object UserState { get; set; }
  }

  public class FtpHandler {
    /// <summary>
    /// Chunk size for copying the file into the FTP stream: a 5000-byte file is written as 2048,
    /// 2048 and 904 bytes.
    /// </summary>
    private static int UploadBufferLength = 2048;
    /// <summary>
    /// Pending asynchronous uploads keyed by their user state, so the same key cannot be in flight
    /// twice and UploadAsyncCancel can find the request.
    /// </summary>
    private Dictionary<object, FtpState> uploadOperations;
    private ISynchronizeInvoke syncInvoke;
    /// <summary>
    /// Set only while Upload runs, so UploadAsync is refused during a blocking upload.
    /// </summary>
    private bool isSynchronousOperationWorking;

    public FtpHandler() {
      uploadOperations = new Dictionary<object, FtpState>();
      syncInvoke = ServiceManager.SyncInvoke;
    }

    public event EventHandler<UploadEventArgs> UploadStarted;
    public event EventHandler<AsyncCompletedEventArgs> UploadCompleted;

    public string User { get; set; }

    public string Password { get; set; }

    public string Path { get; set; }

    public void Upload(string fileName) {
      // A blocking upload is refused while another blocking upload or any asynchronous upload is
      // still registered.
      if (isSynchronousOperationWorking || uploadOperations.Count > 0) throw new InvalidOperationException();
      isSynchronousOperationWorking = true;
      try {
        DoUpload(fileName, false, null);
      } finally {
        // Cleared in finally so a failed upload does not lock out later ones.
        isSynchronousOperationWorking = false;
      }
    }

    public void UploadAsync(string fileName, object userState) {
      // The user state is the dictionary key, so it must be non-null and not already in use.
      if (userState == null) throw new ArgumentNullException();
      if (uploadOperations.ContainsKey(userState)) throw new ArgumentException();
      if (isSynchronousOperationWorking) throw new InvalidOperationException();
      DoUpload(fileName, true, userState);
    }

    public void UploadAsyncCancel(object userState) {
      if (!uploadOperations.ContainsKey(userState)) throw new ArgumentException();
      FtpState ftpState = uploadOperations[userState];
      // Aborts only a request that is still in progress; the flag is set in either case so the
      // copy loop stops before its next write.
      if (!ftpState.AsyncResult.IsCompleted) {
        ftpState.Request.Abort();
      }
      ftpState.Cancelled = true;
    }

    private void DoUpload(string fileNameToUpload, bool async, object userState) {
      FtpState ftpState = new FtpState();
      ftpState.UserState = userState;
      ftpState.FileName = fileNameToUpload;
      // UploadStarted is raised before the request is built, so a request that fails to build
      // still produces a matching UploadCompleted.
      OnUploadStarted(ftpState);
      if (InitializeFtpWebRequest(ftpState)) {
        if (async) {
          DoUploadAsync(userState, ftpState);
        } else {
          DoUpload(ftpState);
        }
      }
    }

    private bool InitializeFtpWebRequest(FtpState ftpState) {
      FtpWebRequest ftpWebRequest = null;
      try {
        ftpWebRequest = CreateFtpWebRequest(ftpState.FileName);
      } catch (Exception ex) {
        ftpState.Error = ex;
        OnUploadCompleted(ftpState);
        return false;
      }
      ftpState.Request = ftpWebRequest;
      return true;
    }

    private void DoUpload(FtpState ftpState) {
      try {
        Stream ftpStream = null;
        try {
          ftpStream = ftpState.Request.GetRequestStream();
        } catch (InvalidOperationException e) {
          throw new MessageException(e.Message, e);
        }
        DoUpload(ftpStream, ftpState);
      } catch (Exception error) {
        ftpState.Error = error;
      } finally {
        // Raised in finally, so the synchronous path always ends with exactly one completion
        // event, whether or not it succeeded.
        OnUploadCompleted(ftpState);
      }
    }

    private void DoUploadAsync(object userState, FtpState ftpState) {
      // Registered before BeginGetRequestStream so the operation is already findable when the
      // callback runs; it is removed again if starting fails.
      uploadOperations.Add(userState, ftpState);
      try {
        ftpState.AsyncResult = (IAsyncResult)ftpState.Request.BeginGetRequestStream(
          new AsyncCallback(DoUploadCallback), ftpState);
      } catch (InvalidOperationException e) {
        ftpState.Error = new MessageException(e.Message, e);
        OnUploadCompleted(ftpState);
        uploadOperations.Remove(userState);
      } catch (Exception error) {
        ftpState.Error = error;
        OnUploadCompleted(ftpState);
        uploadOperations.Remove(userState);
      }
    }

    private FtpWebRequest CreateFtpWebRequest(string fileNameToUpload) {
      FtpWebRequest ftpWebRequest = null;
      try {
        // Only the file name is kept from the local path: with Path "P" and file "C:\tmp\a.zip"
        // the target is "P/a.zip".
        ftpWebRequest = (FtpWebRequest)System.Net.HttpWebRequest.Create(Path + "/" + System.IO.Path.GetFileName(fileNameToUpload));
      } catch (NotSupportedException e) {
        throw new MessageException(e.Message, e);
      } catch (System.Security.SecurityException e) {
        throw new MessageException(e.Message, e);
      } catch (UriFormatException e) {
        throw new MessageException(e.Message, e);
      }
      ftpWebRequest.Credentials = new NetworkCredential(User, Password);
      ftpWebRequest.KeepAlive = false;
      ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;
      ftpWebRequest.UseBinary = true;
      // An explicit WebProxy with no address is set instead of the default proxy.
      ftpWebRequest.Proxy = new WebProxy();
      return ftpWebRequest;
    }

    private void DoUploadCallback(IAsyncResult asyncResult) {
      FtpState ftpState = (FtpState)asyncResult.AsyncState;
      try {
        Stream ftpStream = ftpState.Request.EndGetRequestStream(asyncResult);
        DoUpload(ftpStream, ftpState);
      } catch (Exception error) {
        ftpState.Error = error;
      }
      // The completion event is raised before the key is removed, so a handler that calls
      // UploadAsync again with the same user state gets ArgumentException.
      OnUploadCompleted(ftpState);
      uploadOperations.Remove(ftpState.UserState);
    }

    private void DoUpload(Stream ftpStream, FtpState ftpState) {
      try {
        FileStream fileStream = new FileStream(ftpState.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        try {
          // The cancel flag is checked before the first write and before each later write, so
          // cancelling stops the copy at a chunk boundary; both streams are still closed by the
          // finally blocks.
          if(ftpState.Cancelled) return;
          // ContentLength is set to the whole file size before any bytes are written.
          ftpState.Request.ContentLength = fileStream.Length;
          byte[] buffer = new byte[UploadBufferLength];
          int bytesRead = fileStream.Read(buffer, 0, UploadBufferLength);
          while(bytesRead != 0) {
            if(ftpState.Cancelled) return;
            ftpStream.Write(buffer, 0, bytesRead);
            bytesRead = fileStream.Read(buffer, 0, UploadBufferLength);
          }
        } finally {
          fileStream.Close();
        }
      } finally {
        ftpStream.Close();
      }
    }

    private void OnUploadStarted(FtpState ftpState) {
      if(UploadStarted == null) return;
      UploadEventArgs e = new UploadEventArgs(ftpState.UserState);
      // ISynchronizeInvoke.Invoke blocks until the handler has run on the target thread.
      if(syncInvoke.InvokeRequired) {
        syncInvoke.Invoke(UploadStarted, new object[] { this, e });
      } else {
        UploadStarted(this, e);
      }
    }

    private void OnUploadCompleted(FtpState ftpState) {
      if(UploadCompleted == null) return;
      AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(
        ftpState.Error, ftpState.Cancelled, ftpState.UserState);
      if(syncInvoke.InvokeRequired) {
        syncInvoke.Invoke(UploadCompleted, new object[] { this, e });
      } else {
        UploadCompleted(this, e);
      }
    }
  }
}
