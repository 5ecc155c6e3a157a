/*
 * Builds a MAPI message with one sender, one recipient and at most one attachment, and copies each
 * descriptor into unmanaged memory. It then passes the message to MAPISendMail from mapi32.dll
 * with the dialog flag, so the mail client shows the message before it is sent. Afterwards the
 * unmanaged blocks are released, and Send reports success only when the native call returned zero.
 */
namespace Devart.Shell.Utils
{
   using System;
   using System.Runtime.InteropServices;
   using System.Windows.Forms;
   
   
   /// <summary>
   /// Sends e-mail via Windows MAPI.
   /// </summary>
   public static class SendMail
   {
      /// <summary>
      /// These values go into ulRecipClass: the originator gets MAPI_ORIG and the single recipient
      /// gets MAPI_TO.
      /// </summary>
      private const int MAPI_ORIG  = 0;
      private const int MAPI_TO    = 1;
      private const int MAPI_CC    = 2;
      private const int MAPI_BCC   = 3;

      private const uint MAPI_DIALOG = 0x00000008;
      private const uint MAPI_OLE_STATIC = 2;

      [DllImport("mapi32.dll", EntryPoint = "MAPISendMail")]
      private static extern int MAPISendMail(IntPtr lhSession, IntPtr handle,
          ref MapiMessage lpMessage, uint flFlags, uint ulReserved);

      /// <summary>
      /// Sends e-mail via Windows MAPI.
      /// </summary>
      /// <param name="mailToAddr">E-mail recipient address.</param>
      /// <param name="mailToName">Name of the e-mail recipient.</param>
      /// <param name="mailFromName">Name of the e-mail sender.</param>
      /// <param name="mailSubject">E-mail subject.</param>
      /// <param name="mailText">Text of the e-mail.</param>
      /// <param name="mailAttachment">Attached file.</param>
      /// <param name="windowHandle">Message dialog handle.</param>
      /// <returns>True, if the message was sent successfully, otherwise false.</returns>
      public static bool Send(string mailToAddr, string mailToName, string mailFromName,
          string mailSubject, string mailText, string mailAttachment, IntPtr windowHandle)
      {
         MapiMessage msg = new MapiMessage();
         MapiRecipDesc originator = new MapiRecipDesc();
         MapiRecipDesc sendTo = new MapiRecipDesc();
         IntPtr hMapiFile = IntPtr.Zero;

         originator.ulRecipClass = (uint)MAPI_ORIG;
         originator.lpszName = mailFromName;

         sendTo.ulRecipClass = (uint)MAPI_TO;
         sendTo.lpszAddress = "SMTP:" + mailToAddr;
         sendTo.lpszName = mailToName;

         // Allocate and get IntPtr for recipients structure
         IntPtr hMapiOrig = Marshal.AllocHGlobal(Marshal.SizeOf(originator));
         // The message holds only the pointers, so these blocks must stay allocated until
         // MAPISendMail returns.
         Marshal.StructureToPtr(originator, hMapiOrig, false);

         IntPtr hMapiSendTo = Marshal.AllocHGlobal(Marshal.SizeOf(sendTo));
         Marshal.StructureToPtr(sendTo, hMapiSendTo, false);

         msg.lpszSubject = mailSubject;
         msg.lpszNoteText = mailText;
         msg.lpOriginator = hMapiOrig;
         msg.nRecipCount = 1;
         msg.lpRecips = hMapiSendTo;

         // A null attachment leaves nFileCount and lpFiles at zero, so no file is attached.
         if (mailAttachment != null)
         {
            MapiFileDesc mapiFile = new MapiFileDesc();
            mapiFile.nPosition = uint.MaxValue;
            mapiFile.lpszPathName = mailAttachment;

            hMapiFile = Marshal.AllocHGlobal(Marshal.SizeOf(mapiFile));
            Marshal.StructureToPtr(mapiFile, hMapiFile, false);

            msg.nFileCount = 1;
            msg.lpFiles = hMapiFile;
         }

         // If the native call throws, -1 remains the result, so the exception is traced and Send
         // returns false.
         int result = -1;
         try
         {
            result = MAPISendMail(IntPtr.Zero, windowHandle, ref msg, MAPI_DIALOG, 0);
         }
         catch (Exception e)
         {
            ServiceManager.TraceException(null, e);
         }

         Marshal.FreeHGlobal(hMapiOrig);
         Marshal.FreeHGlobal(hMapiSendTo);

         // hMapiFile is allocated only when an attachment was given, so the same condition guards
         // its release.
         if (mailAttachment != null)
         {
            Marshal.FreeHGlobal(hMapiFile);
         }

         return (result == 0);
      }
   }
}
