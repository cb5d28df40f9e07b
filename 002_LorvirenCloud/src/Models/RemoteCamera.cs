namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// A remote camera with the credentials used to reach it.
	/// </summary>
	public class RemoteCamera : BaseModel
	{
		public string Username { get; set; }
		public string Password { get; set; }
	}
}
