/*
 * Server kinds; NONE is 0, and no member has the value 1.
 */
namespace Lorviren.Cloud.Enums
{
	public enum SupportServerType
	{
		NONE = 0,
		LorvirenEMR = 2,
		LorvirenCloud = 3,
		LorvirenAPI = 4,
		Speculum = 5
	};
}
