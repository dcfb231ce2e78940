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
        /// Peels consecutive lets off the front of the expression while each bound value matches
        /// bfx. It stops at the first one that does not match.
        /// </summary>
        internal static FSharpList<Tuple<FSharpVar, FSharpExpr>> CollectLetBindings(FSharpVar var, FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>> vars, FSharpExpr _arg37)
        {
            while (true)
            {
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> fSharpOption = PatternsModule.LetPattern(_arg37);
                if (fSharpOption == null)
                {
                    break;
                }
                FSharpOption<Tuple<FSharpExpr, int>> fSharpOption2 = TryMatchTupleGet<FSharpExpr>(var, fSharpOption.Value.Item2);
                if (fSharpOption2 == null)
                {
                    break;
                }
                FSharpVar item = fSharpOption.Value.Item1;
                int item2 = fSharpOption2.Value.Item2;
                FSharpExpr item3 = fSharpOption2.Value.Item1;
                FSharpExpr item4 = fSharpOption.Value.Item3;
                FSharpVar fSharpVar = var;
                FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>> fSharpList = FSharpList<Tuple<int, Tuple<FSharpVar, FSharpExpr>>>.Cons(new Tuple<int, Tuple<FSharpVar, FSharpExpr>>(item2, new Tuple<FSharpVar, FSharpExpr>(item, item3)), vars);
                _arg37 = item4;
                vars = fSharpList;
                var = fSharpVar;
            }
            // Bindings were prepended in the order met, and sorting by the index from bfx reorders
            // them. SortBy is stable, so bindings with equal index stay in reverse order of
            // appearance. With no matching let, the input list comes back sorted.
            return ListModule.Map(FSharpFunc<Tuple<int, Tuple<FSharpVar, FSharpExpr>>, Tuple<FSharpVar, FSharpExpr>>.FromConverter(t => t.Item2), ListModule.SortBy(FSharpFunc<Tuple<int, Tuple<FSharpVar, FSharpExpr>>, int>.FromConverter(t => t.Item1), vars));
        }


        /// <summary>
        /// Rewrites an expression against the context and returns the updated context with the
        /// result. Let bindings are absorbed into the context rather than kept in the expression.
        /// </summary>
        internal static Tuple<TransContext, FSharpExpr> TransformExpr(FSharpVar var, TransContext ctx, FSharpExpr _arg36)
        {
            FSharpVar item;
            FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>> fSharpChoice;
            while (true)
            {
                // Expressions matching bfe or bfd are returned untouched, with the context
                // unchanged.
                FSharpOption<FSharpExpr> fSharpOption = bfe(_arg36);
                FSharpExpr item2;
                if (fSharpOption != null)
                {
                    item2 = _arg36;
                    return new Tuple<TransContext, FSharpExpr>(ctx, item2);
                }
                FSharpOption<Tuple<FSharpExpr, FSharpExpr>> fSharpOption2 = bfd(_arg36);
                if (fSharpOption2 != null)
                {
                    item2 = _arg36;
                    return new Tuple<TransContext, FSharpExpr>(ctx, item2);
                }
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> fSharpOption3 = PatternsModule.LetPattern(_arg36);
                if (fSharpOption3 != null)
                {
                    // A let whose bound value matches bfx is not emitted. Its variable is mapped
                    // to the context entry at the returned index, and only the body goes on.
                    FSharpOption<Tuple<FSharpExpr, int>> fSharpOption4 = TryMatchTupleGet<FSharpExpr>(var, fSharpOption3.Value.Item2);
                    if (fSharpOption4 != null)
                    {
                        item = fSharpOption3.Value.Item1;
                        int item3 = fSharpOption4.Value.Item2;
                        item2 = fSharpOption4.Value.Item1;
                        FSharpExpr item4 = fSharpOption3.Value.Item3;
                        FSharpVar x = ctx.varList[item3];
                        ctx = bec(ctx, item, x);
                        _arg36 = item4;
                        continue;
                    }
                }
                // Any other let is recorded in the context through bee with its bound expression
                // and is likewise dropped from the output.
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> fSharpOption5 = PatternsModule.LetPattern(_arg36);
                if (fSharpOption5 != null)
                {
                    item = fSharpOption5.Value.Item1;
                    item2 = fSharpOption5.Value.Item3;
                    FSharpExpr item5 = fSharpOption5.Value.Item2;
                    ctx = BindVariable(ctx, item, item5);
                    _arg36 = item2;
                    continue;
                }
                fSharpChoice = ExprShapeModule.ShapePattern(_arg36);
                FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>> fSharpChoice2 = fSharpChoice;
                if (!(fSharpChoice2 is FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3))
                {
                    if (fSharpChoice2 is FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)
                    {
                        break;
                    }
                    item = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice1Of3)fSharpChoice).Item;
                    return new Tuple<TransContext, FSharpExpr>(ctx, FSharpExpr.Var(item));
                }
                else
                {
                    // For a lambda the loop carries on with its body alone, so the parameter does
                    // not appear in the result.
                    item = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3)fSharpChoice).Item.Item1;
                    item2 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3)fSharpChoice).Item.Item2;
                    FSharpVar fSharpVar5 = var;
                    TransContext transContext5 = ctx;
                    _arg36 = item2;
                    ctx = transContext5;
                    var = fSharpVar5;
                }
            }
            object item6 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)fSharpChoice).Item.Item1;
            FSharpList<FSharpExpr> item7 = ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)fSharpChoice).Item.Item2;
            // Children are transformed left to right, and each sees the context left by the one
            // before, so a let inside an earlier argument affects later ones. Results are
            // prepended, hence the reverse before rebuilding.
            Tuple<TransContext, FSharpList<FSharpExpr>> tuple = ListModule.Fold(
                FSharpFunc<Tuple<TransContext, FSharpList<FSharpExpr>>, FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>>.FromConverter(acc =>
                    FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>.FromConverter(expr =>
                    {
                        Tuple<TransContext, FSharpExpr> step = TransformExpr(var, acc.Item1, expr);
                        return new Tuple<TransContext, FSharpList<FSharpExpr>>(step.Item1, FSharpList<FSharpExpr>.Cons(step.Item2, acc.Item2));
                    })),
                new Tuple<TransContext, FSharpList<FSharpExpr>>(ctx, FSharpList<FSharpExpr>.Empty), item7);
            FSharpList<FSharpExpr> item8 = tuple.Item2;
            return new Tuple<TransContext, FSharpExpr>(tuple.Item1, ExprShapeModule.RebuildShapeCombination(item6, ListModule.Reverse(item8)));
        }


        /// <summary>
        /// Turns each source and its bound variables into clauses appended to accum, in source
        /// order. It returns the context built from inline sources together with all clauses.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransExpr>> FoldSources<f>(TransContext ctx, FSharpList<TransExpr> accum, FSharpList<FSharpVar> carriedVars, TransContext a, FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>> _arg35) where f : FSharpExpr
        {
            while (true)
            {
                if (_arg35.TailOrNull != null)
                {
                    FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>> fSharpList = _arg35;
                    FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>> tailOrNull = fSharpList.TailOrNull;
                    Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>> headOrDefault = fSharpList.HeadOrDefault;
                    TransSource item = headOrDefault.Item1;
                    FSharpList<Tuple<FSharpVar, f>> item2 = headOrDefault.Item2;
                    if (item is TransSource.InlineSource inlineSource)
                    {
                        FSharpList<TransExpr> item3 = inlineSource.item;
                        Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>> tuple = SplitSelectTranslations(carriedVars, item3);
                        FSharpList<TransExpr> item4 = tuple.Item2;
                        FSharpList<FSharpVar> item5 = tuple.Item1;
                        // The first carriedVars.Length entries are the variables already carried,
                        // and only those after them are new. For example, with 2 carried and 5
                        // returned, the last 3 are paired in order with the source's bound
                        // variables.
                        FSharpList<FSharpVar> list = ListModule.Skip(carriedVars.Length, item5);
                        // List.zip needs equal lengths, so an inline source must bind exactly as
                        // many variables as SplitSelectTranslations added beyond the carried ones,
                        // or this throws. If a bound variable appears twice, OfList keeps its last
                        // pairing.
                        FSharpMap<FSharpVar, FSharpVar> fSharpMap = MapModule.OfList(ListModule.Zip(ListModule.Map(FSharpFunc<Tuple<FSharpVar, f>, FSharpVar>.FromConverter(pair => pair.Item1), item2), list));
                        TransContext ctx2 = ctx;
                        FSharpList<TransExpr> accum2 = ListModule.Append(accum, item4);
                        FSharpList<FSharpVar> carriedVars2 = item5;
                        // Substitutions from inline sources build up in a, which is the context
                        // returned at the end. ctx stays as given and is the one SubstituteVars
                        // uses for path and unwind sources.
                        TransContext ctx3 = bed(a, fSharpMap);
                        _arg35 = tailOrNull;
                        a = ctx3;
                        carriedVars = carriedVars2;
                        accum = accum2;
                        ctx = ctx2;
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
                                FSharpExpr item8 = SubstituteVars(ctx, item7);
                                if (weight.TailOrNull != null)
                                    item8 = FSharpExpr.NewTuple(FSharpList<FSharpExpr>.Cons(item8, FSharpList<FSharpExpr>.Cons(FSharpExpr.Var(weight.HeadOrDefault.Item1), FSharpList<FSharpExpr>.Empty)));
                                FSharpList<TransExpr> item3 = FSharpList<TransExpr>.Cons(TransExpr.NewPath(item6, item8), FSharpList<TransExpr>.Empty);
                                TransContext ctx4 = ctx;
                                FSharpList<TransExpr> accum3 = ListModule.Append(accum, item3);
                                FSharpList<FSharpVar> carriedVars3 = carriedVars;
                                TransContext ctx5 = a;
                                _arg35 = tailOrNull;
                                a = ctx5;
                                carriedVars = carriedVars3;
                                accum = accum3;
                                ctx = ctx4;
                                continue;
                            }
                        }
                    }
                    if (item is TransSource.GraphSource graphSource)
                    {
                        SourceContainer item9 = graphSource.item;
                        // A graph source may bind any number of variables, zero included, and each
                        // gets its own entry from AddVar.
                        FSharpList<TransExpr> item3 = ListModule.Map(FSharpFunc<Tuple<FSharpVar, f>, TransExpr>.FromConverter(tupleVar => item9.AddVar(tupleVar.Item1)), item2);
                        TransContext ctx6 = ctx;
                        FSharpList<TransExpr> accum4 = ListModule.Append(accum, item3);
                        FSharpList<FSharpVar> carriedVars4 = carriedVars;
                        TransContext ctx7 = a;
                        _arg35 = tailOrNull;
                        a = ctx7;
                        carriedVars = carriedVars4;
                        accum = accum4;
                        ctx = ctx6;
                        continue;
                    }
                    if (item is TransSource.UnwindSource unwindSource)
                    {
                        if (headOrDefault.Item2.TailOrNull != null)
                        {
                            FSharpList<Tuple<FSharpVar, f>> fSharpList3 = headOrDefault.Item2;
                            if (fSharpList3.TailOrNull.TailOrNull == null)
                            {
                                FSharpVar item6 = fSharpList3.HeadOrDefault.Item1;
                                FSharpExpr item7 = unwindSource.item;
                                FSharpExpr item8 = SubstituteVars(ctx, item7);
                                FSharpList<TransExpr> item3 = FSharpList<TransExpr>.Cons(TransExpr.NewUnwind(item6, item8), FSharpList<TransExpr>.Empty);
                                TransContext ctx8 = ctx;
                                FSharpList<TransExpr> accum5 = ListModule.Append(accum, item3);
                                FSharpList<FSharpVar> carriedVars5 = carriedVars;
                                TransContext ctx9 = a;
                                _arg35 = tailOrNull;
                                a = ctx9;
                                carriedVars = carriedVars5;
                                accum = accum5;
                                ctx = ctx8;
                                continue;
                            }
                        }
                    }
                    headOrDefault = _arg35.HeadOrDefault;
                    item = headOrDefault.Item1;
                    item2 = headOrDefault.Item2;
                    // Reached for an unrecognised source kind, or for a path or unwind source
                    // without exactly one variable. This throws with the source formatted into the
                    // message.
                    return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>, Tuple<TransContext, FSharpList<TransExpr>>>, Tuple<TransContext, FSharpList<TransExpr>>>(new PrintfFormat<FSharpFunc<Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>, Tuple<TransContext, FSharpList<TransExpr>>>, Unit, string, Tuple<TransContext, FSharpList<TransExpr>>, Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>>("Unknown Source %A")).Invoke(new Tuple<TransSource, FSharpList<Tuple<FSharpVar, f>>>(item, item2));
                }
                return new Tuple<TransContext, FSharpList<TransExpr>>(a, accum);
            }
        }

       
        /// <summary>
        /// Threads the carried variables through select and yield clauses so that later clauses can
        /// still see them. It returns the final carried list and the clauses.
        /// </summary>
        internal static Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>> ApplyClauses(bool hasSelect, FSharpList<TransExpr> accum, FSharpList<FSharpVar> carried, FSharpList<TransExpr> _arg34)
        {
            while (true)
            {
                if (_arg34.TailOrNull != null)
                {
                    FSharpList<TransExpr> fSharpList = _arg34;
                    TransExpr headOrDefault = fSharpList.HeadOrDefault;
                    if (headOrDefault is TransExpr.Select select)
                    {
                        FSharpList<TransExpr> tailOrNull = fSharpList.TailOrNull;
                        FSharpList<FSharpVar> _intoVars = select._intoVars;
                        FSharpExpr _body = select._body;
                        // Carried variables go after the selected expressions and after the into
                        // variables, so positions line up. With carried [a; b] and into variables
                        // [p; q], the select targets [p; q; a; b], and that list becomes the
                        // carried set for later clauses.
                        FSharpList<FSharpExpr> list = ListModule.Map(FSharpFunc<FSharpVar, FSharpExpr>.FromConverter(var => FSharpExpr.Var(var)), carried);
                        FSharpList<FSharpExpr> exprs = ListModule.Append(detuple(_body), list);
                        FSharpList<FSharpVar> list2 = ListModule.Append(_intoVars, carried);
                        TransExpr item = TransExpr.NewSelect(retuple(exprs), list2);
                        FSharpList<TransExpr> arg34 = tailOrNull;
                        FSharpList<FSharpVar> carried2 = list2;
                        bool hasSelect2 = hasSelect;
                        // Clauses are prepended, so the returned list holds them in reverse of
                        // input order.
                        FSharpList<TransExpr> accum2 = FSharpList<TransExpr>.Cons(item, accum);
                        carried = carried2;
                        accum = accum2;
                        hasSelect = hasSelect2;
                        _arg34 = arg34;
                        continue;
                    }
                    // A yield extends the carried set only when hasSelect is false. When there is
                    // a select, the yield is copied unchanged like any other clause. hasSelect
                    // never changes during the walk.
                    if (headOrDefault is TransExpr.Yield yield && !hasSelect)
                    {
                        FSharpList<TransExpr> tailOrNull2 = fSharpList.TailOrNull;
                        FSharpList<FSharpVar> item2 = yield.item;
                        FSharpList<FSharpVar> item3 = ListModule.Append(item2, carried);
                        TransExpr item = TransExpr.NewYield(item3);
                        FSharpList<TransExpr> arg34 = tailOrNull2;
                        FSharpList<FSharpVar> carried3 = item3;
                        bool hasSelect3 = hasSelect;
                        FSharpList<TransExpr> accum3 = FSharpList<TransExpr>.Cons(item, accum);
                        carried = carried3;
                        accum = accum3;
                        hasSelect = hasSelect3;
                        _arg34 = arg34;
                        continue;
                    }
                }
                if (_arg34.TailOrNull == null)
                {
                    return new Tuple<FSharpList<FSharpVar>, FSharpList<TransExpr>>(carried, accum);
                }
                // Every other clause passes through unchanged and leaves carried as it was.
                FSharpList<TransExpr> fSharpList2 = _arg34;
                FSharpList<TransExpr> tailOrNull3 = fSharpList2.TailOrNull;
                TransExpr item4 = fSharpList2.HeadOrDefault;
                FSharpList<TransExpr> accum4 = FSharpList<TransExpr>.Cons(item4, accum);
                FSharpList<FSharpVar> carried4 = carried;
                _arg34 = tailOrNull3;
                carried = carried4;
                accum = accum4;
            }
        }
    }
}
