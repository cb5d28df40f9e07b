using System;
using System.Linq;
using System.Reflection;

namespace Lorviren.Cloud.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class DateTimeKindAttribute : Attribute
	{
		private readonly DateTimeKind _kind;

		public DateTimeKindAttribute(DateTimeKind kind)
		{
			_kind = kind;
		}

		public DateTimeKind Kind
		{
			get { return _kind; }
		}

		/// <summary>
		/// Only properties declared on the entity's own type are used (for an EF lazy-loading proxy,
		/// the entity class it derives from), and inherited ones are skipped. The kind is set and the
		/// clock value is unchanged.
		/// </summary>
		public static void Apply(object entity)
		{
			if (entity == null) return;

			var type = entity.GetType();
			if (type.Namespace == "System.Data.Entity.DynamicProxies") type = type.BaseType;
			var dateTimes = type.GetTypeInfo().DeclaredProperties
				.Where(x => x.PropertyType == typeof(DateTime) || x.PropertyType == typeof(DateTime?));

			foreach (var dt in dateTimes)
			{
				var att = dt.GetCustomAttributes(typeof(DateTimeKindAttribute), true).ToArray();

				// Properties without the attribute are left as they are.
				if (att == null || att.Length == 0)
					continue;

				if (!(att[0] is DateTimeKindAttribute conversion))
					continue;

				// A plain DateTime is wrapped so that both types go through the same null check.
				var currentValue = dt.PropertyType == typeof(DateTime?)
					? (DateTime?)dt.GetValue(entity, null)
					: new DateTime?((DateTime)dt.GetValue(entity, null));

				// A null DateTime? is skipped and stays null.
				if (!currentValue.HasValue)
					continue;

				// DateTime.SpecifyKind relabels the kind only: 10:00 Unspecified becomes 10:00 Utc
				// with no shift.
				dt.SetValue(entity, DateTime.SpecifyKind(currentValue.Value, conversion.Kind), null);
			}
		}
	}
}
