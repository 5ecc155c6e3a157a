/*
 * Sends one e-mail over SMTP, built from the address, body and attachment settings held on the
 * instance, either blocking (Send) or in the background (SendAsync, keyed by a caller-supplied
 * user state). Each send goes through DoSend(bool, object): it raises SendMailStarted, configures
 * a fresh SmtpClient in a MailState, then either sends inline or starts an asynchronous send.
 * Failures are not thrown to the caller. Known SmtpClient and address errors are wrapped in
 * MessageException and, like any other error, reported as the Error of SendMailCompleted. Both
 * events are marshalled through the ISynchronizeInvoke taken from ServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Security.Authentication;
using System.Collections.ObjectModel;

namespace Devart.Shell.Utils {
  public class MailHandler {
    /// <summary>
    /// Pending asynchronous sends, keyed by the caller's user state. An entry exists from
    /// DoSendAsync until OnSmtpClientSendCompleted removes it, and Send refuses to start while any
    /// remain.
    /// </summary>
    private Dictionary<object, MailState> mailOperations;
    /// <summary>
    /// File paths kept across sends until Clear. Every message built adds each one as an
    /// Attachment.
    /// </summary>
    private List<string> attachments = new List<string>();
    /// <summary>
    /// Used by the event raisers to run handlers on its thread with the blocking Invoke whenever
    /// InvokeRequired.
    /// </summary>
    private ISynchronizeInvoke syncInvoke;
    /// <summary>
    /// True only while Send runs, so a SendMailCompleted handler that calls Send or SendAsync
    /// during a synchronous send gets InvalidOperationException.
    /// </summary>
    private bool isSynchronousOperationWorking = false;

    public MailHandler(string host, int port) {
      if (port < 0) {
        throw new ArgumentOutOfRangeException("port cannot be less than zero");
      }
      Host = host;
      Port = port;
      // SmtpClient timeout in milliseconds (100000 is 100 seconds). It is copied into each new
      // client, and a value the client rejects is reported as a failed send, not thrown here.
      Timeout = 100000;
      syncInvoke = ServiceManager.SyncInvoke;
      mailOperations = new Dictionary<object, MailState>();
    }

    #region events
    public event EventHandler<SendMailEventArgs> SendMailStarted;
    public event EventHandler<AsyncCompletedEventArgs> SendMailCompleted;
    #endregion

    #region properties
    public string Host {
      get;
      private set;
    }

    public int Port {
      get;
      private set;
    }

    public string UserName { get; set; }
    public string Password { get; set; }
    public bool EnableSsl { get; set; }
    public int Timeout { get; set; }

    public string FromAddress { get; set; }
    public string ToAddress { get; set; }
    public string CcAddress { get; set; }
    public string BccAddress { get; set; }
    public string Body { get; set; }
    public string Subject { get; set; }
    public bool IsBodyHtml { get; set; }
	  /// <summary>
	  /// A new read-only wrapper over the live list on each call, so later AddAttachment or Clear
	  /// calls show through an instance already handed out.
	  /// </summary>
	  public ReadOnlyCollection<string> Attachments {
      get { return new ReadOnlyCollection<string>(attachments); }
    }
	  #endregion
    
    #region public methods
    public void AddAttachment(string fileName) {
      if (fileName == null) {
        throw new ArgumentNullException();
      }
      if (fileName == string.Empty) {
        throw new ArgumentException();
      }
      attachments.Add(fileName);
    }

    /// <summary>
    /// Removes only the attachments; addresses, subject and body stay for the next send.
    /// </summary>
    public void Clear() {
      attachments.Clear();
    }

    /// <summary>
    /// Send errors are not thrown: they arrive as the Error of SendMailCompleted, raised with a
    /// null user state before this method returns. The only exception thrown here is
    /// InvalidOperationException when another send is in progress.
    /// </summary>
    public void Send() {
      if (isSynchronousOperationWorking || mailOperations.Count > 0) {
        throw new InvalidOperationException();
      }
      isSynchronousOperationWorking = true;
      try {
        DoSend(false, null);
      } finally {
        isSynchronousOperationWorking = false;
      }
    }

    /// <summary>
    /// The user state is both the dictionary key and the value handed back in both events, so it
    /// must be non-null and must not match (by Equals) a send that has not completed yet.
    /// </summary>
    public void SendAsync(object userState) {
      if (userState == null) {
        throw new ArgumentNullException();
      }
      if (mailOperations.ContainsKey(userState)) {
        throw new ArgumentException();
      }
      if (isSynchronousOperationWorking) {
        throw new InvalidOperationException();
      }
      DoSend(true, userState);
    }

    /// <summary>
    /// Completion still arrives through OnSmtpClientSendCompleted, with Cancelled set, so
    /// SendMailCompleted is raised and the entry removed there.
    /// </summary>
    public void SendAsyncCancel(object userState) {
      if (!mailOperations.ContainsKey(userState)) {
        throw new ArgumentException();
      }

      mailOperations[userState].SmtpClient.SendAsyncCancel();
    }

    #endregion

    /// <summary>
    /// SendMailStarted is raised before the client is even created, so handlers see Started for a
    /// send before its Completed, including when client setup fails.
    /// </summary>
    private void DoSend(bool async, object userState) {
      MailState mailState = new MailState();
      mailState.UserState = userState;
      OnUploadStarted(userState);
      
      if (InitializeSmtpClient(mailState)) {
        if (async) {
          DoSendAsync(mailState);
        } else {
          DoSend(mailState);
        }
      }
    }

    /// <summary>
    /// The inner catches turn known SmtpClient failures into MessageException. The outer catch
    /// reports any exception, including those from CreateMailMessage, as a completed event with
    /// null user state. The finally disposes the message, which also releases attachment files.
    /// </summary>
    private void DoSend(MailState mailState) {
      MailMessage mailMessage = null;
      try {
        try {
          mailMessage = CreateMailMessage();
          try {
            mailState.SmtpClient.Send(mailMessage);
          }
          catch (AuthenticationException e) {
            throw new MessageException(e.Message, e);
          }
          catch (ArgumentNullException e) {
            throw new MessageException(e.Message, e);
          }
          catch (ArgumentOutOfRangeException e) {
            throw new MessageException(e.Message, e);
          }
          catch (InvalidOperationException e) {
            throw new MessageException(e.Message, e);
          }
          catch (SmtpException e) {
            // With an inner WebException both messages are joined by a space, so the network cause
            // is kept in the single message passed on.
            if (e.InnerException != null && e.InnerException is WebException) {
              throw new MessageException(e.Message + " " + e.InnerException.Message, e);
            }
            else {
              throw new MessageException(e.Message, e);
            }
          }

          OnSendMailCompleted(new AsyncCompletedEventArgs(null, false, null));
        }
        catch (Exception e) {
          OnSendMailCompleted(new AsyncCompletedEventArgs(e, false, null));
        }
      }
      finally {
        if (mailMessage != null) {
          mailMessage.Dispose();
        }
      }
    }

    /// <summary>
    /// The handler is attached and the entry registered before the message is built. That way a
    /// failure in CreateMailMessage or SendAsync still goes through OnSmtpClientSendCompleted,
    /// which disposes the message and removes the entry. The message is kept in mailState because
    /// it must live until the send completes.
    /// </summary>
    private void DoSendAsync(MailState mailState) {
      mailState.SmtpClient.SendCompleted += new SendCompletedEventHandler(OnSmtpClientSendCompleted);
      mailOperations.Add(mailState.UserState, mailState);

      try {
        mailState.MailMessage = CreateMailMessage();
        try {
          mailState.SmtpClient.SendAsync(mailState.MailMessage, mailState);  
        }
        catch (AuthenticationException e) {
          throw new MessageException(e.Message, e);
        }
        catch (ArgumentNullException e) {
          throw new MessageException(e.Message, e);
        }
        catch (ArgumentOutOfRangeException e) {
          throw new MessageException(e.Message, e);
        }
        catch (InvalidOperationException e) {
          throw new MessageException(e.Message, e);
        }
        catch (SmtpException e) {
          if (e.InnerException != null && e.InnerException is WebException) {
            throw new MessageException(e.Message + " " + e.InnerException.Message, e);
          }
          else {
            throw new MessageException(e.Message, e);
          }
        }
      }
      catch (Exception e) {
        OnSmtpClientSendCompleted(mailState.SmtpClient, new AsyncCompletedEventArgs(e, false, mailState));
      }
    }

    /// <summary>
    /// Returns false after reporting the failure through OnSmtpClientSendCompleted, so callers must
    /// do nothing further. An empty UserName means default credentials; otherwise a
    /// NetworkCredential from UserName and Password is used.
    /// </summary>
    private bool InitializeSmtpClient(MailState mailState) {
      SmtpClient smtpClient = null;
      try {
        smtpClient = new SmtpClient(Host, Port);
      }
      catch (ArgumentOutOfRangeException e) {
        // smtpClient is still null here; the handler does not read the sender.
        OnSmtpClientSendCompleted(smtpClient, new AsyncCompletedEventArgs(new MessageException(e.Message, e), false, mailState));
        return false;
      }
      
      mailState.SmtpClient = smtpClient;

      if (string.IsNullOrEmpty(UserName)) {
        smtpClient.UseDefaultCredentials = true;
      }
      else {
        smtpClient.Credentials = new NetworkCredential(UserName, Password);
      }
      smtpClient.EnableSsl = EnableSsl;
      try {
        smtpClient.Timeout = Timeout;
      }
      catch (ArgumentOutOfRangeException e) {
        OnSmtpClientSendCompleted(smtpClient, new AsyncCompletedEventArgs(new MessageException(e.Message, e), false, mailState));
        return false;
      }

      return true;
    }

    private void OnSmtpClientSendCompleted(object sender, AsyncCompletedEventArgs e) {
      // Every caller passes a MailState as the user state: SendAsync's token or the explicit
      // arguments. The caller's own state is unwrapped from it below.
      MailState mailState = (MailState)e.UserState;
      if (mailState.MailMessage != null) {
        mailState.MailMessage.Dispose();
      }
      OnSendMailCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, mailState.UserState));
      // Removal happens after the event is raised, so a handler that calls SendAsync again with
      // the same user state gets an ArgumentException. A synchronous send has no user state and
      // was never registered.
      if (mailState.UserState != null)
        mailOperations.Remove(mailState.UserState);
    }

    private static void PopulateMailAddressCollection(string addresses, MailAddressCollection target) {
      if (!string.IsNullOrEmpty(addresses)) {
        foreach (string address in addresses.Split(';')) {
          target.Add(CreateMailAddress(address));
        }
      }
    }

    /// <summary>
    /// A null address raises ArgumentNullException, a subclass of ArgumentException, so it too
    /// becomes a MessageException.
    /// </summary>
    private static MailAddress CreateMailAddress(string address) {
      try {
        return new MailAddress(address);
      }
      catch (ArgumentException e) {
        throw new MessageException(e.Message, e);
      }
      catch (FormatException e) {
        throw new MessageException(e.Message, e);
      }
    }

    /// <summary>
    /// Builds a new message on each send from the current property values. FromAddress must parse,
    /// while To, Cc and Bcc may be empty. Exceptions from opening attachment files are not wrapped
    /// here and reach the callers' general catch.
    /// </summary>
    private MailMessage CreateMailMessage() {
      MailMessage mailMessage = new MailMessage();
      mailMessage.From = CreateMailAddress(FromAddress);
      PopulateMailAddressCollection(ToAddress, mailMessage.To);
      PopulateMailAddressCollection(CcAddress, mailMessage.CC);
      PopulateMailAddressCollection(BccAddress, mailMessage.Bcc);
      mailMessage.Body = Body;
      mailMessage.Subject = Subject;
      mailMessage.IsBodyHtml = IsBodyHtml;
      foreach (string attachment in attachments) {
        if (!string.IsNullOrEmpty(attachment)) {
          mailMessage.Attachments.Add(new Attachment(attachment));
        }
      }
      return mailMessage;
    }

    #region OnEvents methods
    /// <summary>
    /// Raises SendMailStarted, carrying the user state (null for Send), synchronously on
    /// syncInvoke's thread.
    /// </summary>
    private void OnUploadStarted(object userState) {
      if (SendMailStarted != null) {
        SendMailEventArgs args = new SendMailEventArgs(userState);
        if (syncInvoke.InvokeRequired) {
          syncInvoke.Invoke(SendMailStarted, new object[] { this, args });
        }
        else {
          SendMailStarted(this, args);
        }
      }
    }

    /// <summary>
    /// Raises SendMailCompleted the same way. The caller's send path waits until handlers return,
    /// since Invoke blocks.
    /// </summary>
    private void OnSendMailCompleted(AsyncCompletedEventArgs e) {
      if (SendMailCompleted != null) {
        if (syncInvoke.InvokeRequired) {
          syncInvoke.Invoke(SendMailCompleted, new object[] { this, e });
        }
        else {
          SendMailCompleted(this, e);
        }
      }
    }
    #endregion
  }

  /// <summary>
  /// Event data for SendMailStarted: the user state given to SendAsync, or null for Send.
  /// </summary>
  public class SendMailEventArgs : EventArgs {
    public SendMailEventArgs(object userState) {
      UserState = userState;
    }

    public object UserState { 
      get; 
      private set;
    }
  }
}
