// Stand-in for an EF6 SQLite provider (none that runs here is served): commands from EF's command trees, and the database
// (one file) created, found and deleted, over System.Data.SQLite's ADO.NET classes.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;

namespace EntityFramework.SQLite
{
    public class SQLiteProviderServices : DbProviderServices
    {
        public static readonly SQLiteProviderServices Instance = new SQLiteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return SQLiteProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SQLiteProviderManifest.Instance;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new SQLiteCommand();
            command.CommandText = new SqlGenerator(command).Generate(commandTree);
            if (commandTree is DbQueryCommandTree)
            {
                foreach (var p in commandTree.Parameters)
                {
                    command.Parameters.Add(SqlGenerator.Parameter(command, p.Key, p.Value, null));
                }
            }

            return CreateCommandDefinition(command);
        }

        private static string FileOf(DbConnection connection)
        {
            return new SQLiteConnectionStringBuilder(connection.ConnectionString).DataSource;
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var file = new FileInfo(FileOf(connection));
            return file.Exists && file.Length > 0;
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            connection.Close();
            SQLiteConnection.ClearAllPools();
            File.Delete(FileOf(connection));
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileOf(connection))));
            bool wasClosed = connection.State == ConnectionState.Closed;
            if (wasClosed)
            {
                connection.Open();
            }

            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = DbCreateDatabaseScript(null, storeItemCollection);
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                if (wasClosed)
                {
                    connection.Close();
                }
            }
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            var script = new StringBuilder();
            var container = storeItemCollection.GetItems<EntityContainer>().Single();
            foreach (var set in container.BaseEntitySets.OfType<EntitySet>())
            {
                var keys = set.ElementType.KeyProperties;
                bool rowidKey = keys.Count == 1 && keys[0].IsStoreGeneratedIdentity;
                var lines = set.ElementType.Properties.Select(p =>
                    rowidKey && p == keys[0] ? $"{Q(p.Name)} integer PRIMARY KEY AUTOINCREMENT"
                        : $"{Q(p.Name)} {p.TypeUsage.EdmType.Name}{(p.Nullable ? "" : " NOT NULL")}{(p.TypeUsage.EdmType.Name == "nvarchar" ? " COLLATE NOCASE" : "")}").ToList();
                if (!rowidKey)
                {
                    lines.Add($"PRIMARY KEY ({string.Join(", ", keys.Select(k => Q(k.Name)))})");
                }

                foreach (var association in container.BaseEntitySets.OfType<AssociationSet>())
                {
                    var constraint = association.ElementType.ReferentialConstraints.Single();
                    if (association.AssociationSetEnds[constraint.ToRole.Name].EntitySet == set)
                    {
                        var principal = association.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                        lines.Add($"FOREIGN KEY ({string.Join(", ", constraint.ToProperties.Select(p => Q(p.Name)))}) REFERENCES {Q(Table(principal))} "
                                  + $"({string.Join(", ", constraint.FromProperties.Select(p => Q(p.Name)))})"
                                  + (constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                    }
                }

                script.AppendLine($"CREATE TABLE {Q(Table(set))} (\n  {string.Join(",\n  ", lines)}\n);");
                script.Append(Indexes(set));
            }

            return script.ToString();
        }

        // the [Index] / HasIndex annotations EF keeps on the store model's columns
        private static string Indexes(EntitySet set)
        {
            var columns = from p in set.ElementType.Properties
                          from a in p.MetadataProperties
                          where a.Name.EndsWith("customannotation:Index") && a.Value is System.Data.Entity.Infrastructure.Annotations.IndexAnnotation
                          from i in ((System.Data.Entity.Infrastructure.Annotations.IndexAnnotation)a.Value).Indexes
                          select new { p.Name, Index = i };
            var script = new StringBuilder();
            foreach (var index in columns.GroupBy(c => c.Index.Name ?? "IX_" + c.Name))
            {
                string name = $"{Table(set)}_{index.Key}";
                script.AppendLine($"CREATE {(index.Any(i => i.Index.IsUnique) ? "UNIQUE " : "")}INDEX {Q(name)} ON {Q(Table(set))} "
                                  + $"({string.Join(", ", index.OrderBy(i => i.Index.Order).Select(i => Q(i.Name)))});");
            }

            return script.ToString();
        }

        internal static string Table(EntitySetBase set)
        {
            return (set as EntitySet)?.Table ?? set.Name;
        }

        internal static string Q(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
