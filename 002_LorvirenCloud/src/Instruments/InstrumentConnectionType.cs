/*
 * Ways an instrument connects, each tagged with a resource key for display.
 */
namespace Lorviren.Cloud.Instruments
{
	using Attributes;

	public enum InstrumentConnectionType
	{
		/// <summary>
		/// Both Bluetooth members share one key, so they display identically.
		/// </summary>
		[LocalizationKeyAttribute("DEVICE_CONNECTION_TYPE_BT")]
		BLUETOOTH_OPEN,
		[LocalizationKeyAttribute("DEVICE_CONNECTION_TYPE_BT")]
		BLUETOOTH_PROPRIETARY,
		[LocalizationKeyAttribute("DEVICE_CONNECTION_TYPE_USB")]
		USB,
		[LocalizationKeyAttribute("DEVICE_CONNECTION_TYPE_IT")]
		INTEGRATED
	};
}
