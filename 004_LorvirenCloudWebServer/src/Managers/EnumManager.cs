/*
 * Builds a JavaScript snippet that mirrors registered C# enums as global objects. Enums are
 * registered one at a time or by scanning an assembly namespace, and each is reflected into an
 * EnumRecord that holds its fields' code names, display names and integer values. SerializeToJson
 * then turns every record into script, putting each under the SerializePrefix path. A shared list,
 * guarded by a single lock, holds the records between registration and serialization.
 * SerializePrefix must be set before serializing.
 */
using Lorviren.Cloud.Web.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lorviren.Cloud.Web.Server.Managers
{

    public class EnumManager
    {

        public static string SerializePrefix { get; set; }

        /// <summary>
        /// Only types whose namespace matches exactly (ordinal) are taken, so nested namespaces are
        /// not included. Every enum found is marked for serialization. The same enum can be added
        /// twice, which makes it appear twice in the output.
        /// </summary>
        public static void RegisterEnumsIn(System.Reflection.Assembly assembly, string @namespace)
        {
            foreach (Type enumType in assembly.GetTypes().Where(t => String.Equals(t.Namespace, @namespace, StringComparison.Ordinal)).ToArray())
            {
                if (enumType.IsEnum)
                {
                    lock (EnumRecordsLock)
                        EnumRecords.Add(new EnumRecord(enumType, true));
                }
            }
        }

        public static void RegisterEnum<T>() where T : struct, IConvertible, IFormattable, IComparable
        {
            RegisterEnum<T>(true);
        }

        /// <summary>
        /// A false flag keeps the enum in EnumList but emits no objects for it.
        /// </summary>
        public static void RegisterEnum<T>(bool serializeToJson) where T : struct, IConvertible, IFormattable, IComparable
        {
            lock (EnumRecordsLock)
                EnumRecords.Add(new EnumRecord(typeof(T), serializeToJson));
        }

        /// <summary>
        /// The result has three parts: code that creates each namespace level on window, the
        /// EnumList array naming every registered enum, and the objects for enums flagged for
        /// serialization.
        /// </summary>
        public static string SerializeToJson()
        {
            lock (EnumRecordsLock)
            {
                // A null prefix would throw here. With "App.Enums." the parts are "App", "Enums"
                // and a trailing empty part, which is skipped.
                string[] namespaceParts = SerializePrefix.Split('.');
                string namespaceJson = string.Empty;
                string curNamespace = string.Empty;
                foreach (string namespacePart in namespaceParts)
                {
                    if (string.IsNullOrEmpty(namespacePart)) continue;
                    curNamespace += namespacePart;
                    // The example prefix yields guards for window.App and then window.App.Enums,
                    // so the parent always exists before the child is assigned.
                    namespaceJson += String.Format("if(!window.{0}){{ window.{0} = {{}}; }}\n", curNamespace);
                    curNamespace += ".";
                }

                string enumListJs = SerializePrefix + "EnumList = [" + string.Join(",", EnumRecords.Select(s => "\"" + s.Type.Name + "\"").ToArray()) + "];" + Environment.NewLine;

                return namespaceJson
                    + enumListJs
                    + string.Join(Environment.NewLine, EnumRecords.Where(x => x.SerializeToJson)
                                        .ToList()
                                        .ConvertAll(new Converter<EnumRecord, string>(SerializeToJson)).ToArray());
            }
        }

        /// <summary>
        /// Emits three objects per enum. Given a field OpenOrder = 2 with no attribute, it yields X
        /// = { "openOrder": 2 }, XNames = { "openOrder": "&lt;title-cased name&gt;" } and XValues,
        /// keyed by value.
        /// </summary>
        public static string SerializeToJson(EnumRecord record)
        {
            List<string> items = new List<string>();
            List<string> nameItems = new List<string>();
            List<string> valueItems = new List<string>();
            foreach (EnumRecordItem item in record.Items)
            {
                items.Add(String.Format("\"{0}\": {1}", item.CodeName, item.Value));
                nameItems.Add(String.Format("\"{0}\": \"{1}\"", item.CodeName, item.DisplayName));
                // Values become bare object keys, e.g. 2: "openOrder", and negative ones quoted keys,
                // e.g. "-1": "none"; two fields sharing a value produce duplicate keys, where the
                // later one wins in JavaScript.
                valueItems.Add(String.Format(item.Value < 0 ? "\"{0}\": \"{1}\"" : "{0}: \"{1}\"", item.Value, item.CodeName));
            }

            string js = SerializePrefix + record.Type.Name + " = { " + String.Join(", ", items.ToArray()) + " };\n";
            js += SerializePrefix + record.Type.Name + "Names = { " + String.Join(", ", nameItems.ToArray()) + " };\n";
            js += SerializePrefix + record.Type.Name + "Values = { " + String.Join(", ", valueItems.ToArray()) + " };";
            return js;
        }


        /// <summary>
        /// The records are serialized and deserialized while the lock is held, so the caller gets
        /// new objects and changing them leaves the registry untouched.
        /// </summary>
        public static List<EnumRecord> GetRegisteredEnumRecords()
        {
            List<EnumRecord> records = new List<EnumRecord>();
            lock (EnumRecordsLock)
                records = JsonConvert.DeserializeObject<List<EnumRecord>>(JsonConvert.SerializeObject(EnumRecords));
            return records;
        }

        private static List<EnumRecord> EnumRecords = new List<EnumRecord>();
        private static object EnumRecordsLock = new object();
    }


    public class EnumRecord
    {

        public Type Type { get; set; }

        public string TypeName { get { return Type.Name; } }

        public bool SerializeToJson { get; set; }

        public List<EnumRecordItem> Items { get; set; }


        public EnumRecord(Type type, bool serializeToJson)
        {
            // Blocks non-enum types, which the RegisterEnumsIn filter and RegisterEnum's
            // constraints do not rule out.
            if (!type.IsEnum) throw new ArgumentException("T must be an enumerated type.");

            Type = type;
            SerializeToJson = serializeToJson;
            Items = new List<EnumRecordItem>();

            // Public static fields of an enum are exactly its members, in declaration order.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                EnumRecordItem item = new EnumRecordItem();
                // The raw constant is converted to int, so an enum whose underlying type is not int
                // (byte, short, long, etc.) works too as long as its values fit in an int.
                item.Value = Convert.ToInt32(field.GetRawConstantValue());

                // If more than one attribute is present, the last one read overwrites the earlier
                // ones.
                foreach (object attr in field.GetCustomAttributes(typeof(EnumRecordAttribute), true))
                {
                    EnumRecordAttribute recordAttribute = (EnumRecordAttribute)attr;
                    item.CodeName = recordAttribute.CodeName;
                    item.DisplayName = recordAttribute.DisplayName;
                }

                // A missing or empty code name falls back to the field name with a lowercase first
                // letter, e.g. OpenOrder becomes openOrder.
                if (String.IsNullOrEmpty(item.CodeName))
                {
                    item.CodeName = field.Name.Substring(0, 1).ToLowerInvariant() + field.Name.Substring(1);
                }

                // This also covers attributes built with the one-argument constructor, which
                // leaves DisplayName null.
                if (String.IsNullOrEmpty(item.DisplayName))
                {
                    item.DisplayName = field.Name.ToTitleCase();
                }

                Items.Add(item);
            }
        }

    }


    public class EnumRecordItem
    {

        public string CodeName { get; set; }

        public string DisplayName { get; set; }

        public int Value { get; set; }

    }


    /// <summary>
    /// Put on an enum field to override the code name and display name that EnumRecord would
    /// otherwise derive from the field name.
    /// </summary>
    public class EnumRecordAttribute : Attribute
    {

        public string CodeName { get; set; }

        public string DisplayName { get; set; }

        public EnumRecordAttribute(string codeName, string displayName)
        {
            CodeName = codeName;
            DisplayName = displayName;
        }

        public EnumRecordAttribute(string codeName)
        {
            CodeName = codeName;
        }

    }

}
