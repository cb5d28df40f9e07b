/*
 * Wraps a typed predicate lambda so a ready-made expression can sit in a filter tree.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Common.Queryable
{
  public class FilterExpression<T> : Filter
  {
    public Expression<Func<T, bool>> Expression { get; set; }

    public FilterExpression(Expression<Func<T, bool>> expression)
      : base()
    {
      Expression = expression;
    }
  }
}
