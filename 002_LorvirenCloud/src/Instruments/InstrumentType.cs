/*
 * Instrument categories, each tagged with the resource key that
 * InstrumentTypeExtensions.LocalizedName passes to the localizer.
 */
namespace Lorviren.Cloud.Instruments
{
	using Attributes;

	/// <summary>
	/// Values follow declaration order from TEST at 0, so reordering the members changes what
	/// stored numbers mean.
	/// </summary>
	public enum InstrumentType
	{
		[LocalizationKeyAttribute("LABEL_TEST")]
		TEST,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_PULSEOX")]
		PULSE_OX,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_STETHOSCOPE")]
		STETHOSCOPE,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_MULTISCOPE")]
		MULTISCOPE,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_ECG")]
		ECG,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_PATCH")]
		PATCH,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_BLOOD_PRESSURE")]
		BLOOD_PRESSURE,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_GLUCOSE")]
		GLUCOSE,
		[LocalizationKeyAttribute("LABEL_DEVICE_TYPE_INTUBATION_SCOPE")]
		INTUBATION_SCOPE,
		/// <summary>
		/// These last two keys, like LABEL_TEST, lack the DEVICE_TYPE segment that the other keys
		/// use.
		/// </summary>
		[LocalizationKeyAttribute("LABEL_SCREEN_SHARE")]
		SCREEN_SHARE,
		[LocalizationKeyAttribute("LABEL_ULTRASOUND")]
		ULTRASOUND
	};
}
