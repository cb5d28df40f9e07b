// Stand-in for MySql.Data.Entity (EF6 provider for MySQL/MariaDB): the provider manifest, i.e. the store types
// and their mapping to and from EDM types. Written from EF6's DbXmlEnabledProviderManifest contract.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Text;
using System.Xml;

namespace MySql.Data.Entity
{
    internal sealed class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>
        /// One shared manifest for every server version. The MySQL provider builds its manifest
        /// from the provider manifest token, which is the server version, so what it supports can
        /// differ between servers.
        /// </summary>
        internal static readonly MySqlProviderManifest Instance = new MySqlProviderManifest();

        /// <summary>
        /// Only these store types are listed. The MySQL provider's manifest also defines types such
        /// as text, mediumtext, blob, timestamp and year, so a model or migration that names one of
        /// those fails to resolve here.
        /// </summary>
        const string Xml = @"<ProviderManifest Namespace='MySql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>
<Type Name='bool' PrimitiveTypeKind='Boolean'/><Type Name='tinyint' PrimitiveTypeKind='SByte'/>
<Type Name='utinyint' PrimitiveTypeKind='Byte'/><Type Name='smallint' PrimitiveTypeKind='Int16'/>
<Type Name='int' PrimitiveTypeKind='Int32'/><Type Name='bigint' PrimitiveTypeKind='Int64'/>
<Type Name='float' PrimitiveTypeKind='Single'/><Type Name='double' PrimitiveTypeKind='Double'/>
<Type Name='decimal' PrimitiveTypeKind='Decimal'><FacetDescriptions><Precision Minimum='1' Maximum='65' DefaultValue='18' Constant='false'/><Scale Minimum='0' Maximum='30' DefaultValue='2' Constant='false'/></FacetDescriptions></Type>
<Type Name='datetime' PrimitiveTypeKind='DateTime'><FacetDescriptions><Precision Minimum='0' Maximum='6' DefaultValue='0' Constant='false'/></FacetDescriptions></Type>
<Type Name='time' PrimitiveTypeKind='Time'><FacetDescriptions><Precision Minimum='0' Maximum='6' DefaultValue='0' Constant='false'/></FacetDescriptions></Type>
<Type Name='guid' PrimitiveTypeKind='Guid'/>
<Type Name='varchar' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength Minimum='1' Maximum='16383' DefaultValue='255' Constant='false'/><Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type>
<Type Name='char' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength Minimum='1' Maximum='255' DefaultValue='255' Constant='false'/><Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='true' Constant='true'/></FacetDescriptions></Type>
<Type Name='longtext' PrimitiveTypeKind='String'><FacetDescriptions><MaxLength DefaultValue='1073741823' Constant='true'/><Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type>
<Type Name='varbinary' PrimitiveTypeKind='Binary'><FacetDescriptions><MaxLength Minimum='1' Maximum='65535' DefaultValue='255' Constant='false'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type>
<Type Name='binary' PrimitiveTypeKind='Binary'><FacetDescriptions><MaxLength Minimum='1' Maximum='255' DefaultValue='255' Constant='false'/><FixedLength DefaultValue='true' Constant='true'/></FacetDescriptions></Type>
<Type Name='longblob' PrimitiveTypeKind='Binary'><FacetDescriptions><MaxLength DefaultValue='2147483647' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type>
</Types></ProviderManifest>";

