/*
 * Recognizes graph path patterns inside F# quotation expressions and turns them into edge
 * directions. TryMatchEdgePattern tries each of seven infix operator names through
 * TryMatchInfixCall, which accepts only a static call of that name with exactly two arguments, and
 * labels a match with a PathOperator case. TryMatchLeafExpression accepts a property get, a
 * variable, or an expression that QueryOperators.TryGetParameterName recognizes. getEdgeDirection
 * turns a pair of half-edge operators into an EdgeDirection. PathOperator is a tagged union of
 * seven shared instances, and it compares, hashes and tests equality by its integer tag alone.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen, CompilationMapping(SourceConstructFlags.Module)]
    internal static class PatternOperators
    {
        /// <summary>
        /// The value o is not inspected; it is handed back unchanged as the first item of the
        /// result. This lets the caller attach a label, such as a PathOperator case, to whichever
        /// operator name matched.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 }), SpecialName]
        internal static FSharpOption<Tuple<a, FSharpExpr, FSharpExpr>> TryMatchInfixCall<a>(string name, a o, FSharpExpr expr)
        {
            // CallPattern yields the optional instance, the called MethodInfo and the argument
            // list, or null when expr is not a method call.
            var tuple = PatternsModule.CallPattern(expr);
            // A non-null instance means an instance method call, which is rejected. The TailOrNull
            // checks need at least two arguments: for [a; b] the tail is [b], whose tail is the
            // empty list, not null; for [a] the second TailOrNull is null.
            if (((tuple == null) || (tuple.Value.Item1 != null)) || ((tuple.Value.Item3.TailOrNull == null) || (tuple.Value.Item3.TailOrNull.TailOrNull == null)))
            {
                return null;
            }
            var tail = tuple.Value.Item3.TailOrNull;
            // This requires exactly two arguments: for [a; b], tail is [b], its tail is empty, and
            // the tail of the empty list is null. A third argument makes it non-null. The name
            // test is an exact, case-sensitive string comparison with the method name.
            if ((tail.TailOrNull.TailOrNull != null) || !string.Equals(tuple.Value.Item2.Name, name))
            {
                return null;
            }
            // Both operands come back in source order: the left operand is the list head and the
            // right operand is the head of the tail.
            return FSharpOption<Tuple<a, FSharpExpr, FSharpExpr>>.Some(new Tuple<a, FSharpExpr, FSharpExpr>(o, tuple.Value.Item3.Head, tail.Head));
        }

        /// <summary>
        /// Names are compared exactly, so at most one of the seven candidates can match a given
        /// call. The order of the attempts affects only how many times CallPattern runs, not which
        /// case is chosen. Returns null when none match.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<Tuple<PathOperator, FSharpExpr, FSharpExpr>> TryMatchEdgePattern(FSharpExpr expr)
        {
            Tuple<PathOperator, FSharpExpr, FSharpExpr> tuple;
            // op_MinusMinusGreater is the encoded name of -->.
            var rightArrow = TryMatchInfixCall<PathOperator>("op_MinusMinusGreater", PathOperator.RightArrow, expr);
            if (rightArrow != null)
            {
                tuple = rightArrow.Value;
            }
            else
            {
                // op_LessMinusMinus is <--.
                var leftArrow = TryMatchInfixCall<PathOperator>("op_LessMinusMinus", PathOperator.LeftArrow, expr);
                if (leftArrow != null)
                {
                    tuple = leftArrow.Value;
                }
                else
                {
                    // op_MinusMinus is --.
                    var undirected = TryMatchInfixCall<PathOperator>("op_MinusMinus", PathOperator.Undirected, expr);
                    if (undirected != null)
                    {
                        tuple = undirected.Value;
                    }
                    else
                    {
                        // op_BarMinus is |-, which is labelled LeftBar.
                        var leftBar = TryMatchInfixCall<PathOperator>("op_BarMinus", PathOperator.LeftBar, expr);
                        if (leftBar != null)
                        {
                            tuple = leftBar.Value;
                        }
                        else
                        {
                            // op_LessMinusBar is <-|.
                            var leftArrowBar = TryMatchInfixCall<PathOperator>("op_LessMinusBar", PathOperator.LeftArrowBar, expr);
                            if (leftArrowBar != null)
                            {
                                tuple = leftArrowBar.Value;
                            }
                            else
                            {
                                // op_MinusBar is -|, which is labelled RightBar.
                                var rightBar = TryMatchInfixCall<PathOperator>("op_MinusBar", PathOperator.RightBar, expr);
                                if (rightBar != null)
                                {
                                    tuple = rightBar.Value;
                                }
                                else
                                {
                                    // op_BarMinusGreater is |->; if it also fails to match, the
                                    // expression is not an edge pattern.
                                    var rightArrowBar = TryMatchInfixCall<PathOperator>("op_BarMinusGreater", PathOperator.RightArrowBar, expr);
                                    if (rightArrowBar == null)
                                    {
                                        return null;
                                    }
                                    tuple = rightArrowBar.Value;
                                }
                            }
                        }
                    }
                }
            }
            return FSharpOption<Tuple<PathOperator, FSharpExpr, FSharpExpr>>.Some(tuple);
        }

        /// <summary>
        /// Acts as a filter: it returns the same expression wrapped in Some, or null. The checks
        /// run in order and stop at the first that succeeds, so TryGetParameterName is only
        /// consulted when the expression is neither a property get nor a variable.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<a> TryMatchLeafExpression<a>(a expr) where a : FSharpExpr
        {
            if (PatternsModule.PropertyGetPattern(expr) == null)
            {
                if (PatternsModule.VarPattern(expr) == null)
                {
                    if (QueryOperators.TryGetParameterName(expr) == null)
                    {
                        return null;
                    }
                }
            }
            return FSharpOption<a>.Some(expr);
        }

        /// <summary>
        /// Combines the operator on the left of an edge with the one on its right. For example, -|
        /// followed by |-&gt; gives Outbound, and &lt;-| followed by |- gives Inbound. The pairs -|
        /// with |- and &lt;-| with |-&gt; both give Unbound.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static EdgeDirection getEdgeDirection(PathOperator left, PathOperator right)
        {
            if (left.IsRightBar)
            {
                if (right.IsLeftBar)
                {
                    return EdgeDirection.Unbound;
                }
                if (right.IsRightArrowBar)
                {
                    return EdgeDirection.Outbound;
                }
            }
            else if (left.IsLeftArrowBar)
            {
                if (right.IsRightArrowBar)
                {
                    return EdgeDirection.Unbound;
                }
                if (right.IsLeftBar)
                {
                    return EdgeDirection.Inbound;
                }
            }
            // Any other pair reaches this throw. That includes any pair using the whole-edge cases
            // RightArrow, LeftArrow or Undirected, and a RightBar or LeftArrowBar paired with an
            // unlisted right operator.
            throw new QueryTranslationException("Unknown edge patterns", null);
        }

        /// <summary>
        /// A closed set of seven cases, each identified by an integer tag from 0 to 6. Every
        /// comparison, equality test and hash uses only that tag, so two instances with the same
        /// tag behave as the same case.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
        internal sealed class PathOperator : IEquatable<PathOperator>, IStructuralEquatable, IComparable<PathOperator>, IComparable, IStructuralComparable
        {
            // Methods
            [DebuggerNonUserCode]
            internal PathOperator(int _tag)
            {
                this._tag = _tag;
            }

            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // The %+0.8A format gives the debugger a structured rendering of the case.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PathOperator, string>>(new PrintfFormat<FSharpFunc<PathOperator, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // %+A prints the value in structured form, which for these cases shows the case
                // name.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PathOperator, string>>(new PrintfFormat<FSharpFunc<PathOperator, string>, Unit, string, string, PathOperator>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Ordering follows the tag, and the result is the difference between the two tags
            /// rather than just its sign. For example, LeftBar (3) compared with RightArrow (0)
            /// returns 3. A null argument sorts before any instance, so the method returns 1.
            /// </summary>
            public int CompareTo(PathOperator obj)
            {
                if (this == null)
                {
                    if (obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if (obj == null)
                {
                    return 1;
                }
                var thisTag = this._tag;
                var otherTag = obj._tag;
                if (thisTag != otherTag)
                {
                    return (thisTag - otherTag);
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException when obj is a non-null object of another
                // type. A null obj becomes a null PathOperator, so the method returns 1.
                return this.CompareTo((PathOperator) obj);
            }

            /// <summary>
            /// The comparer comp is not used; ordering is the same tag difference as the typed
            /// CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var other = (PathOperator) obj;
                if (this == null)
                {
                    if (obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if (obj == null)
                {
                    return 1;
                }
                var thisTag = this._tag;
                var otherTag = other._tag;
                if (thisTag != otherTag)
                {
                    return (thisTag - otherTag);
                }
                return 0;
            }

            /// <summary>
            /// The hash is simply the tag, 0 to 6, so equal cases hash alike and comp is ignored.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }
                return this._tag;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// comp is ignored. Any object that is not a PathOperator, null included, is unequal to
            /// an instance.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null)
                {
                    return (obj == null);
                }
                var otherOperator = obj as PathOperator;
                if (otherOperator == null)
                {
                    return false;
                }
                var thisTag = this._tag;
                var otherTag = otherOperator._tag;
                return (thisTag == otherTag);
            }

            public bool Equals(PathOperator obj)
            {
                if (this == null)
                {
                    return (obj == null);
                }
                if (obj == null)
                {
                    return false;
                }
                var thisTag = this._tag;
                var otherTag = obj._tag;
                return (thisTag == otherTag);
            }

            /// <summary>
            /// Delegates to the typed Equals after a type test, so a non-PathOperator argument
            /// gives false rather than an exception.
            /// </summary>
            public override bool Equals(object obj)
            {
                PathOperator other = obj as PathOperator;
                return ((other != null) && this.Equals(other));
            }
            /// <summary>
            /// Each case getter returns one shared static instance, so repeated reads give the same
            /// object. Equality still goes through the tag.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator RightArrow
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0), DebuggerNonUserCode]
                get
                {
                    return RightArrowCase;
                }
            }

            /// <summary>
            /// Every IsX property is a plain test of _tag against that case's fixed number, which
            /// matches the UnionCase index on the corresponding getter.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsRightArrow
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 0);
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator LeftArrow
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1), DebuggerNonUserCode]
                get
                {
                    return LeftArrowCase;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsLeftArrow
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 1);
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator Undirected
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2), DebuggerNonUserCode]
                get
                {
                    return UndirectedCase;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsUndirected
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 2);
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator LeftBar
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3), DebuggerNonUserCode]
                get
                {
                    return LeftBarCase;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsLeftBar
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 3);
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator RightBar
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 4), DebuggerNonUserCode]
                get
                {
                    return RightBarCase;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsRightBar
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 4);
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator LeftArrowBar
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 5), DebuggerNonUserCode]
                get
                {
                    return LeftArrowBarCase;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsLeftArrowBar
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 5);
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static PathOperator RightArrowBar
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 6), DebuggerNonUserCode]
                get
                {
                    return RightArrowBarCase;
                }
            }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsRightArrowBar
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this._tag == 6);
                }
            }

            /// <summary>
            /// Exposes the case number 0 to 6. CompareTo, Equals and GetHashCode all rely on this
            /// same value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            internal int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }

            // Fields
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// The seven shared instances are created once, in tag order. Their tags must stay
            /// aligned with the IsX tests and the UnionCase indices, or case tests and ordering
            /// would disagree.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator RightArrowCase = new PathOperator(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator LeftArrowCase = new PathOperator(1);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator UndirectedCase = new PathOperator(2);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator LeftBarCase = new PathOperator(3);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator RightBarCase = new PathOperator(4);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator LeftArrowBarCase = new PathOperator(5);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PathOperator RightArrowBarCase = new PathOperator(6);
        }
    }
}
