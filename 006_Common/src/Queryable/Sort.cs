/*
 * Names a property to order by and the direction to order it in.
 */
using System.Linq;

namespace Common.Queryable
{
  public class Sort
  {
    public string Name { get; set; }
    public SortDirection Direction { get; set; }

    public Sort(string name, SortDirection direction)
    {
      Name = name;
      Direction = direction;
    }
  }
}
