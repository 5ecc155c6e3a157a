using System;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Xunit;

namespace Devart.Tests.Shell {

  // Tests that touch the process-wide ServiceManager, Tracer or registry run one at a time.
  [CollectionDefinition("Shell")]
  public class ShellCollection { }

  // Registers once the shell services the jobs reach through ServiceManager. The UI target lives
  // on its own thread that runs a message loop.
  static class ShellServices {
    static SynchronizeInvokeEx ui;

    public static SynchronizeInvokeEx EnsureServices() {
      lock (typeof(ShellServices)) {
        if (ui == null) {
          var ready = new ManualResetEventSlim();
          var thread = new Thread(() => { ui = new SynchronizeInvokeEx(); ready.Set(); Application.Run(); });
          thread.SetApartmentState(ApartmentState.STA);
          thread.IsBackground = true;
          thread.Start();
          ready.Wait();
          ServiceManager.AddService(typeof(ISynchronizeInvokeEx), ui);
          ServiceManager.AddService(typeof(IAsyncOperationService), new AsyncOperationService(ui));
          ServiceManager.AddService(typeof(IDocumentService), new DocumentService());
        }
        return ui;
      }
    }

    public static T OnUi<T>(Func<T> call) => (T)EnsureServices().Invoke(call, null);
  }
}
