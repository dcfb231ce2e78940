/*
 * Rewrites F# quotation expressions describing query sources into the translator's own source and
 * binding values. TranslateSources sorts a source expression into a nested query, a path operator,
 * a tuple of sources or an evaluated source. UnwrapLetBindings walks a query body, pairing each
 * let that projects a component of the tuple variable with the matching entry of the source list.
 * The lambda helpers take apart the selector bodies. A TransContext is threaded through every step
 * and handed back updated, so callers must keep using the returned context rather than the one
 * they passed in.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    internal static partial class QueryTransformer
    {
        /// <summary>
        /// Loops instead of recursing, reassigning expr, s and ctx on each peeled let or lambda.
        /// New bindings are prepended to s, so the most recent let ends up first in the returned
        /// list. It stops at the first Yield or For, or at a bare variable, returning the context,
        /// the bindings and the remaining expression.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpExpr> UnwrapLetBindings(FSharpList<TransSource> sources, FSharpVar var, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>> s, TransContext ctx, FSharpExpr expr)
        {
            while (true) {
                FSharpOption<FSharpExpr> yieldMatch = QueryTransformer.TryMatchYield(expr);
                // Yield and For are checked before Let, so a let inside a yielded or iterated
                // expression is never unwrapped here.
                if (yieldMatch != null)
                {
                    return new Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpExpr>(ctx, s, expr);
                }
                FSharpOption<Tuple<FSharpExpr, FSharpExpr>> forMatch = QueryTransformer.TryMatchFor(expr);
                if (forMatch != null)
                {
                    return new Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpExpr>(ctx, s, expr);
                }
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> letMatch = Microsoft.FSharp.Quotations.PatternsModule.LetPattern(expr);
                if (letMatch != null)
                {
                    // The tuple-get check has to come before the general let case below, or a
                    // projection of var would be recorded as an ordinary context binding instead
                    // of a source binding.
                    FSharpOption<Tuple<FSharpExpr, int>> tupleGetMatch = QueryTransformer.TryMatchTupleGet<FSharpExpr>(var, letMatch.Value.Item2);
                    if (tupleGetMatch != null)
                    {
                        FSharpVar boundVar = letMatch.Value.Item1;
                        int index = tupleGetMatch.Value.Item2;
                        FSharpExpr value = tupleGetMatch.Value.Item1;
                        FSharpExpr body = letMatch.Value.Item3;
                        // The bound variable is passed through ResolveAlias first, so the binding
                        // is stored under whatever variable the context maps it to.
                        FSharpVar resolvedVar = QueryTransformer.ResolveAlias(ctx, boundVar);
                        // The projected index selects the entry of sources by position. For
                        // example, let b = var.Item2 pairs b with the second source, if Item2 maps
                        // to index 1. An index past the end of the F# list throws.
                        s = FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>.Cons(new Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>(sources[index], new Tuple<FSharpVar, FSharpExpr>(resolvedVar, value)), s);
                        expr = body;
                        continue;
                    }
                }
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> otherLetMatch = Microsoft.FSharp.Quotations.PatternsModule.LetPattern(expr);
                if (otherLetMatch != null)
                {
                    FSharpVar boundVar = otherLetMatch.Value.Item1;
                    FSharpExpr body = otherLetMatch.Value.Item3;
                    FSharpExpr value = otherLetMatch.Value.Item2;
                    // Any other let is recorded in the context through BindVariable, and only its
                    // body is walked further, so the let itself is dropped from the returned
                    // expression.
                    ctx = QueryTransformer.BindVariable(ctx, boundVar, value);
                    expr = body;
                    continue;
                }
                FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>> shape = Microsoft.FSharp.Quotations.ExprShapeModule.ShapePattern(expr);
                // ShapePattern splits the rest into three cases: a variable (Choice1Of3), a lambda
                // (Choice2Of3) or a combination of sub-expressions (Choice3Of3).
                if (shape.GetType() != typeof(FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice1Of3))
                {
                    if (shape.GetType() != typeof(FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3))
                    {
                        object shapeInfo = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)shape).Item.Item1;
                        FSharpList<FSharpExpr> arguments = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)shape).Item.Item2;
                        // For a combination, SourceExprFolder, built over the same sources and
                        // var, folds over each argument. It carries the context, a binding list
                        // and the rewritten arguments.
                        FSharpFunc<Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpList<FSharpExpr>>, FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpList<FSharpExpr>>>> folder = new QueryTransformer.SourceExprFolder(sources, var);
                        // The fold starts from empty binding and argument lists, so the bindings
                        // returned from this branch are exactly those the folder produced.
                        Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpList<FSharpExpr>> tuple = ListModule.Fold<FSharpExpr, Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpList<FSharpExpr>>>(folder, new Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpList<FSharpExpr>>(ctx, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>.Empty, FSharpList<FSharpExpr>.Empty), arguments);
                        FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>> bindings = tuple.Item2;
                        FSharpList<FSharpExpr> rewritten = tuple.Item3;
                        // Both accumulated lists are reversed before use, and
                        // RebuildShapeCombination puts the rewritten arguments back under the
                        // original shape, so the node keeps its operator.
                        return new Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpExpr>(tuple.Item1, ListModule.Reverse<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>(bindings), ExprShapeModule.RebuildShapeCombination(shapeInfo, ListModule.Reverse<FSharpExpr>(rewritten)));
                    }
                    else
                    {
                        // For a lambda, only its body is kept and walked further. The lambda's
                        // parameter is not bound or recorded.
                        FSharpExpr body = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3)shape).Item.Item2;
                        expr = body;
                        continue;
                    }
                }
                else
                {
                    FSharpVar shapeVar = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice1Of3)shape).Item;
                    // A bare variable ends the walk, and a fresh Var expression for it is
                    // returned.
                    return new Tuple<TransContext, FSharpList<Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>>, FSharpExpr>(ctx, s, FSharpExpr.Var(shapeVar));
                }
            }
        }
        /// <summary>
        /// Recursively flattens nested F# tuple types into one list of leaf types, depth first and
        /// left to right. For example, int * (string * bool) gives [int; string; bool], while a
        /// non-tuple type gives a one-element list.
        /// </summary>
        internal static FSharpList<Type> FlattenTupleTypes(Type argument)
        {
            if ((FSharpType.IsTuple(argument) != false))
            {
                Type[] elements = FSharpType.GetTupleElements(argument);
                if ((elements == null))
                {
                    // GetTupleElements is not expected to return null for a tuple type. The check
                    // only guards the array conversion below.
                    throw new ArgumentNullException("array");
                }
                FSharpList<Type>[] projection = Array.ConvertAll(elements, delegate(Type item)
                {
                    return QueryTransformer.FlattenTupleTypes(item);
                });
                return ListModule.Concat<Type>(projection);
            }
            return FSharpList<Type>.Cons(argument, FSharpList<Type>.Empty);
        }
        /// <summary>
        /// Tries the cases in a fixed order: a lambda-call application, a query operator that
        /// yields a path, a tuple of sources, and then evaluation. Each case returns the context
        /// together with a list of sources.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransSource>> TranslateSources(TransContext ctx, FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<FSharpExpr, FSharpExpr>>> nestedQueryMatch = QueryTransformer.MatchLambdaCallApplication<FSharpExpr>(expr);
            Tuple<TransContext, FSharpList<TransExpr>> tuple;
            FSharpList<TransExpr> translations;
            if (nestedQueryMatch != null)
            {
                FSharpExpr query = nestedQueryMatch.Value.Item2;
                // The nested query is item two of the match. Its translations come back in reverse
                // and are flipped before being wrapped as a single InlineSource.
                tuple = QueryTransformer.TranslateQuery(ctx, query);
                translations = tuple.Item2;
                return new Tuple<TransContext, FSharpList<TransSource>>(tuple.Item1, FSharpList<TransSource>.Cons(TransSource.NewInlineSource(ListModule.Reverse<TransExpr>(translations)), FSharpList<TransSource>.Empty));
            }
            FSharpOption<FSharpExpr> pathMatch = QueryTransformer.AsQueryOperator<FSharpExpr>(expr);
            if (pathMatch != null)
            {
                FSharpExpr path = pathMatch.Value;
                // A path operator does not change the context and becomes one PathSource holding
                // the path expression.
                return new Tuple<TransContext, FSharpList<TransSource>>(ctx, FSharpList<TransSource>.Cons(TransSource.NewPathSource(path), FSharpList<TransSource>.Empty));
            }
            FSharpOption<FSharpList<FSharpExpr>> tupleMatch = Microsoft.FSharp.Quotations.PatternsModule.NewTuplePattern(expr);
            if (tupleMatch != null)
            {
                FSharpList<FSharpExpr> elements = tupleMatch.Value;
                // For a tuple of sources, NestedSourceCollector translates each element in turn,
                // threading the context, and gathers one source list per element.
                FSharpFunc<Tuple<TransContext, FSharpList<FSharpList<TransSource>>>, FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<FSharpList<TransSource>>>>> collector = new QueryTransformer.NestedSourceCollector();
                Tuple<TransContext, FSharpList<FSharpList<TransSource>>> collected = ListModule.Fold<FSharpExpr, Tuple<TransContext, FSharpList<FSharpList<TransSource>>>>(collector, new Tuple<TransContext, FSharpList<FSharpList<TransSource>>>(ctx, FSharpList<FSharpList<TransSource>>.Empty), elements);
                FSharpList<FSharpList<TransSource>> sourceGroups = collected.Item2;
                TransContext newCtx = collected.Item1;
                FSharpList<FSharpList<TransSource>> orderedGroups = ListModule.Reverse<FSharpList<TransSource>>(sourceGroups);
                // The groups are reversed and then concatenated, so a tuple of two single sources
                // gives a flat two-element list.
                return new Tuple<TransContext, FSharpList<TransSource>>(newCtx, ListModule.Concat<TransSource>(orderedGroups));
            }
            // The expression is expanded against the context before evaluation, and the evaluated
            // result decides how it is used.
            TransSource source = QueryTransformer.evaluateSource(QueryTransformer.expand(ctx, expr));
            // Tag 1 is the QuerySource case. Its query is translated with the unexpanded context
            // and inlined the same way as the nested-query branch.
            if (source.Tag == 1)
            {
                TransSource.QuerySource querySource = (TransSource.QuerySource)source;
                FSharpExpr query = querySource.item;
                tuple = QueryTransformer.TranslateQuery(ctx, query);
                translations = tuple.Item2;
                return new Tuple<TransContext, FSharpList<TransSource>>(tuple.Item1, FSharpList<TransSource>.Cons(TransSource.NewInlineSource(ListModule.Reverse<TransExpr>(translations)), FSharpList<TransSource>.Empty));
            }
            // Every other evaluated source is returned as-is, with the context unchanged.
            return new Tuple<TransContext, FSharpList<TransSource>>(ctx, FSharpList<TransSource>.Cons(source, FSharpList<TransSource>.Empty));
        }
        /// <summary>
        /// Returns a SourceMatcher closure over ctx and sources. It maps an expression to an
        /// optional context, a list pairing each source with its bindings, and the remaining
        /// expression.
        /// </summary>
        internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<TransContext, FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, FSharpExpr>>>>, FSharpExpr>>> MakeSourceMatcher(TransContext ctx, FSharpList<TransSource> sources)
        {
            return new QueryTransformer.SourceMatcher(ctx, sources);
        }
        /// <summary>
        /// Same contract as MakeSourceMatcher, but returns a LambdaSourceMatcher closure built over
        /// the same ctx and sources.
        /// </summary>
        internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<TransContext, FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, FSharpExpr>>>>, FSharpExpr>>> MakeLambdaSourceMatcher(TransContext ctx, FSharpList<TransSource> sources)
        {
            return new QueryTransformer.LambdaSourceMatcher(ctx, sources);
        }
        /// <summary>
        /// Returns the variable bindings a selector lambda introduces, together with the unchanged
        /// input expression e. An identity selector, fun x -&gt; yield x, gives the single binding
        /// (x, x).
        /// </summary>
        internal static Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f> ExtractLambdaBindings<f>(f e) where f : FSharpExpr
        {
            FSharpOption<Tuple<FSharpVar, FSharpExpr>> lambdaMatch = Microsoft.FSharp.Quotations.PatternsModule.LambdaPattern(e);
            if (lambdaMatch != null)
            {
                FSharpOption<FSharpExpr> yieldMatch = QueryTransformer.TryMatchYield(lambdaMatch.Value.Item2);
                if (yieldMatch != null)
                {
                    FSharpOption<FSharpVar> varMatch = Microsoft.FSharp.Quotations.PatternsModule.VarPattern(yieldMatch.Value);
                    // The identity case needs the yielded variable to equal the lambda's own
                    // parameter. A lambda yielding anything else falls through to the general case
                    // below.
                    if (varMatch != null && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpVar>(lambdaMatch.Value.Item1, varMatch.Value))
                    {
                        FSharpVar parameter = lambdaMatch.Value.Item1;
                        FSharpExpr yielded = yieldMatch.Value;
                        return new Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f>(FSharpList<Tuple<FSharpVar, FSharpExpr>>.Cons(new Tuple<FSharpVar, FSharpExpr>(parameter, yielded), FSharpList<Tuple<FSharpVar, FSharpExpr>>.Empty), e);
                    }
                }
            }
            FSharpOption<Tuple<FSharpVar, FSharpExpr>> otherLambdaMatch = Microsoft.FSharp.Quotations.PatternsModule.LambdaPattern(e);
            if (otherLambdaMatch != null)
            {
                FSharpVar parameter = otherLambdaMatch.Value.Item1;
                FSharpExpr body = otherLambdaMatch.Value.Item2;
                // The general lambda case delegates to CollectLetBindings with the parameter, an
                // empty indexed accumulator and the lambda body.
                return new Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f>(QueryTransformer.CollectLetBindings(parameter, FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>>.Empty, body), e);
            }
            // Anything that is not a lambda raises an exception whose message includes the printed
            // expression.
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<f, Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f>>, Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f>>(new PrintfFormat<FSharpFunc<f, Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f>>, Unit, string, Tuple<FSharpList<Tuple<FSharpVar, FSharpExpr>>, f>, f>("Expected Lambda in translate body but received %A")).Invoke(e);
        }
        /// <summary>
        /// Unwraps a single lambda and transforms its body with the parameter as the row variable.
        /// A non-lambda fails with a formatted message, as in ExtractLambdaBindings.
        /// </summary>
        internal static Tuple<TransContext, FSharpExpr> TranslateLambdaBody(TransContext ctx, FSharpExpr e)
        {
            FSharpOption<Tuple<FSharpVar, FSharpExpr>> lambdaMatch = Microsoft.FSharp.Quotations.PatternsModule.LambdaPattern(e);
            if (lambdaMatch != null)
            {
                FSharpVar parameter = lambdaMatch.Value.Item1;
                FSharpExpr body = lambdaMatch.Value.Item2;
                return QueryTransformer.TransformExpr(parameter, ctx, body);
            }
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpExpr>>, Tuple<TransContext, FSharpExpr>>(new PrintfFormat<FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpExpr>>, Unit, string, Tuple<TransContext, FSharpExpr>>("Expected Lambda in translate body but received %A")).Invoke(e);
        }
        /// <summary>
        /// Starts FoldSources with empty translation and variable accumulators. The context is
        /// passed both as the running context and as a separate argument.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransExpr>> TranslateSourceList(TransContext ctx, FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, FSharpExpr>>>> sources)
        {
            return QueryTransformer.FoldSources<FSharpExpr>(ctx, FSharpList<TransExpr>.Empty, FSharpList<FSharpVar>.Empty, ctx, sources);
        }
        /// <summary>
        /// Checks once whether any translation is a select and passes that flag to ApplyClauses
        /// along with an empty accumulator, the variables and the translations.
        /// </summary>
        internal static Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>> SplitSelectTranslations(FSharpList<FSharpVar> vars, FSharpList<TransExpr> translations)
        {
            bool hasSelect = ProjectionHelper.hasSelect(translations);
            return QueryTransformer.ApplyClauses(hasSelect, FSharpList<TransExpr>.Empty, vars, translations);
        }
    }
}
