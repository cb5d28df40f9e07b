/*
 * Field attribute holding a resource key, under "LocalizationKey", that the LocalizedName
 * extensions pass to LocalizationUtils.Localize.
 */
using System;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public class LocalizationKeyAttribute : LorviRenAttribute
	{
		public const string KEY_NAME = "LocalizationKey";
		public LocalizationKeyAttribute(String value) : base(KEY_NAME, value) {}
	}
}
