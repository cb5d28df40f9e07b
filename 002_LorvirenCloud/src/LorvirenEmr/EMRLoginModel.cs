/*
 * Carries a destination and two credential strings as plain settable properties.
 */
namespace Lorviren.Cloud.LorvirenEmr
{
	public class EMRLoginModel
	{
		public string destination { get; set; }

		public string crendential_0 { get; set; }
		public string crendential_1 { get; set; }
	}
}
