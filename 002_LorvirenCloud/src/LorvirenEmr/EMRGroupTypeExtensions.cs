/*
 * Maps an EMRGroupType value to the string held by the ValueAttribute on its enum field.
 * Reflection finds that field by matching the value's ToString name against the enum's declared
 * fields.
 */
using System.Reflection;

using Lorviren.Cloud.Attributes;

namespace Lorviren.Cloud.LorvirenEmr
{
	public static class EMRGroupTypeExtensions
	{
		public static string Value(this EMRGroupType value)
		{
			var attribute = typeof(EMRGroupType).GetTypeInfo().GetDeclaredField(value.ToString()).GetCustomAttribute(typeof(ValueAttribute)) as ValueAttribute;
			return attribute.Value as string;
		}
	}
}
