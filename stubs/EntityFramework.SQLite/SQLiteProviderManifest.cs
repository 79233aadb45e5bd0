// Stand-in for an EF6 SQLite provider's manifest (none that runs here is served): the store types the project's contexts use,
// named as System.Data.SQLite reads declared column types back.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace EntityFramework.SQLite
{
    public class SQLiteProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "SQLite";

        // store type name, EDM kind, facets
        private static readonly string[][] Types =
        {
            new[] { "int", "Int32", "" }, new[] { "bigint", "Int64", "" }, new[] { "smallint", "Int16", "" },
            new[] { "tinyint", "Byte", "" }, new[] { "bit", "Boolean", "" }, new[] { "float", "Double", "" },
            new[] { "real", "Single", "" }, new[] { "uniqueidentifier", "Guid", "" },
            new[] { "datetime", "DateTime", "<Precision Minimum='0' Maximum='7' DefaultValue='7' Constant='false'/>" },new[] { "decimal", "Decimal",
                "<Precision Minimum='1' Maximum='38' DefaultValue='18' Constant='false'/><Scale Minimum='0' Maximum='38' DefaultValue='2' Constant='false'/>" },
            new[] { "nvarchar", "String",
                "<MaxLength Minimum='1' Maximum='2147483647' DefaultValue='2147483647' Constant='false'/><Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/>" },
            new[] { "blob", "Binary",
                "<MaxLength Minimum='1' Maximum='2147483647' DefaultValue='2147483647' Constant='false'/><FixedLength DefaultValue='false' Constant='true'/>" }
        };

        public static readonly SQLiteProviderManifest Instance = new SQLiteProviderManifest();

        private SQLiteProviderManifest() : base(Manifest())
        {
        }

        private static XmlReader Manifest()
        {
            var xml = new StringBuilder("<ProviderManifest Namespace='SQLite' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>");
            foreach (string[] t in Types)
            {
                xml.Append($"<Type Name='{t[0]}' PrimitiveTypeKind='{t[1]}'><FacetDescriptions>{t[2]}</FacetDescriptions></Type>");
            }

            return XmlReader.Create(new StringReader(xml.Append("</Types></ProviderManifest>").ToString()));
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new ProviderIncompatibleException("The SQLite stand-in provider has no " + informationType);
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            if (kind == PrimitiveTypeKind.String || kind == PrimitiveTypeKind.Binary)
            {
                int max = MaxLength(storeType) ?? int.MaxValue;
                return kind == PrimitiveTypeKind.String
                    ? TypeUsage.CreateStringTypeUsage(edm, true, false, max)
                    : TypeUsage.CreateBinaryTypeUsage(edm, false, max);
            }

            if (kind == PrimitiveTypeKind.Decimal)
            {
                return TypeUsage.CreateDecimalTypeUsage(edm, (byte)storeType.Facets["Precision"].Value, (byte)storeType.Facets["Scale"].Value);
            }

            return TypeUsage.CreateDefaultTypeUsage(edm);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            string name = Types.First(t => t[1] == kind.ToString())[0];
            var store = StoreTypeNameToStorePrimitiveType[name];
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateStringTypeUsage(store, true, false, MaxLength(edmType) ?? int.MaxValue);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(store, false, MaxLength(edmType) ?? int.MaxValue);
                case PrimitiveTypeKind.Decimal:
                    Facet p, s;
                    byte precision = edmType.Facets.TryGetValue("Precision", false, out p) && p.Value is byte pv ? pv : (byte)18;
                    byte scale = edmType.Facets.TryGetValue("Scale", false, out s) && s.Value is byte sv ? sv : (byte)2;
                    return TypeUsage.CreateDecimalTypeUsage(store, precision, scale);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(store);
            }
        }

        private static int? MaxLength(TypeUsage type)
        {
            Facet f;
            return type.Facets.TryGetValue("MaxLength", false, out f) && !f.IsUnbounded && f.Value is int n ? n : (int?)null;
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '~';
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            return argument.Replace("~", "~~").Replace("%", "~%").Replace("_", "~_");
        }

        public override bool SupportsInExpression()
        {
            return true;
        }
    }
}
