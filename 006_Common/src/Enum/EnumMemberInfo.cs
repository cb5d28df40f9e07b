/*
 * Holds one enum member's generated code name, display label and integer value.
 */
using System;
namespace Common.Enum
{
  public class EnumMemberInfo
  {
    public string CodeName { get; set; }
    public string DisplayName { get; set; }
    public int Value { get; set; }
  }
}
