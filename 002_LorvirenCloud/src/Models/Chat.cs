/*
 * Pairs two integer user ids under a string identifier.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Lorviren.Cloud.Models
{
	public class Chat
	{
		public int User1 { get; set; }

		public int User2 { get; set; }
		public string Id { get; set; }


	}
}
