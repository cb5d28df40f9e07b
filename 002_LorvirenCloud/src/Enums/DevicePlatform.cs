/*
 * Device platforms numbered from 1; a default of 0 matches no member.
 */
namespace Lorviren.Cloud.Enums
{
	public enum DevicePlatform
	{
		Android = 1,
		iOS = 2,
		Windows = 3,
		Web = 4
	}
}
