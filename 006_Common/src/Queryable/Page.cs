/*
 * Holds how many items to skip and how many to take.
 */
using System.Linq;

namespace Common.Queryable
{
  public class Page
  {
    public int Start { get; set; }
    public int Length { get; set; }

    public Page(int start, int length)
    {
      Start = start;
      Length = length;
    }
  }
}
