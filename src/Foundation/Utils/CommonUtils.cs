/*
 * Reads a property name from a lambda body, so callers can name a property without a string
 * literal.
 */
using System;
using System.Linq.Expressions;

namespace Quest.Tuning.Common.Foundation.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// The name of the property in an expression such as () => Property.
        /// </summary>
        public static string GetPropertyName<TProperty>(Expression<Func<TProperty>> aProperty)
        {
            Expression body = aProperty.Body;
            // A value-type property boxed to object arrives wrapped in a Convert node; unwrapping
            // it reaches the member access.
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            // A field passes as well, since it is a MemberExpression too; a method call throws.
            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property.", "aProperty");
            }
            return member.Member.Name;
        }
    }
}
