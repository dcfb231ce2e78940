/*
 * Rewrites F# quotation expressions and translated query clauses for the query transformer.
 * CollectLetBindings and TransformExpr both peel off let-bindings whose value TryMatchTupleGet
 * recognises as an element of var's tuple. The first gathers these bindings ordered by tuple
 * index, and the second records them in a TransContext and rebuilds what remains. FoldSources
 * walks a list of translation sources and appends the TransExpr entries each one produces to an
 * accumulator. Inline sources also extend a context with aliases. ApplyClauses threads a list of
 * carried variables through Select and Yield clauses, appending them to each one it rewrites.
 */
using System;
using System.Linq;
using FSharp.Data.AgensGraph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    internal static partial class QueryTransformer
    {
        /// <summary>
        /// Returns the (bound variable, matched expression) pairs for the leading chain of lets
        /// whose bound value TryMatchTupleGet accepts for var, sorted by the index it reports. The
        /// body after the chain is not returned. Pairs already in vars join the same sort. Example:
        /// let b = &lt;index 1&gt; in let a = &lt;index 0&gt; in body gives [(a, …); (b, …)].
        /// </summary>
        internal static FSharpList<Tuple<FSharpVar, FSharpExpr>> CollectLetBindings(FSharpVar var, FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>> vars, FSharpExpr expr)
        {
            // Stops at the first expression that is not a let, or whose bound value is not a tuple
            // element of var.
            while (true)
            {
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> letMatch = PatternsModule.LetPattern(expr);
                if (letMatch == null)
                {
                    break;
                }
                FSharpOption<Tuple<FSharpExpr, int>> tupleGetMatch = TryMatchTupleGet<FSharpExpr>(var, letMatch.Value.Item2);
                if (tupleGetMatch == null)
                {
                    break;
                }
                FSharpVar boundVar = letMatch.Value.Item1;
                int index = tupleGetMatch.Value.Item2;
                FSharpExpr value = tupleGetMatch.Value.Item1;
                FSharpExpr body = letMatch.Value.Item3;
                // Prepending leaves the pairs in reverse discovery order, and the sort below
                // restores index order.
                FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>> nextVars = FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>>.Cons(new Tuple<int, Tuple<FSharpVar, FSharpExpr>>(index, new Tuple<FSharpVar, FSharpExpr>(boundVar, value)), vars);
                expr = body;
                vars = nextVars;
            }
            // List.sortBy is stable, so for equal indexes the later let, being nearer the head,
            // stays first.
            return ListModule.Map(FSharpFunc<Tuple<int, Tuple<FSharpVar, FSharpExpr>>, Tuple<FSharpVar, FSharpExpr>>.FromConverter(t => t.Item2), ListModule.SortBy(FSharpFunc<Tuple<int, Tuple<FSharpVar, FSharpExpr>>, int>.FromConverter(t => t.Item1), vars));
        }


        /// <summary>
        /// Strips lets and lambdas from e, records each let's binding in the context, and returns
        /// the updated context with the rewritten expression. Expressions matched by bfe or bfd are
        /// returned untouched, and none of their subterms are visited.
        /// </summary>
        internal static Tuple<TransContext, FSharpExpr> TransformExpr(FSharpVar var, TransContext ctx, FSharpExpr e)
        {
            FSharpVar item;
            FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>> shape;
            // Loops instead of recursing for the let and lambda cases, replacing e with the body
            // each time; only combinations recurse.
            while (true)
            {
                FSharpOption<FSharpExpr> fSharpOption = bfe(e);
                FSharpExpr item2;
                if (fSharpOption != null)
                {
                    item2 = e;
                    return new Tuple<TransContext, FSharpExpr>(ctx, item2);
                }
                FSharpOption<Tuple<FSharpExpr, FSharpExpr>> fSharpOption2 = bfd(e);
                if (fSharpOption2 != null)
                {
                    item2 = e;
                    return new Tuple<TransContext, FSharpExpr>(ctx, item2);
                }
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> fSharpOption3 = PatternsModule.LetPattern(e);
                if (fSharpOption3 != null)
                {
                    // This case is tried before the general let below. A let whose value is
                    // element i of var's tuple is dropped, and its variable is bound via bec to
                    // the i-th entry of ctx.varList, with i used directly as the index.
                    FSharpOption<Tuple<FSharpExpr, int>> fSharpOption4 = TryMatchTupleGet<FSharpExpr>(var, fSharpOption3.Value.Item2);
                    if (fSharpOption4 != null)
                    {
                        item = fSharpOption3.Value.Item1;
                        int item3 = fSharpOption4.Value.Item2;
                        item2 = fSharpOption4.Value.Item1;
                        FSharpExpr item4 = fSharpOption3.Value.Item3;
                        FSharpVar x = ctx.varList[item3];
                        ctx = bec(ctx, item, x);
                        e = item4;
                        continue;
                    }
                }
                // Any other let is also dropped from the output; its variable and value are handed
                // to BindVariable.
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> fSharpOption5 = PatternsModule.LetPattern(e);
                if (fSharpOption5 != null)
                {
                    item = fSharpOption5.Value.Item1;
                    item2 = fSharpOption5.Value.Item3;
                    FSharpExpr item5 = fSharpOption5.Value.Item2;
                    ctx = BindVariable(ctx, item, item5);
                    e = item2;
                    continue;
                }
                // ShapePattern splits e into a variable, a lambda, or a combination of an operator
                // with its arguments.
                shape = ExprShapeModule.ShapePattern(e);
                if (!(shape is FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3))
                {
                    if (shape is FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)
                    {
                        break;
                    }
                    // A variable is rebuilt as a Var expression of the same variable.
                    item = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice1Of3)shape).Item;
                    return new Tuple<TransContext, FSharpExpr>(ctx, FSharpExpr.Var(item));
                }
                else
                {
                    // A lambda is replaced by its body; its bound variable is read but not kept in
                    // the result.
                    item = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3)shape).Item.Item1;
                    item2 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3)shape).Item.Item2;
                    e = item2;
                }
            }
            // Combination case: each argument is transformed in turn with the context left by the
            // previous one, so bindings found in an earlier argument are in the context when later
            // ones are transformed.
            object item6 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)shape).Item.Item1;
            FSharpList<FSharpExpr> item7 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)shape).Item.Item2;
            Tuple<TransContext, FSharpList<FSharpExpr>> tuple = ListModule.Fold(
                FSharpFunc<Tuple<TransContext, FSharpList<FSharpExpr>>, FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>>.FromConverter(acc =>
                    FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>.FromConverter(expr =>
                    {
                        Tuple<TransContext, FSharpExpr> step = TransformExpr(var, acc.Item1, expr);
                        // Results are prepended, so the list is reversed before rebuilding.
                        return new Tuple<TransContext, FSharpList<FSharpExpr>>(step.Item1, FSharpList<FSharpExpr>.Cons(step.Item2, acc.Item2));
                    })),
                new Tuple<TransContext, FSharpList<FSharpExpr>>(ctx, FSharpList<FSharpExpr>.Empty), item7);
            FSharpList<FSharpExpr> item8 = tuple.Item2;
            // RebuildShapeCombination takes the operator object from ShapePattern and the
            // arguments back in their original order.
            return new Tuple<TransContext, FSharpExpr>(tuple.Item1, ExprShapeModule.RebuildShapeCombination(item6, ListModule.Reverse(item8)));
        }


        /// <summary>
        /// Turns each (source, bound variables) pair into TransExpr entries appended to accum in
        /// source order. Returns the context a, extended by inline-source aliases, together with
        /// the accumulated list. ctx is only read, for SubstituteVars, and never changes here;
        /// carriedVars changes only after an inline source. An empty sources list returns (a,
        /// accum) as given.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransExpr>> FoldSources<f>(TransContext ctx, FSharpList<TransExpr> accum, FSharpList<FSharpVar> carriedVars, TransContext a, FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>> sources) where f : FSharpExpr
        {
            while (true)
            {
                // A non-null tail means the F# list is non-empty.
                if (sources.TailOrNull != null)
                {
                    FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>> tailOrNull = sources.TailOrNull;
                    Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>> headOrDefault = sources.HeadOrDefault;
                    TransSource item = headOrDefault.Item1;
                    FSharpList<Tuple<FSharpVar, f>> item2 = headOrDefault.Item2;
                    if (item is TransSource.InlineSource inlineSource)
                    {
                        FSharpList<TransExpr> item3 = inlineSource.item;
                        // The first result becomes the new carriedVars. Dropping as many leading
                        // entries from it as the old carriedVars has leaves the variables the
                        // aliases are built from.
                        Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>> tuple = SplitSelectTranslations(carriedVars, item3);
                        FSharpList<TransExpr> item4 = tuple.Item2;
                        FSharpList<FSharpVar> item5 = tuple.Item1;
                        FSharpList<FSharpVar> list = ListModule.Skip(carriedVars.Length, item5);
                        // Each variable the source binds is paired, in order, with one of those
                        // remaining variables, and List.zip throws when the two lists differ in
                        // length. Example: carriedVars [x] and a returned [x; p; q] leave [p; q],
                        // so bound [a; b] gives a→p and b→q.
                        FSharpMap<FSharpVar, FSharpVar> aliases = MapModule.OfList(ListModule.Zip(ListModule.Map(FSharpFunc<Tuple<FSharpVar, f>, FSharpVar>.FromConverter(pair => pair.Item1), item2), list));
                        FSharpList<TransExpr> nextAccum = ListModule.Append(accum, item4);
                        // a is replaced by bed's result for these aliases.
                        a = bed(a, aliases);
                        sources = tailOrNull;
                        carriedVars = item5;
                        accum = nextAccum;
                        continue;
                    }
                    if (item is TransSource.PathSource pathSource)
                    {
                        // Path and unwind sources are handled only when they bind exactly one
                        // variable, or, for the rows of dijkstra, a path and its weight: the body
                        // then pairs the call with the weight's variable. Any other count falls
                        // through to the failure below.
                        if (headOrDefault.Item2.TailOrNull != null)
                        {
                            FSharpList<Tuple<FSharpVar, f>> fSharpList2 = headOrDefault.Item2;
                            FSharpList<Tuple<FSharpVar, f>> weight = fSharpList2.TailOrNull;
                            if (weight.TailOrNull == null || weight.TailOrNull.TailOrNull == null)
                            {
                                FSharpVar item6 = fSharpList2.HeadOrDefault.Item1;
                                FSharpExpr item7 = pathSource.item;
                                // The path expression goes through SubstituteVars with ctx, which
                                // this method never changes, rather than with a.
                                FSharpExpr item8 = SubstituteVars(ctx, item7);
                                if (weight.TailOrNull != null)
                                    item8 = FSharpExpr.NewTuple(FSharpList<FSharpExpr>.Cons(item8, FSharpList<FSharpExpr>.Cons(FSharpExpr.Var(weight.HeadOrDefault.Item1), FSharpList<FSharpExpr>.Empty)));
                                FSharpList<TransExpr> item3 = FSharpList<TransExpr>.Cons(TransExpr.NewPath(item6, item8), FSharpList<TransExpr>.Empty);
                                FSharpList<TransExpr> nextAccum = ListModule.Append(accum, item3);
                                sources = tailOrNull;
                                accum = nextAccum;
                                continue;
                            }
                        }
                    }
                    if (item is TransSource.GraphSource graphSource)
                    {
                        SourceContainer item9 = graphSource.item;
                        // A graph source emits one TransExpr per bound variable, from AddVar on
                        // its container, in the variables' order; with no variables it adds
                        // nothing.
                        FSharpList<TransExpr> item3 = ListModule.Map(FSharpFunc<Tuple<FSharpVar, f>, TransExpr>.FromConverter(tupleVar => item9.AddVar(tupleVar.Item1)), item2);
                        FSharpList<TransExpr> nextAccum = ListModule.Append(accum, item3);
                        sources = tailOrNull;
                        accum = nextAccum;
                        continue;
                    }
                    if (item is TransSource.UnwindSource unwindSource)
                    {
                        // An unwind source is handled only when it has exactly one bound variable.
                        if (headOrDefault.Item2.TailOrNull != null)
                        {
                            FSharpList<Tuple<FSharpVar, f>> fSharpList3 = headOrDefault.Item2;
                            if (fSharpList3.TailOrNull.TailOrNull == null)
                            {
                                FSharpVar item6 = fSharpList3.HeadOrDefault.Item1;
                                FSharpExpr item7 = unwindSource.item;
                                FSharpExpr item8 = SubstituteVars(ctx, item7);
                                FSharpList<TransExpr> item3 = FSharpList<TransExpr>.Cons(TransExpr.NewUnwind(item6, item8), FSharpList<TransExpr>.Empty);
                                FSharpList<TransExpr> nextAccum = ListModule.Append(accum, item3);
                                sources = tailOrNull;
                                accum = nextAccum;
                                continue;
                            }
                        }
                    }
                    // A source of no handled kind, or a path or unwind source with an unsupported
                    // variable count, ends here. The pair is formatted with %A into an "Unknown
                    // Source" message and an exception is thrown, so nothing is returned.
                    headOrDefault = sources.HeadOrDefault;
                    item = headOrDefault.Item1;
                    item2 = headOrDefault.Item2;
                    return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>, Tuple<TransContext, FSharpList<TransExpr>>>, Tuple<TransContext, FSharpList<TransExpr>>>(new PrintfFormat<FSharpFunc<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>, Tuple<TransContext, FSharpList<TransExpr>>>, Unit, string, Tuple<TransContext, FSharpList<TransExpr>>, Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>>("Unknown Source %A")).Invoke(new Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>(item, item2));
                }
                // Reached once sources is empty.
                return new Tuple<TransContext, FSharpList<TransExpr>>(a, accum);
            }
        }

       
        /// <summary>
        /// Walks clauses once, prepending to accum. Each Select is widened so the carried variables
        /// travel with its results, and each Yield is widened the same way when hasSelect is false.
        /// Any other clause, and a Yield when hasSelect is true, is prepended unchanged. Returns
        /// the final carried list and accum, in which the last clause comes first.
        /// </summary>
        internal static Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>> ApplyClauses(bool hasSelect, FSharpList<TransExpr> accum, FSharpList<FSharpVar> carried, FSharpList<TransExpr> clauses)
        {
            while (true)
            {
                if (clauses.TailOrNull != null)
                {
                    TransExpr headOrDefault = clauses.HeadOrDefault;
                    if (headOrDefault is TransExpr.Select select)
                    {
                        FSharpList<TransExpr> tailOrNull = clauses.TailOrNull;
                        FSharpList<FSharpVar> _intoVars = select._intoVars;
                        FSharpExpr _body = select._body;
                        // Example: with carried [x; y], a Select into [u] gets the expressions
                        // detuple yields from its body, followed by Var x and Var y, packed by
                        // retuple, and its into list becomes [u; x; y], with the new variables in
                        // front.
                        FSharpList<FSharpExpr> list = ListModule.Map(FSharpFunc<FSharpVar, FSharpExpr>.FromConverter(var => FSharpExpr.Var(var)), carried);
                        FSharpList<FSharpExpr> exprs = ListModule.Append(detuple(_body), list);
                        FSharpList<FSharpVar> nextCarried = ListModule.Append(_intoVars, carried);
                        TransExpr item = TransExpr.NewSelect(retuple(exprs), nextCarried);
                        // Later clauses see the widened carried list, so each Select extends what
                        // earlier ones added.
                        FSharpList<TransExpr> nextAccum = FSharpList<TransExpr>.Cons(item, accum);
                        carried = nextCarried;
                        accum = nextAccum;
                        clauses = tailOrNull;
                        continue;
                    }
                    if (headOrDefault is TransExpr.Yield yield && !hasSelect)
                    {
                        FSharpList<TransExpr> tailOrNull = clauses.TailOrNull;
                        FSharpList<FSharpVar> yieldedVars = yield.item;
                        // Example: Yield [a] with carried [x] becomes Yield [a; x], and carried
                        // becomes [a; x].
                        FSharpList<FSharpVar> nextCarried = ListModule.Append(yieldedVars, carried);
                        TransExpr item = TransExpr.NewYield(nextCarried);
                        FSharpList<TransExpr> nextAccum = FSharpList<TransExpr>.Cons(item, accum);
                        carried = nextCarried;
                        accum = nextAccum;
                        clauses = tailOrNull;
                        continue;
                    }
                }
                // Only an empty list returns here; a non-empty list reaching this point has a head
                // clause that is not rewritten.
                if (clauses.TailOrNull == null)
                {
                    return new Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>>(carried, accum);
                }
                FSharpList<TransExpr> rest = clauses.TailOrNull;
                TransExpr clause = clauses.HeadOrDefault;
                clauses = rest;
                accum = FSharpList<TransExpr>.Cons(clause, accum);
            }
        }
    }
}
