/*
 * Its sole member, Restoring, is set to 1, leaving the default zero unnamed.
 */
namespace SessionRestore
{
    internal enum SessionState
    {
        Restoring = 1
    }
}
