/*
 * Extracts the name of the member a lambda refers to, such as "Name" from x => x.Name. Value-type
 * members are boxed to object, so their body arrives as a Convert UnaryExpression whose operand
 * GetMemberName unwraps.
 */
using System;
using System.Linq.Expressions;

namespace Lorviren.Cloud.Utils
{
    public static class ReflectionUtils
    {
        private static string GetMemberName(UnaryExpression unaryExpression)
        {
            if (unaryExpression.Operand is MethodCallExpression) 
            {
                var methodExpression = (MethodCallExpression)unaryExpression.Operand;
                return methodExpression.Method.Name;
            }

            // Any other operand kind fails this cast with InvalidCastException rather than
            // ArgumentException.
            return ((MemberExpression)unaryExpression.Operand).Member.Name;
        }

        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentException("The expression cannot be null.");
            }

            if (expression.Body is MemberExpression) 
            {
                var memberExpression = (MemberExpression)expression.Body;
                return memberExpression.Member.Name;
            }

            if (expression.Body is MethodCallExpression)
            {
                var methodExpression = (MethodCallExpression)expression.Body;
                // For x => x.ToString(), this returns "ToString".
                return methodExpression.Method.Name;
            }

            if (expression.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)expression.Body;
                return GetMemberName(unaryExpression);
            }

            throw new ArgumentException("Invalid expression");

        }
    }
}
