namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Has no members beyond an empty public constructor.
	/// </summary>
	public class RecurringSchedule
	{
		public RecurringSchedule()
		{
		}
	}
}
