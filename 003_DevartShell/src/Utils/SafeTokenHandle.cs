using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;

using Devart.Common;

namespace Devart.Shell.Utils
{
   /// <summary>
   /// Safe handle for storing Windows security token.
   ///</summary>
   public class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
   {
      /// <summary>
      /// Constructs a new instance of the SafeTokenHandle class.
      /// </summary>
      public SafeTokenHandle()
         : base(true)
      {
      }


      /// <summary>
      /// Constructs a new instance of the SafeTokenHandle class specifying existing handle.
      /// </summary>
      /// <param name="handle">An existing windows token handle to be managed by the underlying SafeHandle.</param>
      public SafeTokenHandle(IntPtr handle)
         : base(true)
      {
         // Ownership passes here; the token is closed through CloseHandle when this instance is
         // released.
         this.SetHandle(handle);
      }


      #region Assignments
      /// <summary>
      /// Defines an implicit conversion of an existing instance handle into a SafeTokenHandle. 
      /// </summary>
      /// <param name="ptr">A pointer to a buffer to be converted.</param>
      /// <returns>A new instance of the SafeTokenHandle class with new handle set.</returns>
      public static implicit operator SafeTokenHandle(IntPtr ptr)
      {
         // Each conversion creates an independent owner, so converting one token twice leads to
         // two CloseHandle calls.
         return new SafeTokenHandle(ptr);
      }

      /// <summary>
      /// Defines an implicit conversion of a SafeTokenHandle to IntPtr.
      /// </summary>
      /// <returns>The instance handle.</returns>
      public static implicit operator IntPtr(SafeTokenHandle safeHandle)
      {
         if (safeHandle == null)
         {
            return IntPtr.Zero;
         }

         // The raw handle stays usable only while this instance is alive and undisposed.
         return safeHandle.DangerousGetHandle();
      }
      #endregion


      #region Dispose
      [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
      override protected bool ReleaseHandle()
      {
         // A zero result from CloseHandle counts as failure, and the release is reported as
         // unsuccessful.
         return (UnsafeNativeMethods.CloseHandle(handle) != 0);
      }

      #endregion
   }
}
