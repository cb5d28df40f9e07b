/*
 * Presence states numbered from 1; Offline is 1, not the default zero.
 */
namespace Lorviren.Cloud.Enums
{
	public enum Presence
	{
		Offline = 1,
		Busy = 2,
		Active = 3,
		Idle = 4
	}
}
