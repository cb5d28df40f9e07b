/*
 * Two enums: activity targets (image or instrument) and the commands show, unshow and focus.
 */
namespace Lorviren.Cloud.Models.Binding
{
	public enum ActivityContext
	{
		Image,
		Instrument
	}

	public enum ActivityCommand
	{
		Show,
		Unshow,
		Focus
	}
}
