/*
 * A chat message view model that derives a one-letter author initial and a relative timestamp
 * label from its stored fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace Lorviren.Cloud.Models
{
	public class ChatMessage
	{
		public int InternalChatId { get; set; }

		public int UserId { get; set; }
		public string CreatedBy { get; set; }
		public DateTime? CreatedOn { get; set; }

		public string Text { get; set; }
		public Uri AvatarUrl { get; set; }

		/// <summary>
		/// Null or whitespace-only CreatedBy gives "?". Otherwise the first character is
		/// upper-cased invariantly, so "xyz" gives "X" and " xy" gives a space.
		/// </summary>
		public string Initial { get {
				if (String.IsNullOrWhiteSpace(CreatedBy)) return "?";
				else return CreatedBy.Substring(0, 1).ToUpperInvariant();
		} }

		public string CreatedOnString
		{
			get {
				if (!CreatedOn.HasValue) return "";

				var now = DateTime.Now;
				// Messages newer than 20 hours, including future times, show only the time, such
				// as "At 3:05:09 PM". Older ones add the date, whose month name follows the
				// current culture while the time uses the invariant culture.
				if (now.Subtract(CreatedOn.Value) < new TimeSpan(20, 0, 0)) // 20 hours
				{
					return "At " + CreatedOn.Value.ToString("h:mm:ss tt", CultureInfo.InvariantCulture);
				}
				else
				{
					return "On " + CreatedOn.Value.ToString("MMM d, yyyy") + " at " + CreatedOn.Value.ToString("h:mm:ss tt", CultureInfo.InvariantCulture);
				}
			}
		}
	}
}
