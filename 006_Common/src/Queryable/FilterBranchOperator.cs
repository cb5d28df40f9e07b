/*
 * Logical operator that combines the two sides of a filter branch.
 */
using System.Linq;

namespace Common.Queryable
{
  public enum FilterBranchOperator
  {
    And,
    Or
  }
}
