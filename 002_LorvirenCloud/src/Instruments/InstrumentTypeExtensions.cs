/*
 * Resolves an InstrumentType to display text: reflection reads the member's
 * LocalizationKeyAttribute, and LocalizationUtils.Localize translates the key.
 */
using System;
using System.Linq.Expressions;
namespace Lorviren.Cloud.Instruments
{
	using Attributes;
    using Localizations;
    using System.Reflection;

	public static class InstrumentTypeExtensions
	{
		public static String LocalizedName(this InstrumentType value)
		{
			var localizationKeyAttribute = value.GetType().GetTypeInfo()
                .GetDeclaredField(value.ToString())
				.GetCustomAttribute(typeof(LocalizationKeyAttribute));

			// For PULSE_OX, the key is LABEL_DEVICE_TYPE_PULSEOX; a non-string Value becomes null
			// here, which Localize turns into an empty string.
			String key = ((LocalizationKeyAttribute)localizationKeyAttribute).Value as String;

			return LocalizationUtils.Localize(key);
		}
	}
}
