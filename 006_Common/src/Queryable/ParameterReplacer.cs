/*
 * Rewrites a lambda so one parameter is swapped for another throughout, letting a predicate
 * written with its own parameter be merged into a larger expression built on a shared parameter.
 */
using System.Linq;
using System.Linq.Expressions;

namespace Common.Queryable
{
  public static class ParameterReplacer
  {
    public static Expression<T> Replace<T>(Expression<T> expression, ParameterExpression source, ParameterExpression target)
    {
      return new ParameterReplacerVisitor(source, target).VisitAndConvert(expression);
    }

    private class ParameterReplacerVisitor : ExpressionVisitor
    {
      private ParameterExpression _Source { get; set; }
      private ParameterExpression _Target { get; set; }

      public ParameterReplacerVisitor(ParameterExpression source, ParameterExpression target)
      {
        _Source = source;
        _Target = target;
      }

      internal Expression<T> VisitAndConvert<T>(Expression<T> root)
      {
        return (Expression<T>)VisitLambda(root);
      }

      /// <summary>
      /// Rebuilds the lambda with the swapped parameter list as well as the visited body, so the
      /// new lambda declares the parameter its body now uses.
      /// </summary>
      protected override Expression VisitLambda<T>(Expression<T> node)
      {
        var parameters = new ParameterExpression[node.Parameters.Count];
        for (int i = 0; i < parameters.Length; i++)
          parameters[i] = (node.Parameters[i] == _Source) ? _Target : node.Parameters[i];

        return Expression.Lambda<T>(Visit(node.Body), parameters);
      }

      protected override Expression VisitParameter(ParameterExpression node)
      {
        // Matched by reference, so a different parameter with the same name and type is left
        // alone.
        if (node != _Source)
          return base.VisitParameter(node);

        return _Target;
      }
    }
  }
}
