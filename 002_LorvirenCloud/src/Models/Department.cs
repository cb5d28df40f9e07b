/*
 * A named department stored as a model, with a shared NONE placeholder.
 */
namespace Lorviren.Cloud.Models
{
	public class Department : BaseModel
	{
		public string Name { get; set; }

		/// <summary>
		/// NONE is one static instance with Id 0, so every use shares the same object and any
		/// change to its properties is seen by all of them.
		/// </summary>
		public static Department NONE = new Department() 
		{
			Id = 0,
			Name = "None"
		};
	}
}
