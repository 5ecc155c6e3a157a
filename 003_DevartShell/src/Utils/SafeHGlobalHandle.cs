using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;

namespace Devart.Shell.Utils
{
   /// <summary>
   /// Safe handle for global native memory.
   ///</summary>
   public class SafeHGlobalHandle : SafeHandleZeroOrMinusOneIsInvalid
   {
      /// <summary>
      /// Constructs a new instance of the SafeHGlobalHandle class specifying existing handle.
      /// </summary>
      /// <param name="handle">The handle of the global memory block to be managed by the underlying SafeHandle.</param>
      public SafeHGlobalHandle(IntPtr handle)
         : base(true)
      {
         // The handle is owned from here on, so ReleaseHandle frees it with FreeHGlobal; pass only
         // memory from Marshal.AllocHGlobal and never free it elsewhere.
         this.SetHandle(handle);
      }

      /// <summary>
      /// Constructs a new instance of the SafeHGlobalHandle class with a default handle.
      /// </summary>
      public SafeHGlobalHandle()
         : this(IntPtr.Zero)
      {
      }

      /// <summary>
      /// Gets a value indicating whether the handle is invalid.
      /// </summary>
      public override bool IsInvalid
      {
         get
         {
            // Zero is treated as invalid, so a default instance never reaches ReleaseHandle.
            return (handle == IntPtr.Zero) || base.IsInvalid;
         }
      }

      #region Assignments
      /// <summary>
      /// Defines an implicit conversion of a pointer to a buffer into a SafeHGlobalHandle. 
      /// </summary>
      /// <param name="ptr">A pointer to a buffer to be converted.</param>
      /// <returns>A new instance of the SafeHGlobalHandle class with new handle set.</returns>
      public static implicit operator SafeHGlobalHandle(IntPtr ptr)
      {
         // The new instance takes ownership of the pointer; converting the same pointer twice
         // gives two owners that both free it.
         return new SafeHGlobalHandle(ptr);
      }

      /// <summary>
      /// Defines an implicit conversion of a SafeHGlobalHandle to IntPtr.
      /// </summary>
      /// <param name="safeHandle">The SafeHGlobalHandle instance for conversion.</param>
      /// <returns>The instance handle.</returns>
      public static implicit operator IntPtr(SafeHGlobalHandle safeHandle)
      {
         if (safeHandle == null)
         {
            return IntPtr.Zero;
         }

         // The returned pointer is not reference-counted and becomes dangling once this instance
         // is disposed or finalized.
         return safeHandle.DangerousGetHandle();
      }
      #endregion

      # region Dispose
      [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
      override protected bool ReleaseHandle()
      {
         // Runs at most once, and only for a valid handle, so the block is not freed twice by this
         // instance.
         Marshal.FreeHGlobal(handle);
			return true;
      }

      #endregion
   }
}
