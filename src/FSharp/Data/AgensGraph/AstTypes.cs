/*
 * Defines the syntax tree that query expressions become, together with the deferred writer that
 * prints it as Cypher text into a StringBuilder. The node types here implement AstNode.Print by
 * wrapping a CypherPrinter closure in StringBuilderM.Delay and running the resulting SB at once on
 * the caller's builder, so nested nodes append into that one builder in order. PrintOptions
 * travels down unchanged as an option; Projection and Value fill in defaults locally when it is
 * None. The field-less union types keep one shared instance per case and compare by tag, while
 * nodes with fields get structural equality and hashing over those fields.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// A statement-level node of a query. It adds nothing to AstNode; Query holds a list of them.
    /// </summary>
    public interface Clause : AstNode
    {
    }

    /// <summary>
    /// Printing options. PrettyPrint chooses '\n' (true) or ' ' (false) as the separator inside
    /// projections and SELECT; PrintValue formats literal values.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PrintOptions
    {
        /// <summary>
        /// Read by Projection to choose between '\n' and ' ' as its separator.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool prettyPrint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<object, string> printValue;

        /// <summary>
        /// No argument is checked; a null printValue is stored as given and only fails when a
        /// literal is printed.
        /// </summary>
        public PrintOptions(bool prettyPrint, FSharpFunc<object, string> printValue)
        {
            this.prettyPrint = prettyPrint;
            this.printValue = printValue;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool PrettyPrint { get { return this.prettyPrint; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpFunc<object, string> PrintValue { get { return this.printValue; } }
    }

    /// <summary>
    /// A deferred write into a StringBuilder: running item appends the text. Values are built
    /// with StringBuilderM.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SB
    {
        /// <summary>
        /// The write itself; its Unit result is always null, so callers invoke it purely for what
        /// it appends.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<StringBuilder, Unit> item;

        /// <summary>
        /// Internal, so code outside the assembly builds SB values through NewSB or StringBuilderM.
        /// </summary>
        internal SB(FSharpFunc<StringBuilder, Unit> item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static SB NewSB(FSharpFunc<StringBuilder, Unit> item)
        {
            return new SB(item);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public FSharpFunc<StringBuilder, Unit> Item { get { return this.item; } }

        /// <summary>
        /// SB has a single case, so the tag is constant.
        /// </summary>
        public int Tag { get { return 0; } }
    }

    /// <summary>
    /// Computation builder for SB. Nothing is written when a value is built: Yield and Combine
    /// only describe writes, and Delay calls its function only when the resulting SB runs. The
    /// printers rely on that, because they write parts straight into the builder from inside the
    /// delayed function, before the parts they return.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class StringBuilderM
    {
        /// <summary>
        /// Writes nothing when run; it serves branches of a builder expression that produce no
        /// text.
        /// </summary>
        public SB Zero()
        {
            // ZeroWriter carries no state, so every call to Zero gives an equivalent writer.
            return new SB(new ZeroWriter());
        }

        public SB Yield(string text)
        {
            return new SB(new StringWriter(text));
        }

        public SB Yield(char c)
        {
            return new SB(new CharWriter(c));
        }

        /// <summary>
        /// Appends the decimal text of i; for example, Yield(42) appends "42" when run.
        /// </summary>
        public SB Yield(int i)
        {
            return new SB(new IntWriter(i));
        }

        /// <summary>
        /// Runs first, then second.
        /// </summary>
        public SB Combine(SB first, SB second)
        {
            // For example, Combine(Yield("a"), Yield('b')) appends "ab" when run, and nothing
            // before that.
            return new SB(new CombinedWriter(first, second));
        }

        /// <summary>
        /// Only stores f; nothing inside the builder block runs until the returned SB is invoked.
        /// </summary>
        public SB Delay(FSharpFunc<Unit, SB> f)
        {
            return new SB(new DelayedWriter(f));
        }

        [Serializable]
        internal sealed class ZeroWriter : FSharpFunc<StringBuilder, Unit>
        {
            public override Unit Invoke(StringBuilder builder)
            {
                // Unit's only value is represented by null, which is why every writer here returns
                // null.
                return null;
            }
        }

        [Serializable]
        internal sealed class StringWriter : FSharpFunc<StringBuilder, Unit>
        {
            public string text;

            internal StringWriter(string text)
            {
                this.text = text;
            }

            public override Unit Invoke(StringBuilder builder)
            {
                // Appends text each time the SB runs, so running one SB twice writes its text
                // twice.
                builder.Append(text);
                return null;
            }
        }

        [Serializable]
        internal sealed class CharWriter : FSharpFunc<StringBuilder, Unit>
        {
            public char c;

            internal CharWriter(char c)
            {
                this.c = c;
            }

            public override Unit Invoke(StringBuilder builder)
            {
                builder.Append(c);
                return null;
            }
        }

        [Serializable]
        internal sealed class IntWriter : FSharpFunc<StringBuilder, Unit>
        {
            public int i;

            internal IntWriter(int i)
            {
                this.i = i;
            }

            public override Unit Invoke(StringBuilder builder)
            {
                // StringBuilder.Append(int) formats the number itself; no PrintOptions are
                // involved.
                builder.Append(i);
                return null;
            }
        }

        [Serializable]
        internal sealed class CombinedWriter : FSharpFunc<StringBuilder, Unit>
        {
            public SB first;
            public SB second;

            internal CombinedWriter(SB first, SB second)
            {
                this.first = first;
                this.second = second;
            }

            public override Unit Invoke(StringBuilder builder)
            {
                // Both halves write to the same builder, first strictly before second; swapping
                // these calls would reverse the printed order.
                first.item.Invoke(builder);
                second.item.Invoke(builder);
                return null;
            }
        }

        [Serializable]
        internal sealed class DelayedWriter : FSharpFunc<StringBuilder, Unit>
        {
            public FSharpFunc<Unit, SB> f;

            internal DelayedWriter(FSharpFunc<Unit, SB> f)
            {
                this.f = f;
            }

            /// <summary>
            /// f runs here, when the SB runs, and not when Delay is called.
            /// </summary>
            public override Unit Invoke(StringBuilder builder)
            {
                // f receives null as its unit argument and is called again on every run, so any
                // writes it makes directly into the builder repeat on each run and land before the
                // text of the SB it returns.
                f.Invoke(null).item.Invoke(builder);
                return null;
            }
        }
    }

    /// <summary>
    /// Printing helpers shared by the node classes and CypherPrinter.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Helper
    {
        /// <summary>
        /// StringBuilderM holds no fields, so this one instance serves every printer.
        /// </summary>
        public static readonly StringBuilderM stringBuilder = new StringBuilderM();

        /// <summary>
        /// Prints the items in list order with sep between them and nothing around them.
        /// </summary>
        public static Unit printSeperatedList<T>(char sep, StringBuilder builder, FSharpOption<PrintOptions> options, FSharpList<T> items) where T : AstNode
        {
            // The separator goes before every item except the first; for example, items a, b, c
            // with ',' print "a,b,c", one item prints without a separator and an empty list prints
            // nothing.
            bool first = true;
            foreach (T item in items)
            {
                if (!first)
                {
                    builder.Append(sep);
                }
                // Every item receives the same options, unchanged.
                item.Print(builder, options);
                first = false;
            }
            return null;
        }

        /// <summary>
        /// Same as printSeperatedList, with each item written by printItem.
        /// </summary>
        public static Unit printSeperatedListf<T>(FSharpFunc<T, Unit> printItem, char sep, StringBuilder builder, FSharpList<T> items)
        {
            bool first = true;
            foreach (T item in items)
            {
                if (!first)
                {
                    builder.Append(sep);
                }
                // printItem gets only the item, so it must write into this same builder itself;
                // otherwise separators and items would end up in different places.
                printItem.Invoke(item);
                first = false;
            }
            return null;
        }

        /// <summary>
        /// Prints the node of a Some; None prints nothing.
        /// </summary>
        public static FSharpFunc<FSharpOption<T>, Unit> iterPrint<T>(StringBuilder builder, FSharpOption<PrintOptions> options) where T : AstNode
        {
            // Returned as a function value so it can be applied to each optional child with the
            // builder and options already bound.
            return new OptionPrinter<T>(builder, options);
        }

        [Serializable]
        internal sealed class OptionPrinter<T> : FSharpFunc<FSharpOption<T>, Unit> where T : AstNode
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal OptionPrinter(StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.builder = builder;
                this.options = options;
            }

            public override Unit Invoke(FSharpOption<T> node)
            {
                // An F# None is represented by null, so a non-null option is always Some and its
                // Value can be printed.
                if (node != null)
                {
                    node.Value.Print(builder, options);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Text of a node as the query printer writes it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class AstExtensions
    {
        /// <summary>
        /// Prints node into a new StringBuilder. Omitted options take the values of
        /// PrintOptionExtensions.DefaultPrintOptions().
        /// </summary>
        public static string ToString(AstNode node, [OptionalArgument] FSharpOption<bool> prettyPrint = null, [OptionalArgument] FSharpOption<FSharpFunc<object, string>> printValue = null)
        {
            // Defaults are read on each call, and each omitted argument falls back on its own.
            PrintOptions defaults = PrintOptionExtensions.DefaultPrintOptions();
            // For example, passing only prettyPrint = Some false keeps the default PrintValue but
            // makes projections separate their parts with spaces.
            PrintOptions options = new PrintOptions(Microsoft.FSharp.Core.Operators.DefaultArg(prettyPrint, defaults.PrettyPrint), Microsoft.FSharp.Core.Operators.DefaultArg(printValue, defaults.PrintValue));
            StringBuilder builder = new StringBuilder();
            // The options are always passed as Some here, so the node never sees None from this
            // entry point.
            node.Print(builder, FSharpOption<PrintOptions>.Some(options));
            return builder.ToString();
        }
    }

    /// <summary>
    /// Sort direction of an ORDER BY item or an index part. The printer writes " ASC" or
    ///  " DESC" after the expression.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class OrderByDirection : IEquatable<OrderByDirection>, IStructuralEquatable, IComparable<OrderByDirection>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// 0 for Ascending, 1 for Descending; it drives equality, ordering and hashing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Each case has exactly one instance, created here; the constructor is internal, so
        /// outside code cannot make new ones.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly OrderByDirection _unique_Ascending = new OrderByDirection(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly OrderByDirection _unique_Descending = new OrderByDirection(1);

        [DebuggerNonUserCode]
        internal OrderByDirection(int _tag)
        {
            this._tag = _tag;
        }

        public static OrderByDirection Ascending { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Ascending; } }
        public bool IsAscending { get { return this._tag == 0; } }

        public static OrderByDirection Descending { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Descending; } }
        public bool IsDescending { get { return this._tag == 1; } }

        public int Tag { get { return this._tag; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            // F# structured formatting of the case, used only for the debugger display.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OrderByDirection, string>, Unit, string, string, OrderByDirection>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // Gives the case name through F# %+A formatting, not the ASC/DESC text written into
            // queries.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OrderByDirection, string>, Unit, string, string, OrderByDirection>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Cases order by tag, that is by declaration order.
        /// </summary>
        public int CompareTo(OrderByDirection obj)
        {
            // A null argument sorts below every case.
            if (obj == null)
            {
                return 1;
            }
            // Tags are 0 or 1, so the difference is -1, 0 or 1; for example,
            // Descending.CompareTo(Ascending) is 1 - 0 = 1.
            return this._tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            // A value of another type throws InvalidCastException from the cast; null passes
            // through and gives 1.
            return this.CompareTo((OrderByDirection)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((OrderByDirection)obj);
        }

        /// <summary>
        /// The tag itself is the hash and comp is ignored; equal cases always share a hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return this._tag;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            OrderByDirection other = obj as OrderByDirection;
            // Compares tags rather than references, so any instance with the same tag counts as
            // equal.
            return other != null && this._tag == other._tag;
        }

        public bool Equals(OrderByDirection obj)
        {
            return obj != null && this._tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            OrderByDirection other = obj as OrderByDirection;
            // The object overload routes through the typed Equals, so both agree.
            return other != null && this.Equals(other);
        }
    }

    /// <summary>
    /// Direction of an edge pattern. Outbound prints "-[...]->", Inbound prints "&lt;-[...]-" and
    /// Unbound prints "-[...]-".
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class EdgeDirection : IEquatable<EdgeDirection>, IStructuralEquatable, IComparable<EdgeDirection>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tags 0, 1 and 2 for Outbound, Inbound and Unbound, in that order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly EdgeDirection _unique_Outbound = new EdgeDirection(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly EdgeDirection _unique_Inbound = new EdgeDirection(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly EdgeDirection _unique_Unbound = new EdgeDirection(2);

        [DebuggerNonUserCode]
        internal EdgeDirection(int _tag)
        {
            this._tag = _tag;
        }

        public static EdgeDirection Outbound { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Outbound; } }
        public bool IsOutbound { get { return this._tag == 0; } }

        public static EdgeDirection Inbound { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Inbound; } }
        public bool IsInbound { get { return this._tag == 1; } }

        public static EdgeDirection Unbound { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Unbound; } }
        public bool IsUnbound { get { return this._tag == 2; } }

        public int Tag { get { return this._tag; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EdgeDirection, string>, Unit, string, string, EdgeDirection>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EdgeDirection, string>, Unit, string, string, EdgeDirection>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Cases order by tag, that is by declaration order.
        /// </summary>
        public int CompareTo(EdgeDirection obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // With three tags the result lies between -2 and 2; for example,
            // Unbound.CompareTo(Outbound) gives 2.
            return this._tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((EdgeDirection)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((EdgeDirection)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash is the tag, from 0 to 2, independent of comp.
            return this._tag;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            EdgeDirection other = obj as EdgeDirection;
            // Tag comparison, so equality does not depend on the instance being the shared
            // singleton.
            return other != null && this._tag == other._tag;
        }

        public bool Equals(EdgeDirection obj)
        {
            return obj != null && this._tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            EdgeDirection other = obj as EdgeDirection;
            return other != null && this.Equals(other);
        }
    }

    /// <summary>
    /// Operator of an assignment. Assign prints " = ", Update prints " += " and Delete prints
    ///  " -= ".
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class AssignmentOperator : IEquatable<AssignmentOperator>, IStructuralEquatable, IComparable<AssignmentOperator>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tags 0 to 2 for Assign, Update and Delete; the printer maps them to " = ", " += " and "
        /// -= ".
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly AssignmentOperator _unique_Assign = new AssignmentOperator(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly AssignmentOperator _unique_Update = new AssignmentOperator(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly AssignmentOperator _unique_Delete = new AssignmentOperator(2);

        [DebuggerNonUserCode]
        internal AssignmentOperator(int _tag)
        {
            this._tag = _tag;
        }

        public static AssignmentOperator Assign { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Assign; } }
        public bool IsAssign { get { return this._tag == 0; } }

        public static AssignmentOperator Update { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Update; } }
        public bool IsUpdate { get { return this._tag == 1; } }

        public static AssignmentOperator Delete { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Delete; } }
        public bool IsDelete { get { return this._tag == 2; } }

        public int Tag { get { return this._tag; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AssignmentOperator, string>, Unit, string, string, AssignmentOperator>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AssignmentOperator, string>, Unit, string, string, AssignmentOperator>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Cases order by tag, that is by declaration order.
        /// </summary>
        public int CompareTo(AssignmentOperator obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Orders by declaration: Assign < Update < Delete; for example,
            // Delete.CompareTo(Assign) = 2.
            return this._tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((AssignmentOperator)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((AssignmentOperator)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash equals the tag and comp plays no part.
            return this._tag;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            AssignmentOperator other = obj as AssignmentOperator;
            return other != null && this._tag == other._tag;
        }

        public bool Equals(AssignmentOperator obj)
        {
            return obj != null && this._tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            AssignmentOperator other = obj as AssignmentOperator;
            return other != null && this.Equals(other);
        }
    }

    /// <summary>
    /// Operator of a unary expression. NOT, - , + and ~ are written before the parenthesised
    /// operand; IS NULL and IS NOT NULL after it.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class UnaryOperator : IEquatable<UnaryOperator>, IStructuralEquatable, IComparable<UnaryOperator>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tags 0 to 5, in declaration order from NotExpr to BitwiseNotExpr.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnaryOperator _unique_NotExpr = new UnaryOperator(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnaryOperator _unique_NegExpr = new UnaryOperator(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnaryOperator _unique_PosExpr = new UnaryOperator(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnaryOperator _unique_IsNullExpr = new UnaryOperator(3);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnaryOperator _unique_IsNotNullExpr = new UnaryOperator(4);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly UnaryOperator _unique_BitwiseNotExpr = new UnaryOperator(5);

        [DebuggerNonUserCode]
        internal UnaryOperator(int _tag)
        {
            this._tag = _tag;
        }

        public static UnaryOperator NotExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_NotExpr; } }
        public bool IsNotExpr { get { return this._tag == 0; } }

        public static UnaryOperator NegExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_NegExpr; } }
        public bool IsNegExpr { get { return this._tag == 1; } }

        public static UnaryOperator PosExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_PosExpr; } }
        public bool IsPosExpr { get { return this._tag == 2; } }

        public static UnaryOperator IsNullExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return _unique_IsNullExpr; } }
        public bool IsIsNullExpr { get { return this._tag == 3; } }

        public static UnaryOperator IsNotNullExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return _unique_IsNotNullExpr; } }
        public bool IsIsNotNullExpr { get { return this._tag == 4; } }

        public static UnaryOperator BitwiseNotExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get { return _unique_BitwiseNotExpr; } }
        public bool IsBitwiseNotExpr { get { return this._tag == 5; } }

        public int Tag { get { return this._tag; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<UnaryOperator, string>, Unit, string, string, UnaryOperator>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<UnaryOperator, string>, Unit, string, string, UnaryOperator>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Cases order by tag, that is by declaration order.
        /// </summary>
        public int CompareTo(UnaryOperator obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Differences range from -5 to 5; for example, BitwiseNotExpr.CompareTo(NotExpr) = 5 -
            // 0 = 5.
            return this._tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((UnaryOperator)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((UnaryOperator)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // Hashes 0 to 5, one per case, so no two cases collide.
            return this._tag;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            UnaryOperator other = obj as UnaryOperator;
            // Two unary operators are equal exactly when their tags match.
            return other != null && this._tag == other._tag;
        }

        public bool Equals(UnaryOperator obj)
        {
            return obj != null && this._tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            UnaryOperator other = obj as UnaryOperator;
            return other != null && this.Equals(other);
        }
    }

    /// <summary>
    /// Operator of a binary expression. The printer maps each case to its text (see
    /// CypherPrinter.OperatorNamePrinter); EqualExpr prints "=".
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class BinaryOperator : IEquatable<BinaryOperator>, IStructuralEquatable, IComparable<BinaryOperator>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tags 0 to 23, one per case in declaration order; the tag alone identifies the operator.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Each of the 24 cases below is a shared singleton made once at type initialisation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_EqualExpr = new BinaryOperator(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_NotEqualExpr = new BinaryOperator(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_LessEqualExpr = new BinaryOperator(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_LessExpr = new BinaryOperator(3);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_GreaterEqualExpr = new BinaryOperator(4);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_GreaterExpr = new BinaryOperator(5);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_InExpr = new BinaryOperator(6);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_OrExpr = new BinaryOperator(7);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_AndExpr = new BinaryOperator(8);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_AddExpr = new BinaryOperator(9);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_SubExpr = new BinaryOperator(10);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_MultExpr = new BinaryOperator(11);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_DivExpr = new BinaryOperator(12);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_ModExpr = new BinaryOperator(13);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_ExponExpr = new BinaryOperator(14);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_BitwiseAndExpr = new BinaryOperator(15);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_BitwiseXorExpr = new BinaryOperator(16);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_BitwiseShiftLeftExpr = new BinaryOperator(17);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_BitwiseShiftRightExpr = new BinaryOperator(18);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_StartsWithExpr = new BinaryOperator(19);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_EndsWithExpr = new BinaryOperator(20);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_ContainsExpr = new BinaryOperator(21);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_RegexMatchExpr = new BinaryOperator(22);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BinaryOperator _unique_ConcatExpr = new BinaryOperator(23);

        [DebuggerNonUserCode]
        internal BinaryOperator(int _tag)
        {
            this._tag = _tag;
        }

        public static BinaryOperator EqualExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_EqualExpr; } }
        public bool IsEqualExpr { get { return this._tag == 0; } }

        public static BinaryOperator NotEqualExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_NotEqualExpr; } }
        public bool IsNotEqualExpr { get { return this._tag == 1; } }

        public static BinaryOperator LessEqualExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_LessEqualExpr; } }
        public bool IsLessEqualExpr { get { return this._tag == 2; } }

        public static BinaryOperator LessExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return _unique_LessExpr; } }
        public bool IsLessExpr { get { return this._tag == 3; } }

        public static BinaryOperator GreaterEqualExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return _unique_GreaterEqualExpr; } }
        public bool IsGreaterEqualExpr { get { return this._tag == 4; } }

        public static BinaryOperator GreaterExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get { return _unique_GreaterExpr; } }
        public bool IsGreaterExpr { get { return this._tag == 5; } }

        public static BinaryOperator InExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get { return _unique_InExpr; } }
        public bool IsInExpr { get { return this._tag == 6; } }

        public static BinaryOperator OrExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get { return _unique_OrExpr; } }
        public bool IsOrExpr { get { return this._tag == 7; } }

        public static BinaryOperator AndExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 8)] get { return _unique_AndExpr; } }
        public bool IsAndExpr { get { return this._tag == 8; } }

        public static BinaryOperator AddExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 9)] get { return _unique_AddExpr; } }
        public bool IsAddExpr { get { return this._tag == 9; } }

        public static BinaryOperator SubExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 10)] get { return _unique_SubExpr; } }
        public bool IsSubExpr { get { return this._tag == 10; } }

        public static BinaryOperator MultExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 11)] get { return _unique_MultExpr; } }
        public bool IsMultExpr { get { return this._tag == 11; } }

        public static BinaryOperator DivExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 12)] get { return _unique_DivExpr; } }
        public bool IsDivExpr { get { return this._tag == 12; } }

        public static BinaryOperator ModExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 13)] get { return _unique_ModExpr; } }
        public bool IsModExpr { get { return this._tag == 13; } }

        public static BinaryOperator ExponExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 14)] get { return _unique_ExponExpr; } }
        public bool IsExponExpr { get { return this._tag == 14; } }

        public static BinaryOperator BitwiseAndExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 15)] get { return _unique_BitwiseAndExpr; } }
        public bool IsBitwiseAndExpr { get { return this._tag == 15; } }

        public static BinaryOperator BitwiseXorExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 16)] get { return _unique_BitwiseXorExpr; } }
        public bool IsBitwiseXorExpr { get { return this._tag == 16; } }

        public static BinaryOperator BitwiseShiftLeftExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 17)] get { return _unique_BitwiseShiftLeftExpr; } }
        public bool IsBitwiseShiftLeftExpr { get { return this._tag == 17; } }

        public static BinaryOperator BitwiseShiftRightExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 18)] get { return _unique_BitwiseShiftRightExpr; } }
        public bool IsBitwiseShiftRightExpr { get { return this._tag == 18; } }

        public static BinaryOperator StartsWithExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 19)] get { return _unique_StartsWithExpr; } }
        public bool IsStartsWithExpr { get { return this._tag == 19; } }

        public static BinaryOperator EndsWithExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 20)] get { return _unique_EndsWithExpr; } }
        public bool IsEndsWithExpr { get { return this._tag == 20; } }

        public static BinaryOperator ContainsExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 21)] get { return _unique_ContainsExpr; } }
        public bool IsContainsExpr { get { return this._tag == 21; } }

        public static BinaryOperator RegexMatchExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 22)] get { return _unique_RegexMatchExpr; } }
        public bool IsRegexMatchExpr { get { return this._tag == 22; } }

        public static BinaryOperator ConcatExpr { [CompilationMapping(SourceConstructFlags.UnionCase, 23)] get { return _unique_ConcatExpr; } }
        public bool IsConcatExpr { get { return this._tag == 23; } }

        public int Tag { get { return this._tag; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<BinaryOperator, string>, Unit, string, string, BinaryOperator>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<BinaryOperator, string>, Unit, string, string, BinaryOperator>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Cases order by tag, that is by declaration order.
        /// </summary>
        public int CompareTo(BinaryOperator obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // With tags 0 to 23 the difference stays within -23 to 23, far from overflow; for
            // example, ConcatExpr.CompareTo(EqualExpr) = 23.
            return this._tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((BinaryOperator)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((BinaryOperator)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The tag doubles as the hash, which gives each of the 24 cases a distinct value.
            return this._tag;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            BinaryOperator other = obj as BinaryOperator;
            // Tag equality, independent of the comparer passed in.
            return other != null && this._tag == other._tag;
        }

        public bool Equals(BinaryOperator obj)
        {
            return obj != null && this._tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            BinaryOperator other = obj as BinaryOperator;
            return other != null && this.Equals(other);
        }
    }

    /// <summary>
    /// A variable name. It prints double-quoted through %A; a blank name prints nothing.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Variable : IEquatable<Variable>, IStructuralEquatable, IComparable<Variable>, IComparable, IStructuralComparable, AstNode
    {
        /// <summary>
        /// The variable's name as given; it may be null or blank, and no check is made here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;

        internal Variable(string item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Variable NewVariable(string item)
        {
            return new Variable(item);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public string Item { get { return this.item; } }

        public int Tag { get { return 0; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Variable, string>, Unit, string, string, Variable>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Variable, string>, Unit, string, string, Variable>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Names compare ordinally, as F# compares strings.
        /// </summary>
        public int CompareTo(Variable obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Ordinal, case-sensitive order by character code; for example, "B" sorts before "a"
            // because 'B' is 66 and 'a' is 97, and a null name sorts before any non-null one.
            return string.CompareOrdinal(this.item, obj.item);
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((Variable)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((Variable)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The mixing term ((num << 6) + (num >> 2)) is 0 because num is 0, so the hash is the
            // constant plus the name's hash; a null name hashes as the constant alone.
            int num = 0;
            // String hashes are not guaranteed stable across processes, so these values must not
            // be stored or compared between runs.
            return -1640531527 + ((this.item != null ? this.item.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Variable other = obj as Variable;
            // The static string.Equals is ordinal and treats two null names as equal.
            return other != null && string.Equals(this.item, other.item);
        }

        public bool Equals(Variable obj)
        {
            return obj != null && string.Equals(this.item, obj.item);
        }

        public sealed override bool Equals(object obj)
        {
            Variable other = obj as Variable;
            return other != null && this.Equals(other);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // The printer is given only this variable, not the options, so PrintOptions never
            // change how a variable name is written.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.VariableNamePrinter(this));
            // Runs the delayed printer at once, appending to the caller's builder.
            printer.item.Invoke(builder);
        }
    }

    /// <summary>
    /// A vertex or edge label. It is not a node: the pattern printer writes it as :"label".
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LabelName : IEquatable<LabelName>, IStructuralEquatable, IComparable<LabelName>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// A label is not an AstNode and has no Print; the pattern printer writes it itself.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;

        internal LabelName(string item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static LabelName NewLabelName(string item)
        {
            return new LabelName(item);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public string Item { get { return this.item; } }

        public int Tag { get { return 0; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LabelName, string>, Unit, string, string, LabelName>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LabelName, string>, Unit, string, string, LabelName>("%+A")).Invoke(this);
        }

        public int CompareTo(LabelName obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Same ordinal, case-sensitive order as Variable, with null first.
            return string.CompareOrdinal(this.item, obj.item);
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((LabelName)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((LabelName)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // num is 0, so the hash is the constant plus the label's string hash.
            return -1640531527 + ((this.item != null ? this.item.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            LabelName other = obj as LabelName;
            return other != null && string.Equals(this.item, other.item);
        }

        public bool Equals(LabelName obj)
        {
            return obj != null && string.Equals(this.item, obj.item);
        }

        public sealed override bool Equals(object obj)
        {
            LabelName other = obj as LabelName;
            return other != null && this.Equals(other);
        }
    }

    /// <summary>
    /// One ORDER BY item: an expression and an optional direction. With no direction nothing is
    /// printed after the expression.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class OrderByItem : IEquatable<OrderByItem>, IStructuralEquatable, AstNode
    {
        /// <summary>
        /// Any AstNode can serve as the sorted expression.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AstNode _expression;
        /// <summary>
        /// None leaves the direction unprinted; Some prints " ASC" or " DESC" after the expression.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<OrderByDirection> item2;

        internal OrderByItem(AstNode _expression, FSharpOption<OrderByDirection> item2)
        {
            this._expression = _expression;
            this.item2 = item2;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static OrderByItem NewOrderByItem(AstNode _expression, FSharpOption<OrderByDirection> item2)
        {
            return new OrderByItem(_expression, item2);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public AstNode Expression { get { return this._expression; } }

        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public FSharpOption<OrderByDirection> Item2 { get { return this.item2; } }

        public int Tag { get { return 0; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OrderByItem, string>, Unit, string, string, OrderByItem>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OrderByItem, string>, Unit, string, string, OrderByItem>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Folds the direction in first and the expression second, each step feeding the
            // previous num through (num << 6) + (num >> 2); the order matters, so swapping these
            // lines changes every hash value, and int overflow wraps silently.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OrderByDirection>>(comp, this.item2) + ((num << 6) + (num >> 2)));
            // Starting from num = K + h2 after the previous line, this gives K + (h1 + ((num << 6)
            // + (num >> 2))), where K is the constant and h1, h2 are the field hashes.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this._expression) + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            OrderByItem other = obj as OrderByItem;
            // Compares the expression first, so a mismatch there skips the direction check; both
            // nested comparisons use the given comp.
            return other != null
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this._expression, other._expression)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<OrderByDirection>>(comp, this.item2, other.item2);
        }

        public bool Equals(OrderByItem obj)
        {
            // The typed overload uses F# ER equality, under which NaN equals NaN, so a NaN literal
            // inside the expression still compares equal to itself.
            return obj != null
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this._expression, obj._expression)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<OrderByDirection>>(this.item2, obj.item2);
        }

        public sealed override bool Equals(object obj)
        {
            OrderByItem other = obj as OrderByItem;
            return other != null && this.Equals(other);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Builder and options are handed to the printer so the expression prints into the same
            // builder with the same options.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.OrderByItemPrinter(this, builder, options));
            printer.item.Invoke(builder);
        }
    }

    /// <summary>
    /// One item of a RETURN, WITH or SELECT list: an expression and an optional alias, printed
    /// as expr or expr as "alias".
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ReturnItem : IEquatable<ReturnItem>, IStructuralEquatable, AstNode
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AstNode _expression;
        /// <summary>
        /// None prints the expression alone; Some adds the alias after it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<Variable> _alias;

        internal ReturnItem(AstNode _expression, FSharpOption<Variable> _alias)
        {
            this._expression = _expression;
            this._alias = _alias;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ReturnItem NewReturnItem(AstNode _expression, FSharpOption<Variable> _alias)
        {
            return new ReturnItem(_expression, _alias);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public AstNode Expression { get { return this._expression; } }

        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public FSharpOption<Variable> Alias { get { return this._alias; } }

        public int Tag { get { return 0; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ReturnItem, string>, Unit, string, string, ReturnItem>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ReturnItem, string>, Unit, string, string, ReturnItem>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Alias first, then expression, so the expression's hash is mixed into the larger
            // running value.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Variable>>(comp, this._alias) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this._expression) + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            ReturnItem other = obj as ReturnItem;
            // Expression equality is checked before the alias, with comp applied to both.
            return other != null
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this._expression, other._expression)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Variable>>(comp, this._alias, other._alias);
        }

        public bool Equals(ReturnItem obj)
        {
            return obj != null
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this._expression, obj._expression)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Variable>>(this._alias, obj._alias);
        }

        public sealed override bool Equals(object obj)
        {
            ReturnItem other = obj as ReturnItem;
            return other != null && this.Equals(other);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // The printer receives the caller's builder and options, so nested expressions append
            // directly to that builder.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.ReturnItemPrinter(this, builder, options));
            printer.item.Invoke(builder);
        }
    }

    /// <summary>
    /// Body of RETURN and WITH: [ DISTINCT ]items sep [ORDER BY ... sep][SKIP n sep][LIMIT n sep],
    /// where sep is '\n' when pretty printing (the default) and ' ' otherwise.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Projection : IEquatable<Projection>, IStructuralEquatable, AstNode
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool _distinct;
        /// <summary>
        /// Printed in list order, joined by the printer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<ReturnItem> _projections;
        /// <summary>
        /// Skip and limit are expressions rather than numbers, so a parameter can stand in for
        /// either.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<AstNode> _skip;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<AstNode> _limit;
        /// <summary>
        /// An empty list prints no ORDER BY part.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<OrderByItem> _orderBy;

        public Projection(bool distinct, FSharpList<ReturnItem> projections, FSharpOption<AstNode> skip, FSharpOption<AstNode> limit, FSharpList<OrderByItem> orderBy)
        {
            this._distinct = distinct;
            this._projections = projections;
            this._skip = skip;
            this._limit = limit;
            this._orderBy = orderBy;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool Distinct { get { return this._distinct; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<ReturnItem> Projections { get { return this._projections; } }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<AstNode> Skip { get { return this._skip; } }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpOption<AstNode> Limit { get { return this._limit; } }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpList<OrderByItem> OrderBy { get { return this._orderBy; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Projection, string>, Unit, string, string, Projection>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Projection, string>, Unit, string, string, Projection>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Fields fold in reverse declaration order, from orderBy back to distinct; list hashes
            // come from the lists' own comparer-aware GetHashCode.
            num = -1640531527 + (this._orderBy.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<AstNode>>(comp, this._limit) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<AstNode>>(comp, this._skip) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (this._projections.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            // distinct enters the hash as 1 or 0.
            num = -1640531527 + ((this._distinct ? 1 : 0) + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Projection other = obj as Projection;
            return other != null
                && this._distinct == other._distinct
                && this._projections.Equals(other._projections, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<AstNode>>(comp, this._skip, other._skip)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<AstNode>>(comp, this._limit, other._limit)
                && this._orderBy.Equals(other._orderBy, comp);
        }

        public bool Equals(Projection obj)
        {
            // The distinct flag is compared first, as the cheapest test.
            return obj != null
                && this._distinct == obj._distinct
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ReturnItem>>(this._projections, obj._projections)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<AstNode>>(this._skip, obj._skip)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<AstNode>>(this._limit, obj._limit)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<OrderByItem>>(this._orderBy, obj._orderBy);
        }

        public sealed override bool Equals(object obj)
        {
            Projection other = obj as Projection;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Only the separator uses the default options; the options passed on stay as given.
        /// </summary>
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // When options is None, pretty printing counts as on, so the separator is '\n'.
            PrintOptions opts = Microsoft.FSharp.Core.Operators.DefaultArg(options, new PrintOptions(true, new AgensGraphHelpers.CypherPrinter.DefaultValueFormatter()));
            // For example, options Some(PrintOptions(false, f)) gives ' ', and the whole
            // projection prints on one line.
            char sep = opts.PrettyPrint ? '\n' : ' ';
            // The original options, possibly None, go to the printer together with the chosen
            // separator.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.ProjectionDistinctPrinter(this, builder, options, sep));
            printer.item.Invoke(builder);
        }
    }

    /// <summary>
    /// Property access, printed as node.propName with the name unquoted.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PropGet : IEquatable<PropGet>, IStructuralEquatable, AstNode
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AstNode _node;
        /// <summary>
        /// Written unquoted after the dot, so it is printed exactly as stored.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _propName;

        public PropGet(AstNode node, string propName)
        {
            this._node = node;
            this._propName = propName;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public AstNode Node { get { return this._node; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string PropName { get { return this._propName; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<PropGet, string>, Unit, string, string, PropGet>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<PropGet, string>, Unit, string, string, PropGet>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // The property name is folded in before the node; a null name contributes 0.
            num = -1640531527 + ((this._propName != null ? this._propName.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this._node) + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            PropGet other = obj as PropGet;
            // The node is compared with comp and the name ordinally; both must match.
            return other != null
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this._node, other._node)
                && string.Equals(this._propName, other._propName);
        }

        public bool Equals(PropGet obj)
        {
            return obj != null
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this._node, obj._node)
                && string.Equals(this._propName, obj._propName);
        }

        public sealed override bool Equals(object obj)
        {
            PropGet other = obj as PropGet;
            return other != null && this.Equals(other);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Builder and options reach the printer, so the target node prints with the same
            // settings.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.PropertyAccessPrinter(this, builder, options));
            printer.item.Invoke(builder);
        }
    }

    /// <summary>
    /// Type cast, printed as expr::"typeName".
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Cast : IEquatable<Cast>, IStructuralEquatable, AstNode
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AstNode _expr;
        /// <summary>
        /// Printed in double quotes after "::"; the text is not checked.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string _typeName;

        public Cast(AstNode expr, string typeName)
        {
            this._expr = expr;
            this._typeName = typeName;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public AstNode Expression { get { return this._expr; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string TypeName { get { return this._typeName; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Cast, string>, Unit, string, string, Cast>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Cast, string>, Unit, string, string, Cast>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Type name first, then expression, in the same mixing scheme as the other nodes.
            num = -1640531527 + ((this._typeName != null ? this._typeName.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this._expr) + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Cast other = obj as Cast;
            // The expression is compared with comp, the type name ordinally.
            return other != null
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this._expr, other._expr)
                && string.Equals(this._typeName, other._typeName);
        }

        public bool Equals(Cast obj)
        {
            return obj != null
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this._expr, obj._expr)
                && string.Equals(this._typeName, obj._typeName);
        }

        public sealed override bool Equals(object obj)
        {
            Cast other = obj as Cast;
            return other != null && this.Equals(other);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // The cast expression prints into the same builder, followed by the type name.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.CastPrinter(this, builder, options));
            printer.item.Invoke(builder);
        }
    }

    /// <summary>
    /// A scalar: a literal (tag 0, printed with PrintOptions.PrintValue), a parameter (tag 1,
    /// printed as @name), NULL (tag 2) or the "*" of count(*) (tag 3).
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class Value : IEquatable<Value>, IStructuralEquatable, AstNode
    {
        /// <summary>
        /// 0 Literal, 1 Param, 2 Null, 3 Ellips; the subclasses Literal and Param supply their
        /// fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Only the field-less cases are shared singletons; NewLiteral and NewParam allocate on
        /// every call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Value _unique_Null = new Value(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Value _unique_Ellips = new Value(3);

        [DebuggerNonUserCode]
        internal Value(int _tag)
        {
            this._tag = _tag;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Value NewLiteral(object item)
        {
            // Returns the Literal subclass, whose base call sets tag 0.
            return new Literal(item);
        }

        public bool IsLiteral { get { return this._tag == 0; } }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Value NewParam(string item)
        {
            // Returns the Param subclass, whose base call sets tag 1.
            return new Param(item);
        }

        public bool IsParam { get { return this._tag == 1; } }

        public static Value Null { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Null; } }

        public bool IsNull { get { return this._tag == 2; } }

        public static Value Ellips { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return _unique_Ellips; } }

        public bool IsEllips { get { return this._tag == 3; } }

        public int Tag { get { return this._tag; } }

        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Value, string>, Unit, string, string, Value>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Value, string>, Unit, string, string, Value>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num;
            switch (this._tag)
            {
                case 0:
                    num = 0;
                    // num is 0, so a literal hashes as the constant plus its value's hash under
                    // comp.
                    return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<object>(comp, ((Literal)this).item) + ((num << 6) + (num >> 2)));
                case 1:
                    string name = ((Param)this).item;
                    // num is 1, so the mixing term is (1 << 6) + (1 >> 2) = 64 + 0 = 64, and a
                    // parameter hashes as the constant plus its name's hash plus 64; this keeps it
                    // apart from a literal whose value hashes the same.
                    num = 1;
                    return -1640531527 + ((name != null ? name.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
                default:
                    // Null hashes to 2 and Ellips to 3, their tags.
                    return this._tag;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            Value other = obj as Value;
            // Checking tags first makes the casts below valid, since tag 0 only comes from Literal
            // and tag 1 only from Param.
            if (other == null || this._tag != other._tag)
            {
                return false;
            }
            switch (this._tag)
            {
                case 0:
                    // Literal values are compared by F# generic equality with the given comparer,
                    // so a boxed 1 and a boxed 1L differ by type.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, ((Literal)this).item, ((Literal)other).item);
                case 1:
                    return string.Equals(((Param)this).item, ((Param)other).item);
                default:
                    // Null and Ellips carry no data, so equal tags are enough.
                    return true;
            }
        }

        public bool Equals(Value obj)
        {
            if (obj == null || this._tag != obj._tag)
            {
                return false;
            }
            switch (this._tag)
            {
                case 0:
                    // ER equality: NaN literals equal each other here.
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<object>(((Literal)this).item, ((Literal)obj).item);
                case 1:
                    return string.Equals(((Param)this).item, ((Param)obj).item);
                default:
                    return true;
            }
        }

        public sealed override bool Equals(object obj)
        {
            Value other = obj as Value;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Without options, literals are formatted by the default value printer.
        /// </summary>
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // When options is None, a fresh PrintOptions with pretty printing on and
            // PrintValueFormatter is used; the value printer gets the options but not the builder,
            // which it receives only when the SB runs.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.ValuePrinter(this, Microsoft.FSharp.Core.Operators.DefaultArg(options, new PrintOptions(true, new AgensGraphHelpers.CypherPrinter.PrintValueFormatter()))));
            printer.item.Invoke(builder);
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Literal : Value
        {
            /// <summary>
            /// Any boxed value, including null; how it prints is up to PrintOptions.PrintValue.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly object item;

            [DebuggerNonUserCode]
            internal Literal(object item) : base(0)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public object Item { get { return this.item; } }
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Param : Value
        {
            /// <summary>
            /// The parameter's name, printed after '@'.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string item;

            [DebuggerNonUserCode]
            internal Param(string item) : base(1)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public string Item { get { return this.item; } }
        }
    }

    /// <summary>
    /// A typed graph pattern made with the path operators inside a query. items holds the
    /// pattern's vertices and edges as a tuple.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Pattern<T>
    {
        /// <summary>
        /// A Pattern has no Equals override, so two patterns compare by reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly T items;

        internal Pattern(T items)
        {
            this.items = items;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Pattern<T> NewPattern(T items)
        {
            return new Pattern<T>(items);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public T Items { get { return this.items; } }

        public int Tag { get { return 0; } }
    }

    /// <summary>
    /// A pattern piece that still lacks its left vertex; joining a vertex to it gives a Pattern.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class PartialPattern<T>
    {
        /// <summary>
        /// Same storage as Pattern, held until a left vertex completes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly T items;

        internal PartialPattern(T items)
        {
            this.items = items;
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static PartialPattern<T> NewPartialPattern(T items)
        {
            return new PartialPattern<T>(items);
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public T Items { get { return this.items; } }

        public int Tag { get { return 0; } }
    }

    public abstract partial class PatternElement
    {
        /// <summary>
        /// Same case and equal fields in order, with the comparer used for the nested values.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            PatternElement other = obj as PatternElement;
            // Tag equality is checked first, so the casts in each branch below cannot fail for a
            // matching pair.
            if (other == null || this.Tag != other.Tag)
            {
                return false;
            }
            // Vertices compare label, then the two optional expression fields, in order; the first
            // mismatch ends the check.
            if (this is VertexPattern)
            {
                VertexPattern x = (VertexPattern)this;
                VertexPattern y = (VertexPattern)other;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<LabelName>>(comp, x.item1, y.item1)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item2, y.item2)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item3, y.item3);
            }
            // Edges compare five fields: label, two optional expressions, item4 through its own
            // comparer-aware Equals, then the optional length.
            if (this is EdgePattern)
            {
                EdgePattern x = (EdgePattern)this;
                EdgePattern y = (EdgePattern)other;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<LabelName>>(comp, x.item1, y.item1)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item2, y.item2)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<AstNode>>(comp, x.item3, y.item3)
                    && x.item4.Equals(y.item4, comp)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EdgeLength>>(comp, x.item5, y.item5);
            }
            // Any case that is neither vertex nor edge is taken as a chain here; a case added to
            // PatternElement needs its own branch above, or this cast throws InvalidCastException.
            PatternChain a = (PatternChain)this;
            PatternChain b = (PatternChain)other;
            // A chain is equal when both of its parts are, each compared with the same comp.
            return a.item1.Equals(b.item1, comp) && a.item2.Equals(b.item2, comp);
        }

        public bool Equals(PatternElement obj)
        {
            // Same structure as the comparer overload, using ER equality and comparer-free Equals
            // on nested values.
            if (obj == null || this.Tag != obj.Tag)
            {
                return false;
            }
            if (this is VertexPattern)
            {
                VertexPattern x = (VertexPattern)this;
                VertexPattern y = (VertexPattern)obj;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<LabelName>>(x.item1, y.item1)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<AstNode>>(x.item2, y.item2)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<AstNode>>(x.item3, y.item3);
            }
            if (this is EdgePattern)
            {
                EdgePattern x = (EdgePattern)this;
                EdgePattern y = (EdgePattern)obj;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<LabelName>>(x.item1, y.item1)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<AstNode>>(x.item2, y.item2)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<AstNode>>(x.item3, y.item3)
                    && x.item4.Equals(y.item4)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<EdgeLength>>(x.item5, y.item5);
            }
            PatternChain a = (PatternChain)this;
            PatternChain b = (PatternChain)obj;
            // Both chain parts must be equal, the first checked before the second.
            return a.item1.Equals(b.item1) && a.item2.Equals(b.item2);
        }
    }

    /// <summary>
    /// Raised when a query expression cannot be translated. Data1 is the offending expression
    /// when one is known.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Exception)]
    public class QueryTranslationException : Exception
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string messageText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<FSharpExpr> expr;

        /// <summary>
        /// The message also goes to the base Exception, so Message and Data0 hold the same text.
        /// </summary>
        public QueryTranslationException(string message, FSharpOption<FSharpExpr> expr) : base(message)
        {
            this.messageText = message;
            // None when no single expression is to blame; Some carries the quotation that failed.
            this.expr = expr;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Data0 { get { return this.messageText; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<FSharpExpr> Data1 { get { return this.expr; } }
    }

    /// <summary>
    /// Type of toTsVector's result; exists only inside query expressions.
    /// </summary>
    public sealed class TsVector
    {
    }

    /// <summary>
    /// Type of toTsQuery's result; exists only inside query expressions.
    /// </summary>
    public sealed class TsQuery
    {
    }
}
