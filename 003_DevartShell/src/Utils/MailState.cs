/*
 * Bundles a mail message, its SMTP client and caller state together.
 */
namespace Devart.Shell.Utils {
  class MailState {
    public object UserState { get; set; }
    public System.Net.Mail.SmtpClient SmtpClient { get; set; }
    public System.Net.Mail.MailMessage MailMessage { get; set; }
  }
}
