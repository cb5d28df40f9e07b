/*
 * Abstract base for the stored models here, such as Credentials, Department and License. It
 * supplies the integer Id, creation and modification times and authors, and a deletion flag. The
 * serialization callback hooks it declares are inherited by every derived model.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Lorviren.Cloud.Attributes;
using System.Runtime.Serialization;

namespace Lorviren.Cloud.Models
{
	public abstract class BaseModel 
	{
		/// <summary>
		///     The Id of the resource
		/// </summary>
		public int		Id 		{ get; set;	}

		[DateTimeKind(DateTimeKind.Utc)]
		[ReadOnly(true)]
		public DateTime? CreatedOn { get; set; }

		[DateTimeKind(DateTimeKind.Utc)]
		[ReadOnly(true)]
		public DateTime? ModifiedOn { get; set; }

		[ReadOnly(true)]
		public string CreatedBy { get; set; }

		[ReadOnly(true)]
		public string ModifiedBy { get; set; }

		/// <summary>
		///		Is deleted?
		/// </summary>
		public bool IsDeleted { get; set; }

		/// <summary>
		/// All four callbacks have empty bodies. A serializer that honors these attributes calls
		/// them around each write and read, so any logic added here runs for every derived model.
		/// </summary>
		[OnSerializing]
		internal void OnSerializingMethod(StreamingContext context) {}

		[OnSerializedAttribute]
		internal void OnSerializedMethod(StreamingContext context) { }

		[OnDeserializing]
		internal void OnDeserializingMethod(StreamingContext context) { }

		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context) { }
    }
}
