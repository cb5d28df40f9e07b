namespace Lorviren.Cloud.Models
{
	/// <summary>
	/// Response envelope with a status, code, message and data.
	/// </summary>
	public class JSendResponse
	{
		enum Status
		{
			success,
			fail,
			error
		}

		/// <summary>
		/// Defaults to the first enum member, success, so a new response reports "success" until
		/// SetError or SetFail is called; SetFail leaves message unchanged.
		/// </summary>
		Status ResponseStatus;

		public string status { get { return ResponseStatus.ToString(); } }
		public int code { get; set; }
		public string message { get; set; }
		public object data { get; set; }

		public void SetError(string message)
		{
			this.ResponseStatus = Status.error;
			this.message = message;
		}

		public void SetFail() {
			this.ResponseStatus = Status.fail;
		}
	}
}
