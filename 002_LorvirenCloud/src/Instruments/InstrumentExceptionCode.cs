namespace Lorviren.Cloud.Instruments
{
	public enum InstrumentExceptionCode
	{
		/// <summary>
		/// The codes reuse Winsock error numbers, with decimal values noted beside them.
		/// </summary>
		UNKNOWN						            = 0x0000,
		NO_BLUETOOTH_ANTENNA			        = 0x0001,

		// generic error
		CONNECTION_DIED				            = 0x2726, // WSAEINVAL (10022)

		// onyx specific errors
		NOT_IN_CONNECTABLE_STATE		        = 0x2733, // WSAEWOULDBLOCK (10035)

		// USB error
		NOT_RESPONDING							= 0x274C, // WSAETIMEDOUT (10060)
		/// <summary>
		/// Codes are not in numeric order here. Keep the explicit values when editing.
		/// </summary>
		ALREADY_CONNECTED						= 0x2748, // WSAEISCONN (10056)
		STREAM_FAILED							= 0x2749  // WSAENOTCONN (10057)

	};
}
