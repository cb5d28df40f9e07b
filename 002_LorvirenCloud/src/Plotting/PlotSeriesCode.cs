namespace Lorviren.Cloud.Plotting {
	/// <summary>
	/// Each member's integer value identifies a series source, so existing numbers must stay fixed
	/// and new sources should take the next unused value, since renumbering would change what
	/// stored codes mean.
	/// </summary>
	public enum PlotSeriesCode {
		/// <summary>
		///   Meaning: This series is from an unknown source.
		/// </summary>
		UNKNOWN = 0,

		/// <summary>
		///   Meaning: This is test (development) data.
		/// </summary>
		TEST = 1,

		/// <summary>
		///   Meaning: The actual pleth waveform from the oximeter.  In software utilities, it might be
		///   called a "channel" rather than a "series".
		/// </summary>
		NONIN_ONYX_II_PLETH = 2,

		/// <summary>
		///   Meaning: The "Average Rate" from the Nonin Onyx II's "Memory Record" protocol.
		///   We found out the hard way that, when they said "Record Storage Rate", they meant
		///   that the oximeter would only store pleth waveform data every N seconds -- so it was
		///   up to us to dump heart rate (PR) every N seconds as well.
		///   NOTE: This needs to be parallel to SPO2!
		/// </summary>
		NONIN_ONYX_II_PR = 3,

		/// <summary>
		///   Meaning: The Instantaneous PR calculation (this calculation does not include error correction, like the Nonin's calculation).
		///   NOTE: This needs to be parallel to SPO2!
		/// </summary>
		NONIN_ONYX_II_E_PR = 4,

		/// <summary>
		///   Meaning: The "normal" SPO2 value.
		///   NOTE: This needs to be paralell to PR!
		/// </summary>
		NONIN_ONYX_II_SPO2 = 5,

		/// <summary>
		///   Meaning: The fastest available SPO2 on the Nonin Onyx II.
		/// </summary>
		NONIN_ONYX_II_SPO2_FAST = 6,

		/// <summary>
		///   Meaning: The "Burst" SPO2 from the Nonin Onyx II's "Memory Record" protocol.  An average across of all fingers.
		/// </summary>
		NONIN_ONYX_II_SPO2_BB = 7,

		/// <summary>
		///   Meaning: Maximum error corrected SPO2 for all fingers.
		/// </summary>
		NONIN_ONYX_II_E_SPO2 = 8,

		/// <summary>
		///   Meaning: The auscultation (heart sound, or lung sound) playback series from the Littmann M3200.
		///   Since the Littmann info Lorviren was given was incomplete, we had to create a proper Meaning for this code.
		/// </summary>
		LITTMANN_M3200_AUDIO = 9,

		/// <summary>
		/// Unlike LITTMANN_M3200_AUDIO, this code names no device model; its value follows directly
		/// after the Littmann audio series.
		/// </summary>
		USB_PCP_AUDIO = 10,

		/// <summary>
		/// Highest code so far; with no device named, this is the general audio series alongside
		/// the device-specific ones above.
		/// </summary>
		AUDIO = 11
	}
}
