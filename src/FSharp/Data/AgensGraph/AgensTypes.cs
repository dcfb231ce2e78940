/*
 * Holds two immutable data types with structural equality, ordering and hashing. EdgeRange is a
 * two-case union: its Range case carries an optional minimum and maximum, and its Exact case
 * carries one hop count. SeqConfiguration is an eight-field record made of a name and optional
 * settings. Both types order values case tag first and then field by field, so sorting and set or
 * map use is deterministic. EdgeRange computes all of its equality, comparison and hashing itself.
 * SeqConfiguration hands the later part of its comparison, its comparer-based equality and its
 * hashing to ComparisonHelpers.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using AgensGraphHelpers;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Abstract base of the union; the nested Range and Exact subclasses are its only cases. The
    /// Tag property, which is 0 for Range and 1 for Exact, is the first key in every comparison.
    /// Because the base constructor is internal, code outside this assembly gets values only
    /// through NewRange and NewExact.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class EdgeRange : IEquatable<EdgeRange>, global::System.Collections.IStructuralEquatable, global::System.IComparable<EdgeRange>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Range case: either bound may be None, which leaves that side open.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(EdgeRange.RangeDebugView))]
        [SpecialName]
        public class Range : EdgeRange
        {
            /// <summary>
            /// Backing field read directly by the debug view and by the equality, comparison and
            /// hashing members, bypassing the min property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<int> _min;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<int> _max;

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpOption<int> min
            {
                [DebuggerNonUserCode]
                get
                {
                    return _min;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<int> max
            {
                [DebuggerNonUserCode]
                get
                {
                    return _max;
                }
            }

            /// <summary>
            /// Internal, so callers outside the assembly go through EdgeRange.NewRange; no check is
            /// made that min is at most max.
            /// </summary>
            [DebuggerNonUserCode]
            internal Range(FSharpOption<int> _min, FSharpOption<int> _max)
            {
                this._min = _min;
                this._max = _max;
            }
        }

        /// <summary>
        /// Exact case: a single fixed hop count, with no validation of sign or size.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(EdgeRange.ExactDebugView))]
        [SpecialName]
        public class Exact : EdgeRange
        {
            /// <summary>
            /// Backing field compared directly as an int by CompareTo(object, IComparer) and
            /// Equals, and added raw into the hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _hops;

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int hops
            {
                [DebuggerNonUserCode]
                get
                {
                    return _hops;
                }
            }

            [DebuggerNonUserCode]
            internal Exact(int _hops)
            {
                this._hops = _hops;
            }
        }

        /// <summary>
        /// Debugger proxy for a Range that shows min and max by reading the private fields of the
        /// wrapped object.
        /// </summary>
        [SpecialName]
        internal class RangeDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Range _obj;

            [DebuggerNonUserCode]
            public RangeDebugView(Range obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpOption<int> min
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._min;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<int> max
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._max;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for an Exact that shows its hop count.
        /// </summary>
        [SpecialName]
        internal class ExactDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Exact _obj;

            [DebuggerNonUserCode]
            public ExactDebugView(Exact obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int hops
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._hops;
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsRange
        {
            [DebuggerNonUserCode]
            get
            {
                return this is Range;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsExact
        {
            [DebuggerNonUserCode]
            get
            {
                return this is Exact;
            }
        }

        /// <summary>
        /// Case index used to order cases: Range is 0 and Exact is 1, so any Range sorts before any
        /// Exact.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return (!(this is Exact)) ? 0 : 1;
            }
        }

        [DebuggerNonUserCode]
        internal EdgeRange()
        {
        }

        /// <summary>
        /// Factory for the Range case; the argument order is min and then max, matching the field
        /// indexes 0 and 1 in the mapping attributes.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static EdgeRange NewRange(FSharpOption<int> _min, FSharpOption<int> _max)
        {
            return new Range(_min, _max);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static EdgeRange NewExact(int _hops)
        {
            return new Exact(_hops);
        }

        /// <summary>
        /// Text shown by the DebuggerDisplay attribute, produced by F# structured printing of this
        /// value.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EdgeRange, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Renders the value with F# "%+A" formatting, for example the case name followed by its
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EdgeRange, string>, Unit, string, string, EdgeRange>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Ordering rules: a null argument sorts below any instance, and different cases compare by
        /// tag difference, so Range versus Exact gives 0 - 1 = -1. Two Range values compare min
        /// first and fall back to max only when the mins tie. Two Exact values compare their hop
        /// counts.
        /// </summary>
        public int CompareTo(EdgeRange obj)
        {
            if (this != (EdgeRange)null)
            {
                if ((object)obj != null)
                {
                    int thisTag = Tag;
                    int otherTag = obj.Tag;
                    if (thisTag == otherTag)
                    {
                        if (this is Range)
                        {
                            Range range = (Range)this;
                            Range otherRange = (Range)obj;
                            // F# generic comparison orders None before any Some, so an open lower
                            // bound sorts first; a nonzero result here decides the order without
                            // looking at max.
                            int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, range._min, otherRange._min);
                            if (num3 < 0)
                            {
                                return num3;
                            }
                            if (num3 > 0)
                            {
                                return num3;
                            }
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, range._max, otherRange._max);
                        }
                        Exact exact = (Exact)this;
                        Exact otherExact = (Exact)obj;
                        return ((global::System.Collections.IComparer)LanguagePrimitives.GenericComparer).Compare(exact._hops, otherExact._hops);
                    }
                    // Tags are only 0 or 1, so this yields exactly -1 or 1.
                    return thisTag - otherTag;
                }
                // A non-null instance is greater than a null argument.
                return 1;
            }
            if ((object)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException when obj is not an EdgeRange; a null obj passes
        /// through and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((EdgeRange)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(EdgeRange), but the option fields are compared with the
        /// supplied comparer, and hop counts are compared directly so the result is exactly -1, 0
        /// or 1.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            EdgeRange edgeRange = (EdgeRange)obj;
            if (this != (EdgeRange)null)
            {
                if ((object)edgeRange != null)
                {
                    int tag = Tag;
                    int otherTag = edgeRange.Tag;
                    if (tag == otherTag)
                    {
                        if (this is Range)
                        {
                            Range range = (Range)this;
                            Range otherRange = (Range)edgeRange;
                            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, range._min, otherRange._min);
                            if (num < 0)
                            {
                                return num;
                            }
                            if (num > 0)
                            {
                                return num;
                            }
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, range._max, otherRange._max);
                        }
                        Exact exact = (Exact)this;
                        Exact otherExact = (Exact)edgeRange;
                        // Direct integer comparison: hops 2 against 5 returns -1, and equal counts
                        // return 0.
                        if (exact._hops < otherExact._hops)
                        {
                            return -1;
                        }
                        return exact._hops > otherExact._hops ? 1 : 0;
                    }
                    return tag - otherTag;
                }
                return 1;
            }
            if ((object)edgeRange != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Mixes each field into a running value with num = C + (fieldHash + (num &lt;&lt; 6) +
        /// (num &gt;&gt; 2)), where C is the fixed constant below. Range seeds with 0 and folds in
        /// max before min. Exact seeds with its tag 1: for hops 3, (1 &lt;&lt; 6) + (1 &gt;&gt; 2)
        /// = 64, giving C + 67.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != (EdgeRange)null)
            {
                int num = 0;
                if (this is Range)
                {
                    Range range = (Range)this;
                    num = 0;
                    // The max bound goes into the running value first, then min on the next line;
                    // reordering these changes every Range hash.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, range._max) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, range._min) + ((num << 6) + (num >> 2)));
                    return num;
                }
                // The Exact hash adds the raw hop count and does not consult comp.
                Exact exact = (Exact)this;
                num = 1;
                num = -1640531527 + (exact._hops + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Delegates to the structural overload with F# generic equality, so values that are equal
        /// under Equals get the same hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return ((global::System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality that uses comp for the option bounds. A non-EdgeRange or null obj
        /// gives false, and different tags give false before any field is read.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != (EdgeRange)null)
            {
                EdgeRange edgeRange = obj as EdgeRange;
                if (edgeRange != null)
                {
                    int tag = Tag;
                    int otherTag = edgeRange.Tag;
                    if (tag == otherTag)
                    {
                        if (this is Range)
                        {
                            Range range = (Range)this;
                            Range otherRange = (Range)edgeRange;
                            // Short-circuits: max is checked only when the min bounds already
                            // match.
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, range._min, otherRange._min))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, range._max, otherRange._max);
                            }
                            return false;
                        }
                        Exact exact = (Exact)this;
                        Exact otherExact = (Exact)edgeRange;
                        return exact._hops == otherExact._hops;
                    }
                    return false;
                }
                return false;
            }
            return (object)obj == null;
        }

        /// <summary>
        /// Typed equality: same tag, then min and max for Range, or the hop count for Exact. A null
        /// argument is never equal to an instance.
        /// </summary>
        public bool Equals(EdgeRange obj)
        {
            if (this != (EdgeRange)null)
            {
                if ((object)obj != null)
                {
                    int thisTag = Tag;
                    int otherTag = obj.Tag;
                    if (thisTag == otherTag)
                    {
                        if (this is Range)
                        {
                            Range range = (Range)this;
                            Range otherRange = (Range)obj;
                            // F# equality on options treats None as equal only to None, and Some
                            // values as equal when their contents are equal.
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(range._min, otherRange._min))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(range._max, otherRange._max);
                            }
                            return false;
                        }
                        Exact exact = (Exact)this;
                        Exact otherExact = (Exact)obj;
                        return exact._hops == otherExact._hops;
                    }
                    return false;
                }
                return false;
            }
            return (object)obj == null;
        }

        /// <summary>
        /// Any obj that is not an EdgeRange, including null, is unequal; otherwise this forwards to
        /// the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            EdgeRange edgeRange = obj as EdgeRange;
            if (edgeRange != null)
            {
                return Equals(edgeRange);
            }
            return false;
        }
    }

    /// <summary>
    /// Immutable record of a name and seven optional settings, set once in the constructor. Field
    /// indexes 0 through 7 in the mapping attributes give the order that the typed Equals walks.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SeqConfiguration : IEquatable<SeqConfiguration>, global::System.Collections.IStructuralEquatable, global::System.IComparable<SeqConfiguration>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Name field; string.CompareOrdinal and string.Equals both accept null here, and
        /// CompareOrdinal sorts null before any other string.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string nameValue;

        /// <summary>
        /// This and the other option fields may be None, meaning the setting was not given.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<bool> tempFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<bool> createIfNotExistsFlag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<long> minValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<long> maxValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<bool> cycleFlag;

        /// <summary>
        /// Unsigned, so a cache value that is present can never be negative.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<uint> cacheSize;

        /// <summary>
        /// Signed, so a negative increment is representable.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<int> incrementStep;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Name
        {
            get
            {
                return nameValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<bool> Temp
        {
            get
            {
                return tempFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<bool> CreateIfNotExists
        {
            get
            {
                return createIfNotExistsFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpOption<long> MinVal
        {
            get
            {
                return minValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<long> MaxVal
        {
            get
            {
                return maxValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpOption<bool> Cycle
        {
            get
            {
                return cycleFlag;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public FSharpOption<uint> Cache
        {
            get
            {
                return cacheSize;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public FSharpOption<int> Increment
        {
            get
            {
                return incrementStep;
            }
        }

        /// <summary>
        /// Stores the arguments as given, with no checks: a null name, an inverted min and max or a
        /// zero increment are all kept unchanged.
        /// </summary>
        public SeqConfiguration(string name, FSharpOption<bool> temp, FSharpOption<bool> createIfNotExists, FSharpOption<long> minVal, FSharpOption<long> maxVal, FSharpOption<bool> cycle, FSharpOption<uint> cache, FSharpOption<int> increment)
        {
            this.nameValue = name;
            this.tempFlag = temp;
            this.createIfNotExistsFlag = createIfNotExists;
            this.minValue = minVal;
            this.maxValue = maxVal;
            this.cycleFlag = cycle;
            this.cacheSize = cache;
            this.incrementStep = increment;
        }

        /// <summary>
        /// Renders every field through F# "%+A" structured formatting.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SeqConfiguration, string>, Unit, string, string, SeqConfiguration>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by name with an ordinal, case-sensitive comparison, then by Temp, then by
        /// CreateIfNotExists. A nonzero result at any step returns at once. When all three tie,
        /// ComparisonHelpers.CompareSeqConfiguration decides. A null argument sorts below any
        /// instance.
        /// </summary>
        public int CompareTo(SeqConfiguration obj)
        {
            if (this != (SeqConfiguration)null)
            {
                if (obj != null)
                {
                    global::System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    // Ordinal comparison compares character codes, so "B" sorts before "a" because
                    // uppercase letters have lower codes.
                    int num = string.CompareOrdinal(nameValue, obj.nameValue);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    // F# generic comparison puts None before Some, and for booleans puts false
                    // before true.
                    int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, tempFlag, obj.tempFlag);
                    if (num2 < 0)
                    {
                        return num2;
                    }
                    if (num2 > 0)
                    {
                        return num2;
                    }
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, createIfNotExistsFlag, obj.createIfNotExistsFlag);
                    if (num3 < 0)
                    {
                        return num3;
                    }
                    if (num3 > 0)
                    {
                        return num3;
                    }
                    // The remaining order comes from ComparisonHelpers, so a tie on the first
                    // three fields is not treated as equality here.
                    return ComparisonHelpers.CompareSeqConfiguration(this, obj, null);
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Throws InvalidCastException for a non-SeqConfiguration argument; null yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((SeqConfiguration)obj);
        }

        /// <summary>
        /// Same three leading keys as CompareTo(SeqConfiguration), but the option comparisons go
        /// through the supplied comparer and the rest goes to the comparer-taking helper.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            if (this != (SeqConfiguration)null)
            {
                // This cast throws for an argument of another type before any field is compared.
                SeqConfiguration seqConfiguration = (SeqConfiguration)obj;
                if ((object)seqConfiguration != null)
                {
                    int num = string.CompareOrdinal(nameValue, seqConfiguration.nameValue);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, tempFlag, seqConfiguration.tempFlag);
                    if (num2 < 0)
                    {
                        return num2;
                    }
                    if (num2 > 0)
                    {
                        return num2;
                    }
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, createIfNotExistsFlag, seqConfiguration.createIfNotExistsFlag);
                    if (num3 < 0)
                    {
                        return num3;
                    }
                    if (num3 > 0)
                    {
                        return num3;
                    }
                    return ComparisonHelpers.CompareSeqConfigurationWithComparer(comp, this, seqConfiguration, null);
                }
                return 1;
            }
            if ((SeqConfiguration)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Hashing is left entirely to ComparisonHelpers.HashSeqConfiguration with the supplied
        /// comparer.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != (SeqConfiguration)null)
            {
                return ComparisonHelpers.HashSeqConfiguration(comp, this, null);
            }
            return 0;
        }

        /// <summary>
        /// Uses F# generic equality semantics as the comparer, so this hash goes with the
        /// structural equality rather than with reference identity.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return ((global::System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Comparer-based equality delegates to ComparisonHelpers.EqualSeqConfiguration once obj is
        /// known to be a SeqConfiguration; any other type, or null, gives false.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != (SeqConfiguration)null)
            {
                SeqConfiguration seqConfiguration = obj as SeqConfiguration;
                if (seqConfiguration != null)
                {
                    return ComparisonHelpers.EqualSeqConfiguration(this, seqConfiguration, comp, null);
                }
                return false;
            }
            return (object)obj == null;
        }

        /// <summary>
        /// Checks all eight fields in declaration order and stops at the first mismatch: name,
        /// Temp, CreateIfNotExists, MinVal, MaxVal, Cycle, Cache and then Increment.
        /// </summary>
        public bool Equals(SeqConfiguration obj)
        {
            if (this != (SeqConfiguration)null)
            {
                if (obj != null)
                {
                    // string.Equals is ordinal, so names differing only in letter case are
                    // unequal, and two null names are equal.
                    if (string.Equals(nameValue, obj.nameValue))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(tempFlag, obj.tempFlag))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(createIfNotExistsFlag, obj.createIfNotExistsFlag))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(minValue, obj.minValue))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(maxValue, obj.maxValue))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(cycleFlag, obj.cycleFlag))
                                        {
                                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(cacheSize, obj.cacheSize))
                                            {
                                                // Increment is the last field checked; this result
                                                // is returned only when the seven fields before it
                                                // all match.
                                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(incrementStep, obj.incrementStep);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return (object)obj == null;
        }

        /// <summary>
        /// Returns false for null or for any other type, and otherwise forwards to the typed
        /// Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SeqConfiguration seqConfiguration = obj as SeqConfiguration;
            if (seqConfiguration != null)
            {
                return Equals(seqConfiguration);
            }
            return false;
        }
    }
}
