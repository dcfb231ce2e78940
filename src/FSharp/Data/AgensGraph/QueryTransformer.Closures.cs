/*
 * These classes are F# function objects that let list and map functions call query-translation
 * steps with captured state. ProjectionFactory builds a RETURN projection from the subclauses'
 * skip, limit, DISTINCT and ORDER BY. Several translators wrap bif with a shared environment, and
 * WhereClauseMerger folds adjacent WHERE clauses into one. QueryComposer chains queries. Each
 * query except the last gets the running return items appended to its RETURN. The list is then
 * reduced so that each RETURN becomes a WITH clause that points at the next query. The sql and gql
 * values read the builders held in AgensGraphHelpers.TranslationState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using static FSharp.Data.AgensGraph.NodeModule;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Option = Microsoft.FSharp.Core.OptionModule;
namespace FSharp.Data.AgensGraph
{
    internal static partial class QueryTransformer
    {
        internal sealed partial class ProjectionFactory : OptimizedClosures.FSharpFunc<FSharpList<ReturnItem>, IEnumerable<Tuple<FSharpExpr, FSharpVar>>, Projection>
        {
            /// <summary>
            /// Captures the environment, the three subclause inspectors and the subclause list, so
            /// that Invoke only needs the return items and the aliases.
            /// </summary>
            [DebuggerNonUserCode]
            internal ProjectionFactory(Environment env, FSharpFunc<FSharpList<TransExpr>, bool> hasDistinct, FSharpFunc<FSharpList<TransExpr>, FSharpOption<AstNode>> tryMkSkip, FSharpFunc<FSharpList<TransExpr>, FSharpOption<AstNode>> tryMkLimit, FSharpList<TransExpr> subclauses)
            {
                this.env = env;
                this.hasDistinct = hasDistinct;
                this.tryMkSkip = tryMkSkip;
                this.tryMkLimit = tryMkLimit;
                this.subclauses = subclauses;

            }
            public override Projection Invoke(FSharpList<ReturnItem> returnItems, IEnumerable<Tuple<FSharpExpr, FSharpVar>> aliases)
            {
                // Skip, limit and DISTINCT are each read from the same subclause list; the
                // inspectors decide what counts, and skip and limit stay None when they find
                // nothing.
                FSharpOption<AstNode> skip = tryMkSkip.Invoke(subclauses);
                FSharpOption<AstNode> limit = tryMkLimit.Invoke(subclauses);
                bool distinct = hasDistinct.Invoke(subclauses);
                // The aliases become a dictionary so that ORDER BY items can be resolved against
                // expressions that were bound to aliased variables.
                FSharpList<OrderByItem> orderByItems = transformOrderByItems(env, subclauses, CreateDictionary(aliases));
                Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>> result;
                if (distinct)
                {
                    // Only aliased return items give a pair, because Choose drops the ones for
                    // which ReturnItemAliasPair returns None; the map then goes from alias
                    // variable to its expression.
                    FSharpMap<Variable, AstNode> aliasMap = MapModule.OfList(ListModule.Choose(new ReturnItemAliasPair(), returnItems));
                    // Both accumulators start empty. The call yields the ORDER BY list to use and
                    // any extra return items the sort needs.
                    Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>> collected = CollectOrderByAndReturnItems(aliasMap, FSharpList<OrderByItem>.Empty, FSharpList<ReturnItem>.Empty, orderByItems);
                    FSharpList<OrderByItem> collectedOrderBy = collected.Item1;
                    FSharpList<ReturnItem> extraReturnItems = collected.Item2;
                    // The requested return items come first and keep their positions; the extra
                    // items are appended after them.
                    Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>> distinctResult = new Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>>(collectedOrderBy, Microsoft.FSharp.Core.Operators.op_Append(returnItems, extraReturnItems));
                    result = distinctResult;
                }
                else
                {
                    // Without DISTINCT, the ORDER BY items and return items are used as
                    // transformed, and no extra items are added.
                    Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>> plainResult = new Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>>(orderByItems, returnItems);
                    result = plainResult;
                }
                FSharpList<ReturnItem> finalReturnItems = result.Item2;
                FSharpList<OrderByItem> finalOrderBy = result.Item1;
                // DISTINCT and ORDER BY are always passed as Some, even when DISTINCT is false or
                // the ORDER BY list is empty; skip and limit pass through as found.
                return Node.Projection(finalReturnItems, FSharpOption<bool>.Some(distinct), skip, limit, FSharpOption<FSharpList<OrderByItem>>.Some(finalOrderBy));
            }
        }
        /// <summary>
        /// Wraps char.IsLower as an F# predicate. It uses the Unicode lowercase category, so
        /// letters such as 'é' count as well as 'a' to 'z'.
        /// </summary>
        [Serializable]
        internal sealed class LowerCaseCharPredicate : FSharpFunc<char, bool>
        {
            [DebuggerNonUserCode]
            internal LowerCaseCharPredicate()
            {

            }
            public override bool Invoke(char character)
            {
                return char.IsLower(character);
            }
        }
        /// <summary>
        /// Adapts bif to a one-argument F# function by fixing the environment, the now node and the
        /// emptyGuid node, so a list map can translate each expression.
        /// </summary>
        [Serializable]
        internal sealed class ExprTranslator : FSharpFunc<FSharpExpr, AstNode>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Environment env;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AstNode now;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AstNode emptyGuid;


            [DebuggerNonUserCode]
            internal ExprTranslator(Environment env, AstNode now, AstNode emptyGuid)
            {
                this.env = env;
                this.now = now;
                this.emptyGuid = emptyGuid;

            }
            /// <summary>
            /// Each call uses the three values captured when the instance was built; changing the
            /// fields afterwards changes later translations.
            /// </summary>
            public override AstNode Invoke(FSharpExpr expr)
            {
                return bif(env, now, emptyGuid, expr);
            }
        }
        /// <summary>
        /// Forwards to the wrapped int-to-string function unchanged; it adds no behaviour of its
        /// own.
        /// </summary>
        [Serializable]
        internal sealed class CurriedIntToStringFunc : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> InnerIntFunction;

            [DebuggerNonUserCode]
            internal CurriedIntToStringFunc(FSharpFunc<int, string> innerIntFunction)
            {
                this.InnerIntFunction = innerIntFunction;

            }
            public override string Invoke(int value)
            {
                return InnerIntFunction.Invoke(value);
            }
        }
        [Serializable]
        internal sealed class CurriedStringToIntStringFunc : FSharpFunc<string, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<int, string>> InnerStringFunction;

            [DebuggerNonUserCode]
            internal CurriedStringToIntStringFunc(FSharpFunc<string, FSharpFunc<int, string>> innerStringFunction)
            {
                this.InnerStringFunction = innerStringFunction;

            }
            /// <summary>
            /// Applies the first argument, then wraps the partial result, so a two-step call text
            /// then value reaches InnerStringFunction's result.
            /// </summary>
            public override FSharpFunc<int, string> Invoke(string text)
            {
                FSharpFunc<int, string> next = InnerStringFunction.Invoke(text);
                return new CurriedIntToStringFunc(next);
            }
        }
        /// <summary>
        /// Translates an expression with bif like ExprTranslator, then wraps it in a cast to
        /// numeric.
        /// </summary>
        [Serializable]
        internal sealed class NumericCastTranslator : FSharpFunc<FSharpExpr, AstNode>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Environment env;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AstNode now;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AstNode emptyGuid;


            [DebuggerNonUserCode]
            internal NumericCastTranslator(Environment env, AstNode now, AstNode emptyGuid)
            {
                this.env = env;
                this.now = now;
                this.emptyGuid = emptyGuid;

            }
            public override AstNode Invoke(FSharpExpr x)
            {
                AstNode node = bif(env, now, emptyGuid, x);
                // Every result is cast, even if bif already gave a numeric node.
                return new Cast(node, "numeric");
            }
        }
        /// <summary>
        /// Maps a reflected property to its name after ToValidPropertyName.
        /// PropertyColumnNameSelector below has the same body.
        /// </summary>
        [Serializable]
        internal sealed class PropertyNameExtractor : FSharpFunc<PropertyInfo, string>
        {
            [DebuggerNonUserCode]
            internal PropertyNameExtractor()
            {

            }
            public override string Invoke(PropertyInfo f)
            {
                return ToValidPropertyName(f.Name);
            }
        }
        /// <summary>
        /// Translates an expression with bif and wraps the result in to_json when the expression's
        /// .NET type is matched by TryMatchScalarType.
        /// </summary>
        [Serializable]
        internal sealed class JsonExprTranslator : FSharpFunc<FSharpExpr, AstNode>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Environment env;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AstNode now;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AstNode emptyGuid;


            [DebuggerNonUserCode]
            internal JsonExprTranslator(Environment env, AstNode now, AstNode emptyGuid)
            {
                this.env = env;
                this.now = now;
                this.emptyGuid = emptyGuid;

            }
            public override AstNode Invoke(FSharpExpr e)
            {
                AstNode node = bif(env, now, emptyGuid, e);
                Type exprType = e.Type;
                // A null option is None in F#, so any non-null result means the type matched; the
                // Unit payload carries nothing.
                FSharpOption<Unit> scalarMatch = TryMatchScalarType(exprType);
                if (scalarMatch != null)
                {
                    // Builds a single-element argument list. For example, a node n gives
                    // to_json(n).
                    FSharpList<AstNode> arguments = FSharpList<AstNode>.Cons(node, FSharpList<AstNode>.Empty);
                    return new FunctionCall("to_json", SeqModule.ToList(arguments));
                }
                else
                {
                    // Types that do not match are returned as bif produced them, with no wrapping.
                    return node;
                }
            }
        }
        [Serializable]
        internal sealed class PropertyColumnNameSelector : FSharpFunc<PropertyInfo, string>
        {
            [DebuggerNonUserCode]
            internal PropertyColumnNameSelector()
            {

            }
            public override string Invoke(PropertyInfo f)
            {
                return ToValidPropertyName(f.Name);
            }
        }
        /// <summary>
        /// Forwards each union case to the wrapped action; CurriedExprUnionCaseAction below returns
        /// one of these after applying its expression.
        /// </summary>
        [Serializable]
        internal sealed class UnionCaseActionFunc : FSharpFunc<UnionCaseInfo, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<UnionCaseInfo, Unit> InnerUnionCaseAction;

            [DebuggerNonUserCode]
            internal UnionCaseActionFunc(FSharpFunc<UnionCaseInfo, Unit> innerUnionCaseAction)
            {
                this.InnerUnionCaseAction = innerUnionCaseAction;

            }
            public override Unit Invoke(UnionCaseInfo unionCase)
            {
                return InnerUnionCaseAction.Invoke(unionCase);
            }
        }
        [Serializable]
        internal sealed class CurriedExprUnionCaseAction : FSharpFunc<FSharpExpr, FSharpFunc<UnionCaseInfo, Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpExpr, FSharpFunc<UnionCaseInfo, Unit>> InnerExprAction;

            [DebuggerNonUserCode]
            internal CurriedExprUnionCaseAction(FSharpFunc<FSharpExpr, FSharpFunc<UnionCaseInfo, Unit>> innerExprAction)
            {
                this.InnerExprAction = innerExprAction;

            }
            /// <summary>
            /// The expression is applied first and the resulting action is wrapped. A caller
            /// therefore passes the expression and then the union case.
            /// </summary>
            public override FSharpFunc<UnionCaseInfo, Unit> Invoke(FSharpExpr expr)
            {
                FSharpFunc<UnionCaseInfo, Unit> next = InnerExprAction.Invoke(expr);
                return new UnionCaseActionFunc(next);
            }
        }
        /// <summary>
        /// Maps a return item to the node that GetReturnItemAlias gives for it, so a list of items
        /// can be mapped to their alias nodes.
        /// </summary>
        [Serializable]
        internal sealed class ReturnItemToAstNode : FSharpFunc<ReturnItem, AstNode>
        {
            [DebuggerNonUserCode]
            internal ReturnItemToAstNode()
            {

            }
            public override AstNode Invoke(ReturnItem returnItem)
            {
                return GetReturnItemAlias(returnItem);
            }
        }
        [Serializable]
        internal sealed class VarSequenceToAstFunc : FSharpFunc<IEnumerable<FSharpVar>, AstNode>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<FSharpVar>, AstNode> InnerVarsFunction;

            [DebuggerNonUserCode]
            internal VarSequenceToAstFunc(FSharpFunc<IEnumerable<FSharpVar>, AstNode> innerVarsFunction)
            {
                this.InnerVarsFunction = innerVarsFunction;

            }
            public override AstNode Invoke(IEnumerable<FSharpVar> vars)
            {
                return InnerVarsFunction.Invoke(vars);
            }
        }
        /// <summary>
        /// Curried form: applying the expression returns a VarSequenceToAstFunc that takes the
        /// variables and forwards them to the inner function's result.
        /// </summary>
        [Serializable]
        internal sealed class CurriedExprVarsToAstFunc : FSharpFunc<FSharpExpr, FSharpFunc<IEnumerable<FSharpVar>, AstNode>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpExpr, FSharpFunc<IEnumerable<FSharpVar>, AstNode>> InnerExprVarsFunction;

            [DebuggerNonUserCode]
            internal CurriedExprVarsToAstFunc(FSharpFunc<FSharpExpr, FSharpFunc<IEnumerable<FSharpVar>, AstNode>> innerExprVarsFunction)
            {
                this.InnerExprVarsFunction = innerExprVarsFunction;

            }
            public override FSharpFunc<IEnumerable<FSharpVar>, AstNode> Invoke(FSharpExpr expr)
            {
                FSharpFunc<IEnumerable<FSharpVar>, AstNode> next = InnerExprVarsFunction.Invoke(expr);
                return new VarSequenceToAstFunc(next);
            }
        }
        /// <summary>
        /// Fold step that builds a list of clauses in reverse, pushing each item onto the stack. A
        /// WHERE that follows a WHERE is merged into the one on top instead of being pushed.
        /// </summary>
        [Serializable]
        internal sealed class WhereClauseMerger : OptimizedClosures.FSharpFunc<FSharpList<Clause>, Clause, FSharpList<Clause>>
        {
            [DebuggerNonUserCode]
            internal WhereClauseMerger()
            {

            }
            public override FSharpList<Clause> Invoke(FSharpList<Clause> stack, Clause item)
            {
                // A non-null TailOrNull means the stack is not empty; on an empty stack the item
                // is simply pushed.
                if (stack.TailOrNull != null)
                {
                    FSharpList<Clause> current = stack;
                    FSharpOption<WhereClause> previousWhere = NodeModule.AsWhereClause(current.HeadOrDefault);
                    if (previousWhere != null)
                    {
                        FSharpOption<WhereClause> itemWhere = NodeModule.AsWhereClause(item);
                        if (itemWhere != null)
                        {
                            FSharpList<Clause> rest = current.TailOrNull;
                            WhereClause second = itemWhere.Value;
                            WhereClause first = previousWhere.Value;
                            // The earlier condition goes on the left. Folding WHERE a, WHERE b,
                            // WHERE c gives a single WHERE And(And(a, b), c), so the original
                            // order of the conditions is kept.
                            AstNode combined = Node.And(first.expression, second.expression);
                            // The merged clause replaces the old top, so the stack does not grow
                            // for consecutive WHERE clauses.
                            return FSharpList<Clause>.Cons(new WhereClause(combined), rest);
                        }
                    }
                }
                // Reached when the stack is empty, when its top is not a WHERE, or when the item
                // is not a WHERE.
                return FSharpList<Clause>.Cons(item, stack);
            }
        }
        /// <summary>
        /// Two-argument adapter for transform, so it can be used where an F# function of
        /// environment and translations is expected, such as a fold.
        /// </summary>
        [Serializable]
        internal sealed class TransformationRunner : OptimizedClosures.FSharpFunc<Environment, FSharpList<TransExpr>, Environment>
        {
            [DebuggerNonUserCode]
            internal TransformationRunner()
            {

            }
            public override Environment Invoke(Environment env, FSharpList<TransExpr> translations)
            {
                return transform(env, translations);
            }
        }
    }
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class TableQueryBuilderModule
    {
        /// <summary>
        /// Returns the table builder stored in the translation state each time it is read, so it
        /// shows whatever that state holds at that moment.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static TableQueryBuilder sql
        {
            get
            {
                return AgensGraphHelpers.TranslationState.TableBuilder;
            }
        }
    }
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class GraphQueryBuilderModule
    {
        /// <summary>
        /// Same as sql, but for the graph builder in the translation state.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static GraphQueryBuilder gql
        {
            get
            {
                return AgensGraphHelpers.TranslationState.GraphBuilder;
            }
        }
    }
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class QueryComposer
    {
        /// <summary>
        /// Gives the items of the first RETURN projection in the query's clause list. Pick raises
        /// KeyNotFoundException if no clause is a RETURN projection.
        /// </summary>
        internal static FSharpList<ReturnItem> getReturnItems(Query query)
        {
            return ListModule.Pick(new ProjectionReturnItemsSelector(), query.clauseList);
        }

        /// <summary>
        /// The argument counts mark the function as curried over two single arguments.
        /// QueryComposeFunc calls it with the accumulated query first.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static Query composeQuery(Query query2, Query query1)
        {
            // Every RETURN projection in query1 becomes a WITH clause that carries its projection
            // and query2; the other clauses keep their order.
            FSharpFunc<Clause, Clause> rewriter = new ProjectionWithClauseRewriter(query2);
            return new Query(ListModule.Map(rewriter, query1.clauseList));
        }

        /// <summary>
        /// Appends the given items to the query's RETURN projection, then reads the return items
        /// back, so the next query in the chain sees the combined list.
        /// </summary>
        internal static Tuple<Query, FSharpList<ReturnItem>> chainQueryReturnItems(Query query, FSharpList<ReturnItem> items)
        {
            Query chained;
            FSharpFunc<Clause, Clause> appender = new ProjectionItemsAppender(items);
            chained = new Query(ListModule.Map(appender, query.clauseList));
            return new Tuple<Query, FSharpList<ReturnItem>>(chained, getReturnItems(chained));
        }

        /// <summary>
        /// Loop form of a recursive walk over queries. Every query except the last is passed
        /// through chainQueryReturnItems, and accum collects the queries in reverse order.
        /// </summary>
        internal static Query ComposeQueriesWithItems(FSharpList<ReturnItem> items, FSharpList<Query> accum, FSharpList<Query> queries)
        {
            while (true)
            {
                // The list is empty at this point, either on entry or after the last query was
                // consumed. Reduce raises on an empty accum, so at least one query must be
                // supplied.
                if (queries.TailOrNull == null)
                {
                    // Reduce folds the queries from the front of accum, which holds the last query
                    // first. For accum [q3; q2'; q1'], q2' takes a WITH that points at q3, and q1'
                    // takes a WITH that points at that result; q1' ends up outermost.
                    return ListModule.Reduce(new QueryComposeFunc(), accum);
                }
                else
                {
                    FSharpList<Query> current = queries;
                    // The last query is added as it stands: no items are appended to it, and items
                    // are not updated.
                    if (current.TailOrNull.TailOrNull == null)
                    {
                        Query last = current.HeadOrDefault;
                        FSharpList<ReturnItem> sameItems = items;
                        FSharpList<Query> newAccum = FSharpList<Query>.Cons(last, accum);
                        // Clearing queries makes the next pass take the reduce branch.
                        queries = FSharpList<Query>.Empty;
                        accum = newAccum;
                        items = sameItems;
                    }
                    else
                    {
                        FSharpList<Query> rest = current.TailOrNull;
                        Query head = current.HeadOrDefault;
                        // Example: with items i0, q1 becomes q1' whose RETURN holds q1's items
                        // plus i0 with aliases stripped. Those combined items then become items
                        // for q2.
                        Tuple<Query, FSharpList<ReturnItem>> chained = chainQueryReturnItems(head, items);
                        FSharpList<ReturnItem> chainedItems = chained.Item2;
                        Query chainedQuery = chained.Item1;
                        FSharpList<ReturnItem> nextItems = chainedItems;
                        FSharpList<Query> nextAccum = FSharpList<Query>.Cons(chainedQuery, accum);
                        queries = rest;
                        accum = nextAccum;
                        items = nextItems;
                    }
                }
            }
        }
        [Serializable]
        internal sealed class ProjectionReturnItemsSelector : FSharpFunc<Clause, FSharpOption<FSharpList<ReturnItem>>>
        {
            [DebuggerNonUserCode]
            internal ProjectionReturnItemsSelector()
            {

            }
            /// <summary>
            /// Turns a RETURN projection into Some of its items and any other clause into None
            /// (null), for use with Pick or Choose.
            /// </summary>
            public override FSharpOption<FSharpList<ReturnItem>> Invoke(Clause clause)
            {
                FSharpOption<Projection> projectionOption = NodeModule.AsReturnProjection(clause);
                if (projectionOption != null)
                {
                    Projection projection = projectionOption.Value;
                    return FSharpOption<FSharpList<ReturnItem>>.Some(projection._projections);
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Rewrites clauses one at a time for composeQuery, holding the query that each WITH clause
        /// will refer to.
        /// </summary>
        [Serializable]
        internal sealed class ProjectionWithClauseRewriter : FSharpFunc<Clause, Clause>
        {
            public Query query2;

            [DebuggerNonUserCode]
            internal ProjectionWithClauseRewriter(Query query2)
            {
                this.query2 = query2;

            }
            public override Clause Invoke(Clause clause)
            {
                FSharpOption<Projection> projectionOption = NodeModule.AsReturnProjection(clause);
                if (projectionOption != null)
                {
                    Projection projection = projectionOption.Value;
                    // Each matching projection is kept whole; only its clause kind changes from
                    // RETURN to WITH, and query2 is attached.
                    return ProjectionClause.NewWithClause(projection, query2);
                }
                else
                {
                    return clause;
                }
            }
        }
        /// <summary>
        /// Makes an item without an alias. An aliased item becomes its alias variable with no
        /// alias, and an item with no alias is returned as it is.
        /// </summary>
        [Serializable]
        internal sealed class AliasStripper : FSharpFunc<ReturnItem, ReturnItem>
        {
            [DebuggerNonUserCode]
            internal AliasStripper()
            {

            }
            public override ReturnItem Invoke(ReturnItem returnItem)
            {
                if (returnItem._alias != null)
                {
                    FSharpOption<Variable> aliasOption = returnItem._alias;
                    Variable alias = aliasOption.Value;
                    // The null second argument is None, so the new item projects only the alias
                    // name and not the original expression.
                    return ReturnItem.NewReturnItem(alias, null);
                }
                else
                {
                    return returnItem;
                }
            }
        }
        /// <summary>
        /// Map step for chainQueryReturnItems that extends each RETURN projection with the captured
        /// items.
        /// </summary>
        [Serializable]
        internal sealed class ProjectionItemsAppender : FSharpFunc<Clause, Clause>
        {
            public FSharpList<ReturnItem> items;

            [DebuggerNonUserCode]
            internal ProjectionItemsAppender(FSharpList<ReturnItem> items)
            {
                this.items = items;

            }
            public override Clause Invoke(Clause clause)
            {
                FSharpOption<Projection> projectionOption = NodeModule.AsReturnProjection(clause);
                if (projectionOption != null)
                {
                    Projection projection = projectionOption.Value;
                    // Aliases are stripped each time a RETURN clause is met, so the items appended
                    // refer to names and not to the original expressions.
                    FSharpList<ReturnItem> strippedItems = ListModule.Map(new AliasStripper(), items);
                    // The existing items keep their positions and the carried items follow them.
                    FSharpList<ReturnItem> allItems = Microsoft.FSharp.Core.Operators.op_Append(projection._projections, strippedItems);
                    // DISTINCT, skip, limit and ORDER BY are copied unchanged, so only the item
                    // list grows.
                    Projection extended = new Projection(projection._distinct, allItems, projection._skip, projection._limit, projection._orderBy);
                    return ProjectionClause.NewReturnClause(extended);
                }
                else
                {
                    return clause;
                }
            }
        }
        /// <summary>
        /// Two-argument form of composeQuery used by Reduce. Reduce passes the accumulated query
        /// first, and that query becomes query2, the target of the WITH.
        /// </summary>
        [Serializable]
        internal sealed class QueryComposeFunc : OptimizedClosures.FSharpFunc<Query, Query, Query>
        {
            [DebuggerNonUserCode]
            internal QueryComposeFunc()
            {

            }
            public override Query Invoke(Query query2, Query query1)
            {
                return composeQuery(query2, query1);
            }
        }
    }
}
