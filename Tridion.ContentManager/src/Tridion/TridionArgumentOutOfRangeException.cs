/*
 * Out-of-range argument error that never wraps an inner exception; the second constructor adds
 * value and bounds, so ("count", 9, 0, 5) reads The value 9 of 'count' is not between 0 and 5.
 */
using System;

namespace Tridion
{
    [Serializable]
    public class TridionArgumentOutOfRangeException : TridionException
    {
        public TridionArgumentOutOfRangeException(string argumentName)
            : base(String.Format("The value of '{0}' is out of range.", argumentName), null)
        {
        }

        public TridionArgumentOutOfRangeException(string argumentName, int actualValue, int minValue, int maxValue)
            : base(String.Format("The value {1} of '{0}' is not between {2} and {3}.", argumentName, actualValue, minValue, maxValue), null)
        {
        }
    }
}
