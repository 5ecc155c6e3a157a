/*
 * Reads command-line arguments and ends each process whose numeric id follows a "/ProcessId"
 * switch, so "/ProcessId 1234 /ProcessId 88" ends both in order. A missing or non-numeric id shows
 * a message box and stops further handling.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ProcessTerminator
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any exception, such as an id with no running process, ends the run silently and
            // skips every later id.
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    String argument = args[i];
                    // Contains matches any argument holding the switch text, not only an exact
                    // match.
                    if (argument.Contains("/ProcessId"))
                    {
                        // Consumes the id so the loop's own increment then moves past it.
                        i = i + 1;
                        if (i >= args.Length)
                        { 
                            MessageBox.Show("Invalid arguments");
                            return;
                        }
                        else
                        {
                            string processId = args[i];
                            Int32 pid;
                            if (!Int32.TryParse(processId, out pid))
                            {
                                MessageBox.Show(String.Format("Invalid ProcessId = {0}", processId));
                                return;
                            }
                            else
                            {
                                Process process = Process.GetProcessById(pid);
                                if (process != null)
                                {
                                    process.Kill();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
