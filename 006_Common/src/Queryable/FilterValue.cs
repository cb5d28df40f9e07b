/*
 * Compares one property, named directly or by a dotted path, with a value using a comparison
 * operator.
 */
using System.Linq;

namespace Common.Queryable
{
  public class FilterValue : Filter
  {
    public string Name { get; set; }
    public object Value { get; set; }
    public FilterValueOperator Operator { get; set; }

    public FilterValue(string name, object value, FilterValueOperator op)
      : base()
    {
      Name = name;
      Value = value;
      Operator = op;
    }
  }
}
