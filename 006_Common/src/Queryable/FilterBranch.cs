/*
 * Joins two filters with And or Or, and builds right-nested chains from a list of filters.
 */
using System;
using System.Linq;

namespace Common.Queryable
{
  public class FilterBranch : Filter
  {
    public Filter Branch1 { get; set; }
    public FilterBranchOperator Operator { get; set; }
    public Filter Branch2 { get; set; }

    public FilterBranch(Filter branch1, Filter branch2, FilterBranchOperator op)
      : base()
    {
      Branch1 = branch1;
      Branch2 = branch2;
      Operator = op;
    }

    public static Filter JoinAnd(params Filter[] filters)
    {
      return Join(FilterBranchOperator.And, filters);
    }

    public static Filter JoinOr(params Filter[] filters)
    {
      return Join(FilterBranchOperator.Or, filters);
    }

    /// <summary>
    /// Recurses on the tail: for A, B, C the result is Branch(A, Branch(B, C)). An empty list gives
    /// null, and a single filter is returned unchanged.
    /// </summary>
    public static Filter Join(FilterBranchOperator op, params Filter[] filters)
    {
      if (filters.Length == 0)
        return null;

      if (filters.Length == 1)
        return filters[0];

      var newFilters = new Filter[filters.Length - 1];
      Array.Copy(filters, 1, newFilters, 0, newFilters.Length);

      return new FilterBranch(filters[0], Join(op, newFilters), op);
    }
  }
}
