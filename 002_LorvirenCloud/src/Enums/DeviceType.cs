/*
 * Device kinds numbered 1 to 7; zero matches none of them.
 */
namespace Lorviren.Cloud.Enums
{
	public enum DeviceType
	{
		Phone = 1,
		Tablet = 2,
		Watch = 3,
		Glasses = 4,
		Computer = 5,
		MedCollage = 6,
		Local = 7
	}
}
