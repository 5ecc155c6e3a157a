/*
 * Wraps a COM object created from a CLSID so callers can use it as an ISytaTorService. The
 * constructor activates the object and casts it once, and GetService hands out that cast
 * reference. Dispose, or the finalizer if Dispose is never called, releases the underlying COM
 * object through the runtime callable wrapper.
 */
namespace ComServiceClient
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Devart.SytaTor.Wcf;

    /// <summary>
    /// Creates a COM object by CLSID and exposes it as ISytaTorService. It releases the runtime
    /// callable wrapper on Dispose or finalization.
    /// </summary>
    internal class SytaTorServiceClient : IDisposable
    {
        /// <summary>
        /// Raw COM object from activation; set to null after release so that a second Dispose call
        /// does nothing.
        /// </summary>
        private object _instance;
        /// <summary>
        /// GetService returns this reference; Dispose clears only _instance, not this field.
        /// </summary>
        private ISytaTorService _service;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SytaTorServiceClient(Guid guid)
        {
            // Passing true makes the runtime throw when the CLSID cannot be resolved to a type.
            Type hostType = Type.GetTypeFromCLSID(guid, true);
            if (hostType == null)
            {
                throw new InvalidComObjectException("sytaTor WCF service is not registered.");
            }

            _instance = Activator.CreateInstance(hostType);
            // Casting a COM object queries it for the interface; if the object does not implement
            // ISytaTorService, this throws InvalidCastException.
            _service = (ISytaTorService)_instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~SytaTorServiceClient()
        {
            Dispose(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Explicit disposal removes the object from the finalization queue so the release
                // runs once; when called from the finalizer this step is skipped.
                GC.SuppressFinalize(this);
            }

            if (_instance != null)
            {
                // ReleaseComObject decrements the wrapper's reference count; nulling the field
                // makes repeated Dispose calls no-ops.
                Marshal.ReleaseComObject(_instance);
                _instance = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ISytaTorService GetService()
        {
            return _service;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetService(ISytaTorService value)
        {
            _service = value;
        }
    }
}
