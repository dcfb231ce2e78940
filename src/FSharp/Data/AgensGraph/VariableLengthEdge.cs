/*
 * Models the length of a variable-length edge as a value with two cases: a Range with optional
 * lower and upper bounds, or an Exact hop count. Callers build values through NewRange and
 * NewExact, then branch on IsRange, IsExact or Tag and read the fields of that case. Equality,
 * ordering and hashing are structural. Values with the same case and the same fields are equal and
 * hash alike, and ordering goes first by case and then field by field. The nested debug view
 * classes only shape how a debugger shows each case.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Abstract base of the two cases; its IComparable and IStructuralEquatable members let values
    /// serve as sorted keys and dictionary keys.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class EdgeLength : IEquatable<EdgeLength>, IStructuralEquatable, IComparable<EdgeLength>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The internal constructor limits derivation to this assembly, so outside code cannot add
        /// a third case that the Tag and type tests below would misread.
        /// </summary>
        [DebuggerNonUserCode]
        internal EdgeLength()
        {
        }
        /// <summary>
        /// Either bound may be None to leave that side open. No check ties min to max, so a Range
        /// with min above max is accepted as it is.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static EdgeLength NewRange(FSharpOption<int> _min, FSharpOption<int> _max)
        {
            return new Range(_min, _max);
        }
        /// <summary>
        /// Any int is kept as given, including zero and negatives.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static EdgeLength NewExact(int _hops)
        {
            return new Exact(_hops);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRange
        {
            [DebuggerNonUserCode]
            get
            { return this is Range; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsExact
        {
            [DebuggerNonUserCode]
            get
            { return this is Exact; }
        }
        /// <summary>
        /// Tag is 0 for Range and 1 for Exact; comparison of values in different cases subtracts
        /// these tags.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            { return this is Exact ? 1 : 0; }
        }
        /// <summary>
        /// Backs the DebuggerDisplay attribute, rendering the value with F# structured %A
        /// formatting.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EdgeLength, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Uses the same structured formatting as the debugger display, so a Range prints with its
        /// case name and both option fields.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EdgeLength, string>, Unit, string, string, EdgeLength>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by case first, then by fields; a null reference sorts before any value and two
        /// nulls compare equal.
        /// </summary>
        public int CompareTo(EdgeLength obj)
        {
            if (this == null) { if (obj == null) return 0; else return -1; }
            if (obj == null) return 1;
            // When the cases differ the result is this Tag minus the other Tag, so Range against
            // Exact gives 0 - 1 = -1 and every Range sorts before every Exact.
            if ((this is Exact) == ((object)obj is Exact))
            {
                // Ranges compare by min and, only on a tie, by max, using F# generic comparison in
                // which None sorts before any Some. Range(None, Some 3) is therefore less than
                // Range(Some 1, None). Exact values compare by hop count, returning -1, 0 or 1.
                if (this is Range) { var left = (Range)(object)this; var right = (Range)(object)obj; int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(LanguagePrimitives.GenericComparer, left._min, right._min); if (num < 0) return num; if (num > 0) return num; return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(LanguagePrimitives.GenericComparer, left._max, right._max); }
                else { var left = (Exact)(object)this; var right = (Exact)(object)obj; int num = left._hops; int num2 = right._hops; if (num < num2) return -1; else if (num > num2) return 1; else return 0; }
            }
            else { return Tag - obj.Tag; }
        }
        /// <summary>
        /// Casts first, so an argument that is not an EdgeLength throws InvalidCastException, while
        /// null casts to null and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((EdgeLength)obj);
        }
        /// <summary>
        /// Same ordering as CompareTo(EdgeLength), except that the option fields are compared with
        /// the supplied comparer instead of the default generic one.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var other = (EdgeLength)obj;
            if (this == null) { if (other == null) return 0; else return -1; }
            if (other == null) return 1;
            if ((this is Exact) == (other is Exact))
            {
                if (this is Range) { var left = (Range)(object)this; var right = (Range)(object)other; int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, left._min, right._min); if (num < 0) return num; if (num > 0) return num; return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, left._max, right._max); }
                else { var left = (Exact)(object)this; var right = (Exact)(object)other; int num = left._hops; int num2 = right._hops; if (num < num2) return -1; else if (num > num2) return 1; else return 0; }
            }
            else { return Tag - other.Tag; }
        }
        /// <summary>
        /// Mixes each field into a running value: the new value is a fixed constant plus the field
        /// hash plus the old value shifted left six and right two. For Exact with hops 5 the start
        /// is 1, giving the constant plus 5 + 64 + 0. A Range starts at 0 and mixes max before min.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null) { return 0; }
            else
            {
                int num = 0;
                if (this is Range) { var range = (Range)(object)this; num = 0; num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, range._max) + ((num << 6) + (num >> 2))); num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, range._min) + ((num << 6) + (num >> 2))); return num; }
                else { var exact = (Exact)(object)this; num = 1; num = -1640531527 + (exact._hops + ((num << 6) + (num >> 2))); return num; }
            }
        }
        /// <summary>
        /// Hashes with the F# generic equality comparer; two equal values have equal fields in the
        /// same case and so get the same hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns false for any object that is not an EdgeLength, null included, and for values of
        /// different cases. Otherwise it compares fields with the supplied comparer, checking max
        /// only when min matches.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null) { return obj == null; }
            else
            {
                var other = obj as EdgeLength;
                if (other != null)
                {
                    if ((this is Exact) == (other is Exact))
                    {
                        if (this is Range) { var left = (Range)(object)this; var right = (Range)(object)other; if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, left._min, right._min)) { return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, left._max, right._max); } else { return false; } }
                        else { var left = (Exact)(object)this; var right = (Exact)(object)other; return left._hops == right._hops; }
                    }
                    else { return false; }
                }
                else { return false; }
            }
        }
        /// <summary>
        /// Typed equality with the same rules, using F# equality on the option fields, so None
        /// equals only None and Some values match by their contents.
        /// </summary>
        public bool Equals(EdgeLength obj)
        {
            if (this == null) { return obj == null; }
            else
            {
                if (obj != null)
                {
                    if ((this is Exact) == (obj is Exact))
                    {
                        if (this is Range) { var left = (Range)(object)this; var right = (Range)(object)obj; if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(left._min, right._min)) { return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(left._max, right._max); } else { return false; } }
                        else { var left = (Exact)(object)this; var right = (Exact)(object)obj; return left._hops == right._hops; }
                    }
                    else { return false; }
                }
                else { return false; }
            }
        }
        /// <summary>
        /// Non-EdgeLength and null arguments give false; otherwise this defers to the typed Equals,
        /// so both overloads agree.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var other = obj as EdgeLength;
            if (other != null) { return this.Equals(other); }
            return false;
        }

        /// <summary>
        /// Case with optional bounds; both fields are read-only, so a Range never changes after
        /// construction.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(RangeDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Range : EdgeLength
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<int> _min;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<int> _max;
            [DebuggerNonUserCode]
            internal Range(FSharpOption<int> _min, FSharpOption<int> _max)
            {
                this._min = _min;
                this._max = _max;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpOption<int> min
            {
                [DebuggerNonUserCode]
                get
                { return _min; }
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<int> max
            {
                [DebuggerNonUserCode]
                get
                { return _max; }
            }
        }
        /// <summary>
        /// Debugger proxy for Range that shows min and max as public properties, because the
        /// backing fields are hidden from the debugger.
        /// </summary>
        [SpecialName]
        internal class RangeDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Range _obj;

            [DebuggerNonUserCode]
            public RangeDebugView(Range obj)
            { this._obj = obj; }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpOption<int> min
            {
                [DebuggerNonUserCode]
                get
                { return _obj._min; }
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public FSharpOption<int> max
            {
                [DebuggerNonUserCode]
                get
                { return _obj._max; }
            }
        }

        /// <summary>
        /// Case holding a single hop count, fixed at construction.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(ExactDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Exact : EdgeLength
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _hops;
            [DebuggerNonUserCode]
            internal Exact(int _hops)
            { this._hops = _hops; }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int hops
            {
                [DebuggerNonUserCode]
                get
                { return _hops; }
            }
        }
        /// <summary>
        /// Debugger proxy for Exact that shows the hidden hop count as hops.
        /// </summary>
        [SpecialName]
        internal class ExactDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Exact _obj;

            [DebuggerNonUserCode]
            public ExactDebugView(Exact obj)
            { this._obj = obj; }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int hops
            {
                [DebuggerNonUserCode]
                get
                { return _obj._hops; }
            }
        }
    }
}
