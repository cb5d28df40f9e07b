/*
 * Keeps a shared registry of type descriptions and turns it into JavaScript that declares field
 * lists for client code. A type can be registered singly, or all subclasses of a base type in one
 * namespace at once. Each registration builds a TypeRecord whose constructor reflects over public
 * instance properties into TypeRecordProperty entries with a client type name, display name and
 * nullability. SerializeToJson then emits namespace-creating statements for SerializePrefix,
 * followed by one array assignment per record, so SerializePrefix must be set first. One lock
 * guards the list, and readers get a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using log4net;
using Lorviren.Cloud.Web.Server.Extensions;
using Lorviren.Cloud.Web.Extensions;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class TypeManager
    {
        private static ILog Log = LogManager.GetLogger(typeof(TypeManager));

        /// <summary>
        /// Appended to without duplicate checks: registering a type twice yields two records and
        /// two identical assignments in the output.
        /// </summary>
        private static List<TypeRecord> TypeRecords = new List<TypeRecord>();
        private static object TypeRecordsLock = new object();

        public static string SerializePrefix { get; set; }

        public static void RegisterType<T>()
        {
            lock(TypeRecordsLock)
            {
                TypeRecords.Add(new TypeRecord(typeof(T), true));
            }
        }

        public static string SerializeToJson()
        {
            lock(TypeRecordsLock)
            {
                // A null SerializePrefix throws here. For "App.Models." the parts are "App",
                // "Models" and "", and the empty one is skipped. The output then starts with
                // if(!window.App){ window.App = {}; } and the same for window.App.Models, so each
                // level exists before records are assigned into it.
                var splitPrefix = SerializePrefix.Split('.');
                var ifStatements = string.Empty;
                var combinedPrefix = string.Empty;

                foreach(var part in splitPrefix)
                {
                    if(string.IsNullOrEmpty(part))
                    {
                        continue;
                    }

                    combinedPrefix += part;

                    ifStatements += string.Format("if(!window.{0}){{ window.{0} = {{}}; }}\n", combinedPrefix);

                    combinedPrefix += ".";
                }

                // Only records flagged SerializeToJson are emitted, one line each, in registration
                // order, after the namespace statements.
                return ifStatements + string.Join(Environment.NewLine, TypeRecords.Where(x => x.SerializeToJson).ToList().ConvertAll(new Converter<TypeRecord, string>(SerializeToJson)).ToArray());
            }
        }

        public static string SerializeToJson(TypeRecord record)
        {
            var properties = new List<string>();

            foreach(var property in record.Properties)
            {
                var typeName = (property.TypeName == "date") ? ", \"dateFormat\" : \"microsoft\" " : string.Empty;

                // For a nullable int property Count this gives {"name": "Count", "displayName" :
                // <title-cased name>, "type" : "int", "useNull": true}. Lowering bool.ToString
                // turns "True" into the JavaScript literal true.
                properties.Add(string.Format("{{\"name\": \"{0}\", \"displayName\" : \"{1}\", \"type\" : \"{2}\", \"useNull\": {3}{4}}}", property.Name, property.DisplayName, property.TypeName, property.Nullable.ToString().ToLower(), typeName));
            }
            // The prefix is joined to the type name directly, so "App.Models." and Customer give
            // App.Models.Customer = [ ... ]; and a type with no properties gives an empty array.
            return SerializePrefix + record.Type.Name + " = [" + string.Join(", ", properties.ToArray()) + "];";
        }

        public static void RegisterTypesIn(Assembly assembly, string @namespace, Type baseType)
        {
            // Only types whose namespace equals the given one exactly (nested namespaces excluded)
            // and that derive from baseType, not baseType itself, are taken. They are sorted by
            // name, so the emitted order is stable across runs.
            foreach(var type in assembly.GetTypes().Where(t => string.Equals(t.Namespace, @namespace, StringComparison.Ordinal)).Where(t => t.IsSubclassOf(baseType)).OrderBy(t => t.Name).ToArray())
            {
                lock(TypeRecordsLock)
                {
                    TypeRecords.Add(new TypeRecord(type, true));
                }
            }
        }

        public static List<TypeRecord> GetRegisteredTypeRecords()
        {
            var list = new List<TypeRecord>();

            lock(TypeRecordsLock)
            {
                // A JSON round trip produces new objects, so callers can change the returned list
                // without touching the shared one. The copy is taken under the lock.
                list = JsonConvert.DeserializeObject<List<TypeRecord>>(JsonConvert.SerializeObject(TypeRecords));
            }

            return list;
        }
    }

    public class TypeRecord
    {
        private static ILog Log = LogManager.GetLogger(typeof(TypeRecord));

        public Type Type { get; set; }
        public string Name { get { return Type.Name; } }

        public string DisplayName { get { return Type.Name.ToTitleCase(); } }

        public string PluralName { get { return Name.Pluralize(); } }

        public bool SerializeToJson { get; set; }

        public List<TypeRecordProperty> Properties { get; set; }

        private bool IsBasicType(PropertyInfo property)
        {
            // Any primitive counts as basic, which includes bool, char, double, byte and the other
            // integer types. So do Guid, decimal, float, DateTime, string, enums and only the
            // nullable forms listed; double?, char? or a nullable enum go to the complex branch.
            return
            (
                (property.PropertyType.IsPrimitive) ||
                (property.PropertyType == typeof(Guid)) ||
                (property.PropertyType == typeof(Guid?)) ||
                (property.PropertyType == typeof(int?)) ||
                (property.PropertyType == typeof(bool?)) ||
                (property.PropertyType == typeof(decimal)) ||
                (property.PropertyType == typeof(decimal?)) ||
                (property.PropertyType == typeof(float)) ||
                (property.PropertyType == typeof(float?)) ||
                (property.PropertyType == typeof(DateTime)) ||
                (property.PropertyType == typeof(DateTime?)) ||
                (property.PropertyType == typeof(string)) ||
                (property.PropertyType == typeof(short?)) ||
                (property.PropertyType == typeof(int?)) ||
                (property.PropertyType == typeof(long?)) ||
                (property.PropertyType.IsEnum)
            );
        }

        private bool IsIEnumerableOfT(Type type)
        {
            return GetIEnumerableOfT(type) != null;
        }

        private Type GetIEnumerableOfT(Type type)
        {
            // Only the interfaces the type implements are searched. List<Order> yields
            // IEnumerable<Order>, and Dictionary<string, int> yields
            // IEnumerable<KeyValuePair<string, int>>.
            return type.GetInterfaces().FirstOrDefault(t => (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(IEnumerable<>))));
        }

        public TypeRecord(Type type, bool serializeToJson)
        {
            Type = type;
            SerializeToJson = serializeToJson;
            Properties = new List<TypeRecordProperty>();

            // Public instance properties, including inherited ones, each become one
            // TypeRecordProperty. Only a basic property can be dropped, by the empty-name rule
            // below.
            foreach(var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                TypeRecordProperty typeRecord = new TypeRecordProperty();

                // Because string is basic, it is mapped here and never treated as a collection of
                // char, even though it implements IEnumerable<char>.
                if(IsBasicType(p))
                {
                    if(p.PropertyType == typeof(Guid) || p.PropertyType == typeof(Guid?))
                    {
                        typeRecord.TypeName = "string";
                    }
                    else if(p.PropertyType == typeof(string) || p.PropertyType == typeof(char))
                    {
                        typeRecord.TypeName = "string";
                    }
                    else if(p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTime?))
                    {
                        typeRecord.TypeName = "date";
                    }
                    else if(p.PropertyType == typeof(decimal) || p.PropertyType == typeof(float) || p.PropertyType == typeof(double) || p.PropertyType == typeof(decimal?) || p.PropertyType == typeof(float?))
                    {
                        typeRecord.TypeName = "float";
                    }
                    else if(p.PropertyType == typeof(int) || p.PropertyType == typeof(long) || p.PropertyType == typeof(short) || p.PropertyType == typeof(byte) || p.PropertyType == typeof(sbyte) || p.PropertyType == typeof(ushort) || p.PropertyType == typeof(uint) || p.PropertyType == typeof(ulong) || p.PropertyType == typeof(int?) || p.PropertyType == typeof(long?) || p.PropertyType == typeof(short?))
                    {
                        typeRecord.TypeName = "int";
                    }
                    else if(p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?))
                    {
                        typeRecord.TypeName = "boolean";
                    }
                    else if(p.PropertyType.IsEnum)
                    {
                        typeRecord.TypeName = "int";
                    }

                    // Only Nullable<T> types are marked nullable: int? and DateTime? get true,
                    // while string stays false.
                    if(Nullable.GetUnderlyingType(p.PropertyType) != null)
                    {
                        typeRecord.Nullable = true;
                    }

                    typeRecord.Name = p.Name;

                    // A DataMember name overrides the property name; if several are present, the
                    // last one read wins. A DataMember with no explicit name keeps the property name.
                    foreach(DataMemberAttribute attr in p.GetCustomAttributes(typeof(DataMemberAttribute), true))
                    {
                        typeRecord.Name = attr.Name ?? p.Name;
                    }

                    // A DataMember with an empty name leaves the name empty, which drops the
                    // property.
                    if(string.IsNullOrEmpty(typeRecord.Name))
                    {
                        // Only serialize the types that we want to expose on the public API.
                        continue;
                    }

                    typeRecord.DisplayName = typeRecord.Name.ToTitleCase();

                    Properties.Add(typeRecord);
                }
                else
                {
                    // Type is a collection or complex type
                    typeRecord.Name = p.Name;
                    typeRecord.DisplayName = typeRecord.Name.ToTitleCase();
                    // Complex properties keep their own name, ignore DataMember attributes and are
                    // never marked nullable.
                    typeRecord.IsComplexType = true;
                    // List<Order> gives IsEnumerable true and type name "Order"; a plain Address
                    // property gives false and "Address".
                    typeRecord.IsEnumerable = IsIEnumerableOfT(p.PropertyType);
                    // A collection is named by its element type.
                    typeRecord.TypeName = typeRecord.IsEnumerable
                        ? GetIEnumerableOfT(p.PropertyType).GetGenericArguments()[0].Name
                        : p.PropertyType.Name;

                    Properties.Add(typeRecord);
                }
            }
        }
    }

    public class TypeRecordProperty
    {
        public string Name { get; set; }
        public string TypeName { get; set; }
        public string DisplayName { get; set; }
        public bool Nullable { get; set; }

        public string PluralName { get { return Name.Pluralize(); } }

        /// <summary>
        /// Matches createdon, modifiedon, createdby and modifiedby regardless of case, so CreatedOn
        /// counts; a null Name throws.
        /// </summary>
        public bool IsAuditColumn { get { return (new string[] { "createdon", "modifiedon", "createdby", "modifiedby" }).Contains(Name.ToLower()); } }

        public bool IsComplexType { get; set; }

        public bool IsEnumerable { get; set; }
    }
}
