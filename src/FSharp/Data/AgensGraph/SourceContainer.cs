/*
 * Describes a graph query source as one of three F# union cases: a vertex, edge or variable-length
 * edge source. Each case holds a SourceWithContext over Graph, with a configuration type of its
 * own, plus an optional flag. Values are built with the three New* factories and told apart with
 * the Is* properties or Tag. Source hands back the held item whatever the case, and AddVar turns
 * the container into a TransExpr For step. Equality and hashing are structural over the case, the
 * item and the flag, and the fields are readonly, so an instance does not change after it is
 * built.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    using static LanguagePrimitives.HashCompare;
    using static ExtraTopLevelOperators;

    /// <summary>
    /// CompilationMapping marks this as an F# union type whose representation is not public; the
    /// UnionCase numbers on the factories below are the same numbers Tag returns.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    internal abstract class SourceContainer : IEquatable<SourceContainer>, IStructuralEquatable
    {
        /// <summary>
        /// With an internal constructor, only code in this assembly can derive from the class; the
        /// nested VertexSource, EdgeSource and VleSource classes are the derived types shown here.
        /// </summary>
        [DebuggerNonUserCode]
        internal SourceContainer()
        {
        }

        /// <summary>
        /// Case 0: wraps the item and flag in a new VertexSource, storing both exactly as passed.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        internal static SourceContainer NewVertexSource(SourceWithContext<Graph, VertexConfiguration> item1, Boolean _optional)
        {
            return new SourceContainer.VertexSource(item1, _optional);
        }

        /// <summary>
        /// True when the runtime type is VertexSource; it is a type test, so no field is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        internal Boolean IsVertexSource
        {
            [DebuggerNonUserCode]
            get
            {
                return (this is SourceContainer.VertexSource);
            }
        }

        /// <summary>
        /// Case 1: wraps the item and flag in a new EdgeSource.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        internal static SourceContainer NewEdgeSource(SourceWithContext<Graph, EdgeConfiguration> item1, Boolean _optional)
        {
            return new SourceContainer.EdgeSource(item1, _optional);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        internal Boolean IsEdgeSource
        {
            [DebuggerNonUserCode]
            get
            {
                return (this is SourceContainer.EdgeSource);
            }
        }

        /// <summary>
        /// Case 2: wraps the item and flag in a new VleSource, for variable-length edge
        /// configurations.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        internal static SourceContainer NewVleSource(SourceWithContext<Graph, VariableLengthEdgeConfiguration> item1, Boolean _optional)
        {
            return new SourceContainer.VleSource(item1, _optional);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        internal Boolean IsVleSource
        {
            [DebuggerNonUserCode]
            get
            {
                return (this is SourceContainer.VleSource);
            }
        }

        /// <summary>
        /// Gives the case number: 0 for VertexSource, 1 for EdgeSource and 2 otherwise. The order
        /// of the type tests matters only for the fallback, since anything that is neither a vertex
        /// nor an edge source counts as 2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        internal Int32 Tag
        {
            [DebuggerNonUserCode]
            get
            {
                if (this is SourceContainer.VertexSource)
                {
                    return 0;
                }
                else if (this is SourceContainer.EdgeSource)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
        }

        /// <summary>
        /// The class-level DebuggerDisplay attribute calls this to build the text a debugger shows
        /// for a value, using F# structured printing of the whole value.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return PrintFormatToString(
                new PrintfFormat<FSharpFunc<SourceContainer, string>, Unit, string, string, string>("%+0.8A")
                ).Invoke(this);
        }

        /// <summary>
        /// Formats the value with F# "%+A" structured printing, so the text includes the case name
        /// and its fields.
        /// </summary>
        public override String ToString()
        {
            return PrintFormatToString(
                new PrintfFormat<FSharpFunc<SourceContainer, string>, Unit, string, string, SourceContainer>("%+A")
                ).Invoke(this);
        }

        /// <summary>
        /// Starts the hash from the case number, then folds in the optional flag (as 1 or 0) and
        /// then the item's hash. Each step computes -1640531527 + (value + ((num &lt;&lt; 6) + (num
        /// &gt;&gt; 2))).
        /// </summary>
        public Int32 GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                Int32 num = 0;
                SourceContainer thisCase = this;
                if (!(thisCase is SourceContainer.VertexSource))
                {
                    if (!(thisCase is SourceContainer.EdgeSource))
                    {
                        SourceContainer.VleSource vle = (SourceContainer.VleSource)this;
                        num = 2;
                        // Worked example for an EdgeSource with optional false: num starts at 1,
                        // and 1 << 6 is 64 while 1 >> 2 is 0, so num becomes -1640531527 + (0 +
                        // 64) = -1640531463 before the item hash is mixed in.
                        num = -1640531527 + (Convert.ToInt32(vle._optional) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (GenericHashWithComparerIntrinsic(comp, vle.item1) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    else
                    {
                        SourceContainer.EdgeSource edge = (SourceContainer.EdgeSource)this;
                        num = 1;
                        num = -1640531527 + (Convert.ToInt32(edge._optional) + ((num << 6) + (num >> 2)));
                        num = -1640531527 + (GenericHashWithComparerIntrinsic(comp, edge.item1) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                }
                else
                {
                    SourceContainer.VertexSource vertex = (SourceContainer.VertexSource)this;
                    num = 0;
                    // For a VertexSource with optional true: num is 0, so the shifts add nothing
                    // and num becomes -1640531527 + 1 = -1640531526.
                    num = -1640531527 + (Convert.ToInt32(vertex._optional) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (GenericHashWithComparerIntrinsic(comp, vertex.item1) + ((num << 6) + (num >> 2)));
                    return num;
                }
            }
            // Reached only when the null test above fails; a null value hashes to 0.
            return 0;
        }

        /// <summary>
        /// Uses the F# generic equality comparer, so the parameterless hash goes through the same
        /// item hashing as the comparer-based overload.
        /// </summary>
        public sealed override Int32 GetHashCode() =>
            GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Passes the comparison with an explicit comparer to
        /// AgensGraphHelpers.TranslationState.SourceContainerEquals; when this is null, the result
        /// is whether obj is null too.
        /// </summary>
        public Boolean Equals(Object obj, IEqualityComparer comp) =>
            (this != null) ? AgensGraphHelpers.TranslationState.SourceContainerEquals(this, obj, comp, null) : (obj == null);

        /// <summary>
        /// Returns the held item of whichever case this is, typed as Source, so callers need no
        /// type test on the case.
        /// </summary>
        internal Source Source
        {
            get
            {
                if (this is SourceContainer.VertexSource)
                {
                    return ((SourceContainer.VertexSource)this).item1;
                }
                else if (this is SourceContainer.EdgeSource)
                {
                    return ((SourceContainer.EdgeSource)this).item1;
                }
                else
                {
                    return ((SourceContainer.VleSource)this).item1;
                }
            }
        }

        /// <summary>
        /// The step that binds a variable to this source: a For over the container, with the
        /// variable itself as the expression the step reads.
        /// </summary>
        internal TransExpr AddVar(global::Microsoft.FSharp.Quotations.FSharpVar v)
        {
            // The For step takes this container as its source and the variable v both as the
            // binding and, through FSharpExpr.Var, as the expression that is read.
            return TransExpr.NewFor(this, v, global::Microsoft.FSharp.Quotations.FSharpExpr.Var(v));
        }

        /// <summary>
        /// Two values are equal only when they are the same case, their items are equal under
        /// GenericEqualityERIntrinsic and their optional flags match; a null argument gives false.
        /// </summary>
        public Boolean Equals(SourceContainer obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Case numbers are worked out here with the same mapping as Tag (Vle 2, Edge
                    // 1, otherwise 0), testing VleSource first.
                    int num;
                    SourceContainer thisCase = this;
                    if (thisCase is SourceContainer.VleSource)
                    {
                        num = 2;
                    }
                    else if (thisCase is SourceContainer.EdgeSource)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                    SourceContainer otherCase = obj;
                    int num2;
                    if (otherCase is SourceContainer.VleSource)
                    {
                        num2 = 2;
                    }
                    else if (otherCase is SourceContainer.EdgeSource)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }

                    // Different cases are never equal, even when their items would compare equal,
                    // so a vertex and an edge source over the same graph stay distinct.
                    if (num == num2)
                    {
                        if (!(thisCase is SourceContainer.VertexSource))
                        {
                            if (!(thisCase is SourceContainer.EdgeSource))
                            {
                                SourceContainer.VleSource vle = (SourceContainer.VleSource)this;
                                SourceContainer.VleSource otherVle = (SourceContainer.VleSource)obj;
                                // The item is compared first; the flag is checked only when the
                                // items match, because && stops at the first false.
                                return GenericEqualityERIntrinsic(vle.item1, otherVle.item1)
                                       && (vle._optional == otherVle._optional);
                            }
                            else
                            {
                                SourceContainer.EdgeSource edge = (SourceContainer.EdgeSource)this;
                                SourceContainer.EdgeSource otherEdge = (SourceContainer.EdgeSource)obj;
                                return GenericEqualityERIntrinsic(edge.item1, otherEdge.item1)
                                       && (edge._optional == otherEdge._optional);
                            }
                        }
                        else
                        {
                            SourceContainer.VertexSource vertex = (SourceContainer.VertexSource)this;
                            SourceContainer.VertexSource otherVertex = (SourceContainer.VertexSource)obj;
                            return GenericEqualityERIntrinsic(vertex.item1, otherVertex.item1)
                                   && (vertex._optional == otherVertex._optional);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                // A non-null value is never equal to null.
                return false;
            }
            else
                return ((this == null) & (obj == null));
        }

        /// <summary>
        /// Any object that is not a SourceContainer becomes null under "as", so the typed Equals
        /// returns false for it.
        /// </summary>
        public sealed override Boolean Equals(Object obj) =>
            Equals(obj as SourceContainer);

        /// <summary>
        /// Case 0: a vertex source; Item1 and optional expose its two readonly fields.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(SourceContainer.VertexSourceDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class VertexSource : SourceContainer
        {
            /// <summary>
            /// The source with its context, typed for a vertex configuration; it is set once in the
            /// constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly SourceWithContext<Graph, VertexConfiguration> item1;

            /// <summary>
            /// The optional flag for this source; it takes part in both equality and hashing.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Boolean _optional;

            [DebuggerNonUserCode]
            internal VertexSource(SourceWithContext<Graph, VertexConfiguration> item1, Boolean _optional)
            {
                this.item1 = item1;
                this._optional = _optional;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            internal SourceWithContext<Graph, VertexConfiguration> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            /// <summary>
            /// The lower-case property name exposes _optional under the field name F# uses for the
            /// case, as the CompilationMapping field index 1 records.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            internal Boolean optional
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._optional;
                }
            }
        }

        /// <summary>
        /// Case 1: an edge source with the same shape as VertexSource, but an EdgeConfiguration
        /// item.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(SourceContainer.EdgeSourceDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class EdgeSource : SourceContainer
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly SourceWithContext<Graph, EdgeConfiguration> item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Boolean _optional;

            [DebuggerNonUserCode]
            internal EdgeSource(SourceWithContext<Graph, EdgeConfiguration> item1, Boolean _optional)
            {
                this.item1 = item1;
                this._optional = _optional;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            internal SourceWithContext<Graph, EdgeConfiguration> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            internal Boolean optional
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._optional;
                }
            }
        }

        /// <summary>
        /// Case 2: a variable-length edge source; its item carries a
        /// VariableLengthEdgeConfiguration.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(SourceContainer.VleSourceDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class VleSource : SourceContainer
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly SourceWithContext<Graph, VariableLengthEdgeConfiguration> item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Boolean _optional;

            [DebuggerNonUserCode]
            internal VleSource(SourceWithContext<Graph, VariableLengthEdgeConfiguration> item1, Boolean _optional)
            {
                this.item1 = item1;
                this._optional = _optional;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            internal SourceWithContext<Graph, VariableLengthEdgeConfiguration> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            internal Boolean optional
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._optional;
                }
            }
        }

        /// <summary>
        /// The debugger shows this proxy in place of a VertexSource, presenting Item1 and optional
        /// while the raw fields stay hidden by DebuggerBrowsable Never.
        /// </summary>
        [SpecialName]
        internal class VertexSourceDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SourceContainer.VertexSource _obj;

            [DebuggerNonUserCode]
            public VertexSourceDebugView(SourceContainer.VertexSource obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public SourceWithContext<Graph, VertexConfiguration> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public Boolean optional
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._optional;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for EdgeSource; it reads the wrapped instance's fields directly on each
        /// access.
        /// </summary>
        [SpecialName]
        internal class EdgeSourceDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SourceContainer.EdgeSource _obj;

            [DebuggerNonUserCode]
            public EdgeSourceDebugView(SourceContainer.EdgeSource obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public SourceWithContext<Graph, EdgeConfiguration> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public Boolean optional
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._optional;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for VleSource, with the same two properties as the other views.
        /// </summary>
        [SpecialName]
        internal class VleSourceDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SourceContainer.VleSource _obj;

            [DebuggerNonUserCode]
            public VleSourceDebugView(SourceContainer.VleSource obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public SourceWithContext<Graph, VariableLengthEdgeConfiguration> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public Boolean optional
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj._optional;
                }
            }
        }
    }
}
