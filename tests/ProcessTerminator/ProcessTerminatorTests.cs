/*
 * Starts two sleep processes and runs ProcessTerminator.exe under mono with one /ProcessId switch
 * per process. It checks that the tool exits within 30 seconds and that both sleepers end within
 * 10 seconds each.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Devart.Tests.ProcessTerminator {

  public class ProcessTerminatorTests {

    static Process Sleep() {
      return Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
    }

    [Fact]
    public void EndsEveryProcessNamed() {
      Process first = Sleep(), second = Sleep();
      string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessTerminator.exe");
      var run = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" /ProcessId {first.Id} /ProcessId {second.Id}") { UseShellExecute = false });
      Assert.True(run.WaitForExit(30000));
      Assert.True(first.WaitForExit(10000));
      Assert.True(second.WaitForExit(10000));
    }
  }
}
