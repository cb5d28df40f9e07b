/*
 * Codes naming plotted charts and scalar readings, plus a small colour palette; UNKNOWN or DEFAULT
 * is 0 in each enum.
 */
namespace Lorviren.Cloud.Plotting
{
	public enum PlotChartCode
	{
		UNKNOWN,
		OXYGEN_SATURATION,
		PULSE_RATE,
		PLETHYSMOGRAPH,
		AUSCULTATION
	}

	public enum PlotScalarCode
	{
		UNKNOWN,
		TEST_PULSE,
		TEST_TEMPERATURE,
		TEST_BP_DIA,
		TEST_BP_SYS,
		TEST_RESP,
		TEST_O2,
		/// <summary>
		/// The E_ variants are codes separate from the plain ones, e.g. NONIN_ONYX_II_PR_D is 7 and
		/// NONIN_ONYX_II_E_PR_D is 8.
		/// </summary>
		NONIN_ONYX_II_PR_D,
		NONIN_ONYX_II_E_PR_D,
		NONIN_ONYX_II_SPO2_D,
		NONIN_ONYX_II_E_SPO2_D
	}

	public enum PlotColor
	{
		DEFAULT,
		GREEN,
		YELLOW,
		ORANGE,
		RED
	}
}
