/*
 * Merges two immutable F# maps by folding every binding of m2 into m1, so on a shared key m2's
 * value wins.
 */
using Microsoft.FSharp.Collections;

namespace FSharp.Data.AgensGraph
{
    public static class Map
    {
        public static FSharpMap<TKey, TValue> merge<TKey, TValue>(FSharpMap<TKey, TValue> m1, FSharpMap<TKey, TValue> m2)
        {
            // Fold starts from m1 and visits m2's bindings; for example, m1 {a:1} and m2 {a:2;
            // b:3} give {a:2; b:3}.
            return MapModule.Fold<TKey, TValue, FSharpMap<TKey, TValue>>(new MergeFolder<TKey, TValue>(), m1, m2);
        }

        internal sealed class MergeFolder<TKey, TValue> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpMap<TKey, TValue>, TKey, TValue, FSharpMap<TKey, TValue>>
        {
            internal MergeFolder()
            {
            }

            public override FSharpMap<TKey, TValue> Invoke(FSharpMap<TKey, TValue> acc, TKey key, TValue value)
            {
                // Add replaces any existing binding for the key.
                return acc.Add(key, value);
            }
        }
    }
}
