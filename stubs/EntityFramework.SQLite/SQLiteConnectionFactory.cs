// Stand-in for an EF6 SQLite provider's connection factory (none that runs here is served): one SQLite database file per
// context name, in a folder given as the factory's parameter in the entityFramework section of the program's config.
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.IO;

namespace EntityFramework.SQLite
{
    /// <summary>
    /// Makes <c>&lt;folder&gt;/&lt;name&gt;.sqlite</c> connections; the folder is taken from the program's base directory when relative,
    /// and a leading <c>|DataDirectory|</c> stands for the AppDomain's DataDirectory (the base directory when unset)
    /// </summary>
    public class SQLiteConnectionFactory : IDbConnectionFactory
    {
        private readonly string _folder;

        public SQLiteConnectionFactory() : this("Data")
        {
        }

        public SQLiteConnectionFactory(string folder)
        {
            _folder = folder;
        }

        public string Folder
        {
            get
            {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string folder = _folder;
                if (folder.StartsWith("|DataDirectory|", StringComparison.OrdinalIgnoreCase))
                {
                    baseDir = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? baseDir;
                    folder = folder.Substring("|DataDirectory|".Length).TrimStart('/', '\\');
                }

                return Path.Combine(baseDir, folder);
            }
        }

        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            if (nameOrConnectionString.Contains("="))
            {
                return new SQLiteConnection(nameOrConnectionString);
            }

            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = Path.Combine(Folder, nameOrConnectionString + ".sqlite"),
                ForeignKeys = true
            };
            return new SQLiteConnection(builder.ConnectionString);
        }
    }
}
