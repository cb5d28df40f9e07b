/*
 * Exception for instrument failures that takes its message text from the localized resources,
 * chosen by the Code set at construction.
 */
using System;

namespace Lorviren.Cloud.Instruments
{
	public class InstrumentException : Exception
	{
		public InstrumentExceptionCode Code
		{
			get;
			set;
		}

		public InstrumentException (InstrumentExceptionCode code)
		{
			Code = code;
		}

		/// <summary>
		/// Passes an empty base message, because the text shown comes from the Message override.
		/// </summary>
		public InstrumentException(InstrumentExceptionCode code, Exception innerException) : base("", innerException)
		{
			Code = code;
		}

		/// <summary>
		/// Computed on each read from Code rather than stored, so changing Code after construction
		/// changes the message.
		/// </summary>
		public override string Message {
			get {
				// Each listed code maps to its own localized error string; UNKNOWN and any
				// unlisted value fall through to the generic instrument error below.
				switch (Code)
				{
					case InstrumentExceptionCode.NO_BLUETOOTH_ANTENNA:
						return Localizations.Localization.ERROR_NO_BLUETOOTH_ANTENNA;
					case InstrumentExceptionCode.NOT_IN_CONNECTABLE_STATE:
						return Localizations.Localization.ERROR_NONIN_ONYX_II_NOT_IN_CONNECTABLE_STATE;
					case InstrumentExceptionCode.NOT_RESPONDING:
						return Localizations.Localization.ERROR_DEVICE_NOT_RESPONDING;
					case InstrumentExceptionCode.ALREADY_CONNECTED:
						return Localizations.Localization.ERROR_ALREADY_CONNECTED;
					case InstrumentExceptionCode.STREAM_FAILED:
						return Localizations.Localization.ERROR_STREAM_FAILED;
					case InstrumentExceptionCode.CONNECTION_DIED:
						return Localizations.Localization.ERROR_CONNECTION_DIED;
				}
				return Localizations.Localization.ERROR_INSTRUMENT_UNKNOWN;
			}
		}
	}

}
