/*
 * Abstract base for the nodes that make up a query filter tree.
 */
using System.Linq;
using System.Linq.Expressions;

namespace Common.Queryable
{
  public abstract class Filter
  {
    protected Filter()
    {
    }
  }
}
