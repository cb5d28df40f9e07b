/*
 * Field attribute that tags a member with a group value stored as Object under the key "Group".
 */
using System;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public class GroupAttribute : LorviRenAttribute
	{
		public const string KEY_NAME = "Group";
		public GroupAttribute(Object value) : base(KEY_NAME, value) { }
	}
}
