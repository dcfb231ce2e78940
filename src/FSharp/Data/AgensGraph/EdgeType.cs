/*
 * A single-case union marker typed by E, with no fields and one shared instance. E appears in no
 * member, so for a given E every instance is interchangeable. Equality, hashing and ordering
 * follow F# structural rules: a non-null instance equals and compares equal to any other instance,
 * sorts after null, and hashes to 0. Text for the debugger and for ToString comes from the F# %A
 * structured printer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;


namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
    public sealed class EdgeType<E> : IEquatable<EdgeType<E>>, IStructuralEquatable, IComparable<EdgeType<E>>, IComparable, IStructuralComparable
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        internal static readonly EdgeType<E> _unique_EdgeType = new EdgeType<E>();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal EdgeType() { }
        /// <summary>
        /// Returns the cached instance rather than allocating, so callers get reference-equal
        /// values.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal static AgensGraph.EdgeType<E> Instance
        {
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            get { return _unique_EdgeType; }
        }

        /// <summary>
        /// Fixed at 0 because the union has one case.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute((global::System.Diagnostics.DebuggerBrowsableState.Never))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            get { return 0; }
        }
        /// <summary>
        /// Called by the DebuggerDisplay attribute on the class; it formats this through F#'s %A
        /// structured printer with the flags given in the format string.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal object __DebugDisplay()
            => ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<EdgeType<E>, string>>(
                    new PrintfFormat<
                                    global::Microsoft.FSharp.Core.FSharpFunc<EdgeType<E>, string>
                                  , global::Microsoft.FSharp.Core.Unit
                                  , string
                                  , string
                                  , string
                                    >(@"%+0.8A")).Invoke(this);
        public override string ToString()
            => ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<EdgeType<E>, string>>(new PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<EdgeType<E>, string>, global::Microsoft.FSharp.Core.Unit, string, string, EdgeType<E>>(@"%+A")).Invoke(this);

        #region Equality and comparison implementations
        /// <summary>
        /// Because self is this and so never null, the outer test holds: the result is 0 when obj
        /// is any instance and 1 when obj is null, so null sorts first.
        /// </summary>
        public int CompareTo
            (EdgeType<E> obj)
        {
            var self = this;
            if ((object)self is EdgeType<E>)
            {
                if (obj is EdgeType<E>)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj is EdgeType<E>)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// A non-null obj of another type throws InvalidCastException at the cast; null reaches the
        /// typed overload and yields 1.
        /// </summary>
        public int CompareTo
            (object obj)
            => CompareTo((EdgeType<E>)obj);
        /// <summary>
        /// The comparer is not consulted; after the same casts the outcome matches the typed
        /// CompareTo, giving 0 for an instance, 1 for null and an InvalidCastException for another
        /// type.
        /// </summary>
        public int CompareTo
            (object obj, IComparer comp)
        {
            var self = (EdgeType<E>)this;
            if ((object)self is EdgeType<E>)
            {
                if ((EdgeType<E>)obj is EdgeType<E>)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if ((EdgeType<E>)obj is EdgeType<E>)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Both branches return 0, which agrees with Equals since all instances are equal; in a
        /// hash table every instance lands in the same bucket.
        /// </summary>
        public int GetHashCode
            (IEqualityComparer comp)
        {
            var self = this;
            if ((object)self is EdgeType<E>)
            {
                return 0;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Routes through the structural overload with F#'s generic equality comparer, so it also
        /// returns 0.
        /// </summary>
        sealed public override int GetHashCode()
            => ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// With self non-null, the result is true exactly when obj is a non-null EdgeType&lt;E&gt;;
        /// comp is ignored, and null or any other type gives false.
        /// </summary>
        public bool Equals
            (object obj, IEqualityComparer comp)
        {
            var self = this;
            if ((object)self is EdgeType<E>)
            {
                var other = obj;
                if (other is EdgeType<E>)
                {
                    return (EdgeType<E>)self is EdgeType<E> && (EdgeType<E>)other is EdgeType<E>;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                var other = obj;
                if (other is EdgeType<E>)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Returns true for any non-null argument and false for null.
        /// </summary>
        public bool Equals
            (EdgeType<E> obj)
        {
            var self = this;
            if ((object)self is EdgeType<E>)
            {
                return obj is EdgeType<E>;
            }
            else
            {
                return !(obj is EdgeType<E>);
            }
        }
        /// <summary>
        /// The as cast turns null and other types into null, which return false before the typed
        /// Equals runs.
        /// </summary>
        sealed public override bool Equals(object obj) {
            var self = this;
            var that = obj as EdgeType<E>;
            if (that != null) return ((IEquatable<EdgeType<E>>)self).Equals(that);
            return false;
        }
        #endregion
    }
}
