/*
 * Models a graph pattern as a three-case union: a vertex pattern, an edge pattern, and a chain
 * that joins two elements, so chains nest into a binary tree. Values are built through the New*
 * factories, told apart by the Is* flags or Tag, and read through each case's ItemN properties.
 * Every field is readonly, so an element never changes after construction. Hashing walks the tree
 * recursively, Equals(object) hands off to the typed overload, and ToString and debugger text come
 * from F# %A formatting. As an AstNode, an element writes itself into a StringBuilder through the
 * CypherPrinter's PatternElementPrinter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Microsoft.FSharp.Core;
using Task = System.Threading.Tasks.Task;
using Microsoft.FSharp.Reflection;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;

namespace FSharp.Data.AgensGraph
{
#pragma warning disable CS1591 // Warning on missing comments

    /// <summary>Represents pattern elements</summary>
    /// <category>VertexPattern|EdgePattern|PatternChain</category>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class PatternElement : System.IEquatable<PatternElement>, System.Collections.IStructuralEquatable, AstNode
    {
        /// <summary>
        /// The internal constructor stops code outside this assembly from adding cases, so callers
        /// must go through the New* factories below.
        /// </summary>
        internal PatternElement() { }

        /// <summary>
        /// The UnionCase index given here (0 for vertex, 1 for edge, 2 for chain) matches the value
        /// Tag returns, which lets F# reflection treat these factories and subclasses as one union.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static PatternElement NewVertexPattern(FSharpOption<LabelName> item1, FSharpOption<AstNode> item2, FSharpOption<AstNode> item3) { return new VertexPattern(item1, item2, item3); }
        /// <summary>
        /// The Is* flags are plain type tests on the runtime subclass; exactly one of them is true
        /// for any element built by the factories.
        /// </summary>
        public bool IsVertexPattern { get { return this is VertexPattern; } }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static PatternElement NewEdgePattern(FSharpOption<LabelName> item1, FSharpOption<AstNode> item2, FSharpOption<AstNode> item3, EdgeDirection item4, FSharpOption<EdgeLength> item5) { return new EdgePattern(item1, item2, item3, item4, item5); }
        public bool IsEdgePattern { get { return this is EdgePattern; } }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static PatternElement NewPatternChain(PatternElement item1, PatternElement item2) { return new PatternChain(item1, item2); }
        public bool IsPatternChain { get { return this is PatternChain; } }

        /// <summary>
        /// Tag gives the case number without a type switch, e.g. an element built by NewEdgePattern
        /// returns 1.
        /// </summary>
        public int Tag
        {
            get
            {
                // PatternChain and EdgePattern are tested first and anything else falls through to
                // 0, so Tag returns 0 for a VertexPattern and for any other subclass.
                if (this is PatternChain)
                    return 2;
                else if (this is EdgePattern)
                    return 1;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Backs the DebuggerDisplay attribute on the class and on every case, so the debugger
        /// shows the element as F# %A text rather than as a type name.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal object __DebugDisplay() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PatternElement, string>>(new PrintfFormat<FSharpFunc<PatternElement, string>, Unit, string, string, string>("%+0.8A")).Invoke(this); }
        /// <summary>
        /// Formats with the same %A structured printer as the debugger view, so nested chains print
        /// with their inner elements expanded.
        /// </summary>
        public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PatternElement, string>>(new PrintfFormat<FSharpFunc<PatternElement, string>, Unit, string, string, PatternElement>("%+A")).Invoke(this); }

        /// <summary>
        /// Each case seeds the hash with its own tag (0, 1 or 2) and then folds in its fields last
        /// to first, so identical field values in different cases still hash differently. The
        /// IEqualityComparer passed in is threaded into every field hash and every nested element.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                // Cases are tested in the order vertex, edge, chain; the final else casts to
                // PatternChain, so it relies on those being the only three subclasses.
                var target1 = (object)this;
                if (target1 is VertexPattern)
                {
                    var x = ((VertexPattern)this);
                    // The seed 0 is the vertex tag; the first step reduces to the fixed constant
                    // plus the hash of item3, because 0 << 6 and 0 >> 2 both add nothing.
                    var hash1 = 0;
                    // Each step computes constant + fieldHash + (hash1 << 6) + (hash1 >> 2) in
                    // unchecked int arithmetic, so overflow wraps instead of throwing. Because
                    // earlier hashes are shifted before the next field is added, the order of the
                    // fields changes the result.
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item3) + ((hash1 << 6) + (hash1 >> 2))));
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item2) + ((hash1 << 6) + (hash1 >> 2))));
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<LabelName>>(comp, x.item1) + ((hash1 << 6) + (hash1 >> 2))));
                    return hash1;
                }
                else if (target1 is EdgePattern)
                {
                    var x = ((EdgePattern)this);
                    // Starting from tag 1, the first step adds (1 << 6) + (1 >> 2) = 64 + 0 = 64
                    // to the constant and the hash of item5.
                    var hash1 = 1;
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EdgeLength>>(comp, x.item5) + ((hash1 << 6) + (hash1 >> 2))));
                    // The direction is not an option type, so its own GetHashCode(comp) is called
                    // directly instead of the option hashing helper used for the other fields.
                    hash1 = (-1640531527 + (x.item4.GetHashCode(comp) + ((hash1 << 6) + (hash1 >> 2))));
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item3) + ((hash1 << 6) + (hash1 >> 2))));
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item2) + ((hash1 << 6) + (hash1 >> 2))));
                    hash1 = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<LabelName>>(comp, x.item1) + ((hash1 << 6) + (hash1 >> 2))));
                    return hash1;
                }
                else
                {
                    // Any element that is not a vertex or an edge is cast to PatternChain here.
                    var x = ((PatternChain)this);
                    var hash1 = 2;
                    // Recursing into both children makes the cost grow with the size of the chain
                    // tree. Because item2 is folded in before item1, chains with their halves
                    // swapped usually hash differently.
                    hash1 = (-1640531527 + (x.item2.GetHashCode(comp) + ((hash1 << 6) + (hash1 >> 2))));
                    hash1 = (-1640531527 + (x.item1.GetHashCode(comp) + ((hash1 << 6) + (hash1 >> 2))));
                    return hash1;
                }
            }
            else
                return 0;
        }
        /// <summary>
        /// Hashes with F#'s generic equality comparer, so a plain GetHashCode call gives the same
        /// structural result as the comparer-based overload.
        /// </summary>
        public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
        /// <summary>
        /// Implements AstNode printing explicitly, so it is reachable only through an AstNode
        /// reference. When options are omitted they arrive as None.
        /// </summary>
        void AstNode.Print(System.Text.StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // The element, the target builder and the options are handed to the CypherPrinter's
            // PatternElementPrinter, wrapped by Helper.stringBuilder.Delay.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.PatternElementPrinter(this, builder, options));
            printer.item.Invoke(builder);
        }

        /// <summary>
        /// Sealed alongside GetHashCode so no case can change equality without also changing
        /// hashing.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            // The as-cast yields null both for a null argument and for a non-PatternElement, and
            // both of those return false.
            var other = obj as PatternElement;
            if (other != null)
                return this.Equals(other);
            return false;
        }


        /// <category>VertexPattern|EdgePattern|PatternChain</category>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(VertexPatternDebugView))]
        [Serializable]
        public class VertexPattern : PatternElement
        {
            /// <summary>
            /// Only this assembly can construct a VertexPattern directly; other callers use
            /// NewVertexPattern.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal VertexPattern(FSharpOption<LabelName> item1, FSharpOption<AstNode> item2, FSharpOption<AstNode> item3)
            {
                this.item1 = item1; this.item2 = item2; this.item3 = item3;
            }
            /// <summary>
            /// Field (case, index) mapping ties Item1 through Item3 to positions 0 to 2 of union
            /// case 0, which is the order F# reflection reports them in.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<LabelName> Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item1; } }
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item2; } }
            [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item3 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item3; } }
            /// <summary>
            /// The backing fields are hidden from the debugger; VertexPatternDebugView shows the
            /// same values as ItemN properties.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<LabelName> item1;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<AstNode> item2;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<AstNode> item3;
        }

        /// <category>VertexPattern|EdgePattern|PatternChain</category>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(EdgePatternDebugView))]
        [Serializable]
        public class EdgePattern : PatternElement
        {
            /// <summary>
            /// Only this assembly can construct an EdgePattern directly; other callers use
            /// NewEdgePattern.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal EdgePattern(FSharpOption<LabelName> item1, FSharpOption<AstNode> item2, FSharpOption<AstNode> item3, EdgeDirection item4, FSharpOption<EdgeLength> item5)
            {
                this.item1 = item1; this.item2 = item2; this.item3 = item3; this.item4 = item4; this.item5 = item5;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<LabelName> Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item1; } }
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item2; } }
            [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item3 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item3; } }
            /// <summary>
            /// Item4 is the one field of this case that is always present, since it is not wrapped
            /// in an option.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1, 3)]
            [System.Diagnostics.DebuggerNonUserCode]
            public EdgeDirection Item4 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item4; } }
            /// <summary>
            /// An edge length is optional, and None is a valid value here.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1, 4)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<EdgeLength> Item5 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item5; } }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<LabelName> item1;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<AstNode> item2;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<AstNode> item3;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly EdgeDirection item4;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EdgeLength> item5;
        }

        /// <category>VertexPattern|EdgePattern|PatternChain</category>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(PatternChainDebugView))]
        [Serializable]
        public class PatternChain : PatternElement
        {
            /// <summary>
            /// Either child may itself be a chain, which is what lets longer patterns nest as a
            /// binary tree.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal PatternChain(PatternElement item1, PatternElement item2)
            {
                this.item1 = item1; this.item2 = item2;
            }
            /// <summary>
            /// Item1 and Item2 are the two halves joined by this chain, mapped to positions 0 and 1
            /// of case 2.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public PatternElement Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item1; } }
            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public PatternElement Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this.item2; } }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly PatternElement item1;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly PatternElement item2;
        }

        /// <summary>
        /// Debugger proxy for VertexPattern, named in that class's DebuggerTypeProxy attribute; it
        /// reads the hidden fields of _obj without copying them.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class VertexPatternDebugView
        {
            /// <summary>
            /// _obj is itself hidden, so the debugger lists only the ItemN properties.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal VertexPattern _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public VertexPatternDebugView(VertexPattern obj) { _obj = obj; }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<LabelName> Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item1; } }
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item2; } }
            [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item3 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item3; } }
        }

        /// <summary>
        /// Debugger proxy for EdgePattern that exposes all five fields, including the direction and
        /// the optional length.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class EdgePatternDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal EdgePattern _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public EdgePatternDebugView(EdgePattern obj) { _obj = obj; }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<LabelName> Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item1; } }
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item2; } }
            [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<AstNode> Item3 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item3; } }
            [CompilationMapping(SourceConstructFlags.Field, 1, 3)]
            [System.Diagnostics.DebuggerNonUserCode]
            public EdgeDirection Item4 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item4; } }
            [CompilationMapping(SourceConstructFlags.Field, 1, 4)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<EdgeLength> Item5 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item5; } }
        }

        /// <summary>
        /// Debugger proxy for PatternChain; expanding Item1 or Item2 in the debugger opens the
        /// nested element through its own proxy.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class PatternChainDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal PatternChain _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public PatternChainDebugView(PatternChain obj) { _obj = obj; }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public PatternElement Item1 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item1; } }
            /// <summary>
            /// Returns the second half of the wrapped chain exactly as stored; this view builds no
            /// new elements.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public PatternElement Item2 { [System.Diagnostics.DebuggerNonUserCode] get { return this._obj.item2; } }
        }
    }
}
