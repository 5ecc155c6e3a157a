/*
 * Writes the application's diagnostic log through System.Diagnostics.Trace. The log goes to a
 * per-run file named after the entry assembly or process, placed in the product's config folder or
 * the user's application data folder. The static constructor picks the path and attaches a file
 * listener at Verbose level. Init then applies the Shell option group and subscribes to later
 * changes, which can lower verbosity, detach the listener or keep the file. Every Write method
 * filters through one shared TraceSwitch whose configured level acts as a floor. A nested
 * finalizable object deletes the file unless DeleteAppLogFile is turned off.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Security;

namespace Devart.Shell.Utils
{
  public static class Tracer
  {
    /// <summary>
    /// Deletes the log file from its finalizer while NeedDeleteFile is true. The static logCleaner
    /// field keeps the instance reachable, so it is not collected while the class is in use.
    /// </summary>
    private sealed class LogFileCleaner
    {
      private string filePath;

      public bool NeedDeleteFile { get; set; }

      internal LogFileCleaner(string filePath)
      {
        this.filePath = filePath;
        // Deletion is the default; only the DeleteAppLogFile option set to false keeps the file.
        this.NeedDeleteFile = true;
      }

      ~LogFileCleaner()
      {
        if (NeedDeleteFile && !string.IsNullOrEmpty(filePath) && File.Exists(filePath))
        {
          // The read-only attribute is cleared first because File.Delete fails on read-only files.
          // Every exception is swallowed because an exception escaping a finalizer would terminate
          // the process.
          try
          {
            FileUtils.ClearReadOnlyAttribute(filePath);
            File.Delete(filePath);
          }
          catch {}
        }
      }
    }

    private const string InvalidTraceOrder = "Trace action out of order";

    private const string WriteFormat = "{0} | {1} | {2}";
    private const string WriteFormatThread = "{0} | {1} | {2} | {3}";

    private const string ErrorText = "error";
    private const string WarningText = "warning";
    private const string InfoText = "info";

    /// <summary>
    /// Shared filter for every Write method; ApplyTraceLevel changes its Level at runtime.
    /// </summary>
    private static TraceSwitch traceSwitch;
    private static bool isClosed;
    /// <summary>
    /// Level the "General" switch was configured with, read before it is overridden;
    /// ApplyTraceLevel never lets the switch drop below it.
    /// </summary>
    private static TraceLevel minLevel;
    private static string filePath;
    private static string folderPath;
    private static string baseFileName;
    private static TextWriterTraceListener textListener;
    private static LogFileCleaner logCleaner;
    /// <summary>
    /// Thread that ran the static constructor; lines written from any other thread carry their
    /// managed thread id.
    /// </summary>
    private static int mainThreadID;

    /// <summary>
    /// Everything runs inside one catch-all, so a failure part-way leaves later fields null. In
    /// particular, a null logCleaner makes the options handler ignore every change.
    /// </summary>
    static Tracer()
    {
      try
      {
      
      mainThreadID = Thread.CurrentThread.ManagedThreadId;
      traceSwitch = new TraceSwitch("General", "Entire application switch");
      // Captured before the line below forces Verbose, so it keeps the switch's configured level.
      minLevel = traceSwitch.Level;

      // Each write is flushed at once, so the file stays current even if the process ends without
      // Close.
      Trace.AutoFlush = true;
      traceSwitch.Level = TraceLevel.Verbose;

      Assembly assembly = Assembly.GetEntryAssembly();

      if (assembly != null)
      {
        object[] titleAttributes;

        titleAttributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);

        // An entry assembly titled ConsoleLauncher is treated as absent. The log then takes the
        // process executable's name, and ProductInfoAttribute is searched across all loaded
        // assemblies.
        if (titleAttributes != null && titleAttributes.Length == 1 && ((AssemblyTitleAttribute)titleAttributes[0]).Title == "ConsoleLauncher")
        {
          assembly = null;
        }
      }
      
      if (assembly != null)
      {
        baseFileName = assembly.GetName().Name;
      }
      else
      {
        string pathFull = Process.GetCurrentProcess().MainModule.FileName;
        baseFileName = Path.GetFileNameWithoutExtension(pathFull);
      }

      ProductInfoAttribute pia = null;
      if (assembly != null)
      {
          pia = Attribute.GetCustomAttribute(assembly, typeof(ProductInfoAttribute)) as ProductInfoAttribute;
      }
      else
      {
          // Takes the first loaded assembly carrying ProductInfoAttribute, in the order
          // GetAssemblies returns them.
          foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
          {
              pia = Attribute.GetCustomAttribute(a, typeof(ProductInfoAttribute)) as ProductInfoAttribute;
              if (pia != null)
                  break;
          }
      }


      folderPath = pia != null ? pia.ConfigFolderPath : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      Directory.CreateDirectory(folderPath);
      // Example: base name Shell yields Shell_, then the start time as yyyy-MM-dd_HH-mm-ss, then
      // .log. Each run normally gets its own file, but two starts in the same second share one,
      // opened in append mode.
      filePath = System.IO.Path.Combine(folderPath, baseFileName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss") + ".log");
      logCleaner = new LogFileCleaner(filePath);

      // Attaches the file listener at full verbosity until Init applies the configured level.
      ApplyTraceLevel(TraceLevel.Verbose);
      }
      catch
      {}
    }

    public static string BaseLogName
    {
      get { return baseFileName; }
    }

    public static string LogFilePath
    {
      get { return filePath; }
    }

    public static string LogFolder
    {
      get { return folderPath; }
    }

    public static TraceLevel Level
    {
      get { return traceSwitch.Level; }
    }

    /// <summary>
    /// Calls compile away unless the caller defines TEST, and the body is empty anyway.
    /// </summary>
    [Conditional("TEST")]
    public static void CheckPoint(string testId, string operation, string result)
    {
    }

    /// <summary>
    /// Writes only at Verbose and never throws. Unlike the other writers it is not Conditional, so
    /// calls remain in builds without TRACE.
    /// </summary>
    public static void WriteLine(string message)
    {
      try
      {
        if (traceSwitch.TraceVerbose)
          Trace.WriteLine(message);
      }
      catch
      {
        //Never fail because of write
      }
    }

    public static void WriteStartLine()
    {
      if (traceSwitch.TraceInfo)
      {
        Trace.WriteLine(
          string.Format(
            "Logging started at {0}",
            DateTime.Now.ToString(
              CultureInfo.InvariantCulture.DateTimeFormat)));
      }
    }

    public static void WriteFinishLine()
    {
      if (traceSwitch.TraceInfo)
      {
        // Resets indentation so the footer starts at the margin even if a caller left Trace
        // indented.
        Trace.IndentLevel=0;
        Trace.WriteLine(
          string.Format(
            "Logging finished at {0}",
            DateTime.Now.ToString(
              CultureInfo.InvariantCulture.DateTimeFormat)));
        Trace.Write("\n");
      }
    }

    /// <summary>
    /// Calls are removed wherever the caller's build lacks the TRACE symbol, as with the other
    /// Write*Line methods and Close.
    /// </summary>
    [Conditional("TRACE")]
    public static void WriteException(Exception e)
    {
      if (traceSwitch.TraceError)
      {
        if (e == null)
        {
          Trace.WriteLine("An exception was thrown");
          return;
        }

        // Each exception in the InnerException chain adds four indent levels. Starting at 0, the
        // header is at 0, Type/Message/Source at 1, stack lines at 2, and the next inner header at
        // 4; the saved level is restored at the end.
        int initialLevel = Trace.IndentLevel;

        for (Exception current = e; current != null; current = current.InnerException)
        {
          Trace.WriteLine("Exception: ");
          Trace.Indent();

          Trace.WriteLine("Type = " + current.GetType().ToString());
          Trace.WriteLine("Message = " + current.Message);
          Trace.WriteLine("Source = " + current.Source);

          Trace.WriteLine("StackTrace = ");
          Trace.Indent();

          if (current.StackTrace != null)
          {
            // An empty trim array makes TrimStart strip leading whitespace from each stack frame
            // line.
            foreach (String line in current.StackTrace.Split('\n'))
              Trace.WriteLine(line.TrimStart(new char[] { }));
          }

          Trace.Indent();
          Trace.Indent();
        }

        Trace.IndentLevel = initialLevel;
      }
    }

    [Conditional("TRACE")]
    public static void WriteInfoLine(string message)
    {
      if (traceSwitch.TraceInfo)
      {
        // Main-thread lines read time | info | message; other threads add their id, e.g. time | 7
        // | info | message.
        if(Thread.CurrentThread.ManagedThreadId == mainThreadID)
          Trace.WriteLine(string.Format(WriteFormat, DateTime.Now, InfoText, message));
        else
          Trace.WriteLine(string.Format(WriteFormatThread, DateTime.Now, Thread.CurrentThread.ManagedThreadId, InfoText, message));
      }
    }

    [Conditional("TRACE")]
    public static void WriteInfoLine(string messageFormat, params object[] args)
    {
      if (traceSwitch.TraceInfo)
      {
        // Formatting happens only when Info is enabled, so disabled levels build no strings.
        var message = string.Format(messageFormat, args);
        if (Thread.CurrentThread.ManagedThreadId == mainThreadID)
          Trace.WriteLine(string.Format(WriteFormat, DateTime.Now, InfoText, message));
        else
          Trace.WriteLine(string.Format(WriteFormatThread, DateTime.Now, Thread.CurrentThread.ManagedThreadId, InfoText, message));
      }
    }


    [Conditional("TRACE")]
    public static void WriteWarningLine(string message)
    {
      if (traceSwitch.TraceWarning)
      {
        if (Thread.CurrentThread.ManagedThreadId == mainThreadID)
          Trace.WriteLine(string.Format(WriteFormat, DateTime.Now, WarningText, message));
        else
          Trace.WriteLine(string.Format(WriteFormatThread, DateTime.Now, Thread.CurrentThread.ManagedThreadId, WarningText, message));
      }
    }

    [Conditional("TRACE")]
    public static void WriteWarningLine(string messageFormat, params object[] args)
    {
      if (traceSwitch.TraceWarning)
      {
        var message = string.Format(messageFormat, args);
        if (Thread.CurrentThread.ManagedThreadId == mainThreadID)
          Trace.WriteLine(string.Format(WriteFormat, DateTime.Now, WarningText, message));
        else
          Trace.WriteLine(string.Format(WriteFormatThread, DateTime.Now, Thread.CurrentThread.ManagedThreadId, WarningText, message));
      }
    }

    [Conditional("TRACE")]
    public static void WriteErrorLine(string message)
    {
      if (traceSwitch.TraceError)
      {
        if (Thread.CurrentThread.ManagedThreadId == mainThreadID)
          Trace.WriteLine(string.Format(WriteFormat, DateTime.Now, ErrorText, message));
        else
          Trace.WriteLine(string.Format(WriteFormatThread, DateTime.Now, Thread.CurrentThread.ManagedThreadId, ErrorText, message));
      }
    }

    [Conditional("TRACE")]
    public static void WriteErrorLine(string messageFormat, params object[] args)
    {
      if (traceSwitch.TraceError)
      {
        string message = string.Format(messageFormat, args);
        if (Thread.CurrentThread.ManagedThreadId == mainThreadID)
          Trace.WriteLine(string.Format(WriteFormat, DateTime.Now, ErrorText, message));
        else
          Trace.WriteLine(string.Format(WriteFormatThread, DateTime.Now, Thread.CurrentThread.ManagedThreadId, ErrorText, message));
      }
    }

    [Conditional("TRACE")]
    public static void Close()
    {
      // isClosed makes repeat calls no-ops; Trace.Close closes every registered listener,
      // including the file listener.
      if (!isClosed)
      {
        WriteFinishLine();
        Trace.Close();
        isClosed = true;
      }
    }

    /// <summary>
    /// Needs ServiceManager.Options to exist. The handler runs once with the current Shell group
    /// before subscribing, so stored settings take effect immediately and later edits follow.
    /// </summary>
    public static void Init()
    {
      optionService_OptionsChanged(null, new OptionsChangedEventArgs("Shell", ServiceManager.Options.GetOptionGroup("Shell")));
      ServiceManager.Options.OptionsChanged += new EventHandler<OptionsChangedEventArgs>(optionService_OptionsChanged);
    }

    /// <summary>
    /// Example: with the switch configured at Warning, a request for Error stays Warning, and so
    /// does a request for Off. Only a configured Off lets the listener be removed.
    /// </summary>
    private static void ApplyTraceLevel(TraceLevel level)
    {
      traceSwitch.Level = level;
      if (traceSwitch.Level < minLevel)
        traceSwitch.Level = minLevel;

      if (traceSwitch.Level > TraceLevel.Off)
      {
        // The listener is created lazily, once. FileShare.Read lets other programs read the log
        // while it is open, and a failed open leaves it null so the next call retries.
        if (textListener == null)
          try
          {
            textListener = new TextWriterTraceListener(
              new StreamWriter(
                new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read),
                System.Text.Encoding.UTF8));
            Trace.Listeners.Add(textListener);
          }
          catch
          {
            textListener = null;
          }
      }
      else
      {
        if (textListener != null)
        {
          // Flushed and closed before removal so buffered text reaches the file and the handle is
          // released.
          textListener.Flush();
          textListener.Close();
          Trace.Listeners.Remove(textListener);
          textListener = null;
        }
      }
    }

    private static void optionService_OptionsChanged(object sender, OptionsChangedEventArgs args)
    {
      // Only the Shell group matters; a null logCleaner means the static constructor failed, so
      // changes are ignored.
      if (args.OptionGroupId == "Shell" && logCleaner != null)
      {
        ApplyTraceLevel(args.OptionGroup.GetValue<TraceLevel>("TraceLevel"));
        logCleaner.NeedDeleteFile = args.OptionGroup.GetValue<bool>("DeleteAppLogFile");
      }
    }
  }
}
