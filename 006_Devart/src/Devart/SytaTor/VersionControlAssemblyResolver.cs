using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor
{
    /// <summary>
    /// Retries failed Team Foundation assembly loads against the next lower major version.
    /// </summary>
    internal static class VersionControlAssemblyResolver
    {
        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Initialize()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.Contains("Microsoft.TeamFoundation"))
            {
                try
                {
                    string str = args.Name;
                    int index = str.IndexOf("Version=");
                    if (index < 0)
                    {
                        return null;
                    }
                    index += "Version=".Length;
                    int length = str.IndexOf('.', index) - index;
                    // Only the major version is parsed. A malformed value throws, and the catch
                    // turns that into null.
                    int num3 = int.Parse(str.Substring(index, length));
                    if (num3 == 8)
                    {
                        return null;
                    }
                    num3--;
                    str = str.Substring(0, index) + num3 + str.Substring(index + length, str.Length - index - length);
                    return Assembly.Load(str);
                }
                catch
                {
                    // Returning null lets the original load failure surface to the caller.
                    return null;
                }
            }
            return null;
        }
    }
}
