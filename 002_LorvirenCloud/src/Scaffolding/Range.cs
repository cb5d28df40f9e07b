/*
 * A generic bounds pair with checks that depend only on CompareTo. Both ends are inclusive. The
 * containment checks first require both ranges to be valid (Minimum not above Maximum).
 */
using System;

namespace Lorviren.Cloud.Scaffolding
{
    public class Range<T> where T:IComparable<T>
    {
        public Range()
        {
            
        }

        public Range(T min, T max)
        {
            Minimum = min;
            Maximum = max;
        }

        public T Minimum { get; set; }
        public T Maximum { get; set; }

        public override string ToString()
        {
            return string.Format("[{0} - {1}]", Minimum, Maximum);
        }

        public bool IsValid()
        {
            // Example: [1 - 5] is valid and [5 - 1] is not. A reference-type T with a null Minimum
            // throws here.
            return Minimum.CompareTo(Maximum) <= 0;
        }

        public bool ContainsValue(T value)
        {
            // Inclusive at both ends, so [1 - 5] contains both 1 and 5.
            return (Minimum.CompareTo(value) <= 0) && (value.CompareTo(Maximum) <= 0);
        }

        public bool IsInsideRange(Range<T> range)
        {
            // Asks whether this range lies within the argument: [2 - 3].IsInsideRange([1 - 5]) is
            // true. It is false if either range is invalid.
            return this.IsValid() && range.IsValid() && range.ContainsValue(Minimum) && range.ContainsValue(Maximum);
        }

        public bool ContainsRange(Range<T> range)
        {
            // The mirror of IsInsideRange: [1 - 5].ContainsRange([2 - 3]) is true.
            return this.IsValid() && range.IsValid() && this.ContainsValue(range.Minimum)&&this.ContainsValue(range.Maximum);
        }
    }
}
