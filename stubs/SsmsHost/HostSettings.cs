// Stands in for SQL Server Management Studio's settings and registered connections: the server and databases that
// Object Explorer shows, the login, the host version and the add-in to load. Read from the appSettings of
// SsmsHost.exe.config; on the command line "/Key:value" sets a key and a bare argument is the add-in assembly.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace SsmsHost
{
    internal sealed class HostSettings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static HostSettings Load(string[] args)
        {
            HostSettings settings = new HostSettings();
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                settings.values[key] = ConfigurationManager.AppSettings[key];
            }
            foreach (string arg in args)
            {
                int colon = arg.IndexOf(':');
                if (arg.StartsWith("/") && colon > 1)
                {
                    settings.values[arg.Substring(1, colon - 1)] = arg.Substring(colon + 1);
                }
                else
                {
                    settings.values["AddInAssembly"] = arg;
                }
            }
            return settings;
        }

        public string Server
        {
            get { return Get("Server"); }
        }

        public IList<string> Databases
        {
            get
            {
                List<string> databases = new List<string>();
                foreach (string database in Get("Databases").Split(','))
                {
                    if (database.Trim().Length > 0)
                    {
                        databases.Add(database.Trim());
                    }
                }
                return databases;
            }
        }

        /// <summary>
        /// Empty for Windows authentication.
        /// </summary>
        public string UserName
        {
            get { return Get("UserName"); }
        }

        public string Password
        {
            get { return Get("Password"); }
        }

        public string HostVersion
        {
            get { return Get("HostVersion"); }
        }

        /// <summary>
        /// A relative path is taken from the folder of the host program; empty when none is given.
        /// </summary>
        public string AddInAssembly
        {
            get
            {
                string path = Get("AddInAssembly");
                return path.Length > 0 ? Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path)) : path;
            }
        }

        public string AddInClass
        {
            get { return Get("AddInClass"); }
        }

        private string Get(string key)
        {
            string value;
            return values.TryGetValue(key, out value) && value != null ? value : string.Empty;
        }
    }
}
