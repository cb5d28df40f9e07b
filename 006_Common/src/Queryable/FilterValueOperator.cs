/*
 * Comparison operators that a filter value can apply to its property.
 */
namespace Common.Queryable
{
  public enum FilterValueOperator
  {
    EqualTo,
    NotEqualTo,
    LessThan,
    LessThanOrEqualTo,
    GreaterThan,
    GreaterThanOrEqualTo,
    Contains
  }
}