        MySqlProviderManifest() : base(XmlReader.Create(new StringReader(Xml))) { }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Schema discovery is refused for every information type. The MySQL provider's
            // manifest instead returns its store schema definition and mapping for these requests.
            throw new ProviderIncompatibleException("The MySQL provider offers no " + informationType + " (no schema discovery).");
        }

        public override bool SupportsInExpression() { return true; }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter) { escapeCharacter = '~'; return true; }

        public override string EscapeLikeArgument(string argument)
        {
            var sb = new StringBuilder();
            foreach (var c in argument) { if (c == '~' || c == '%' || c == '_') sb.Append('~'); sb.Append(c); }
            return sb.ToString();
        }

        static int? Len(TypeUsage t)
        {
            return t.Facets.TryGetValue(MaxLengthFacetName, false, out Facet f) && !f.IsUnbounded && f.Value != null ? (int?)Convert.ToInt32(f.Value) : null;
        }

        static byte? Byte(TypeUsage t, string facet)
        {
            return t.Facets.TryGetValue(facet, false, out Facet f) && f.Value != null ? (byte?)Convert.ToByte(f.Value) : null;
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var name = storeType.EdmType.Name.ToLowerInvariant();
            var edm = PrimitiveType.GetEdmPrimitiveType(StoreTypeNameToEdmPrimitiveType[name].PrimitiveTypeKind);
            int? len = Len(storeType);
            switch (name)
            {
                case "varchar": case "char":
                    return len == null ? TypeUsage.CreateStringTypeUsage(edm, true, name == "char") : TypeUsage.CreateStringTypeUsage(edm, true, name == "char", len.Value);
                case "longtext": return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "varbinary": case "binary":
                    return len == null ? TypeUsage.CreateBinaryTypeUsage(edm, name == "binary") : TypeUsage.CreateBinaryTypeUsage(edm, name == "binary", len.Value);
                case "longblob": return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "decimal":
                    var p = Byte(storeType, PrecisionFacetName); var s = Byte(storeType, ScaleFacetName);
                    return p != null && s != null ? TypeUsage.CreateDecimalTypeUsage(edm, p.Value, s.Value) : TypeUsage.CreateDecimalTypeUsage(edm);
                case "datetime": return TypeUsage.CreateDateTimeTypeUsage(edm, Byte(storeType, PrecisionFacetName));
                case "time": return TypeUsage.CreateTimeTypeUsage(edm, Byte(storeType, PrecisionFacetName));
                default: return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            Func<string, PrimitiveType> st = n => StoreTypeNameToStorePrimitiveType[n];
            int? len = Len(edmType);
            bool fixedLen = edmType.Facets.TryGetValue(FixedLengthFacetName, false, out Facet fl) && fl.Value is bool b && b;
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return TypeUsage.CreateDefaultTypeUsage(st("bool"));
                case PrimitiveTypeKind.SByte: return TypeUsage.CreateDefaultTypeUsage(st("tinyint"));
                case PrimitiveTypeKind.Byte: return TypeUsage.CreateDefaultTypeUsage(st("utinyint"));
                case PrimitiveTypeKind.Int16: return TypeUsage.CreateDefaultTypeUsage(st("smallint"));
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(st("int"));
                case PrimitiveTypeKind.Int64: return TypeUsage.CreateDefaultTypeUsage(st("bigint"));
                case PrimitiveTypeKind.Single: return TypeUsage.CreateDefaultTypeUsage(st("float"));
                case PrimitiveTypeKind.Double: return TypeUsage.CreateDefaultTypeUsage(st("double"));
                case PrimitiveTypeKind.Guid: return TypeUsage.CreateDefaultTypeUsage(st("guid"));
                case PrimitiveTypeKind.Decimal:
                    return TypeUsage.CreateDecimalTypeUsage(st("decimal"), Byte(edmType, PrecisionFacetName) ?? 18, Byte(edmType, ScaleFacetName) ?? 2);
                case PrimitiveTypeKind.DateTime: return TypeUsage.CreateDateTimeTypeUsage(st("datetime"), Byte(edmType, PrecisionFacetName));
                case PrimitiveTypeKind.Time: return TypeUsage.CreateTimeTypeUsage(st("time"), Byte(edmType, PrecisionFacetName));
                case PrimitiveTypeKind.String:
                    if (fixedLen && len <= 255) return TypeUsage.CreateStringTypeUsage(st("char"), true, true, len.Value);
                    if (len <= 16383) return TypeUsage.CreateStringTypeUsage(st("varchar"), true, false, len.Value);
                    return TypeUsage.CreateStringTypeUsage(st("longtext"), true, false);
                case PrimitiveTypeKind.Binary:
                    if (fixedLen && len <= 255) return TypeUsage.CreateBinaryTypeUsage(st("binary"), true, len.Value);
                    if (len <= 65535) return TypeUsage.CreateBinaryTypeUsage(st("varbinary"), false, len.Value);
                    return TypeUsage.CreateBinaryTypeUsage(st("longblob"), false);
                default: throw new NotSupportedException("The MySQL provider has no store type for " + kind + ".");
            }
        }

        /// <summary>The column type as written in DDL for a store type usage of this manifest.</summary>
        internal static string DdlType(TypeUsage t)
        {
            var name = t.EdmType.Name.ToLowerInvariant();
            switch (name)
            {
                case "bool": return "tinyint(1)";
                case "utinyint": return "tinyint unsigned";
                case "guid": return "char(36)";
                case "varchar": case "char": case "varbinary": case "binary": return name + "(" + (Len(t) ?? 255) + ")";
                case "decimal": return "decimal(" + (Byte(t, PrecisionFacetName) ?? 18) + "," + (Byte(t, ScaleFacetName) ?? 2) + ")";
                case "datetime": case "time": var p = Byte(t, PrecisionFacetName) ?? 0; return p > 0 ? name + "(" + p + ")" : name;
                default: return name;
            }
        }
    }
}
