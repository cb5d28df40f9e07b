using System;
using System.ComponentModel;

namespace Lorviren.Cloud.Web.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Uses reflection to set a property value.
        /// Supports nullable types.  If you pass a nullable type, then set the Value, it will pass in that value as the type.
        /// If you pass a nullable type and it's null, the property is set to null.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void SetValueFromString(this object target, string propertyName, string propertyValue)
        {
            // Throws NullReferenceException when target has no public property with this name.
            var prop = target.GetType().GetProperty(propertyName);
            var propType = prop.PropertyType;

            if (propType.IsGenericType && propType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (propertyValue == null)
                {
                    prop.SetValue(target, null, null);
                    return;
                }
                // A nullable property that gets a value is converted to its underlying type, such
                // as int for int?.
                propType = new NullableConverter(prop.PropertyType).UnderlyingType;
            }

            if (propType == typeof(Guid))
            {
                prop.SetValue(target, new Guid(propertyValue), null);
            }
            else if (propType.IsEnum)
            {
                // Enums must be given as their integer value, for example "2", not the member
                // name.
                var intVal =
                    int.Parse(propertyValue);
                prop.SetValue(target, Enum.ToObject(propType, intVal), null);
            }
            else
            {
                // Convert.ChangeType parses with the current culture, so number and date formats
                // depend on the thread.
                prop.SetValue(target, Convert.ChangeType(propertyValue, propType), null);
            }
        }
    }
}
