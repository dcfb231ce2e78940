/*
 * Defines the tree nodes for list literals, three-part conditional expressions, and match, unwind,
 * where and merge clauses. Each node is an F# record: the constructor sets its fields once, and
 * getter-only properties expose them. Every type has the same set of members: typed Equals, the
 * object override that routes to it, and the comparer-taking Equals and GetHashCode from
 * IStructuralEquatable. Equality walks the fields in declaration order, and hashing folds them in
 * reverse. Text output goes through the explicit AstNode.Print, which hands the node to its own
 * CypherPrinter type, while ToString uses F# structured formatting instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using FSharp.Data.AgensGraph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// A list literal node holding its element nodes in order. Equality and hashing follow the F#
    /// list, so the same nodes in a different order are unequal and normally hash differently.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ListExpr : IEquatable<ListExpr>, IStructuralEquatable, AstNode
    {
        /// <summary>
        /// Must not be null, because GetHashCode(comp) and Equals(object, comp) call methods on it
        /// directly. An empty F# list is a real object, so an empty literal is fine.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<AstNode> elementList;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpList<AstNode> Elements
        {
            get
            {
                return elementList;
            }
        }
        public ListExpr(FSharpList<AstNode> elements)
        {
            this.elementList = elements;
        }
        public override string ToString()
        {
            // The %+A format prints the whole record through F# structured printing, nested nodes
            // included. This is separate from the text that Print produces.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ListExpr, string>>(new PrintfFormat<FSharpFunc<ListExpr, string>, Unit, string, string, ListExpr>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Starts from a seed of 0, so on this single step both shifts add nothing and the result
        /// is -1640531527 plus the list's comparer-aware hash. For example, a list hash of 10 gives
        /// -1640531517.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (this.elementList.GetHashCode(comp) + (num << 6) + (num >> 2));
                return num;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            // Passes F#'s generic equality comparer, so the plain hash is the same number that
            // GetHashCode(comp) gives for that comparer.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// This is the IStructuralEquatable path. Null and any non-ListExpr give false; otherwise
        /// the two element lists are compared and the caller's comparer is passed down to them.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                ListExpr listExpr = obj as ListExpr;
                if (listExpr != null)
                {
                    FSharpList<AstNode> first = this.elementList;
                    FSharpList<AstNode> second = listExpr.elementList;
                    return first.Equals(second, comp);
                }
                return false;
            }
            // Reached only when the receiver itself is null; the result is then true exactly when
            // obj is null too.
            return !(obj != null);
        }
        /// <summary>
        /// options is an F# option, which is null for None, so callers may leave it out. The method
        /// returns nothing, so all output goes through builder.
        /// </summary>
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // The printer is built from this node, the caller's builder and the options, then
            // wrapped by Helper.stringBuilder.Delay. Its item function runs on the next line
            // against the same builder.
            SB sb = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.ListExprPrinter(this, builder, options));
            sb.item.Invoke(builder);
        }
        /// <summary>
        /// Typed equality, used by IEquatable and by the object override. It compares the element
        /// lists with F# generic equality and takes no comparer from the caller.
        /// </summary>
        public bool Equals(ListExpr obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<AstNode>>(this.elementList, obj.elementList);
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            // Every object comparison goes through the typed Equals, so both equality paths share
            // the same field rules; null or another node type gives false.
            ListExpr listExpr = obj as ListExpr;
            if (listExpr != null)
            {
                return this.Equals(listExpr);
            }
            return false;
        }
    }
    /// <summary>
    /// A conditional expression with three child nodes: a guard, a result for when it holds, and an
    /// alternative. All three count toward equality and hashing.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CaseExpr : IEquatable<CaseExpr>, IStructuralEquatable, AstNode
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AstNode guardNode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AstNode thenNode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AstNode elseNode;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public AstNode Guard
        {
            get
            {
                return guardNode;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public AstNode ThenExpression
        {
            get
            {
                return thenNode;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public AstNode ElseExpression
        {
            get
            {
                return elseNode;
            }
        }
        /// <summary>
        /// Stores the three nodes as given, without checking them.
        /// </summary>
        public CaseExpr(AstNode guard, AstNode thenExpression, AstNode elseExpression)
        {
            this.guardNode = guard;
            this.thenNode = thenExpression;
            this.elseNode = elseExpression;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CaseExpr, string>>(new PrintfFormat<FSharpFunc<CaseExpr, string>, Unit, string, string, CaseExpr>("%+A")).Invoke(this);
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // Fields are folded last to first. From 0, the else node gives num = -1640531527 +
                // hElse. Each later step adds the next hash plus num << 6 and num >> 2, so the
                // then and else nodes carry different weights and swapping them normally changes
                // the hash.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.elseNode) + (num << 6) + (num >> 2));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.thenNode) + (num << 6) + (num >> 2));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.guardNode) + (num << 6) + (num >> 2));
                return num;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                CaseExpr caseExpr = obj as CaseExpr;
                if (caseExpr != null)
                {
                    // Compares in declaration order and stops at the first mismatch, so
                    // ElseExpression is checked only after Guard and ThenExpression both match.
                    // The caller's comparer applies at each level.
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.guardNode, caseExpr.guardNode))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.thenNode, caseExpr.thenNode))
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.elseNode, caseExpr.elseNode);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Printing is handed to CaseExprPrinter, which gets the node together with the
            // caller's builder and options.
            SB sb = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.CaseExprPrinter(this, builder, options));
            sb.item.Invoke(builder);
        }
        /// <summary>
        /// Same field order and short-circuiting as the comparer path, but it uses F# generic
        /// equality instead of a supplied comparer.
        /// </summary>
        public bool Equals(CaseExpr obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.guardNode, obj.guardNode))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.thenNode, obj.thenNode))
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.elseNode, obj.elseNode);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            CaseExpr caseExpr = obj as CaseExpr;
            if (caseExpr != null)
            {
                return this.Equals(caseExpr);
            }
            return false;
        }
    }
    /// <summary>
    /// A clause pairing a pattern node with a flag. MatchOptionalPrinter handles printing for both
    /// flag values, so any difference in output comes from that printer reading Optional.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class MatchClause : IEquatable<MatchClause>, IStructuralEquatable, Clause
    {
        /// <summary>
        /// Takes part in equality and hashing, so two clauses with equal patterns but different
        /// flags are unequal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool isOptional;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AstNode pattern;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool Optional
        {
            get
            {
                return isOptional;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public AstNode Pattern
        {
            get
            {
                return pattern;
            }
        }
        public MatchClause(bool optional, AstNode pattern)
        {
            this.isOptional = optional;
            this.pattern = pattern;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MatchClause, string>>(new PrintfFormat<FSharpFunc<MatchClause, string>, Unit, string, string, MatchClause>("%+A")).Invoke(this);
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // The pattern is hashed first and the flag second, as 1 or 0. With a pattern hash
                // h, num1 = -1640531527 + h, and the result is -1640531527 + flag + (num1 << 6) +
                // (num1 >> 2). The two flag values therefore give hashes exactly 1 apart.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.pattern) + (num << 6) + (num >> 2));
                num = -1640531527 + ((this.isOptional ? 1 : 0) + (num << 6) + (num >> 2));
                return num;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                MatchClause matchClause = obj as MatchClause;
                if (matchClause != null)
                {
                    // The cheap bool comparison runs first, so the pattern comparison, which can
                    // walk a whole subtree, is skipped when the flags differ.
                    if (this.isOptional == matchClause.isOptional)
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.pattern, matchClause.pattern);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Delegates to MatchOptionalPrinter with this clause, the builder and the options;
            // nothing is returned.
            SB sb = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.MatchOptionalPrinter(this, builder, options));
            sb.item.Invoke(builder);
        }
        public bool Equals(MatchClause obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Typed path: the flags are compared first, then the patterns with F# generic
                    // equality.
                    if (this.isOptional == obj.isOptional)
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.pattern, obj.pattern);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            MatchClause matchClause = obj as MatchClause;
            if (matchClause != null)
            {
                return this.Equals(matchClause);
            }
            return false;
        }
    }
    /// <summary>
    /// A clause pairing a Variable with an expression node. The Variable is compared and hashed
    /// through its own members, not through the generic helpers that the AstNode fields use.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UnwindClause : IEquatable<UnwindClause>, IStructuralEquatable, Clause
    {
        /// <summary>
        /// Must not be null: GetHashCode(comp), Equals(object, comp) and typed Equals each call a
        /// method on this field directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Variable variable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AstNode expr;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Variable Var
        {
            get
            {
                return variable;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public AstNode Expr
        {
            get
            {
                return expr;
            }
        }
        /// <summary>
        /// Stores both values as given; a null var is accepted here and fails only later, in
        /// equality or hashing.
        /// </summary>
        public UnwindClause(Variable var, AstNode expr)
        {
            this.variable = var;
            this.expr = expr;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UnwindClause, string>>(new PrintfFormat<FSharpFunc<UnwindClause, string>, Unit, string, string, UnwindClause>("%+A")).Invoke(this);
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // The expression is hashed before the variable (reverse declaration order), so the
                // variable's hash gets the larger shift weight in the final value.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.expr) + (num << 6) + (num >> 2));
                num = -1640531527 + (this.variable.GetHashCode(comp) + (num << 6) + (num >> 2));
                return num;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                UnwindClause unwindClause = obj as UnwindClause;
                if (unwindClause != null)
                {
                    Variable first = this.variable;
                    Variable second = unwindClause.variable;
                    // The caller's comparer goes into Variable's comparer-taking Equals. The
                    // expression is compared only when the variables match.
                    if (first.Equals((object)second, comp))
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.expr, unwindClause.expr);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            SB sb = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.UnwindClausePrinter(this, builder, options));
            sb.item.Invoke(builder);
        }
        public bool Equals(UnwindClause obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Uses Variable's own Equals without a comparer, then compares the expressions
                    // with F# generic equality.
                    if (this.variable.Equals(obj.variable))
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.expr, obj.expr);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            UnwindClause unwindClause = obj as UnwindClause;
            if (unwindClause != null)
            {
                return this.Equals(unwindClause);
            }
            return false;
        }
    }
    /// <summary>
    /// A clause wrapping one expression node, which decides both its equality and its hash.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WhereClause : IEquatable<WhereClause>, IStructuralEquatable, Clause
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AstNode expression;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public AstNode Expression
        {
            get
            {
                return expression;
            }
        }
        public WhereClause(AstNode expression)
        {
            this.expression = expression;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WhereClause, string>>(new PrintfFormat<FSharpFunc<WhereClause, string>, Unit, string, string, WhereClause>("%+A")).Invoke(this);
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // A single fold from a seed of 0, so the result is -1640531527 plus the
                // expression's hash. For example, an expression hash of 0 gives -1640531527.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.expression) + (num << 6) + (num >> 2));
                return num;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                WhereClause whereClause = obj as WhereClause;
                if (whereClause != null)
                {
                    // Any non-WhereClause, including null, was already rejected, so only the
                    // expressions decide the result.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.expression, whereClause.expression);
                }
                return false;
            }
            return !(obj != null);
        }
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Delegates to WhereClausePrinter with this clause, the builder and the options.
            SB sb = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.WhereClausePrinter(this, builder, options));
            sb.item.Invoke(builder);
        }
        public bool Equals(WhereClause obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.expression, obj.expression);
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            WhereClause whereClause = obj as WhereClause;
            if (whereClause != null)
            {
                return this.Equals(whereClause);
            }
            return false;
        }
    }
    /// <summary>
    /// A merge clause: a pattern plus two ordered lists of assignments, kept apart as OnCreateSet
    /// and OnMatchSet. All three fields count toward equality and hashing, so moving an assignment
    /// from one list to the other gives an unequal clause.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class MergeClause : IEquatable<MergeClause>, IStructuralEquatable, Clause
    {
        /// <summary>
        /// Must not be null, because hashing and both Equals overloads call methods on it directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PatternExpr pattern;
        /// <summary>
        /// Must be a list, not null, for the same reason. Pass an empty list when there are no
        /// assignments. Assignment order matters for equality.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<AssignmentStmt> onCreateSet;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<AssignmentStmt> onMatchSet;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public PatternExpr Pattern
        {
            get
            {
                return pattern;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<AssignmentStmt> OnCreateSet
        {
            get
            {
                return onCreateSet;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<AssignmentStmt> OnMatchSet
        {
            get
            {
                return onMatchSet;
            }
        }
        /// <summary>
        /// Stores all three values as given, without checking for null.
        /// </summary>
        public MergeClause(PatternExpr pattern, FSharpList<AssignmentStmt> onCreateSet, FSharpList<AssignmentStmt> onMatchSet)
        {
            this.pattern = pattern;
            this.onCreateSet = onCreateSet;
            this.onMatchSet = onMatchSet;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MergeClause, string>>(new PrintfFormat<FSharpFunc<MergeClause, string>, Unit, string, string, MergeClause>("%+A")).Invoke(this);
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // Folded in reverse order: onMatchSet, then onCreateSet, then pattern. Because
                // each position gets a different shift weight, swapping the two lists generally
                // changes the hash even when their contents are the same.
                num = -1640531527 + (this.onMatchSet.GetHashCode(comp) + (num << 6) + (num >> 2));
                num = -1640531527 + (this.onCreateSet.GetHashCode(comp) + (num << 6) + (num >> 2));
                num = -1640531527 + (this.pattern.GetHashCode(comp) + (num << 6) + (num >> 2));
                return num;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                MergeClause mergeClause = obj as MergeClause;
                if (mergeClause != null)
                {
                    PatternExpr first = this.pattern;
                    PatternExpr second = mergeClause.pattern;
                    // Checks the pattern first, then onCreateSet, then onMatchSet, stopping at the
                    // first mismatch. The caller's comparer is passed into each.
                    if (first.Equals((object)second, comp))
                    {
                        FSharpList<AssignmentStmt> first2 = this.onCreateSet;
                        FSharpList<AssignmentStmt> second2 = mergeClause.onCreateSet;
                        if (first2.Equals((object)second2, comp))
                        {
                            first2 = this.onMatchSet;
                            second2 = mergeClause.onMatchSet;
                            return first2.Equals((object)second2, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Delegates to MergeClausePrinter with this clause, the builder and the options; the
            // assignment lists reach the printer only through the clause.
            SB sb = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.MergeClausePrinter(this, builder, options));
            sb.item.Invoke(builder);
        }
        public bool Equals(MergeClause obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Typed path: PatternExpr's own Equals handles the pattern, and F# generic
                    // equality compares each list element by element, in order.
                    if (this.pattern.Equals(obj.pattern))
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<AssignmentStmt>>(this.onCreateSet, obj.onCreateSet))
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<AssignmentStmt>>(this.onMatchSet, obj.onMatchSet);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            MergeClause mergeClause = obj as MergeClause;
            if (mergeClause != null)
            {
                return this.Equals(mergeClause);
            }
            return false;
        }
    }
}
