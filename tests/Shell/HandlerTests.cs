/*
 * Tests the shell's network handlers against small servers on 127.0.0.1. Listen opens a loopback
 * listener on a free port, and Serve runs a scripted session for each accepted connection on a
 * background task. WithUpdateSite puts the update site into the program's configuration for the
 * length of one call. The HTTP test checks the update queries and a download, the FTP test an
 * upload over a passive data connection, and the mail test an SMTP send to two recipients and a
 * failing send.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.Shell.Utils;
using Xunit;

namespace Devart.Tests.Shell {

  // Each handler talks to a tiny server on 127.0.0.1 that runs one session per connection.
  [Collection("Shell")]
  public class HandlerTests {

    internal static TcpListener Listen() {
      // Port 0 lets the system pick a free port; Port reads it back from the bound endpoint.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      return listener;
    }

    internal static int Port(TcpListener listener) => ((IPEndPoint)listener.LocalEndpoint).Port;

    internal static void Serve(TcpListener listener, Action<TextReader, TextWriter> session) {
      Task.Run(() => {
        try {
          // Accepts connections one after another; a SocketException or ObjectDisposedException
          // ends the task without reporting once the listener is stopped.
          while (true)
            using (TcpClient client = listener.AcceptTcpClient())
              session(new StreamReader(client.GetStream(), Encoding.ASCII),
                new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" });
        } catch (SocketException) {
        } catch (ObjectDisposedException) {
        }
      });
    }

    // The update site comes from the program's configuration file.
    internal static void WithUpdateSite(string site, Action run) {
      Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
      // Remembers whether the file existed, so cleanup either saves with the key removed or
      // deletes the file that Save created.
      bool existed = File.Exists(config.FilePath);
      config.AppSettings.Settings.Add("DevartSite", site);
      config.Save();
      try {
        run();
      } finally {
        config.AppSettings.Settings.Remove("DevartSite");
        if (existed)
          config.Save();
        else
          File.Delete(config.FilePath);
      }
    }

    [Fact]
    public void HttpHandlerAsksTheUpdateServerAndDownloads() {
      var requests = new List<string>();
      TcpListener server = Listen();
      Serve(server, (reader, writer) => {
        // Reads the request line, then skips headers up to the blank line before answering.
        string request = reader.ReadLine();
        while (reader.ReadLine() != "") { }
        requests.Add(request);
        // Picks a reply by query: op=0 gives the version answer, product=gone the r:1 failure,
        // op=1 the file details, and anything else the installer bytes.
        string body = request.Contains("op=0") ? "r:0;v:2.1;b:2.0" : request.Contains("product=gone") ? "r:1"
          : request.Contains("op=1") ? "r:0;s:3145728;n:setup.exe" : "installer";
        writer.Write("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
      });
      try {
        WithUpdateSite("127.0.0.1:" + Port(server), () => {
          var http = new HttpHandler();
          var culture = CultureInfo.GetCultureInfo("en-US");
          Assert.Equal("2.1;2.0", http.GetLatestVersion("studio", BuildType.Release, "ide", "pro", false, culture, "1.0", "42", false));
          HttpFileInfo? file = http.GetFileInfo("studio", BuildType.Beta, "ide", "pro", true, culture, false);
          Assert.Equal("setup.exe", file.Value.Name);
          // The s:3145728 byte size comes back as 3.0, in megabytes: 3145728 / 1048576 = 3.
          Assert.Equal(3.0, file.Value.Size);
          // The r:1 reply surfaces as a MessageException.
          Assert.Throws<MessageException>(() => http.GetFileInfo("gone", BuildType.Release, "ide", "pro", false, culture, false));

          var downloaded = new TaskCompletionSource<DownloadCompletedEventArgs<byte[]>>();
          http.DownloadDataCompleted += (s, e) => downloaded.SetResult(e);
          http.DownloadFileAsync("job", "studio", BuildType.Release, "ide", "pro", false, culture, false);
          Assert.True(downloaded.Task.Wait(10000));
          Assert.Equal("installer", Encoding.ASCII.GetString(downloaded.Task.Result.Result));
          Assert.False(http.IsBusy);
        });
      } finally {
        server.Stop();
      }
      // The first query carries every argument: Release maps to beta=0, false to trial=0, the
      // en-US culture to lang=en, and the user version and cpid follow.
      Assert.Equal("GET /FileUpdateHandler.axd?op=0&product=studio&beta=0&ide=ide&edition=pro&trial=0&lang=en&userversion=1.0&cpid=42 HTTP/1.1", requests[0]);
      Assert.StartsWith("GET /FileUpdateHandler.axd?op=1&product=studio&beta=1&ide=ide&edition=pro&trial=1", requests[1]);
    }

    [Fact]
    public void FtpHandlerUploadsAFile() {
      ShellServices.EnsureServices();
      string path = Path.Combine(FindTextTests.TempDir(), "a.txt");
      File.WriteAllText(path, "uploaded text");
      var received = new MemoryStream();
      var commands = new List<string>();
      TcpListener server = Listen(), data = Listen();
      Serve(server, (reader, writer) => {
        writer.WriteLine("220 ready");
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
          commands.Add(line);
          switch (line.Split(' ')[0]) {
            case "USER": writer.WriteLine("331 password"); break;
            case "PASS": writer.WriteLine("230 in"); break;
            case "PWD": writer.WriteLine("257 \"/\""); break;
            // The PASV reply encodes the data port as two bytes, high then low: port 50000 gives
            // 195,80.
            case "PASV": writer.WriteLine("227 passive (127,0,0,1,{0},{1})", Port(data) / 256, Port(data) % 256); break;
            case "STOR":
              writer.WriteLine("150 send");
              // The upload arrives over the separate data listener, and its bytes are copied until
              // the client closes the transfer.
              using (TcpClient transfer = data.AcceptTcpClient())
                transfer.GetStream().CopyTo(received);
              writer.WriteLine("226 stored");
              break;
            case "QUIT": writer.WriteLine("221 bye"); return;
            default: writer.WriteLine("200 ok"); break;
          }
        }
      });
      var ftp = new FtpHandler { Path = "ftp://127.0.0.1:" + Port(server) + "/in", User = "me", Password = "pw" };
      var events = new List<string>();
      ftp.UploadStarted += (s, e) => events.Add("started");
      ftp.UploadCompleted += (s, e) => events.Add("completed " + (e.Error == null ? "" : e.Error.Message));
      try {
        ftp.Upload(path);
      } finally {
        server.Stop();
        data.Stop();
        Directory.Delete(Path.GetDirectoryName(path), true);
      }
      Assert.Equal(new[] { "started", "completed " }, events);
      Assert.Contains("USER me", commands);
      // The file is stored under the path part of the FTP address, giving in/a.txt.
      Assert.Contains("STOR in/a.txt", commands);
      Assert.Equal("uploaded text", Encoding.ASCII.GetString(received.ToArray()));
    }

    [Fact]
    public void MailHandlerSendsThroughSmtpAndReportsFailures() {
      ShellServices.EnsureServices();
      var commands = new List<string>();
      var message = new StringBuilder();
      TcpListener server = Listen();
      Serve(server, (reader, writer) => {
        writer.WriteLine("220 ready");
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
          // Only the part before ':' is kept, so each "RCPT TO:<...>" is counted as "RCPT TO".
          commands.Add(line.Split(':')[0]);
          if (line == "DATA") {
            writer.WriteLine("354 go on");
            // Collects message lines up to the lone "." that ends SMTP DATA; the reply sent for
            // "." is then 250.
            for (line = reader.ReadLine(); line != "."; line = reader.ReadLine())
              message.AppendLine(line);
          }
          writer.WriteLine(line == "QUIT" ? "221 bye" : "250 ok");
          if (line == "QUIT")
            return;
        }
      });
      var sent = new List<AsyncCompletedEventArgs>();
      var mail = new MailHandler("127.0.0.1", Port(server)) {
        UserName = "me", Password = "pw", FromAddress = "me@example.com", ToAddress = "you@example.com;team@example.com", Subject = "Report", Body = "All done."
      };
      mail.SendMailCompleted += (s, e) => sent.Add(e);
      // A second handler with no password and Timeout -1, whose send is expected to fail and be
      // reported through SendMailCompleted as a MessageException.
      var refused = new MailHandler("127.0.0.1", Port(server)) { UserName = "me", FromAddress = "me@example.com", ToAddress = "you@example.com", Timeout = -1 };
      refused.SendMailCompleted += (s, e) => sent.Add(e);
      try {
        mail.Send();
        refused.Send();
      } finally {
        server.Stop();
      }
      Assert.Null(sent[0].Error);
      // The two addresses joined by ';' in ToAddress become two RCPT TO commands.
      Assert.Equal(2, commands.FindAll(c => c == "RCPT TO").Count);
      Assert.Contains("Subject: Report", message.ToString());
      Assert.Contains("All done.", message.ToString());
      Assert.IsType<MessageException>(sent[1].Error);
    }
  }
}
