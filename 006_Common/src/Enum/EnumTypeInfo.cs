/*
 * Reads an enum type by reflection into member records, one per public static field, each with a
 * code name, display name and integer value taken from a DisplayAttribute or derived from the
 * field name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Common.Enum
{
  public class EnumTypeInfo
  {
    public Type Type { get; private set; }

    private List<EnumMemberInfo> _Members = new List<EnumMemberInfo>();
    public EnumMemberInfo[] Members
    {
      get
      {
        // Returns a copy, so callers cannot add to or remove from the internal list.
        return _Members.ToArray();
      }
    }

    public EnumTypeInfo(Type type)
    {
      if (!type.IsEnum)
        throw new ArgumentException("T must be an enumerated type.");

      Type = type;

      var members = new List<EnumMemberInfo>();

      // These flags select only the enum's named members; the instance field holding an enum
      // value's underlying number is not returned.
      var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
      foreach (var field in fields)
      {
        var displayAttribute = field.GetCustomAttributes(typeof(DisplayAttribute), true).FirstOrDefault() as DisplayAttribute;

        // The raw constant is converted, so enums of any integral underlying type work. A
        // DisplayAttribute replaces both generated names (its ShortName falls back to its Name).
        members.Add(new EnumMemberInfo
        {
          CodeName = displayAttribute == null ? field.Name.CamelCase(true) : displayAttribute.GetShortName(),
          DisplayName = displayAttribute == null ? field.Name.CamelCaseReverse() : displayAttribute.Name,
          Value = Convert.ToInt32(field.GetRawConstantValue())
        });
      }

      _Members = members;
    }
  }
}
