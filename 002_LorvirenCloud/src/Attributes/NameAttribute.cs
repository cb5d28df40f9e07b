/*
 * Field attribute storing a string value under the key "Name".
 */
using System;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public class NameAttribute : LorviRenAttribute
	{
		public const string KEY_NAME = "Name";
		public NameAttribute(String value) : base(KEY_NAME, value) { }
	}
}
