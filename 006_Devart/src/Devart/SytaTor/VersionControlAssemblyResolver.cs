/*
 * Hooks the current AppDomain's AssemblyResolve event so that a failed load of an assembly whose
 * name contains "Microsoft.TeamFoundation" is retried with the major version lowered by one.
 * Initialize must run before such a load fails. The handler returns null at major version 8, when
 * no version is present, and on any exception.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor
{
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
                    string assemblyName = args.Name;
                    int index = assemblyName.IndexOf("Version=");
                    if (index < 0)
                    {
                        return null;
                    }
                    index += "Version=".Length;
                    // If no dot follows the version, length becomes negative, Substring throws,
                    // and the catch returns null.
                    int length = assemblyName.IndexOf('.', index) - index;
                    int majorVersion = int.Parse(assemblyName.Substring(index, length));
                    if (majorVersion == 8)
                    {
                        return null;
                    }
                    majorVersion--;
                    assemblyName = assemblyName.Substring(0, index) + majorVersion + assemblyName.Substring(index + length, assemblyName.Length - index - length);
                    return Assembly.Load(assemblyName);
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }
    }
}
