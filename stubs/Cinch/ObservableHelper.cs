// Stand-in for Cinch's ObservableHelper.CreateArgs: builds the PropertyChangedEventArgs for the
// property named by a lambda (x => x.Property), so property names are not written as strings.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cinch
{
    public static class ObservableHelper
    {
        public static PropertyChangedEventArgs CreateArgs<T>(Expression<Func<T, object>> propertyExpression)
        {
            return new PropertyChangedEventArgs(GetPropertyName(propertyExpression));
        }

        internal static string GetPropertyName<T>(Expression<Func<T, object>> propertyExpression)
        {
            Expression body = propertyExpression.Body;
            // Value-type properties arrive boxed: x => (object)x.Property.
            UnaryExpression convert = body as UnaryExpression;
            if (convert != null)
            {
                body = convert.Operand;
            }
            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property, as in x => x.Property.", "propertyExpression");
            }
            return member.Member.Name;
        }
    }
}
