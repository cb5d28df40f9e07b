/*
 * Base for the field attributes here: each subclass passes its KEY_NAME constant as Name and its
 * constructor argument as Value.
 */
using System;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Field)]
	public abstract class LorviRenAttribute : Attribute
	{
		public String Name {
			get;
			protected set;
		}		

		public Object Value {
			get;
			protected set;
		}

		public LorviRenAttribute (String name, Object value)
		{
			Name = name;
			Value = value;
		}
	}
}
