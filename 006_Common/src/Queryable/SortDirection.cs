/*
 * Chooses ascending or descending order for one sort key.
 */
using System.Linq;

namespace Common.Queryable
{
  public enum SortDirection
  {
    Ascending,
    Descending
  }
}
