/*
 * Property attribute carrying one flag; unlike the field attributes here, it does not derive from
 * LorviRenAttribute.
 */
using System;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ReadOnlyAttribute : System.Attribute
	{
		public bool IsReadOnly { 
			get;
			protected set;
		}

		public ReadOnlyAttribute (bool value)
		{
			IsReadOnly = value;
		}
	}
}
