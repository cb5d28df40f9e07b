/*
 * Vital kinds 1 to 6, with blood pressure split into systolic and diastolic.
 */
namespace Lorviren.Cloud.Models.Binding
{
	public enum VitalsType
	{
		Pulse = 1,
		Temperature = 2,
		Respiration = 3,
		O2 = 4,
		SystolicBloodPressure = 5,
		DiastolicBloodPressure = 6
	}
}
