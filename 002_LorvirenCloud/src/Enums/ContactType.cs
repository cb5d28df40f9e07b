/*
 * Contact categories numbered from 1, so the default 0 matches no member.
 */
namespace Lorviren.Cloud.Enums
{
	public enum ContactType
	{
		Personal = 1,
		Institution = 2,
		Global = 3,
		Employee = 4,
		Cloud = 5
	}
}
