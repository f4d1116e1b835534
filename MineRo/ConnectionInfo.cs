/*
 * Holds the database connection settings in one shared instance, filled by parsing a setting of
 * semicolon-separated key=value parts. DB reads this instance and parses the configured setting
 * while no host is stored.
 */
using System;

namespace MineRo
{
    public class ConnectionInfo
    {
        /// <summary>
        /// Created when the type loads; Get returns this same object every time, so values set
        /// through one caller are seen by all callers.
        /// </summary>
        private static readonly ConnectionInfo _instance = new ConnectionInfo();

        public string Db_host { get; private set; }
        public string Db_port { get; private set; }
        public string Db_name { get; private set; }
        public string Db_uid { get; private set; }
        public string Db_pwd { get; private set; }

        public static ConnectionInfo Get()
        {
            return _instance;
        }

        /// <summary>
        /// Reads a setting of the form "Data Source=host:port/name;User ID=uid;Password=pwd".
        /// </summary>
        public void SetAttributes(string setting)
        {
            if (setting == null)
                return;
            foreach (string part in setting.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0)
                    continue;
                // Keys match regardless of case and surrounding spaces; unknown keys and parts
                // without '=' are ignored.
                string key = part.Substring(0, eq).Trim().ToUpperInvariant();
                // Only the first '=' splits the part, so a password that contains '=' is kept
                // whole.
                string value = part.Substring(eq + 1).Trim();
                if (key == "DATA SOURCE")
                {
                    // For example, "db:5432/erp" gives the name "erp", the host "db" and the port
                    // "5432"; without a colon the port is empty, and without a slash the name
                    // keeps its earlier value.
                    int slash = value.IndexOf('/');
                    if (slash >= 0)
                    {
                        Db_name = value.Substring(slash + 1);
                        value = value.Substring(0, slash);
                    }
                    int colon = value.IndexOf(':');
                    Db_host = colon < 0 ? value : value.Substring(0, colon);
                    Db_port = colon < 0 ? "" : value.Substring(colon + 1);
                }
                else if (key == "USER ID")
                    Db_uid = value;
                else if (key == "PASSWORD")
                    Db_pwd = value;
            }
        }
    }
}
