/*
 * Appends timestamped sessions to a text log. Start opens the file in append mode with auto-flush
 * and writes a header framed by separator lines. The Write methods add text and throw
 * InvalidOperationException until Start has run. Stop or Dispose write a matching footer and close
 * the writer, and calling Start again first ends the current session.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

namespace Devart.Shell.Utils {
	public class LogFile : IDisposable {
		#region Constants
		private const String Separator = "===========================================";
		#endregion

		#region Fields
		private String fileName;
		private Encoding encoding;
		private StreamWriter logWriter;
		private bool started;
		/// <summary>
		/// When true, a file that cannot be opened because of an IO or access error is replaced by
		/// a unique name beside it instead of failing.
		/// </summary>
		private bool safetyWriting;
		#endregion

		#region Constructors
		public LogFile(string fileName, Encoding encoding) {
			this.encoding = encoding;
			this.fileName = fileName;
		}
		#endregion

		#region IDisposable Members

		public void Dispose() {
			Dispose(true);
		}

		#endregion

		#region Properties
		public bool SafetyWriting {
			get {
				return safetyWriting;
			}
			set {
				safetyWriting = value;
			}
		}

		public string FileName {
			get {
				return fileName;
			}
		}

		public Encoding Encoding {
			get { return encoding; }
		}

		#endregion
		
		#region Public methods
		public void Start() {
			if (started) {
				Stop();
			}
			CreateWriter();
			started = true;

			// A file that already holds more than three bytes gets two blank lines before the new
			// header, which keeps sessions apart.
			if (logWriter.BaseStream.Length > 3) {
				WriteLine(String.Empty);
				WriteLine(String.Empty);
			}
			WriteLine(Separator);
			WriteLine(
				String.Format(CultureInfo.CurrentCulture, "Log started at {0}", DateTime.Now));
			WriteLine(Separator);
		}

		public void Stop() {
			if (started) {
				WriteLine(Separator);
				WriteLine(
					String.Format(CultureInfo.CurrentCulture, "Log stopped at {0}", DateTime.Now));
				WriteLine(Separator);
			}
			started = false;
			if (logWriter != null) {
				logWriter.Close();
				logWriter.Dispose();
			}
		}

		public void Write(String line) {
			if (!started) {
				throw new InvalidOperationException("Log file not started.");
			}
			logWriter.Write(line);
		}

		public void WriteLine(String line) {
			if (!started) {
				throw new InvalidOperationException("Log file not started.");
			}
			logWriter.WriteLine(line);
		}

		public void WriteError(string errorMsg) {
			if (!started) {
				throw new InvalidOperationException("Log file not started.");
			}
			WriteLine(String.Format(CultureInfo.CurrentCulture, UtilsSR.LogFileError, errorMsg));
		}
		#endregion

		#region Private Methods
		private void CreateWriter() {
			if (String.IsNullOrEmpty(fileName)) {
				throw new InvalidOperationException("file name not initialized");
			}
			// 1 - try to save log with initial name
			// 2 - try to save log with new unique name
			for (int i = 0; i < 2; ++i) {
				try {
					// Appends when the file exists and creates it otherwise; AutoFlush writes each
					// line out immediately.
					logWriter = new StreamWriter(fileName, File.Exists(fileName), encoding);
					logWriter.AutoFlush = true;
				} catch (Exception ex) {
					if (ex is IOException || ex is UnauthorizedAccessException) {
						// Only the first attempt may fall back. The second pass uses the unique
						// name, and a failure there, or any other exception type, is rethrown.
						// fileName is overwritten, so FileName then reports the name actually
						// used.
						if (safetyWriting && i == 0) {
							String fileExt = Path.GetExtension(fileName);
							String withoutExt = fileName.Remove(fileName.LastIndexOf(fileExt));
							fileName = FileUtils.GetUniqueFileName(withoutExt, fileExt);
						} else {
							throw;
						}
					} else
						throw;
					continue;
				}
				break;
			}
		}

		private void Dispose(bool disposing) {
			if (disposing)
				Stop();
		}
		#endregion
	}
}
