/*
 * Field attribute storing any value under the key "Value"; EMRGroupType uses it for lowercase
 * strings.
 */
using System;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ValueAttribute : LorviRenAttribute
	{
		public const string KEY_NAME = "Value";
		public ValueAttribute(Object value) : base(KEY_NAME, value) { }
	}
}
