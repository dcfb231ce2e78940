/*
 * Collects facts about F# quotations for the AgensGraph query layer. TranslateTopLevel splits an
 * outer lambda, rewrites its body in a TransContext, then runs expand followed by parameterize.
 * The other helpers walk a quotation through ExprShapeModule.ShapePattern, which yields a
 * variable, a lambda or a combination of sub-expressions. The collectors recurse through small
 * closure objects built per call, and thread an accumulator list down the tree. usages and
 * usagesInPathFunction turn those lists into sets, so duplicates collapse.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using Npgsql;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using QExpr = Microsoft.FSharp.Quotations.FSharpExpr;
using E = Microsoft.FSharp.Linq.RuntimeHelpers.LeafExpressionConverter;
using FSharp.Data.AgensGraph;

namespace FSharp.Data.AgensGraph
{
    internal static partial class QueryTransformer
    {
        internal static Tuple<TransContext, QExpr> TranslateTopLevel(TransContext ctx, QExpr e)
        {
            // Only an outer lambda is split: its parameter is handed to TransformExpr so the body
            // can be rewritten against it, and the returned context, not the incoming one, drives
            // the later steps.
            var lambdaMatch = PatternsModule.LambdaPattern(e);
            if (lambdaMatch != null)
            {
                var lambda = lambdaMatch.Value;
                var parameter = lambda.Item1;
                var body = lambda.Item2;
                var tuple = TransformExpr(parameter, ctx, body);
                var transContext = tuple.Item1;
                var newBody = tuple.Item2;
                // expand runs before parameterize, and both see the same updated context.
                return parameterize(transContext, expand(transContext, newBody));
            }
            // Non-lambda input skips TransformExpr and uses the caller's context unchanged.
            return parameterize(ctx, expand(ctx, e));
        }

        internal static QExpr NormalizeExpr(QExpr e) => bgp(e);

        /// <summary>
        /// Rebuilds the tree with the same shape, swapping each variable that bei maps in the
        /// context and keeping the rest.
        /// </summary>
        internal static QExpr SubstituteVars(TransContext ctx, QExpr expr)
        {
            var a = new ContextRewriter();
            var choice = ExprShapeModule.ShapePattern(expr);
            if (choice is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice2Of3 lambda)
            {
                var binding = lambda.Item;
                var parameter = binding.Item1;
                var body = binding.Item2;
                // The lambda parameter itself is kept as is; only its body is rewritten.
                return QExpr.Lambda(parameter, SubstituteVars(ctx, body));
            }
            if (choice is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice3Of3 combination)
            {
                var shape = combination.Item.Item1;
                var args = combination.Item.Item2;
                // Each argument goes through the ContextRewriter closure applied to ctx, then the
                // original shape is rebuilt around the new arguments.
                return ExprShapeModule.RebuildShapeCombination(shape, ListModule.Map(a.Invoke(ctx), args));
            }
            // The remaining shape case is a variable.
            var variable = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice1Of3)
                choice).Item;
            var renamed = bei(ctx, variable);
            // A null option from bei means no mapping, so the original variable is kept.
            return renamed == null
                ? QExpr.Var(variable)
                : QExpr.Var(renamed.Value);
        }

        /// <summary>
        /// The attribute marks two curried argument groups of one argument each, so F# callers see
        /// translate as a curried function; the body forwards to TranslateQuery.
        /// </summary>
        [CompilationArgumentCounts(
            new[]
            {
                1,
                1
            })]
        internal static Tuple<TransContext, FSharpList<TransExpr>> translate(TransContext context,
            QExpr quotation) => TranslateQuery(context, quotation);

        /// <summary>
        /// Lambdas are stepped through without recording their parameter; only variables reached as
        /// leaves are added, at the front of vars.
        /// </summary>
        internal static FSharpList<FSharpVar> CollectLambdaVars(FSharpList<FSharpVar> vars, QExpr expr)
        {
            var a = new BoundVarCollector();
            while (true)
            {
                var fSharpChoice = ExprShapeModule.ShapePattern(expr);
                if (fSharpChoice is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice2Of3 lambda)
                {
                    expr = lambda.Item.Item2;
                    continue;
                }
                if (fSharpChoice is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice3Of3 combination)
                {
                    var item9 = combination.Item.Item2;
                    // Each argument receives the same incoming vars through the BoundVarCollector
                    // closure, rather than the list being threaded from one argument to the next,
                    // and the per-argument results are concatenated.
                    return ListModule.Collect(a.Invoke(vars), item9);
                }
                var item4 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice1Of3)
                    fSharpChoice).Item;
                return FSharpList<FSharpVar>.Cons(item4, vars);
            }
        }

        internal static FSharpSet<FSharpVar> usages(QExpr expr)
        {
            var a = new UsageCollector();
            // The collector is curried: first the empty starting list, then the expression.
            var pattern = a.Invoke(FSharpList<FSharpVar>.Empty).Invoke(expr);
            return new FSharpSet<FSharpVar>(pattern);
        }

        /// <summary>
        /// Records a variable only when it appears somewhere inside a path argument. For example,
        /// with y outside any path and x inside one, the walk returns vars with x in front, and y
        /// is dropped.
        /// </summary>
        internal static FSharpList<FSharpVar> CollectPathUsages(FSharpList<FSharpVar> vars, bool isInPath, QExpr expr)
        {
            var a = new PathUsageCollector();
            while (true)
            {
                var fSharpChoice = ExprShapeModule.ShapePattern(expr);
                // A variable counts only once isInPath is set by an enclosing path argument.
                if (fSharpChoice is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice1Of3 choice1Of &&
                    isInPath)
                {
                    var item = choice1Of.Item;
                    return FSharpList<FSharpVar>.Cons(item, vars);
                }
                var fSharpChoice2 = ExprShapeModule.ShapePattern(expr);
                // A variable outside a path leaves the accumulator unchanged.
                if (fSharpChoice2 is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice1Of3) return vars;
                var fSharpOption = QueryOperators.Patterns.TryGetPathArgument(expr);
                if (fSharpOption != null)
                {
                    // Entering a path argument sets the flag for the whole subtree below it; the
                    // flag is never reset on the way down.
                    expr = fSharpOption.Value;
                    isInPath = true;
                    continue;
                }
                var fSharpChoice3 = ExprShapeModule.ShapePattern(expr);
                if (fSharpChoice3 is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice2Of3 lambda)
                {
                    expr = lambda.Item.Item2;
                    continue;
                }
                if (fSharpChoice3 is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice3Of3 combination)
                {
                    var item8 = combination.Item.Item2;
                    return ListModule.Collect(
                        FSharpFunc<FSharpList<FSharpVar>, bool>.InvokeFast<FSharpFunc<QExpr, FSharpList<FSharpVar>>>(a, vars, isInPath),
                        item8);
                }
                // ShapePattern returns one of its three cases, each handled above, so this raises
                // a MatchFailureException only if none matched.
                throw new MatchFailureException(
                    "/Users/renvidex/work/oss/FSharp.Data.AgensGraph/src/FSharp.Data.AgensGraph/Query.fs", 1352, 40);
            }
        }

        internal static FSharpSet<FSharpVar> usagesInPathFunction(QExpr expr)
        {
            // The walk starts outside any path with an empty list.
            var first = CollectPathUsages(FSharpList<FSharpVar>.Empty, false, expr);
            return new FSharpSet<FSharpVar>(first);
        }

        /// <summary>
        /// Records variables that occur inside the arguments of a collect or aggregate expression.
        /// </summary>
        internal static FSharpList<FSharpVar> CollectAggregateUsages(FSharpList<FSharpVar> vars, bool isInAggregate,
            QExpr expr)
        {
            var a = new AggregateUsageCollector();
            while (true)
            {
                var fSharpChoice = ExprShapeModule.ShapePattern(expr);
                // A variable counts only when it is found under an enclosing collect or aggregate.
                if (fSharpChoice is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice1Of3 choice1Of &&
                    isInAggregate)
                {
                    var item = choice1Of.Item;
                    return FSharpList<FSharpVar>.Cons(item, vars);
                }
                var fSharpChoice2 = ExprShapeModule.ShapePattern(expr);
                if (fSharpChoice2 is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice1Of3) return vars;
                var fSharpOption =
                    QueryOperators.Patterns.TryGetCollectOrAggregate(expr);
                if (fSharpOption != null)
                {
                    // Only the second component of the match, a list of expressions, is searched,
                    // with the flag forced to true; the first component is not visited.
                    var item2 = fSharpOption.Value.Item2;
                    return ListModule.Collect(
                        FSharpFunc<FSharpList<FSharpVar>, bool>.InvokeFast<FSharpFunc<QExpr, FSharpList<FSharpVar>>>(a, vars, true),
                        item2);
                }
                var fSharpChoice3 = ExprShapeModule.ShapePattern(expr);
                if (fSharpChoice3 is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice2Of3 lambda)
                {
                    expr = lambda.Item.Item2;
                    continue;
                }
                if (fSharpChoice3 is FSharpChoice<FSharpVar, Tuple<FSharpVar, QExpr>, Tuple<object, FSharpList<QExpr>>>.Choice3Of3 combination)
                {
                    var item10 = combination.Item.Item2;
                    // Outside a match, the current flag is carried into every argument unchanged.
                    return ListModule.Collect(
                        FSharpFunc<FSharpList<FSharpVar>, bool>.InvokeFast<FSharpFunc<QExpr, FSharpList<FSharpVar>>>(a, vars, isInAggregate),
                        item10);
                }
                throw new MatchFailureException(
                    "/Users/renvidex/work/oss/FSharp.Data.AgensGraph/src/FSharp.Data.AgensGraph/Query.fs", 1367, 45);
            }
        }
    }
}
