/*
 * Instrument readiness states, each with a resource key; UNKNOWN comes first and so is the default
 * 0.
 */
namespace Lorviren.Cloud.Instruments
{
	using Attributes;

	public enum InstrumentStatus
	{
		[LocalizationKeyAttribute("LABEL_DEVICE_STATUS_UNKNOWN")]
		UNKNOWN,
		[LocalizationKeyAttribute("LABEL_DEVICE_STATUS_READY")]
		READY,
		[LocalizationKeyAttribute("LABEL_DEVICE_STATUS_NOT_PAIRED")]
		NOT_PAIRED
	};
}
