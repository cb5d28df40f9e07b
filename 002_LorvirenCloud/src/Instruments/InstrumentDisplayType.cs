using System;

namespace Lorviren.Cloud.Instruments
{
	/// <summary>
	/// Bit flags that combine, e.g. AUDIO | VIDEO is 0x05.
	/// </summary>
	[Flags]
	public enum InstrumentDisplayType
	{
		AUDIO = 0x01,
		GRAPH = 0x02,
		VIDEO = 0x04
	};
}
