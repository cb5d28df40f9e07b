/*
 * Instrument models, each tagged with the resource key that its LocalizedName extension looks up.
 */
namespace Lorviren.Cloud.Instruments
{
	using Attributes;

	/// <summary>
	/// Values follow declaration order, with TEST at 0, so inserting a member renumbers every
	/// member after it.
	/// </summary>
	public enum InstrumentModel
	{
		[LocalizationKeyAttribute("DEVICE_TEST")]
		TEST,
		[LocalizationKeyAttribute("DEVICE_SCREEN_SHARE")]
		SCREEN_SHARE,
		[LocalizationKeyAttribute("DEVICE_NONIN_ONYX_II_9560")]
		NONIN_ONYX_II_9560,
		[LocalizationKeyAttribute("DEVICE_LITTMANN_3200")]
		LITTMAN_3200,
		[LocalizationKeyAttribute("DEVICE_FIREFLY_DE500_501")]
		FIREFLY_DE500_501,
		[LocalizationKeyAttribute("DEVICE_PCP_USB")]
		PCP_USB,
		[LocalizationKeyAttribute("DEVICE_MIIS_HORUS_DSC_100")]
		MIIS_HORUS_DSC_100,
		[LocalizationKeyAttribute("DEVICE_SEEMORE_ULTRASOUND_7_5")]
		SEEMORE_ULTRASOUND_7_5,
		[LocalizationKeyAttribute("DEVICE_INTERSON_ULTRASOUND_1_15")]
		INTERSON_ULTRASOUND_1_15
	};
}
