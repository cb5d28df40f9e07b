using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Common
{
  /// <summary>
  /// Handles JSON serialization and deserialization using .NET serializers.
  /// </summary>
  public class Json
  {
    /// <summary>
    /// Serializes object using Json serialization.
    /// </summary>
    public static string Serialize(object o)
    {
      // Uses the runtime type, so members of a derived class are written. The argument must not be
      // null because GetType is called on it.
      using (MemoryStream m = new MemoryStream())
      {
        DataContractJsonSerializer ser = new DataContractJsonSerializer(o.GetType());
        ser.WriteObject(m, o);

        var buffer = m.ToArray();
        return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
      }
    }

    /// <summary>
    /// Serializes specified type using Json serialization.
    /// </summary>
    public static string Serialize<T>(T item)
    {
      using (MemoryStream m = new MemoryStream())
      {
        // Uses the declared type T, so an instance of a derived type needs that type listed as a
        // known type of T.
        DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
        ser.WriteObject(m, item);

        var buffer = m.ToArray();
        return System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
      }
    }

    /// <summary>
    /// Deserializes Json string to a .NET Type.
    /// </summary>
    public static object Deserialize(string json, Type type)
    {
      // The JSON text is read as UTF-8, matching the encoding that Serialize produces.
      using (MemoryStream m = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json)))
      {
        DataContractJsonSerializer ser = new DataContractJsonSerializer(type);
        return ser.ReadObject(m);
      }
    }

    /// <summary>
    /// Deserializes Json string to a .NET Type.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
      using (MemoryStream m = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json)))
      {
        DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
        return (T)ser.ReadObject(m);
      }
    }

    /// <summary>
    /// Converts the data contract name to the .NET property name.
    /// </summary>
    /// <param name="type">The type to search for the data contract name.</param>
    /// <param name="dataMemberName">The data contract name to find the property name for.</param>
    public static string ConvertDataMemberNameToPropertyName(Type type, string dataMemberName)
    {
      // The default is the name with its first letter upper-cased, e.g. "firstName" becomes
      // "FirstName".
      var propertyName = dataMemberName.CamelCase();

      // Query reflection to find attribute by searching for a data member with the matching data contract name.
      foreach (var member in type.GetProperties())
      {
        // NOTE: Getting the first data contract. But, in theory could be multiple.
        var dataMemberAttribute = member.GetCustomAttributes(typeof(DataMemberAttribute), true).FirstOrDefault() as DataMemberAttribute;
        // An explicit DataMember name overrides the default. The comparison uses the name as
        // given, and the last matching property wins.
        if (dataMemberAttribute != null && dataMemberAttribute.Name == dataMemberName)
          propertyName = member.Name;
      }

      return propertyName;
    }
  }
}
