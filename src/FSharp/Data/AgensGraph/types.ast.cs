/*
 * Defines immutable record-style syntax nodes for a Cypher-like query language, helper factories
 * that build them, and the exception that type converters throw. Query holds the ordered clauses,
 * SubQuery pairs a Query with an optional alias, and SelectClause carries distinct, ordering,
 * skip, limit and source parts. Each node gives structural equality and hashing over all of its
 * fields, and prints itself by writing Cypher text into a shared StringBuilder through
 * CypherPrinter helpers. TypeConverterException stores its message apart from the base Exception
 * and compares by that text.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Record of one select clause. Fields are set only in the constructor, so instances stay
    /// unchanged once built.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SelectClause : IEquatable<SelectClause>, IStructuralEquatable, Clause
    {
        internal bool distinctFlag;
        internal FSharpOption<AstNode> limitExpr;
        internal FSharpList<OrderByItem> orderByItems;
        internal FSharpList<ReturnItem> returnItemList;
        internal FSharpOption<AstNode> skipExpr;
        internal FSharpOption<AstNode> fromExpr;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool Distinct => distinctFlag;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<AstNode> Limit => limitExpr;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<OrderByItem> OrderBy => orderByItems;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpList<ReturnItem> ReturnItems => returnItemList;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<AstNode> Skip => skipExpr;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpOption<AstNode> From => fromExpr;

        /// <summary>
        /// Stores every argument as given, with no checks; an absent limit, skip or source is an
        /// empty option, not null.
        /// </summary>
        public SelectClause(bool distinct, FSharpOption<AstNode> limit, FSharpList<OrderByItem> orderBy, FSharpList<ReturnItem> returnItems, FSharpOption<AstNode> skip, FSharpOption<AstNode> from)
        {
            distinctFlag = distinct;
            limitExpr = limit;
            orderByItems = orderBy;
            returnItemList = returnItems;
            skipExpr = skip;
            fromExpr = from;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SelectClause, string>, Unit, string, string, SelectClause>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Mixes one field hash into the running hash, with overflow wrapping silently. For example
        /// hash 0 and value 5 give -1640531527 + 5 + 0 = -1640531522.
        /// </summary>
        private static int Combine(int hash, int value)
        {
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // Fields are folded in reverse declaration order, from source first to distinct last;
            // changing this order changes every hash value but not equality.
            hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, fromExpr));
            hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, skipExpr));
            hash = Combine(hash, returnItemList.GetHashCode(comp));
            hash = Combine(hash, orderByItems.GetHashCode(comp));
            hash = Combine(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, limitExpr));
            // The flag is reduced to 1 or 0 so that it can take part in the same mixing step.
            hash = Combine(hash, distinctFlag ? 1 : 0);
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is SelectClause other))
            {
                return false;
            }

            // Every field is compared with the supplied comparer, and the cheap flag is checked
            // first so that a mismatch there ends the work early.
            return distinctFlag == other.distinctFlag
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, limitExpr, other.limitExpr)
                && orderByItems.Equals(other.orderByItems, comp)
                && returnItemList.Equals(other.returnItemList, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, skipExpr, other.skipExpr)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, fromExpr, other.fromExpr);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Delay wraps the clause printer as a deferred builder action; nothing is written
            // until item is invoked on the builder.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.SelectClausePrinter(this, builder, options));
            printer.item.Invoke(builder);
        }

        public bool Equals(SelectClause obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Typed equality compares the same six fields as the comparer version, through F#
            // generic equality instead of a caller-supplied comparer.
            return distinctFlag == obj.distinctFlag
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(limitExpr, obj.limitExpr)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(orderByItems, obj.orderByItems)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(returnItemList, obj.returnItemList)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(skipExpr, obj.skipExpr)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(fromExpr, obj.fromExpr);
        }

        public override bool Equals(object obj)
        {
            return obj is SelectClause other && Equals(other);
        }
    }

    /// <summary>
    /// Record pairing a nested query with an optional alias variable.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SubQuery : IEquatable<SubQuery>, IStructuralEquatable, AstNode
    {
        internal Query innerQuery;
        internal FSharpOption<Variable> aliasVariable;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Query Query => innerQuery;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<Variable> Alias => aliasVariable;

        public SubQuery(Query query, FSharpOption<Variable> @alias)
        {
            innerQuery = query;
            aliasVariable = @alias;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SubQuery, string>, Unit, string, string, SubQuery>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // The same mixing as SelectClause.Combine is written inline: alias first, then the
            // inner query.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, aliasVariable) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (innerQuery.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is SubQuery other))
            {
                return false;
            }

            return innerQuery.Equals(other.innerQuery, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, aliasVariable, other.aliasVariable);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Printing is deferred in the same way as for SelectClause, through the subquery
            // printer.
            SB printer = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.SubQueryPrinter(this, builder, options));
            printer.item.Invoke(builder);
        }

        public bool Equals(SubQuery obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The inner queries are compared through Query.Equals(Query), that is by their clause
            // lists.
            return innerQuery.Equals(obj.innerQuery)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(aliasVariable, obj.aliasVariable);
        }

        public override bool Equals(object obj)
        {
            return obj is SubQuery other && Equals(other);
        }
    }

    /// <summary>
    /// Root node of a query: an ordered list of clauses whose order is kept in printing, hashing
    /// and equality.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Query : IEquatable<Query>, IStructuralEquatable, AstNode
    {
        internal FSharpList<Clause> clauseList;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpList<Clause> Clauses => clauseList;

        public Query(FSharpList<Clause> clauses)
        {
            clauseList = clauses;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Query, string>, Unit, string, string, Query>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // With only one field the hash is that field's hash plus the mixing constant, since
            // the starting hash is 0.
            hash = -1640531527 + (clauseList.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is Query other))
            {
                return false;
            }

            return clauseList.Equals(other.clauseList, comp);
        }

        void AstNode.Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options)
        {
            // Clauses are written one per line, and one more line break follows the last clause.
            Helper.printSeperatedList<Clause>('\n', builder, options, clauseList);
            builder.AppendLine();
        }

        public bool Equals(Query obj)
        {
            if (obj == null)
            {
                return false;
            }

            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(clauseList, obj.clauseList);
        }

        public override bool Equals(object obj)
        {
            return obj is Query other && Equals(other);
        }
    }

    /// <summary>
    /// Static factories that fill in defaults for optional arguments before building nodes.
    /// </summary>
    [Serializable]
    public class Node
    {
        /// <summary>
        /// Turns each optional sequence of assignments into an F# list, with an omitted option
        /// becoming the empty list, so the MergeClause always gets two lists.
        /// </summary>
        public static MergeClause Merge<c>(PatternExpr pattern, [OptionalArgument] FSharpOption<c> onCreateSet = null, [OptionalArgument] FSharpOption<c> onMatchSet = null) where c : System.Collections.Generic.IEnumerable<AssignmentStmt>
        {
            FSharpFunc<FSharpOption<c>, FSharpOption<FSharpList<AssignmentStmt>>> toListOption = new AgensGraphHelpers.CypherPrinter.OptionListMapper<c>(new AgensGraphHelpers.CypherPrinter.ToListConverter<c>());
            FSharpFunc<FSharpOption<FSharpList<AssignmentStmt>>, FSharpList<AssignmentStmt>> defaultToEmpty = new AgensGraphHelpers.CypherPrinter.OptionListDefaultProvider(new AgensGraphHelpers.CypherPrinter.EmptyListProvider());
            // Composes the conversion to an optional list with the empty-list default into one
            // function, used once for the create set and once for the match set.
            FSharpFunc<FSharpOption<c>, FSharpList<AssignmentStmt>> fn = new AgensGraphHelpers.CypherPrinter.OptionListComposer<c>(toListOption, defaultToEmpty);
            return new MergeClause(pattern, fn.Invoke(onCreateSet), fn.Invoke(onMatchSet));
        }

        /// <summary>
        /// Builds a projection. An omitted distinct flag means false and an omitted ordering means
        /// no ORDER BY; skip and limit stay as given.
        /// </summary>
        public static Projection Projection(FSharpList<ReturnItem> returnItems, [OptionalArgument] FSharpOption<bool> distinct = null, [OptionalArgument] FSharpOption<AstNode> skip = null, [OptionalArgument] FSharpOption<AstNode> limit = null, [OptionalArgument] FSharpOption<FSharpList<OrderByItem>> orderBy = null)
        {
            // The argument order given to the Projection constructor differs from this method's
            // own parameter order.
            return new Projection(Microsoft.FSharp.Core.Operators.DefaultArg(distinct, false), returnItems, skip, limit, Microsoft.FSharp.Core.Operators.DefaultArg(orderBy, FSharpList<OrderByItem>.Empty));
        }

        /// <summary>
        /// Joins two conditions with AND, left operand first.
        /// </summary>
        public static AstNode And(AstNode left, AstNode right)
        {
            return new BinaryExpr(left, right, BinaryOperator.AndExpr);
        }
    }

    /// <summary>
    /// Error raised when a database value cannot be read as the requested type.
    /// </summary>
    [Serializable]
    public class TypeConverterException : Exception, IStructuralEquatable
    {
        internal string messageText;

        /// <summary>
        /// The base constructor gets no message, so the text lives only in messageText and is read
        /// through the lowercase message property.
        /// </summary>
        public TypeConverterException(string message) : base()
        {
            this.messageText = message;
        }

        public TypeConverterException()
        {
        }

        protected TypeConverterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string message => messageText;

        public int GetHashCode(IEqualityComparer comp)
        {
            string text = message;
            // Hashes only the message text, with a null message counting as 0, and ignores the
            // comparer it is passed.
            return -1640531527 + (text != null ? text.GetHashCode() : 0);
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Two checks are made: the object must be an Exception, and then a
            // TypeConverterException, before the messages are compared.
            if (!(obj is Exception exception))
            {
                return false;
            }

            if (!(exception is TypeConverterException other))
            {
                return false;
            }

            return string.Equals(message, other.message);
        }

        public static T Raise<T>(object value)
        {
            // Builds a curried formatter where %A prints the value structurally and %s takes the
            // target type's name.
            FSharpFunc<object, FSharpFunc<string, string>> formatter = ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string, Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
            // The target name is typeof(T).Name, so a DateTime converter reports 'DateTime'.
            var message = FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform1(formatter), value, typeof(T).Name);

            // Always throws, which lets callers use Raise<T> wherever a value of T is expected.
            throw new TypeConverterException(message);
        }

        public bool Equals(Exception obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is TypeConverterException other))
            {
                return false;
            }

            return string.Equals(message, other.message);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an Exception is unequal; other exceptions go on to the typed
            // check, which accepts only TypeConverterException with the same message.
            return obj is Exception exception && Equals(exception);
        }
    }
}
