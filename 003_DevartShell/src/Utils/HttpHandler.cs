/*
 * Fetches update information and product files over HTTP and turns semicolon-separated server
 * replies into version strings, file info or typed errors. Each public method builds a URI through
 * ProductUpdateUrlGenerator. It then either downloads synchronously and parses at once, or starts
 * an asynchronous operation keyed by the caller's userState in registeredClients. String requests
 * run WebClient.DownloadString on a BackgroundWorker and are parsed in worker_RunWorkerCompleted,
 * which raises DownloadInfoCompleted or DownloadStringCompleted. File requests use
 * WebClient.DownloadDataAsync and end in client_DownloadDataCompleted, which raises
 * DownloadDataCompleted. Each completion path removes its userState, so a key can be reused only
 * after its operation finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Text;
using Devart.Shell.Utils;
using System.Globalization;
using System.Drawing.Text;

namespace Devart.Shell.Utils {
  /// <summary>
  /// WebClient that remembers which HttpOperation it was created for, so the shared completion
  /// handlers can tell how to parse its result.
  /// </summary>
  internal class WebClientEx : WebClient {
    private HttpOperation operation;
    #region Constructors
    public WebClientEx(HttpOperation operation) {
      this.operation = operation;
    }
    #endregion

    #region Properties
    public HttpOperation Operation {
      get { return this.operation; }
    }
    #endregion
  }

  public class HttpHandler {
    #region Events
    public event EventHandler<DownloadCompletedEventArgs<byte[]>> DownloadDataCompleted;
    public event EventHandler<DownloadCompletedEventArgs<string>> DownloadStringCompleted;
    public event EventHandler<DownloadCompletedEventArgs<HttpFileInfo?>> DownloadInfoCompleted;
    public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgress;
    #endregion

    /// <summary>
    /// Active clients keyed by userState; a key must be unique while its operation runs, and both
    /// async start helpers throw ArgumentException on a duplicate.
    /// </summary>
    private Dictionary<object, WebClientEx> registeredClients;

    /// <summary>
    /// Environment.TickCount of the last forwarded progress event, used to throttle
    /// DownloadProgress.
    /// </summary>
    private int lastTimeProgress;
    public HttpHandler() {
      registeredClients = new Dictionary<object, WebClientEx>();
    }

    /// <summary>
    /// True while any operation is registered, including a running synchronous GetLatestVersion.
    /// </summary>
    public bool IsBusy {
      get { return registeredClients.Count > 0; }
    }

    #region Public methods

    /// <summary>
    /// Registers the client under the handler itself for the duration of the call so IsBusy reports
    /// true; the finally block removes it even when the settings lookup, download or parsing
    /// throws.
    /// </summary>
    public string GetLatestVersion(string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      string productVersion, string productId, bool isX86) {

      WebClientEx client = new WebClientEx(HttpOperation.GetLatestVersionExtra);
      registeredClients.Add(this, client);
      try {
        // first try to get version from settings
        string version = ProductUpdateUrlGenerator.GetProductVersionFromSettings();
        if (version != null)
          return version;
      
        Uri uri = ProductUpdateUrlGenerator.GetLatestVersion(productCode,
          buildType, ide, edition, isTrial, localeInfo, 
          productVersion, productId, isX86);
        Tracer.WriteInfoLine(@"HttpHandler: GetLatestVersion = {0}", uri);
			
        string result;
        // Passing true makes ParseResultString throw the MessageException for an error result code
        // instead of returning it, so the caller sees server failures as exceptions.
        ParseResultString(client.DownloadString(uri), 
          HttpOperation.GetLatestVersionExtra, true, out result);				
        return result;
      } finally {
        registeredClients.Remove(this);
      }
    }

    public void GetLatestVersionAsync(object userState, string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      string productVersion, string productId, bool isX86) {

      Uri uri = ProductUpdateUrlGenerator.GetLatestVersion(productCode,
        buildType, ide, edition, isTrial, localeInfo, 
        productVersion, productId, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: GetLatestVersionAsync = {0}", uri);
      InternalDownloadStringAsync(uri, userState, HttpOperation.GetLatestVersionExtra);
    }

    /// <summary>
    /// This client is not registered, so IsBusy is unaffected; an error code from the server is
    /// thrown, and a reply without exactly three parts yields null.
    /// </summary>
    public HttpFileInfo? GetFileInfo(string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      bool isX86) {
        
      WebClientEx client = new WebClientEx(HttpOperation.GetFileInfo);
      Uri uri = ProductUpdateUrlGenerator.GetFileInfo(productCode,
        buildType, ide, edition, isTrial, localeInfo, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: GetFileInfo = {0}", uri);
      HttpFileInfo? result;
			ParseResultString(client.DownloadString(uri), 
				HttpOperation.GetFileInfo, true, out result);
      return result;
    }
    public void GetFileInfoAsync(object userState, string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      bool isX86) {

      Uri uri = ProductUpdateUrlGenerator.GetFileInfo(productCode,
        buildType, ide, edition, isTrial, localeInfo, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: GetFileInfoAsync = {0}", uri);
      InternalDownloadStringAsync(uri, userState, HttpOperation.GetFileInfo);
    }

    public HttpFileInfo? GetRestrictedFileInfo(string productCode, BuildType buildType,
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      string login, string password, bool needToHashPassword, bool isX86) {
        
      WebClientEx client = new WebClientEx(HttpOperation.GetRestrictedFileInfo);
      Uri uri = ProductUpdateUrlGenerator.GetRestrictedFileInfo(productCode,
        buildType, ide, edition, isTrial, localeInfo, login, password, needToHashPassword, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: GetRestrictedFileInfo = {0}", uri);
      HttpFileInfo? result;
			ParseResultString(client.DownloadString(uri), 
				HttpOperation.GetRestrictedFileInfo, true, out result);
      return result;
    }
    public void GetRestrictedFileInfoAsync(object userState, string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      string login, string password, bool needToHashPassword, bool isX86) {

      Uri uri = ProductUpdateUrlGenerator.GetRestrictedFileInfo(productCode,
        buildType, ide, edition, isTrial, localeInfo, login, password, needToHashPassword, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: GetRestrictedFileInfoAsync = {0}", uri);
      InternalDownloadStringAsync(uri, userState, HttpOperation.GetRestrictedFileInfo);
    }

    /// <summary>
    /// Binary downloads use WebClient.DownloadDataAsync rather than a BackgroundWorker, so progress
    /// events are available; the result arrives through DownloadDataCompleted.
    /// </summary>
    public void DownloadFileAsync(object userState, string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo,  
      bool isX86) {
      
      Uri uri = ProductUpdateUrlGenerator.GetDownloadFile(userState,
        productCode, buildType, ide, edition, isTrial, localeInfo, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: DownloadFileAsync = {0}", uri);
      InternalDownloadFileAsync(uri, userState, HttpOperation.GetFile);
    }

    public void DownloadRestrictedFileAsync(object userState, string productCode, BuildType buildType, 
      string ide, string edition, bool isTrial, CultureInfo localeInfo, 
      string login, string password, bool needToHashPassword, bool isX86) {

      Uri uri = ProductUpdateUrlGenerator.DownloadRestrictedFile(userState,
        productCode, buildType, ide, edition, isTrial, localeInfo, login, password, needToHashPassword, isX86);
      Tracer.WriteInfoLine(@"HttpHandler: DownloadRestrictedFileAsync = {0}", uri);
      InternalDownloadFileAsync(uri, userState, HttpOperation.GetRestrictedFile);
    }

    /// <summary>
    /// Acts only when userState belongs to a registered client that reports an operation in
    /// progress; unknown keys are ignored.
    /// </summary>
    public void CancelAsync(object userState) {
      WebClientEx webClient;
      registeredClients.TryGetValue(userState, out webClient);
      if (webClient != null && webClient.IsBusy) {
        webClient.CancelAsync();
      }
    }

    #endregion

    #region Private Download Methods

    /// <summary>
    /// Passes client, URI and userState to worker_DoWork as an object array, and registers the
    /// client so that CancelAsync and IsBusy can see it.
    /// </summary>
    private void InternalDownloadStringAsync(Uri uri, object userState, HttpOperation operation) {
      if (this.registeredClients.ContainsKey(userState)) {
        throw new ArgumentException("Invalid argument userState. Such http handler is already registered.");
      }

      WebClientEx client = new WebClientEx(operation);
      BackgroundWorker worker = new BackgroundWorker();
      worker.RunWorkerCompleted += worker_RunWorkerCompleted;
      worker.DoWork += worker_DoWork;
      worker.RunWorkerAsync(new object[] { client, uri, userState });
      registeredClients.Add(userState, client);
    }

    /// <summary>
    /// Runs on the worker thread; an exception is captured instead of thrown, so the completion
    /// handler receives a four-element array with client, text, userState and error in fixed
    /// positions.
    /// </summary>
    void worker_DoWork(object sender, DoWorkEventArgs e) {
      object[] args = (object[])e.Argument;
      WebClientEx client = (WebClientEx)args[0];
      Uri uri = (Uri)args[1];
      object userState = args[2];

      string result = string.Empty;
      Exception resultEx = null;

      try {
        result = client.DownloadString(uri);
      } catch (Exception ex) {
        resultEx = ex;
      } finally {
        e.Result = new object[] { client, result, userState, resultEx };
      }
    }

    /// <summary>
    /// Unregisters the userState first, so the key is freed even when there is no subscriber and
    /// the method returns early. Info operations report through DownloadInfoCompleted; all other
    /// operations report through DownloadStringCompleted.
    /// </summary>
    void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
  
      object[] resultArgs = (object[])e.Result;
      WebClientEx client = (WebClientEx)resultArgs[0];
      string result = (string)resultArgs[1];
      string latestVersion = null;
      object userState = resultArgs[2];
      Exception error = resultArgs[3] as Exception;

      registeredClients.Remove(userState);

			if (client.Operation == HttpOperation.GetFileInfo ||
				client.Operation == HttpOperation.GetRestrictedFileInfo) {
				if (DownloadInfoCompleted == null)
					return;
      } else if (DownloadStringCompleted == null)
        return;

      HttpFileInfo? fileInfo = null;
      Exception errorTmp = null;
      // Parsing happens only for a successful, uncancelled download; a transport error is wrapped
      // in a MessageException, and a cancellation leaves both result and error null.
      if (error == null && !e.Cancelled) {
				if (client.Operation == HttpOperation.GetFileInfo ||
					client.Operation == HttpOperation.GetRestrictedFileInfo) {
					errorTmp = ParseResultString(result,
						 client.Operation, false, out fileInfo);
        } else {
					// first try to get version from settings
					if (client.Operation == HttpOperation.GetLatestVersionExtra)
						latestVersion = ProductUpdateUrlGenerator.GetProductVersionFromSettings();
					// With throwError false, a parse error is returned rather than thrown and
					// reaches subscribers through the event args' Error.
					if (latestVersion == null)
						errorTmp = ParseResultString(result,
							client.Operation, false, out latestVersion);
        }
      } else if (error != null) {
        errorTmp = new MessageException(String.Format("{0}: {1}", UtilsSR.UpdateDownloadError, error.Message), error); 
      }

			if (client.Operation == HttpOperation.GetFileInfo ||
				client.Operation == HttpOperation.GetRestrictedFileInfo) {
				DownloadCompletedEventArgs<HttpFileInfo?> ea =
					new DownloadCompletedEventArgs<HttpFileInfo?>(fileInfo,
																				errorTmp, e.Cancelled, userState);
				this.DownloadInfoCompleted(this, ea);
			} else {
				DownloadCompletedEventArgs<string> ea =
					new DownloadCompletedEventArgs<string>(latestVersion, errorTmp,
																 e.Cancelled, userState);
				this.DownloadStringCompleted(this, ea);
			}
    }

    /// <summary>
    /// Registers the client before starting, so the completion handler can remove it by userState;
    /// the same userState goes to DownloadDataAsync and comes back in the completion args.
    /// </summary>
    private void InternalDownloadFileAsync(Uri uri, object userState, HttpOperation operation) {
      if (this.registeredClients.ContainsKey(userState)) {
        throw new ArgumentException("Invalid argument userState. Such http handler is already registered.");
      }

      WebClientEx webClient = new WebClientEx(operation);
      webClient.DownloadDataCompleted += 
        new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
      webClient.DownloadProgressChanged += 
        new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);

      this.registeredClients.Add(userState, webClient);
      webClient.DownloadDataAsync(uri, userState);
    }

    #endregion
  
    #region Private Helpers
    /// <summary>
    /// Splits the reply on ';' and checks the first part as a result code. Each value part has a
    /// two-character prefix that Substring(2) drops, so a reply like code;v:1.2 gives "1.2". For
    /// GetLatestVersionExtra, a three-part reply whose third part starts with "b:" gives both
    /// values joined, such as "1.2;3.4". Any other shape leaves value empty. When the error is
    /// returned instead of thrown, value is still filled in.
    /// </summary>
    private Exception ParseResultString(string resultString, HttpOperation operation, bool throwError, out string value) {
      string[] resultStrings = resultString.Split(';');
      Exception ex = AnalyzeResultCode(resultStrings[0]);
      if (ex != null) {
        if (throwError)
          throw ex;
      }
      value = "";
			bool isBaseline = false;
			if (resultStrings.Length == 3 && operation == HttpOperation.GetLatestVersionExtra &&
				resultStrings[2].StartsWith("b:")) {
				value = String.Join(";", new[] { resultStrings[1].Substring(2), resultStrings[2].Substring(2) });
				isBaseline = true;
			}
			if (!isBaseline && resultStrings.Length == 2)
				value = resultStrings[1].Substring(2);
      return ex;
    }

    /// <summary>
    /// Expects three parts: the code, a byte size, and the text passed as the first HttpFileInfo
    /// argument, each with a two-character prefix. The size is converted to megabytes, so 5242880
    /// becomes 5.0. An unparsable size becomes 0, and any other part count leaves fileInfo null.
    /// </summary>
    private Exception ParseResultString(string resultString, HttpOperation operation, bool throwError, out HttpFileInfo? fileInfo) {
      fileInfo = null;
      string[] resultStrings = resultString.Split(';');
      Exception ex = AnalyzeResultCode(resultStrings[0]);
      if (ex != null) {
        if (throwError)
          throw ex;
      }
      if (resultStrings.Length == 3) {
				int size = 0;
				int.TryParse(resultStrings[1].Substring(2), out size);
				fileInfo = new HttpFileInfo(resultStrings[2].Substring(2),
					(double)size / 1024 / 1024);
      }
      return ex;
    }

    /// <summary>
    /// Reads the number after the first two characters and maps listed ResultCode values to
    /// MessageExceptions with a matching inner exception type. A code of two characters or fewer,
    /// or a non-numeric one, falls back to InvalidUrl. A code not listed in the switch counts as
    /// success and returns null.
    /// </summary>
    private Exception AnalyzeResultCode(string resultCode) {
      ResultCode code = ResultCode.InvalidUrl;
      try {
        if (resultCode.Length > 2)
          code = (ResultCode)Convert.ToInt32(resultCode.Substring(2));
      } catch (FormatException) { }

      switch (code) {
        case ResultCode.FileNotFound:
          return new MessageException(UtilsSR.UpdateDownloadError + " " + UtilsSR.UpdateDownload_FileNotFound,
            new FileNotFoundException());
        case ResultCode.InvalidUrl:
          return new MessageException(UtilsSR.UpdateDownloadError + " " + UtilsSR.UpdateDownload_InvalidUrl,
            new ArgumentException());
        case ResultCode.IncorrectSecurity:
          return new MessageException(UtilsSR.UpdateDownloadError + " " + UtilsSR.UpdateDownload_IncorrectSecurity,
            new AuthenticationException());
        case ResultCode.ProductNotFound:
          return new MessageException(UtilsSR.UpdateDownloadError + " " + UtilsSR.UpdateDownload_ProductNotFound,
            new ArgumentException());
        case ResultCode.NoPermissions:
          return new MessageException(UtilsSR.UpdateDownloadError + " " + UtilsSR.UpdateDownload_NoPermission,
            new SecurityException());
      }
      return null;
    }
  #endregion

    #region Event Handlers
    /// <summary>
    /// Forwards progress only when more than 500 ms of TickCount have passed since the last
    /// forwarded event, thinning out frequent WebClient updates; the timestamp is shared by all
    /// file downloads of this handler.
    /// </summary>
    private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
      if (DownloadProgress != null && Math.Abs(Environment.TickCount - lastTimeProgress) > 500) {
        this.lastTimeProgress = Environment.TickCount;
        DownloadProgress(this, e);
      }
    }

    /// <summary>
    /// A successful reply of exactly three bytes is treated as a server result code rather than
    /// file content. The data is dropped and the code is decoded as UTF-8 into an error, which is
    /// null for a code AnalyzeResultCode does not list. The userState is unregistered on both
    /// branches, whether or not anyone subscribes.
    /// </summary>
    private void client_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e) {
      if (DownloadDataCompleted != null) {
        Exception ex = null;
        byte[] bytes = null;

        if (e.Error == null && !e.Cancelled) {
          bytes = e.Result;

          if (bytes != null && bytes.Length == 3) {
            bytes = null;
            ex = AnalyzeResultCode(Encoding.UTF8.GetString(e.Result));
          }
        } else if (e.Error != null) {
          ex = new MessageException(UtilsSR.UpdateDownloadError + ' ' + e.Error.Message, e.Error);
        }

        registeredClients.Remove(e.UserState);

				DownloadCompletedEventArgs<byte[]> ea =
					new DownloadCompletedEventArgs<byte[]>(bytes, ex, e.Cancelled, e.UserState);

        this.DownloadDataCompleted(this, ea);

      } else registeredClients.Remove(e.UserState);
    }
  #endregion
  }
}
