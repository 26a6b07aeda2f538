/*
 * Compares lists as unordered collections: they are equal when the counts match and every item of
 * x is found in y. The hash combines item hashes by XOR, so it doesn't depend on order either.
 */
using System.Collections.Generic;

namespace Pipemania
{
    public class ListComparer<T> : IEqualityComparer<List<T>>
    {
        public bool Equals(List<T> x, List<T> y)
        {
            if (x.Count != y.Count)
            {
                return false;
            }

            foreach (T component in x)
            {
                if (!y.Contains(component))
                {
                    return false;
                }
            }

            return true;
        }

        public int GetHashCode(List<T> obj)
        {
            int result = 0;

            foreach (T component in obj)
            {
                // XOR ignores order, so [left, right] and [right, left] get the same hash, which
                // matches Equals.
                result ^= component.GetHashCode();
            }

            return result;
        }
    }
}
