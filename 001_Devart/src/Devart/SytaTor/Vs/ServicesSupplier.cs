using EnvDTE80;

namespace Devart.SytaTor.Vs
{
    /// <summary>
    /// The host's automation object, set when the add-in is connected, for the services that reach
    /// the host.
    /// </summary>
    public static class ServicesSupplier
    {
        public static DTE2 Dte { get; set; }
    }
}
