/*
 * Pairs a button label with a parameterless callback; the one-argument constructor sets only the
 * label, leaving Callback null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace Lorviren.Cloud.Models
{
	public class DialogButton
	{
		public string Label { get; set; }
		public System.Action Callback { get; set; }

		public DialogButton(){}
		public DialogButton(string label){
			this.Label = label;
		}
	}
}
