/*
 * Declares an enum whose sole member, None, has the default value zero.
 */
namespace CompareUtilities
{
    internal enum ExplorerState
    {
        None
    }
}
