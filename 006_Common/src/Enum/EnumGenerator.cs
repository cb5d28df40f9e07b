using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Enum
{
  public class EnumGenerator
  {
    /// <summary>
    /// Shared static registry with no locking. Registering a type twice lists it twice in the
    /// output.
    /// </summary>
    private static List<EnumTypeInfo> Types = new List<EnumTypeInfo>();

    public static string SerializePrefix { get; set; }

    /// <summary>
    /// Registers all enums in the specified namespace in all loaded assemblies.
    /// </summary>
    public static void RegisterEnums(string @namespace)
    {
      // Only assemblies already loaded at call time are scanned.
      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        foreach (var type in assembly.GetTypes())
        {
          if (type.IsEnum && type.Namespace == @namespace)
            RegisterEnum(type);
        }
      }
    }

    /// <summary>
    /// Registers an enumerated type.
    /// </summary>
    public static void RegisterEnum<T>() where T : struct, IComparable, IFormattable, IConvertible
    {
      RegisterEnum(typeof(T));
    }

    /// <summary>
    /// Registers the named enumerator type.
    /// </summary>
    public static void RegisterEnum(Type type)
    {
      Types.Add(new EnumTypeInfo(type));
    }

    /// <summary>
    /// Converts the registered enums into Json format.
    /// </summary>
    public static string GetJson()
    {
      return string.Join(Environment.NewLine, Types.ConvertAll(GetJson));
    }

    /// <summary>
    /// Produces one JavaScript assignment per enum; prefix "App." and enum Color give App.Color = {
    /// "red": { "id": 0,  "display": "Red" } };. A null SerializePrefix adds nothing.
    /// </summary>
    public static string GetJson(EnumTypeInfo record)
    {
      return String.Format("{0}{1} = {{ {2} }};",
          SerializePrefix,
          record.Type.Name,
          String.Join(", ", record.Members.ToList().ConvertAll(x => String.Format("\"{0}\": {{ \"id\": {1},  \"display\": \"{2}\" }}", x.CodeName, x.Value, x.DisplayName))));
    }
  }
}
