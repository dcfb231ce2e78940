/*
 * Supplies ordering, hashing and equality for the PropertyIndex and SeqConfiguration records, a
 * set of curried function wrappers, and a Logger that discards everything. Each comparison walks
 * its fields in a fixed order and returns the first nonzero result, so earlier fields dominate
 * later ones. String fields compare ordinally and option fields go through F#'s generic
 * comparison, where None sorts before any Some. Each hash starts at zero and folds every field
 * into one accumulator with a shift-and-add step. Hashing and equality also cover fields that
 * comparison never reads, such as atc for PropertyIndex and nameValue for SeqConfiguration.
 */
namespace AgensGraphHelpers
{
    /// <summary>
    /// A static class with no fields of its own, so every method's result depends only on its
    /// arguments and on the comparer it fetches or is given.
    /// </summary>
    internal static class ComparisonHelpers
    {
        /// <summary>
        /// Orders two PropertyIndex values by atd, then ate, atf, atg and finally ath, returning as
        /// soon as a field differs. For example, if both atd flags are true and ate is "a" against
        /// "b", the ordinal step returns a negative number and atf is never read. Only the sign is
        /// meaningful: the string steps pass CompareOrdinal's value through unchanged, so callers
        /// must test for &lt; 0 or &gt; 0, not for -1 or 1.
        /// </summary>
        internal static int ComparePropertyIndex(global::FSharp.Data.AgensGraph.PropertyIndex this_, global::FSharp.Data.AgensGraph.PropertyIndex obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int c;
            // Booleans are mapped to 0 and 1, so false sorts before true, and this step yields
            // exactly -1, 0 or 1.
            bool x = this_.atd;
            bool y = obj.atd;
            if ((x ? 1 : 0) < (y ? 1 : 0))
            {
                c = -1;
            }
            else
            {
                // Reached when x is not below y: gives 1 when x is true and y is false, and 0 when
                // both flags match.
                c = ((x ? 1 : 0) > (y ? 1 : 0)) ? 1 : 0;
            }
            // Any nonzero c ends the comparison; only a tie on atd falls through to the string
            // fields.
            if (c < 0)
            {
                return c;
            }
            else
            {
                if (0 < c)
                {
                    return c;
                }
                else
                {
                    // CompareOrdinal compares UTF-16 code units with no culture or case folding,
                    // so "B" sorts before "a". A null string sorts before any non-null one, and
                    // two nulls tie.
                    int c_1 = string.CompareOrdinal(this_.ate, obj.ate);
                    if (c_1 < 0)
                    {
                        return c_1;
                    }
                    else
                    {
                        if (0 < c_1)
                        {
                            return c_1;
                        }
                        else
                        {
                            // Reached only when atd and ate both tie; the same ordinal rules
                            // apply.
                            int c_2 = string.CompareOrdinal(this_.atf, obj.atf);
                            if (c_2 < 0)
                            {
                                return c_2;
                            }
                            else
                            {
                                if (0 < c_2)
                                {
                                    return c_2;
                                }
                                else
                                {
                                    // Last string tiebreaker before the optional ath field
                                    // decides.
                                    int c_3 = string.CompareOrdinal(this_.atg, obj.atg);
                                    if (c_3 < 0)
                                    {
                                        return c_3;
                                    }
                                    else
                                    {
                                        if (0 < c_3)
                                        {
                                            return c_3;
                                        }
                                        else
                                        {
                                            // This overload takes no comparer, so it fetches F#'s
                                            // default generic comparer for the final step.
                                            global::System.Collections.IComparer comp_1 = (global::System.Collections.IComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                            // ath is an optional string: None sorts before any
                                            // Some, and two Somes compare their strings. This
                                            // result is the final answer once every earlier field
                                            // has tied.
                                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<string>>(comp_1, this_.ath, obj.ath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same field order and rules as ComparePropertyIndex, except that the caller's
        /// comp decides the final ath step. The bool and string steps never consult comp, so a
        /// custom comparer cannot change how atd, ate, atf or atg order.
        /// </summary>
        internal static int ComparePropertyIndexWithComparer(global::System.Collections.IComparer comp, global::FSharp.Data.AgensGraph.PropertyIndex this_, global::FSharp.Data.AgensGraph.PropertyIndex objTemp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int c;
            bool x = this_.atd;
            bool y = objTemp.atd;
            if ((x ? 1 : 0) < (y ? 1 : 0))
            {
                c = -1;
            }
            else
            {
                c = ((x ? 1 : 0) > (y ? 1 : 0)) ? 1 : 0;
            }
            if (c < 0)
            {
                return c;
            }
            else
            {
                if (0 < c)
                {
                    return c;
                }
                else
                {
                    int c_1 = string.CompareOrdinal(this_.ate, objTemp.ate);
                    if (c_1 < 0)
                    {
                        return c_1;
                    }
                    else
                    {
                        if (0 < c_1)
                        {
                            return c_1;
                        }
                        else
                        {
                            int c_2 = string.CompareOrdinal(this_.atf, objTemp.atf);
                            if (c_2 < 0)
                            {
                                return c_2;
                            }
                            else
                            {
                                if (0 < c_2)
                                {
                                    return c_2;
                                }
                                else
                                {
                                    int c_3 = string.CompareOrdinal(this_.atg, objTemp.atg);
                                    if (c_3 < 0)
                                    {
                                        return c_3;
                                    }
                                    else
                                    {
                                        if (0 < c_3)
                                        {
                                            return c_3;
                                        }
                                        else
                                        {
                                            // comp is read only here, after all four earlier
                                            // fields have tied.
                                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<string>>(comp, this_.ath, objTemp.ath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hashes a PropertyIndex by folding ath, atg, atf, ate, atd and atc into one int. Each
        /// step sets num = -1640531527 + fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2), so the
        /// running total is mixed before the next field is added. Reordering the steps changes
        /// every hash. Only ath is hashed through comp; the string fields use string.GetHashCode
        /// directly.
        /// </summary>
        internal static int HashPropertyIndex(global::System.Collections.IEqualityComparer comp, global::FSharp.Data.AgensGraph.PropertyIndex this_, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = 0;
            // Worked example: with num at 0 both shifts give 0, so num becomes -1640531527 plus
            // ath's hash. If that hash were 10, num would be -1640531517.
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<string>>(comp, this_.ath) + ((num << 6) + (num >> 2)));
            string y = this_.atg;
            int atgHash;
            // A null string contributes 0 rather than throwing, so it feeds the same value into
            // the mix as a string whose hash happens to be 0.
            if (y != null)
            {
                atgHash = y.GetHashCode();
            }
            else
            {
                atgHash = 0;
            }
            // The sums can exceed the int range; in C#'s default unchecked context they wrap
            // rather than throw. num >> 2 is an arithmetic shift, so a negative total keeps its
            // sign bits.
            num = -1640531527 + (atgHash + ((num << 6) + (num >> 2)));
            string y_1 = this_.atf;
            int atfHash;
            if (y_1 != null)
            {
                atfHash = y_1.GetHashCode();
            }
            else
            {
                atfHash = 0;
            }
            num = -1640531527 + (atfHash + ((num << 6) + (num >> 2)));
            string y_2 = this_.ate;
            int ateHash;
            if (y_2 != null)
            {
                ateHash = y_2.GetHashCode();
            }
            else
            {
                ateHash = 0;
            }
            num = -1640531527 + (ateHash + ((num << 6) + (num >> 2)));
            // atd adds 1 when true and 0 when false.
            num = -1640531527 + ((this_.atd ? 1 : 0) + ((num << 6) + (num >> 2)));
            // atc enters the hash even though neither comparison reads it.
            string y_3 = this_.atc;
            int atcHash;
            if (y_3 != null)
            {
                atcHash = y_3.GetHashCode();
            }
            else
            {
                atcHash = 0;
            }
            num = -1640531527 + (atcHash + ((num << 6) + (num >> 2)));
            return num;
        }
        /// <summary>
        /// Orders SeqConfiguration values by minValue, maxValue, cycleFlag, cacheSize and then
        /// incrementStep, stopping at the first nonzero result. Every field is an F# option, so
        /// None sorts before Some; for example, minValue None against Some 1 returns a negative
        /// value without reading maxValue. nameValue, tempFlag and createIfNotExistsFlag take no
        /// part, so two configurations with different names can compare as 0.
        /// </summary>
        internal static int CompareSeqConfiguration(global::FSharp.Data.AgensGraph.SeqConfiguration this_, global::FSharp.Data.AgensGraph.SeqConfiguration obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // This overload has no comparer parameter, so each step fetches F#'s default generic
            // comparer itself.
            global::System.Collections.IComparer comp = (global::System.Collections.IComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            global::Microsoft.FSharp.Core.FSharpOption<long> x = this_.minValue;
            global::Microsoft.FSharp.Core.FSharpOption<long> y = obj.minValue;
            // Two Some values compare their contained longs numerically, so Some -5 sorts before
            // Some 3.
            int c = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, x, y);
            if (c < 0)
            {
                return c;
            }
            else
            {
                if (0 < c)
                {
                    return c;
                }
                else
                {
                    global::System.Collections.IComparer comp_1 = (global::System.Collections.IComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    global::Microsoft.FSharp.Core.FSharpOption<long> x_1 = this_.maxValue;
                    global::Microsoft.FSharp.Core.FSharpOption<long> y_1 = obj.maxValue;
                    int c_1 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp_1, x_1, y_1);
                    if (c_1 < 0)
                    {
                        return c_1;
                    }
                    else
                    {
                        if (0 < c_1)
                        {
                            return c_1;
                        }
                        else
                        {
                            global::System.Collections.IComparer comp_2 = (global::System.Collections.IComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                            global::Microsoft.FSharp.Core.FSharpOption<bool> x_2 = this_.cycleFlag;
                            global::Microsoft.FSharp.Core.FSharpOption<bool> y_2 = obj.cycleFlag;
                            // For option<bool> the order is None, then Some false, then Some true.
                            int c_2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp_2, x_2, y_2);
                            if (c_2 < 0)
                            {
                                return c_2;
                            }
                            else
                            {
                                if (0 < c_2)
                                {
                                    return c_2;
                                }
                                else
                                {
                                    global::System.Collections.IComparer comp_3 = (global::System.Collections.IComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                    global::Microsoft.FSharp.Core.FSharpOption<uint> x_3 = this_.cacheSize;
                                    global::Microsoft.FSharp.Core.FSharpOption<uint> y_3 = obj.cacheSize;
                                    // cacheSize holds unsigned values, so Some values order by
                                    // unsigned magnitude.
                                    int c_3 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<uint>>(comp_3, x_3, y_3);
                                    if (c_3 < 0)
                                    {
                                        return c_3;
                                    }
                                    else
                                    {
                                        if (0 < c_3)
                                        {
                                            return c_3;
                                        }
                                        else
                                        {
                                            global::System.Collections.IComparer comp_4 = (global::System.Collections.IComparer)global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                            global::Microsoft.FSharp.Core.FSharpOption<int> x_4 = this_.incrementStep;
                                            global::Microsoft.FSharp.Core.FSharpOption<int> y_4 = obj.incrementStep;
                                            // incrementStep decides the result only when all four
                                            // earlier fields tie. It is a signed int, so a
                                            // negative step sorts below a positive one.
                                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<int>>(comp_4, x_4, y_4);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same five-field order as CompareSeqConfiguration, but every option step uses
        /// the caller's comp. A comparer passed down from an outer structural comparison therefore
        /// governs each field.
        /// </summary>
        internal static int CompareSeqConfigurationWithComparer(global::System.Collections.IComparer comp, global::FSharp.Data.AgensGraph.SeqConfiguration this_, global::FSharp.Data.AgensGraph.SeqConfiguration objTemp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            global::Microsoft.FSharp.Core.FSharpOption<long> x = this_.minValue;
            global::Microsoft.FSharp.Core.FSharpOption<long> y = objTemp.minValue;
            int c = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, x, y);
            if (c < 0)
            {
                return c;
            }
            else
            {
                if (0 < c)
                {
                    return c;
                }
                else
                {
                    global::Microsoft.FSharp.Core.FSharpOption<long> x_1 = this_.maxValue;
                    global::Microsoft.FSharp.Core.FSharpOption<long> y_1 = objTemp.maxValue;
                    int c_1 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, x_1, y_1);
                    if (c_1 < 0)
                    {
                        return c_1;
                    }
                    else
                    {
                        if (0 < c_1)
                        {
                            return c_1;
                        }
                        else
                        {
                            global::Microsoft.FSharp.Core.FSharpOption<bool> x_2 = this_.cycleFlag;
                            global::Microsoft.FSharp.Core.FSharpOption<bool> y_2 = objTemp.cycleFlag;
                            int c_2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, x_2, y_2);
                            if (c_2 < 0)
                            {
                                return c_2;
                            }
                            else
                            {
                                if (0 < c_2)
                                {
                                    return c_2;
                                }
                                else
                                {
                                    global::Microsoft.FSharp.Core.FSharpOption<uint> x_3 = this_.cacheSize;
                                    global::Microsoft.FSharp.Core.FSharpOption<uint> y_3 = objTemp.cacheSize;
                                    int c_3 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<uint>>(comp, x_3, y_3);
                                    if (c_3 < 0)
                                    {
                                        return c_3;
                                    }
                                    else
                                    {
                                        if (0 < c_3)
                                        {
                                            return c_3;
                                        }
                                        else
                                        {
                                            global::Microsoft.FSharp.Core.FSharpOption<int> x_4 = this_.incrementStep;
                                            global::Microsoft.FSharp.Core.FSharpOption<int> y_4 = objTemp.incrementStep;
                                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<int>>(comp, x_4, y_4);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Folds incrementStep, cacheSize, cycleFlag, maxValue, minValue, createIfNotExistsFlag,
        /// tempFlag and nameValue into one int, using the same shift-and-add step as
        /// HashPropertyIndex. These are exactly the eight fields EqualSeqConfiguration checks, so
        /// values it judges equal also hash alike, provided comp's hashing agrees with its
        /// equality.
        /// </summary>
        internal static int HashSeqConfiguration(global::System.Collections.IEqualityComparer comp, global::FSharp.Data.AgensGraph.SeqConfiguration this_, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = 0;
            global::Microsoft.FSharp.Core.FSharpOption<int> x = this_.incrementStep;
            // The option fields are hashed through comp. Because num starts at 0, this first step
            // reduces to -1640531527 plus the hash of incrementStep.
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<int>>(comp, x) + ((num << 6) + (num >> 2)));
            global::Microsoft.FSharp.Core.FSharpOption<uint> x_1 = this_.cacheSize;
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<uint>>(comp, x_1) + ((num << 6) + (num >> 2)));
            global::Microsoft.FSharp.Core.FSharpOption<bool> x_2 = this_.cycleFlag;
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, x_2) + ((num << 6) + (num >> 2)));
            global::Microsoft.FSharp.Core.FSharpOption<long> x_3 = this_.maxValue;
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, x_3) + ((num << 6) + (num >> 2)));
            global::Microsoft.FSharp.Core.FSharpOption<long> x_4 = this_.minValue;
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, x_4) + ((num << 6) + (num >> 2)));
            global::Microsoft.FSharp.Core.FSharpOption<bool> x_5 = this_.createIfNotExistsFlag;
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, x_5) + ((num << 6) + (num >> 2)));
            global::Microsoft.FSharp.Core.FSharpOption<bool> x_6 = this_.tempFlag;
            num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, x_6) + ((num << 6) + (num >> 2)));
            // nameValue is hashed with string.GetHashCode, not comp, and a null name maps to 0. On
            // .NET Core string hashes are randomized per process, so this result can change
            // between runs.
            string y = this_.nameValue;
            int nameHash;
            if (y != null)
            {
                nameHash = y.GetHashCode();
            }
            else
            {
                nameHash = 0;
            }
            // nameValue is mixed in last, so it passes through no further shifts.
            num = -1640531527 + (nameHash + ((num << 6) + (num >> 2)));
            return num;
        }
        /// <summary>
        /// Returns true only when all eight fields match. It checks nameValue first and stops at
        /// the first mismatch. Unlike the comparisons, it reads nameValue, tempFlag and
        /// createIfNotExistsFlag, so two values can compare as 0 and still be unequal.
        /// </summary>
        internal static bool EqualSeqConfiguration(global::FSharp.Data.AgensGraph.SeqConfiguration this_, global::FSharp.Data.AgensGraph.SeqConfiguration that, global::System.Collections.IEqualityComparer comp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // The static string.Equals is ordinal and null-safe: two null names are equal, and
            // null never equals a non-null name.
            if (string.Equals(this_.nameValue, that.nameValue))
            {
                // The option fields go through comp: None equals only None, and two Somes are
                // equal when their contents are.
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, this_.tempFlag, that.tempFlag))
                {
                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, this_.createIfNotExistsFlag, that.createIfNotExistsFlag))
                    {
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, this_.minValue, that.minValue))
                        {
                            if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<long>>(comp, this_.maxValue, that.maxValue))
                            {
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<bool>>(comp, this_.cycleFlag, that.cycleFlag))
                                {
                                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<uint>>(comp, this_.cacheSize, that.cacheSize))
                                    {
                                        // Once all earlier fields have matched, incrementStep
                                        // alone decides the answer.
                                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<int>>(comp, this_.incrementStep, that.incrementStep);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Wraps an FSharpFunc&lt;ulong, string&gt; and forwards each call unchanged, so the result
        /// is whatever Inner returns for the same value.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class UlongToStringClosure : global::Microsoft.FSharp.Core.FSharpFunc<ulong, string>
        {
            /// <summary>
            /// Assigned by the constructor and hidden from the debugger's variable views.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<ulong, string> Inner;
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal UlongToStringClosure(global::Microsoft.FSharp.Core.FSharpFunc<ulong, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(ulong value)
            {
                return this.Inner.Invoke(value);
            }
        }
        /// <summary>
        /// Adapts a curried ushort -&gt; ulong -&gt; string function. Applying it to a ushort runs
        /// Inner's first step and returns the resulting function wrapped in a new
        /// UlongToStringClosure.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class UshortToUlongStringClosure : global::Microsoft.FSharp.Core.FSharpFunc<ushort, global::Microsoft.FSharp.Core.FSharpFunc<ulong, string>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<ushort, global::Microsoft.FSharp.Core.FSharpFunc<ulong, string>> Inner;
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal UshortToUlongStringClosure(global::Microsoft.FSharp.Core.FSharpFunc<ushort, global::Microsoft.FSharp.Core.FSharpFunc<ulong, string>> inner)
            {
                this.Inner = inner;
            }
            public override global::Microsoft.FSharp.Core.FSharpFunc<ulong, string> Invoke(ushort value)
            {
                // Inner runs immediately with the ushort, so any work or exception in its first
                // step happens at this call, not when the ulong is supplied.
                global::Microsoft.FSharp.Core.FSharpFunc<ulong, string> next = this.Inner.Invoke(value);
                // Each call allocates a separate wrapper around that call's partial result.
                return new global::AgensGraphHelpers.ComparisonHelpers.UlongToStringClosure(
                       next
                       );
            }
        }
        /// <summary>
        /// Forwards each ushort straight to Inner. This is the final step of the uint -&gt; ushort
        /// -&gt; string chain built by UintToUshortStringClosure.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class UshortToStringClosure : global::Microsoft.FSharp.Core.FSharpFunc<ushort, string>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<ushort, string> Inner;
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal UshortToStringClosure(global::Microsoft.FSharp.Core.FSharpFunc<ushort, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(ushort value)
            {
                return this.Inner.Invoke(value);
            }
        }
        /// <summary>
        /// Adapts a curried uint -&gt; ushort -&gt; string function. Supplying the uint yields a
        /// UshortToStringClosure around Inner's partial result, so the string is produced only once
        /// the ushort is also given.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class UintToUshortStringClosure : global::Microsoft.FSharp.Core.FSharpFunc<uint, global::Microsoft.FSharp.Core.FSharpFunc<ushort, string>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<uint, global::Microsoft.FSharp.Core.FSharpFunc<ushort, string>> Inner;
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal UintToUshortStringClosure(global::Microsoft.FSharp.Core.FSharpFunc<uint, global::Microsoft.FSharp.Core.FSharpFunc<ushort, string>> inner)
            {
                this.Inner = inner;
            }
            public override global::Microsoft.FSharp.Core.FSharpFunc<ushort, string> Invoke(uint value)
            {
                // Inner runs now with the uint; the ushort step is deferred to the returned
                // wrapper.
                global::Microsoft.FSharp.Core.FSharpFunc<ushort, string> next = this.Inner.Invoke(value);
                return new global::AgensGraphHelpers.ComparisonHelpers.UshortToStringClosure(
                       next
                       );
            }
        }
        /// <summary>
        /// A Logger that produces no output, for callers that must pass a Logger but want commands
        /// discarded.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Serializable()]
        internal sealed class NullLogger : global::FSharp.Data.AgensGraph.Logger
        {
            /// <summary>
            /// An explicit interface implementation, so it is reachable only through a Logger-typed
            /// reference. The body reads neither the command nor the parameters.
            /// </summary>
            void global::FSharp.Data.AgensGraph.Logger.LogCommand(string command, global::System.Collections.Generic.IEnumerable<global::FSharp.Data.AgensGraph.Parameter> parameters)
            {
            }
        }
    }
}
