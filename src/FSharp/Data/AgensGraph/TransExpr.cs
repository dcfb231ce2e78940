/*
 * Models a closed set of sixteen step kinds. Each kind has an integer tag from 0 to 15 and carries
 * F# quotation pieces (FSharpExpr bodies, FSharpVar bindings, F# lists of variables), a
 * SourceContainer, a ReadBehaviour value or bool flags. Values are built through the static New...
 * factories or the shared Distinct instance. Readers then branch on Tag or an Is... property and
 * cast to the matching nested case class to read its fields. Equality and hashing compare the tag
 * first and then walk that case's fields, so two values match only when they are the same case
 * with structurally equal payloads. ToString and the debugger both use F# %A formatting, and the
 * ...DebugView classes give the debugger a field-by-field view of each case.
 */
using System;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// The attributes mark the class as an F# union whose representation is hidden. F# callers must
    /// qualify case names with TransExpr, and the debugger shows __DebugDisplay without quotes.
    /// Every case except Distinct is a nested subclass whose constructor passes its own fixed tag
    /// to the base. For values built by the factories, the tag and the runtime type therefore
    /// always agree, and Equals and GetHashCode depend on that agreement when they cast.
    /// </summary>
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    internal class TransExpr : global::System.IEquatable<TransExpr>, global::System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// The case number, written once by the constructor and never changed afterwards. Equals,
        /// GetHashCode and every Is... property dispatch on it. Both equality methods and the
        /// structural hash cast this to the nested class that matches the tag. A tag paired with an
        /// object of another case class, for example a bare TransExpr built with tag 5, would make
        /// those casts throw InvalidCastException. Keep every tag on its own subclass.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// The single value for case 12. That case has no fields, so it is built directly on the
        /// base class with tag 12 and shared by every caller. Equality never relies on this
        /// reference: any object with tag 12 passes the tag check in Equals and then falls through
        /// to return true.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::FSharp.Data.AgensGraph.TransExpr _unique_Distinct = new global::FSharp.Data.AgensGraph.TransExpr(12);

        /// <summary>
        /// Factory for tag 0. The three arguments are stored unchanged, in order, into item1, item2
        /// and item3, and nothing is checked. Equals later compares them in this same order and
        /// stops at the first mismatch. GetHashCode mixes them in the reverse order.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewFor(global::FSharp.Data.AgensGraph.SourceContainer item1, global::Microsoft.FSharp.Quotations.FSharpVar item2, global::Microsoft.FSharp.Quotations.FSharpExpr item3)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.For(item1, item2, item3);
        }

        /// <summary>
        /// True when the tag is 0, which means this object can be cast to TransExpr.For. The other
        /// Is... properties follow the same pattern, each comparing Tag with its own case number.
        /// None of them reads the payload.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsFor
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.Tag == 0;
            }
        }

        /// <summary>
        /// Factory for tag 1, which pairs a quotation variable with an expression body. Equality
        /// checks the variable before the body and skips the body comparison when the variables
        /// already differ.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewUnwind(global::Microsoft.FSharp.Quotations.FSharpVar _var, global::Microsoft.FSharp.Quotations.FSharpExpr _body)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Unwind(_var, _body);
        }

        /// <summary>
        /// Tag test for case 1. Reading it is cheap and has no side effects, so it can be used
        /// freely in debugger watches.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsUnwind => this.Tag == 1;

        /// <summary>
        /// Factory for tag 2: an expression body plus an F# list of variables. The list reference
        /// is stored as given. Because F# lists are immutable, the same list can be shared between
        /// several values without risk. An empty list is accepted and takes part in equality and
        /// hashing like any other list.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewSelect(global::Microsoft.FSharp.Quotations.FSharpExpr _body, global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Quotations.FSharpVar> _intoVars)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Select(_body, _intoVars);
        }

        /// <summary>
        /// Tag test for case 2. Check it before casting to TransExpr.Select to read body or
        /// intoVars.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsSelect => this.Tag == 2;

        /// <summary>
        /// Factory for tag 3, which holds one expression. Constrain, Where and Relate all carry a
        /// single FSharpExpr named _body, but they remain distinct. A Constrain and a Where that
        /// wrap the same expression are unequal, because Equals rejects differing tags before it
        /// reads any field.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewConstrain(global::Microsoft.FSharp.Quotations.FSharpExpr _body)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Constrain(_body);
        }

        /// <summary>
        /// Tag test for case 3. It is needed because Constrain, Where and Relate have identical
        /// field layouts.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsConstrain => this.Tag == 3;

        /// <summary>
        /// Factory for tag 4. It has the same variable-plus-body shape as Unwind. The two cases
        /// never compare equal to each other, even with identical fields, because the tag test in
        /// Equals runs first and their hash seeds differ (4 against 1).
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewPath(global::Microsoft.FSharp.Quotations.FSharpVar _var, global::Microsoft.FSharp.Quotations.FSharpExpr _body)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Path(_var, _body);
        }

        /// <summary>
        /// Tag test for case 4. It separates Path from Unwind, which has the same field shape.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsPath => this.Tag == 4;

        /// <summary>
        /// Factory for tag 5 around one expression. See NewConstrain for why cases with the same
        /// shape stay distinguishable.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewWhere(global::Microsoft.FSharp.Quotations.FSharpExpr _body)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Where(_body);
        }

        /// <summary>
        /// Tag test for case 5.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsWhere => this.Tag == 5;

        /// <summary>
        /// Factory for tag 6. The argument is kept as an unevaluated FSharpExpr, not an int, so
        /// nothing here checks its type, its sign or whether it is constant.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewSkip(global::Microsoft.FSharp.Quotations.FSharpExpr _expr)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Skip(_expr);
        }

        /// <summary>
        /// Tag test for case 6. Skip and Limit share a layout, so only the tag tells them apart.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsSkip => this.Tag == 6;

        /// <summary>
        /// Factory for tag 7, with the same single-expression shape as Skip and likewise unchecked.
        /// A Skip and a Limit around the same expression are unequal because of their tags.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewLimit(global::Microsoft.FSharp.Quotations.FSharpExpr _expr)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Limit(_expr);
        }

        /// <summary>
        /// Tag test for case 7.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsLimit => this.Tag == 7;

        /// <summary>
        /// Factory for tag 8: an expression plus a bool stored in _desc. The flag takes part in
        /// both equality and hashing. Two OrderBy values that differ only in the flag are unequal,
        /// and the first hash step for them already differs by one.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewOrderBy(global::Microsoft.FSharp.Quotations.FSharpExpr _expr, bool _desc)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.OrderBy(_expr, _desc);
        }

        /// <summary>
        /// Tag test for case 8. After it succeeds, cast to TransExpr.OrderBy to read expr and desc.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsOrderBy => this.Tag == 8;

        /// <summary>
        /// Factory for tag 9, which takes two expressions. Argument order matters. Equals compares
        /// _keyExpr with _keyExpr and _valueExpr with _valueExpr, never one against the other, so
        /// swapping the arguments yields an unequal value.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewSet(global::Microsoft.FSharp.Quotations.FSharpExpr _keyExpr, global::Microsoft.FSharp.Quotations.FSharpExpr _valueExpr)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Set(_keyExpr, _valueExpr);
        }

        /// <summary>
        /// Tag test for case 9.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsSet => this.Tag == 9;

        /// <summary>
        /// Factory for tag 10. The parameter type is the namespace-level ReadBehaviour, written
        /// with global:: because inside TransExpr an unqualified ReadBehaviour resolves to the
        /// nested case class of the same name. The constructor call on the next line, by contrast,
        /// names that nested case class.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewReadBehaviour(global::FSharp.Data.AgensGraph.ReadBehaviour item)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour(item);
        }

        /// <summary>
        /// Tag test for case 10. It is the way to tell the case class apart from the
        /// namespace-level payload type of the same name.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsReadBehaviour => this.Tag == 10;

        /// <summary>
        /// Factory for tag 11. It wraps only an F# list of variables, which may be empty. Equality
        /// and hashing use the list's own structural members, so element order and length both
        /// count.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewYield(global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Quotations.FSharpVar> item)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Yield(item);
        }

        /// <summary>
        /// Tag test for case 11.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsYield => this.Tag == 11;

        /// <summary>
        /// Case 12 has no payload, so instead of a New... factory it is a static property that
        /// returns the shared _unique_Distinct. Every read returns the same object, and comparing
        /// against it with Equals works for any tag-12 value.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static global::FSharp.Data.AgensGraph.TransExpr Distinct
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)]
            get
            {
                return global::FSharp.Data.AgensGraph.TransExpr._unique_Distinct;
            }
        }

        /// <summary>
        /// True for tag 12. Distinct has no nested class, so a type test cannot recognise it. This
        /// property, or Tag == 12, is the only check for it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsDistinct
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.Tag == 12;
            }
        }

        /// <summary>
        /// Factory for tag 13: an expression plus a _detach flag. As with OrderBy, Equals compares
        /// the flag after the expression, while GetHashCode mixes the flag in before the
        /// expression.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewDelete(global::Microsoft.FSharp.Quotations.FSharpExpr _expr, bool _detach)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Delete(_expr, _detach);
        }

        /// <summary>
        /// Tag test for case 13. Tag 12 between Yield and Delete belongs to Distinct.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsDelete => this.Tag == 13;

        /// <summary>
        /// Factory for tag 14. Its parameter order is var, source, properties, which differs from
        /// For's order of source, var, expression. Equals compares in this declaration order, and
        /// GetHashCode mixes in the reverse order: properties, source, var.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewCreate(global::Microsoft.FSharp.Quotations.FSharpVar _var, global::FSharp.Data.AgensGraph.SourceContainer _source, global::Microsoft.FSharp.Quotations.FSharpExpr _properties)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Create(_var, _source, _properties);
        }

        /// <summary>
        /// Tag test for case 14.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsCreate => this.Tag == 14;

        /// <summary>
        /// Factory for tag 15, the highest tag in use. It is a single-expression case like
        /// Constrain and Where.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)]
        internal static global::FSharp.Data.AgensGraph.TransExpr NewRelate(global::Microsoft.FSharp.Quotations.FSharpExpr _body)
        {
            return new global::FSharp.Data.AgensGraph.TransExpr.Relate(_body);
        }

        /// <summary>
        /// Tag test for case 15.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsRelate => this.Tag == 15;

        /// <summary>
        /// Read access to _tag, used by the Is... properties and the switch statements. Equals
        /// reads _tag directly for its first comparison. Both always yield the same number because
        /// the field is readonly.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Stores the case tag. Each nested case class calls this constructor through base(n) with
        /// its own number, and _unique_Distinct calls it with 12. The value is not range-checked. A
        /// tag outside 0 to 15 would hash to itself and, if both sides carried it, compare equal
        /// through the fall-through paths.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal TransExpr(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Backs the DebuggerDisplay attribute on TransExpr and on every case class. It formats
        /// this value with the F# structured printer using the format spec %+0.8A, so watch windows
        /// show the case and its fields as one line of text.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal string __DebugDisplay()
        {
            // A new PrintfFormat is built on every call and invoked with this value. Nothing is
            // cached between calls.
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::FSharp.Data.AgensGraph.TransExpr, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::FSharp.Data.AgensGraph.TransExpr, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::FSharp.Data.AgensGraph.TransExpr>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Formats with %+A, the same F# structured printer the debugger display uses but with a
        /// different format spec. A new format object is created on every call, so heavy use in
        /// loops allocates each time.
        /// </summary>
        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::FSharp.Data.AgensGraph.TransExpr, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::FSharp.Data.AgensGraph.TransExpr, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::FSharp.Data.AgensGraph.TransExpr>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Structural hash for IStructuralEquatable. It seeds the running value with the tag, then
        /// folds in each field's hash using the comparer passed in. A comparer that treats some
        /// values as equal must also hash them equally, or Equals(object, comp) and this method
        /// will disagree. Fields are mixed in reverse declaration order.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // num is reset to the case tag inside each branch, so the tag seeds every mix. Two
                // cases with identical payloads start from different numbers.
                int num = 0;
                // Each branch casts this to the nested class implied by the tag before reading
                // fields. Tag 12 has no branch and falls through to return this._tag.
                switch (this.Tag)
                {
                    // For: the running value starts at 0 and then mixes item3, item2 and item1 in
                    // that order, the reverse of the order Equals compares them.
                    case 0:
                        global::FSharp.Data.AgensGraph.TransExpr.For @for = (global::FSharp.Data.AgensGraph.TransExpr.For)this;
                        num = 0;
                        // One mixing step. num becomes the constant -1640531527, plus the field
                        // hash, plus (num << 6) + (num >> 2). In the default unchecked context the
                        // sum wraps on overflow, and >> on an int is an arithmetic shift, so
                        // negative intermediate values keep their sign. Every case uses this same
                        // step.
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, @for.item3) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, @for.item2) + ((num << 6) + (num >> 2));
                        // item1 is a SourceContainer and is hashed through its own
                        // GetHashCode(comp), so that type's rules decide how it contributes, with
                        // the same comparer.
                        num = -1640531527 + @for.item1.GetHashCode(comp) + ((num << 6) + (num >> 2));
                        return num;
                    // Unwind: seed 1, then _body, then _var. Path below uses the same steps from
                    // seed 4, so equal payloads in the two cases start from different values.
                    case 1:
                        global::FSharp.Data.AgensGraph.TransExpr.Unwind unwind = (global::FSharp.Data.AgensGraph.TransExpr.Unwind)this;
                        num = 1;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, unwind._body) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, unwind._var) + ((num << 6) + (num >> 2));
                        return num;
                    // Select: seed 2, then the _intoVars list through its own structural
                    // GetHashCode(comp), then _body. Equals checks these two fields in the
                    // opposite order.
                    case 2:
                        global::FSharp.Data.AgensGraph.TransExpr.Select select = (global::FSharp.Data.AgensGraph.TransExpr.Select)this;
                        num = 2;
                        num = -1640531527 + select._intoVars.GetHashCode(comp) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, select._body) + ((num << 6) + (num >> 2));
                        return num;
                    // Constrain with body hash h: num starts at 3, and the step gives -1640531527
                    // + h + ((3 << 6) + (3 >> 2)), which is -1640531527 + h + 192 + 0, that is h -
                    // 1640531335, wrapping if the result falls below int.MinValue.
                    case 3:
                        global::FSharp.Data.AgensGraph.TransExpr.Constrain constrain = (global::FSharp.Data.AgensGraph.TransExpr.Constrain)this;
                        num = 3;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, constrain._body) + ((num << 6) + (num >> 2));
                        return num;
                    // Path: seed 4, then _body, then _var, the same steps Unwind uses.
                    case 4:
                        global::FSharp.Data.AgensGraph.TransExpr.Path path = (global::FSharp.Data.AgensGraph.TransExpr.Path)this;
                        num = 4;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, path._body) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, path._var) + ((num << 6) + (num >> 2));
                        return num;
                    // Where: seed 5 with _body alone. For a body hash of 0 the result is
                    // -1640531527 + 0 + (320 + 1) = -1640531206.
                    case 5:
                        global::FSharp.Data.AgensGraph.TransExpr.Where where = (global::FSharp.Data.AgensGraph.TransExpr.Where)this;
                        num = 5;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, where._body) + ((num << 6) + (num >> 2));
                        return num;
                    // Skip mixes only _expr from seed 6. Limit below does the same from seed 7, so
                    // the same expression hashes differently in the two cases.
                    case 6:
                        global::FSharp.Data.AgensGraph.TransExpr.Skip skip = (global::FSharp.Data.AgensGraph.TransExpr.Skip)this;
                        num = 6;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, skip._expr) + ((num << 6) + (num >> 2));
                        return num;
                    // Limit: seed 7 with its single _expr.
                    case 7:
                        global::FSharp.Data.AgensGraph.TransExpr.Limit limit = (global::FSharp.Data.AgensGraph.TransExpr.Limit)this;
                        num = 7;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, limit._expr) + ((num << 6) + (num >> 2));
                        return num;
                    // OrderBy: seed 8, then the flag as 1 or 0, then _expr. With _desc true the
                    // first step gives -1640531527 + 1 + (512 + 2) = -1640531012. With false it
                    // gives -1640531013.
                    case 8:
                        global::FSharp.Data.AgensGraph.TransExpr.OrderBy orderBy = (global::FSharp.Data.AgensGraph.TransExpr.OrderBy)this;
                        num = 8;
                        num = -1640531527 + (orderBy._desc ? 1 : 0) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, orderBy._expr) + ((num << 6) + (num >> 2));
                        return num;
                    // Set: seed 9, then _valueExpr, then _keyExpr. Because each step shifts the
                    // running value, swapping key and value generally changes the hash as well as
                    // equality.
                    case 9:
                        global::FSharp.Data.AgensGraph.TransExpr.Set set = (global::FSharp.Data.AgensGraph.TransExpr.Set)this;
                        num = 9;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, set._valueExpr) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, set._keyExpr) + ((num << 6) + (num >> 2));
                        return num;
                    // ReadBehaviour: seed 10 plus the payload's own GetHashCode(comp), so the
                    // namespace-level ReadBehaviour type decides how it contributes.
                    case 10:
                        global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour readBehaviour = (global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour)this;
                        num = 10;
                        num = -1640531527 + readBehaviour.item.GetHashCode(comp) + ((num << 6) + (num >> 2));
                        return num;
                    // Yield: seed 11 plus the F# list's structural hash with the same comparer. An
                    // empty list still contributes the hash that the list type gives it.
                    case 11:
                        global::FSharp.Data.AgensGraph.TransExpr.Yield yield = (global::FSharp.Data.AgensGraph.TransExpr.Yield)this;
                        num = 11;
                        num = -1640531527 + yield.item.GetHashCode(comp) + ((num << 6) + (num >> 2));
                        return num;
                    // There is no branch for 12 because Distinct has no fields. Delete, tag 13,
                    // hashes like OrderBy: the _detach flag as 1 or 0 first, then _expr.
                    case 13:
                        global::FSharp.Data.AgensGraph.TransExpr.Delete delete = (global::FSharp.Data.AgensGraph.TransExpr.Delete)this;
                        num = 13;
                        num = -1640531527 + (delete._detach ? 1 : 0) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, delete._expr) + ((num << 6) + (num >> 2));
                        return num;
                    // Create: seed 14, then _properties, _source and _var, the reverse of the
                    // constructor's order. _source goes through SourceContainer's own
                    // GetHashCode(comp).
                    case 14:
                        global::FSharp.Data.AgensGraph.TransExpr.Create create = (global::FSharp.Data.AgensGraph.TransExpr.Create)this;
                        num = 14;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, create._properties) + ((num << 6) + (num >> 2));
                        num = -1640531527 + create._source.GetHashCode(comp) + ((num << 6) + (num >> 2));
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, create._var) + ((num << 6) + (num >> 2));
                        return num;
                    // Relate: seed 15 with its single _body.
                    case 15:
                        global::FSharp.Data.AgensGraph.TransExpr.Relate relate = (global::FSharp.Data.AgensGraph.TransExpr.Relate)this;
                        num = 15;
                        num = -1640531527 + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, relate._body) + ((num << 6) + (num >> 2));
                        return num;
                }
                // Reached for Distinct and for any tag without a branch, and returns the tag
                // itself. Distinct therefore hashes to 12 under every comparer.
                return this._tag;
            }
            return 0;
        }

        /// <summary>
        /// Parameterless override used by dictionaries and hash sets. It delegates to
        /// GetHashCode(comp) with FSharp.Core's GenericEqualityComparer, so payload fields are
        /// hashed by F# structural rules. It is sealed, so no case class can replace it.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality for IStructuralEquatable. obj must be a TransExpr with the same tag.
        /// Each field of that case is then compared with the supplied comparer, and the method
        /// stops at the first mismatch. SourceContainer, ReadBehaviour and list fields pass the
        /// same comparer on through their own Equals(object, comp).
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // The as cast yields null both for a null obj and for an object of another type.
                // Both then end in false rather than throwing.
                TransExpr transExpr = obj as TransExpr;
                if (transExpr != null)
                {
                    int num = this._tag;
                    int num2 = transExpr._tag;
                    // Different tags mean different cases, so the result is false before any field
                    // is read. A match here guarantees that both sides cast to the same nested
                    // class below.
                    if (num == num2)
                    {
                        switch (this.Tag)
                        {
                            // For: item1 through SourceContainer's comparer-aware Equals, then
                            // item2, then item3. Each later check runs only if the earlier one
                            // matched.
                            case 0:
                                TransExpr.For @for = (TransExpr.For)(object)this;
                                TransExpr.For for2 = (TransExpr.For)(object)transExpr;
                                // item and item2 are declared here and reused by the Create branch
                                // for its _source fields, because all C# switch sections share one
                                // scope. Renaming them affects both branches.
                                SourceContainer item = @for.item1;
                                SourceContainer item2 = for2.item1;
                                if (item.Equals((object)item2, comp))
                                {
                                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, @for.item2, for2.item2))
                                    {
                                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, @for.item3, for2.item3);
                                    }
                                    return false;
                                }
                                return false;
                            // Unwind: _var first, then _body, which is compared only if the
                            // variables match.
                            case 1:
                                TransExpr.Unwind unwind = (TransExpr.Unwind)(object)this;
                                TransExpr.Unwind unwind2 = (TransExpr.Unwind)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, unwind._var, unwind2._var))
                                {
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, unwind._body, unwind2._body);
                                }
                                return false;
                            // Select: _body first, then _intoVars through the list's own
                            // Equals(object, comp). That call compares the lists element by
                            // element, so both length and order must match.
                            case 2:
                                TransExpr.Select select = (TransExpr.Select)(object)this;
                                TransExpr.Select select2 = (TransExpr.Select)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, select._body, select2._body))
                                {
                                    return select._intoVars.Equals((object)select2._intoVars, comp);
                                }
                                return false;
                            // Constrain, and below it Where, Skip, Limit and Relate, reduce to one
                            // comparer-aware comparison of their single expression.
                            case 3:
                                TransExpr.Constrain constrain = (TransExpr.Constrain)(object)this;
                                TransExpr.Constrain constrain2 = (TransExpr.Constrain)(object)transExpr;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, constrain._body, constrain2._body);
                            // Path: the same two checks as Unwind, with the variable first and the
                            // body second.
                            case 4:
                                TransExpr.Path path = (TransExpr.Path)(object)this;
                                TransExpr.Path path2 = (TransExpr.Path)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, path._var, path2._var))
                                {
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, path._body, path2._body);
                                }
                                return false;
                            case 5:
                                TransExpr.Where where = (TransExpr.Where)(object)this;
                                TransExpr.Where where2 = (TransExpr.Where)(object)transExpr;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, where._body, where2._body);
                            case 6:
                                TransExpr.Skip skip = (TransExpr.Skip)(object)this;
                                TransExpr.Skip skip2 = (TransExpr.Skip)(object)transExpr;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, skip._expr, skip2._expr);
                            case 7:
                                TransExpr.Limit limit = (TransExpr.Limit)(object)this;
                                TransExpr.Limit limit2 = (TransExpr.Limit)(object)transExpr;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, limit._expr, limit2._expr);
                            // OrderBy: the expression decides first. The bool flags are then
                            // compared with ==, which the comparer does not affect.
                            case 8:
                                TransExpr.OrderBy orderBy = (TransExpr.OrderBy)(object)this;
                                TransExpr.OrderBy orderBy2 = (TransExpr.OrderBy)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, orderBy._expr, orderBy2._expr))
                                {
                                    return orderBy._desc == orderBy2._desc;
                                }
                                return false;
                            // Set: key against key, then value against value. Because the fields
                            // are matched by position, swapped fields are unequal.
                            case 9:
                                TransExpr.Set set = (TransExpr.Set)(object)this;
                                TransExpr.Set set2 = (TransExpr.Set)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, set._keyExpr, set2._keyExpr))
                                {
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, set._valueExpr, set2._valueExpr);
                                }
                                return false;
                            // Delegates to the payload's Equals(object, comp). value and value2
                            // have the namespace-level ReadBehaviour type, not the nested case
                            // class.
                            case 10:
                                TransExpr.ReadBehaviour readBehaviour = (TransExpr.ReadBehaviour)(object)this;
                                TransExpr.ReadBehaviour readBehaviour2 = (TransExpr.ReadBehaviour)(object)transExpr;
                                global::FSharp.Data.AgensGraph.ReadBehaviour value = readBehaviour.item;
                                global::FSharp.Data.AgensGraph.ReadBehaviour value2 = readBehaviour2.item;
                                return value.Equals((object)value2, comp);
                            // Yield: the two variable lists must be structurally equal under the
                            // same comparer.
                            case 11:
                                TransExpr.Yield yield = (TransExpr.Yield)(object)this;
                                TransExpr.Yield yield2 = (TransExpr.Yield)(object)transExpr;
                                global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Quotations.FSharpVar> value3 = yield.item;
                                global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Quotations.FSharpVar> value4 = yield2.item;
                                return value3.Equals((object)value4, comp);
                            // Delete: expression first, then the _detach flags with ==.
                            case 13:
                                TransExpr.Delete delete = (TransExpr.Delete)(object)this;
                                TransExpr.Delete delete2 = (TransExpr.Delete)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, delete._expr, delete2._expr))
                                {
                                    return delete._detach == delete2._detach;
                                }
                                return false;
                            // Create: _var, then _source, then _properties, each checked only if
                            // the one before it matched.
                            case 14:
                                TransExpr.Create create = (TransExpr.Create)(object)this;
                                TransExpr.Create create2 = (TransExpr.Create)(object)transExpr;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(comp, create._var, create2._var))
                                {
                                    // Reuses the item and item2 locals declared in the For branch
                                    // to hold the two SourceContainer values.
                                    item = create._source;
                                    item2 = create2._source;
                                    if (item.Equals((object)item2, comp))
                                    {
                                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, create._properties, create2._properties);
                                    }
                                    return false;
                                }
                                return false;
                            case 15:
                                TransExpr.Relate relate = (TransExpr.Relate)(object)this;
                                TransExpr.Relate relate2 = (TransExpr.Relate)(object)transExpr;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(comp, relate._body, relate2._body);
                        }
                        // Tags match but no branch exists. For values built by the factories this
                        // means both sides are Distinct, and such values are always equal.
                        return true;
                    }
                    // The tags differ, so the values are different cases.
                    return false;
                }
                // obj was null or not a TransExpr.
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Typed equality, used through IEquatable and by Equals(object). It has the same
        /// tag-then-fields structure as the comparer version. Fields are compared with
        /// FSharp.Core's GenericEqualityERIntrinsic or with the field types' own Equals, not with a
        /// caller-supplied comparer.
        /// </summary>
        public bool Equals(global::FSharp.Data.AgensGraph.TransExpr obj)
        {
            if (this != null)
            {
                // A null argument is unequal to any instance.
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    // The tag comparison runs first, as in Equals(object, comp). A mismatch
                    // returns false, and a match makes the casts below safe for factory-built
                    // values.
                    if (tag == tag2)
                    {
                        switch (this.Tag)
                        {
                            case 0:
                                global::FSharp.Data.AgensGraph.TransExpr.For @for = (global::FSharp.Data.AgensGraph.TransExpr.For)this;
                                global::FSharp.Data.AgensGraph.TransExpr.For for2 = (global::FSharp.Data.AgensGraph.TransExpr.For)obj;
                                // For: the SourceContainer is compared with its own typed Equals,
                                // then item2 and item3 with the generic helper.
                                if (@for.item1.Equals(for2.item1))
                                {
                                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(@for.item2, for2.item2))
                                    {
                                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(@for.item3, for2.item3);
                                    }
                                    return false;
                                }
                                return false;
                            case 1:
                                global::FSharp.Data.AgensGraph.TransExpr.Unwind unwind = (global::FSharp.Data.AgensGraph.TransExpr.Unwind)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Unwind unwind2 = (global::FSharp.Data.AgensGraph.TransExpr.Unwind)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(unwind._var, unwind2._var))
                                {
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(unwind._body, unwind2._body);
                                }
                                return false;
                            case 2:
                                global::FSharp.Data.AgensGraph.TransExpr.Select select = (global::FSharp.Data.AgensGraph.TransExpr.Select)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Select select2 = (global::FSharp.Data.AgensGraph.TransExpr.Select)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(select._body, select2._body))
                                {
                                    // Both variable lists go through the generic helper, which
                                    // compares F# lists structurally. This call re-casts this and
                                    // obj rather than using select and select2, but they are the
                                    // same objects.
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar>>(((global::FSharp.Data.AgensGraph.TransExpr.Select)(object)this)._intoVars, ((global::FSharp.Data.AgensGraph.TransExpr.Select)(object)obj)._intoVars);
                                }
                                return false;
                            case 3:
                                global::FSharp.Data.AgensGraph.TransExpr.Constrain constrain = (global::FSharp.Data.AgensGraph.TransExpr.Constrain)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Constrain constrain2 = (global::FSharp.Data.AgensGraph.TransExpr.Constrain)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(constrain._body, constrain2._body);
                            case 4:
                                global::FSharp.Data.AgensGraph.TransExpr.Path path = (global::FSharp.Data.AgensGraph.TransExpr.Path)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Path path2 = (global::FSharp.Data.AgensGraph.TransExpr.Path)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(path._var, path2._var))
                                {
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(path._body, path2._body);
                                }
                                return false;
                            case 5:
                                global::FSharp.Data.AgensGraph.TransExpr.Where where = (global::FSharp.Data.AgensGraph.TransExpr.Where)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Where where2 = (global::FSharp.Data.AgensGraph.TransExpr.Where)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(where._body, where2._body);
                            case 6:
                                global::FSharp.Data.AgensGraph.TransExpr.Skip skip = (global::FSharp.Data.AgensGraph.TransExpr.Skip)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Skip skip2 = (global::FSharp.Data.AgensGraph.TransExpr.Skip)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(skip._expr, skip2._expr);
                            case 7:
                                global::FSharp.Data.AgensGraph.TransExpr.Limit limit = (global::FSharp.Data.AgensGraph.TransExpr.Limit)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Limit limit2 = (global::FSharp.Data.AgensGraph.TransExpr.Limit)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(limit._expr, limit2._expr);
                            case 8:
                                global::FSharp.Data.AgensGraph.TransExpr.OrderBy orderBy = (global::FSharp.Data.AgensGraph.TransExpr.OrderBy)this;
                                global::FSharp.Data.AgensGraph.TransExpr.OrderBy orderBy2 = (global::FSharp.Data.AgensGraph.TransExpr.OrderBy)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(orderBy._expr, orderBy2._expr))
                                {
                                    return orderBy._desc == orderBy2._desc;
                                }
                                return false;
                            case 9:
                                global::FSharp.Data.AgensGraph.TransExpr.Set set = (global::FSharp.Data.AgensGraph.TransExpr.Set)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Set set2 = (global::FSharp.Data.AgensGraph.TransExpr.Set)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(set._keyExpr, set2._keyExpr))
                                {
                                    return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(set._valueExpr, set2._valueExpr);
                                }
                                return false;
                            case 10:
                                global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour readBehaviour = (global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour)this;
                                global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour readBehaviour2 = (global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour)obj;
                                // The ReadBehaviour payloads are compared with the payload's own
                                // Equals, not the generic helper, so that type decides what equal
                                // means.
                                return ((global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour)(object)this).item.Equals(((global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour)(object)obj).item);
                            case 11:
                                global::FSharp.Data.AgensGraph.TransExpr.Yield yield = (global::FSharp.Data.AgensGraph.TransExpr.Yield)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Yield yield2 = (global::FSharp.Data.AgensGraph.TransExpr.Yield)obj;
                                // Yield lists go through the generic helper. Two empty lists
                                // compare equal.
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar>>(((global::FSharp.Data.AgensGraph.TransExpr.Yield)(object)this).item, ((global::FSharp.Data.AgensGraph.TransExpr.Yield)(object)obj).item);
                            case 13:
                                global::FSharp.Data.AgensGraph.TransExpr.Delete delete = (global::FSharp.Data.AgensGraph.TransExpr.Delete)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Delete delete2 = (global::FSharp.Data.AgensGraph.TransExpr.Delete)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(delete._expr, delete2._expr))
                                {
                                    return delete._detach == delete2._detach;
                                }
                                return false;
                            case 14:
                                global::FSharp.Data.AgensGraph.TransExpr.Create create = (global::FSharp.Data.AgensGraph.TransExpr.Create)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Create create2 = (global::FSharp.Data.AgensGraph.TransExpr.Create)obj;
                                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpVar>(create._var, create2._var))
                                {
                                    // Create checks _source with SourceContainer's typed Equals,
                                    // between the variable check and the properties check.
                                    if (create._source.Equals(create2._source))
                                    {
                                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(create._properties, create2._properties);
                                    }
                                    return false;
                                }
                                return false;
                            case 15:
                                global::FSharp.Data.AgensGraph.TransExpr.Relate relate = (global::FSharp.Data.AgensGraph.TransExpr.Relate)this;
                                global::FSharp.Data.AgensGraph.TransExpr.Relate relate2 = (global::FSharp.Data.AgensGraph.TransExpr.Relate)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Quotations.FSharpExpr>(relate._body, relate2._body);
                        }
                        // Tags matched with no branch, which for factory-built values means both
                        // are Distinct, so they are equal.
                        return true;
                    }
                    // The tags differ.
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Object equality for collections and general .NET code. Anything that is not a TransExpr,
        /// including null, is unequal. Otherwise the typed Equals decides. It is sealed, so every
        /// case shares this behaviour.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            // The as cast turns a null or foreign obj into null, so the method returns false
            // without throwing.
            TransExpr transExpr = obj as TransExpr;
            if (transExpr != null)
            {
                return this.Equals(transExpr);
            }
            return false;
        }

        /// <summary>
        /// Case 0 with three positional fields, exposed as Item1, Item2 and Item3. The fields are
        /// readonly and set only by the constructor, so a For value cannot change after
        /// construction. ForDebugView supplies its debugger view.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.ForDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class For : global::FSharp.Data.AgensGraph.TransExpr
        {
            /// <summary>
            /// The SourceContainer payload. Equality compares it first, and hashing mixes it in
            /// last.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::FSharp.Data.AgensGraph.SourceContainer item1;

            /// <summary>
            /// Quotation variable, compared and hashed through the FSharp.Core generic helpers.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpVar item2;

            /// <summary>
            /// Expression payload. Equality compares it last, and hashing mixes it in first.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr item3;

            /// <summary>
            /// Passes tag 0 to the base so that IsFor and every switch on Tag recognise this
            /// object.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal For(global::FSharp.Data.AgensGraph.SourceContainer item1, global::Microsoft.FSharp.Quotations.FSharpVar item2, global::Microsoft.FSharp.Quotations.FSharpExpr item3)
                : base(0)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }

            /// <summary>
            /// CompilationMapping (Field, 0, 0) ties this property to case 0, field 0. F#
            /// reflection uses these indexes to read union fields, so they must follow the
            /// constructor's parameter order.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            internal global::FSharp.Data.AgensGraph.SourceContainer Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            /// <summary>
            /// Field 1 of case 0, the variable.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            internal global::Microsoft.FSharp.Quotations.FSharpVar Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            /// <summary>
            /// Field 2 of case 0, the expression.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }
        }

        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.UnwindDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Unwind : global::FSharp.Data.AgensGraph.TransExpr
        {
            /// <summary>
            /// The variable. Equality compares it first, and hashing mixes it in last.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpVar _var;

            /// <summary>
            /// The body expression. Hashing mixes it in first, and equality compares it second.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _body;

            /// <summary>
            /// Tag 1. Both arguments are stored as given.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Unwind(global::Microsoft.FSharp.Quotations.FSharpVar _var, global::Microsoft.FSharp.Quotations.FSharpExpr _body)
                : base(1)
            {
                this._var = _var;
                this._body = _body;
            }

            /// <summary>
            /// The @ prefix lets the property be named var. CompilationMapping (Field, 1, 0) marks
            /// it as the first field of case 1.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpVar @var
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._body;
                }
            }
        }

        /// <summary>
        /// Case 2: a body expression plus an F# list of variables held in _intoVars.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.SelectDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Select : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _body;

            /// <summary>
            /// The variable list. Equality compares it after the body, and hashing mixes it in
            /// before the body.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> _intoVars;

            /// <summary>
            /// Tag 2. Both arguments are stored as given.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Select(global::Microsoft.FSharp.Quotations.FSharpExpr _body, global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> _intoVars)
                : base(2)
            {
                this._body = _body;
                this._intoVars = _intoVars;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._body;
                }
            }

            /// <summary>
            /// Field 1 of case 2. It returns the stored list itself.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            internal global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> intoVars
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._intoVars;
                }
            }
        }

        /// <summary>
        /// Case 3 with one expression. It is field-for-field the same as Where and Relate, and only
        /// its tag sets it apart.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.ConstrainDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Constrain : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _body;

            /// <summary>
            /// Tag 3.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Constrain(global::Microsoft.FSharp.Quotations.FSharpExpr _body)
                : base(3)
            {
                this._body = _body;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._body;
                }
            }
        }

        /// <summary>
        /// Case 4, identical in shape to Unwind. Only the tag tells them apart in equality and
        /// hashing.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.PathDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Path : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpVar _var;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _body;

            /// <summary>
            /// Tag 4. The variable and body are stored in that order, matching field indexes 0 and
            /// 1.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Path(global::Microsoft.FSharp.Quotations.FSharpVar _var, global::Microsoft.FSharp.Quotations.FSharpExpr _body)
                : base(4)
            {
                this._var = _var;
                this._body = _body;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpVar @var
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 1)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._body;
                }
            }
        }

        /// <summary>
        /// Case 5, a single body expression.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.WhereDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Where : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _body;

            /// <summary>
            /// Tag 5.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Where(global::Microsoft.FSharp.Quotations.FSharpExpr _body)
                : base(5)
            {
                this._body = _body;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._body;
                }
            }
        }

        /// <summary>
        /// Case 6, with one expression stored in _expr and exposed as expr.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.SkipDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Skip : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _expr;

            /// <summary>
            /// Tag 6. The expression is stored without evaluation.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Skip(global::Microsoft.FSharp.Quotations.FSharpExpr _expr)
                : base(6)
            {
                this._expr = _expr;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._expr;
                }
            }
        }

        /// <summary>
        /// Case 7, with the same layout as Skip.
        /// </summary>
        [Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.LimitDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class Limit : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _expr;

            /// <summary>
            /// Tag 7.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Limit(global::Microsoft.FSharp.Quotations.FSharpExpr _expr)
                : base(7)
            {
                this._expr = _expr;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._expr;
                }
            }
        }

        /// <summary>
        /// Case 8: an expression plus the _desc flag.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.OrderByDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class OrderBy : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _expr;

            /// <summary>
            /// Plain bool. Hashing adds 1 for true and 0 for false, and equality compares it with
            /// == after the expression.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _desc;

            /// <summary>
            /// Tag 8. The expression and the flag are stored in field order 0 and 1.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal OrderBy(global::Microsoft.FSharp.Quotations.FSharpExpr _expr, bool _desc)
                : base(8)
            {
                this._expr = _expr;
                this._desc = _desc;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._expr;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal bool desc
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._desc;
                }
            }
        }

        /// <summary>
        /// Case 9: two expressions, _keyExpr and _valueExpr, kept in that field order for F#
        /// reflection as indexes 0 and 1.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.SetDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Set : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _keyExpr;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _valueExpr;

            /// <summary>
            /// Tag 9. Equality matches fields by position, so the two arguments are not
            /// interchangeable.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Set(global::Microsoft.FSharp.Quotations.FSharpExpr _keyExpr, global::Microsoft.FSharp.Quotations.FSharpExpr _valueExpr)
                : base(9)
            {
                this._keyExpr = _keyExpr;
                this._valueExpr = _valueExpr;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr keyExpr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._keyExpr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 1)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr valueExpr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._valueExpr;
                }
            }
        }

        /// <summary>
        /// Case 10. This nested class shares its name with the namespace-level ReadBehaviour type.
        /// Code inside TransExpr must write global::FSharp.Data.AgensGraph.ReadBehaviour for the
        /// payload type, because an unqualified ReadBehaviour there means this case class.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.ReadBehaviourDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class ReadBehaviour : global::FSharp.Data.AgensGraph.TransExpr
        {
            /// <summary>
            /// The payload, typed as the namespace-level ReadBehaviour. Both equality methods
            /// delegate to its Equals, and the structural hash calls its GetHashCode(comp).
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::FSharp.Data.AgensGraph.ReadBehaviour item;

            /// <summary>
            /// Tag 10. The parameter type is again spelled with global:: to reach the outer type.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReadBehaviour(global::FSharp.Data.AgensGraph.ReadBehaviour item)
                : base(10)
            {
                this.item = item;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 0)]
            internal global::FSharp.Data.AgensGraph.ReadBehaviour Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case 11. It wraps only a list of variables, exposed as Item.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.YieldDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Yield : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> item;

            /// <summary>
            /// Tag 11. The list is stored as given and may be empty.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Yield(global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> item)
                : base(11)
            {
                this.item = item;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11, 0)]
            internal global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case 13, an expression plus the _detach flag. Tag 12 belongs to Distinct, which has no
        /// class.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.DeleteDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Delete : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _expr;

            /// <summary>
            /// Plain bool. Equality compares it with == after the expression, and hashing adds it
            /// as 1 or 0 before the expression.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool _detach;

            /// <summary>
            /// Tag 13.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Delete(global::Microsoft.FSharp.Quotations.FSharpExpr _expr, bool _detach)
                : base(13)
            {
                this._expr = _expr;
                this._detach = _detach;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._expr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 1)]
            internal bool detach
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._detach;
                }
            }
        }

        /// <summary>
        /// Case 14, with three fields in the order var, source, properties. The CompilationMapping
        /// indexes 0, 1 and 2 follow that order.
        /// </summary>
        [Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.CreateDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class Create : global::FSharp.Data.AgensGraph.TransExpr
        {
            /// <summary>
            /// The variable. Equality compares it first, and hashing mixes it in last.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpVar _var;

            /// <summary>
            /// SourceContainer payload. Both equality methods compare it with its own Equals, and
            /// the structural hash uses its GetHashCode(comp).
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::FSharp.Data.AgensGraph.SourceContainer _source;

            /// <summary>
            /// The properties expression. Equality compares it last, and hashing mixes it in first.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _properties;

            /// <summary>
            /// Tag 14. The arguments are stored in declaration order.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Create(global::Microsoft.FSharp.Quotations.FSharpVar _var, global::FSharp.Data.AgensGraph.SourceContainer _source, global::Microsoft.FSharp.Quotations.FSharpExpr _properties)
                : base(14)
            {
                this._var = _var;
                this._source = _source;
                this._properties = _properties;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
            internal global::Microsoft.FSharp.Quotations.FSharpVar @var
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 1)]
            internal global::FSharp.Data.AgensGraph.SourceContainer source
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._source;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 2)]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr properties
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._properties;
                }
            }
        }

        /// <summary>
        /// Case 15, one body expression.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransExpr.RelateDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Relate : global::FSharp.Data.AgensGraph.TransExpr
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Quotations.FSharpExpr _body;

            /// <summary>
            /// Tag 15, the last case number in use.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Relate(global::Microsoft.FSharp.Quotations.FSharpExpr _body)
                : base(15)
            {
                this._body = _body;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._body;
                }
            }
        }

        /// <summary>
        /// Debugger proxy named by For's DebuggerTypeProxy. It wraps one For value and republishes
        /// its fields as public properties, so they appear in watch windows while the raw fields
        /// stay hidden by DebuggerBrowsable(Never).
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class ForDebugView
        {
            /// <summary>
            /// The inspected value, hidden so that the debugger lists only the forwarded
            /// properties.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.For _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public ForDebugView(global::FSharp.Data.AgensGraph.TransExpr.For obj)
            {
                this._obj = obj;
            }

            /// <summary>
            /// Reads through Item1 of the wrapped value on every access, with no caching. The same
            /// CompilationMapping indexes as on For keep the proxy's fields in the same order.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            public global::FSharp.Data.AgensGraph.SourceContainer Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.Item1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            public global::Microsoft.FSharp.Quotations.FSharpVar Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.Item2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.Item3;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Unwind. It exposes var and body by reading through to the wrapped
        /// value.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class UnwindDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Unwind _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public UnwindDebugView(global::FSharp.Data.AgensGraph.TransExpr.Unwind obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpVar @var
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.@var;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.body;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Select. It exposes body and intoVars, returning the stored list
        /// itself rather than a copy.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class SelectDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Select _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public SelectDebugView(global::FSharp.Data.AgensGraph.TransExpr.Select obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.body;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            public global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> intoVars
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.intoVars;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Constrain, with its single body.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class ConstrainDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Constrain _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public ConstrainDebugView(global::FSharp.Data.AgensGraph.TransExpr.Constrain obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.body;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Path, with the same var and body pair as UnwindDebugView.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class PathDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Path _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public PathDebugView(global::FSharp.Data.AgensGraph.TransExpr.Path obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpVar @var
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.@var;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 1)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.body;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Where, with its single body.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class WhereDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Where _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public WhereDebugView(global::FSharp.Data.AgensGraph.TransExpr.Where obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.body;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Skip, exposing expr.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class SkipDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Skip _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public SkipDebugView(global::FSharp.Data.AgensGraph.TransExpr.Skip obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.expr;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Limit, exposing expr.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class LimitDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Limit _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public LimitDebugView(global::FSharp.Data.AgensGraph.TransExpr.Limit obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.expr;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for OrderBy, exposing expr and the desc flag.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class OrderByDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.OrderBy _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public OrderByDebugView(global::FSharp.Data.AgensGraph.TransExpr.OrderBy obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.expr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8, 1)]
            public bool desc
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.desc;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Set, exposing keyExpr and valueExpr in field order.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class SetDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Set _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public SetDebugView(global::FSharp.Data.AgensGraph.TransExpr.Set obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr keyExpr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.keyExpr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9, 1)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr valueExpr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.valueExpr;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for case 10. The Item property below reads the wrapped object's item
        /// field directly instead of its Item property; both return the same stored value.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class ReadBehaviourDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public ReadBehaviourDebugView(global::FSharp.Data.AgensGraph.TransExpr.ReadBehaviour obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10, 0)]
            public global::FSharp.Data.AgensGraph.ReadBehaviour Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // Returns the namespace-level ReadBehaviour payload, not a TransExpr.
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Yield. Like the ReadBehaviour proxy, it reads the item field
        /// directly.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class YieldDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Yield _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public YieldDebugView(global::FSharp.Data.AgensGraph.TransExpr.Yield obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11, 0)]
            public global::Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpVar> Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Delete, exposing expr and the detach flag.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class DeleteDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Delete _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public DeleteDebugView(global::FSharp.Data.AgensGraph.TransExpr.Delete obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr expr
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.expr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13, 1)]
            public bool detach
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.detach;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Create, exposing var, source and properties in constructor order.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class CreateDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Create _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public CreateDebugView(global::FSharp.Data.AgensGraph.TransExpr.Create obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 0)]
            public global::Microsoft.FSharp.Quotations.FSharpVar @var
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.@var;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 1)]
            public global::FSharp.Data.AgensGraph.SourceContainer source
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.source;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14, 2)]
            public global::Microsoft.FSharp.Quotations.FSharpExpr properties
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.properties;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Relate, the last case, exposing its single body in the same way as
        /// the Constrain and Where proxies.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class RelateDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::FSharp.Data.AgensGraph.TransExpr.Relate _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public RelateDebugView(global::FSharp.Data.AgensGraph.TransExpr.Relate obj)
            {
                this._obj = obj;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 15, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Quotations.FSharpExpr body
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.body;
                }
            }
        }
    }
}
