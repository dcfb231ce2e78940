/*
 * Recognizes a few shapes in F# quotation trees and pulls out their parts: property reads on
 * option-typed values, literal F# lists built from Cons and Empty cases, empty-list case tests,
 * and property reads on receivers matched by WritePropertyPattern. Each matcher returns an F#
 * option, with null standing for None. TryGetOptionValue and TryGetListItems are thin entry points
 * over MatchOptionPropertyAccess and CollectListItems. The last methods work on lists of
 * TransExpr: downstreamUsages builds a set difference of variables, and the elimination checks let
 * the first deciding translation settle a yes or no answer.
 */
using System;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace FSharp.Data.AgensGraph
{
    internal static partial class QueryTransformer
    {
        /// <summary>
        /// Tries two shapes for a read of the property called name. In the first, the receiver is
        /// itself a property read with no index arguments whose type passes isOptionDef, for
        /// example x.Opt.Value with name "Value". The result pairs that inner read x.Opt with the
        /// outer property. Returns null when neither shape fits.
        /// </summary>
        internal static FSharpOption<Tuple<FSharpExpr, PropertyInfo>> MatchOptionPropertyAccess(string name, FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> outerGet = Microsoft.FSharp.Quotations.PatternsModule.PropertyGetPattern(expr);
            FSharpOption<FSharpExpr> outerTarget;
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> innerGet;
            PropertyInfo outerProperty;
            // The tests run left to right, so each assignment inside them happens only after the
            // earlier tests passed. An Item3 whose TailOrNull is null is an empty list, meaning
            // the inner read takes no index arguments.
            if (outerGet != null && (outerTarget = outerGet.Value.Item1) != null && (innerGet = Microsoft.FSharp.Quotations.PatternsModule.PropertyGetPattern(outerTarget.Value)) != null && innerGet.Value.Item3.TailOrNull == null && string.Equals((outerProperty = outerGet.Value.Item2).Name, name) && isOptionDef(innerGet.Value.Item2.PropertyType))
            {
                return FSharpOption<Tuple<Microsoft.FSharp.Quotations.FSharpExpr, System.Reflection.PropertyInfo>>.Some(new Tuple<FSharpExpr, PropertyInfo>(outerTarget.Value, outerProperty));
            }
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> varGet = Microsoft.FSharp.Quotations.PatternsModule.PropertyGetPattern(expr);
            FSharpOption<FSharpExpr> varTarget;
            FSharpOption<FSharpVar> targetVar;
            PropertyInfo varProperty;
            // Second shape: the property is read directly from a variable whose type passes
            // isOptionDef. Here the receiver variable is returned, not the whole access.
            if (varGet != null && (varTarget = varGet.Value.Item1) != null && (targetVar = Microsoft.FSharp.Quotations.PatternsModule.VarPattern(varTarget.Value)) != null && string.Equals((varProperty = varGet.Value.Item2).Name, name) && isOptionDef(targetVar.Value.Type))
            {
                return FSharpOption<Tuple<Microsoft.FSharp.Quotations.FSharpExpr, System.Reflection.PropertyInfo>>.Some(new Tuple<FSharpExpr, PropertyInfo>(varTarget.Value, varProperty));
            }
            return null;
        }
        /// <summary>
        /// Strips a trailing .Value from an option-typed receiver and returns the receiver, so a
        /// quoted x.Opt.Value gives x.Opt; any other expression gives null.
        /// </summary>
        internal static FSharpOption<FSharpExpr> TryGetOptionValue(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpExpr, PropertyInfo>> optionAccess = QueryTransformer.MatchOptionPropertyAccess("Value", expr);
            if (optionAccess != null)
            {
                return FSharpOption<Microsoft.FSharp.Quotations.FSharpExpr>.Some(optionAccess.Value.Item1);
            }
            return null;
        }
        /// <summary>
        /// Walks a chain of Cons cells in a loop, pushing each head onto accum, and succeeds only
        /// if the chain ends in the Empty case. Trace for [a; b]: Cons(a, Cons(b, Empty)) gives
        /// accum [a], then [b; a], then reaches Empty, and the reversal returns [a; b]. A chain
        /// ending in anything else, such as the variable tail in a :: rest, returns null. Items
        /// already in accum come out reversed, ahead of the collected ones.
        /// </summary>
        internal static FSharpOption<FSharpList<FSharpExpr>> CollectListItems(FSharpList<FSharpExpr> accum, FSharpExpr expr)
        {
            while (true)
            {
                FSharpOption<Tuple<UnionCaseInfo, FSharpList<FSharpExpr>>> consMatch = Microsoft.FSharp.Quotations.PatternsModule.NewUnionCasePattern(expr);
                FSharpList<FSharpExpr> caseArgs;
                FSharpList<FSharpExpr> restArgs;
                UnionCaseInfo unionCaseInfo;
                // The case must carry exactly two arguments, head and tail, and its declaring
                // type's generic definition must be the open F# list type, so Cons cases of other
                // unions are not taken.
                if (consMatch != null && (caseArgs = consMatch.Value.Item2).TailOrNull != null && caseArgs.TailOrNull.TailOrNull != null && (restArgs = caseArgs.TailOrNull).TailOrNull.TailOrNull == null && string.Equals((unionCaseInfo = consMatch.Value.Item1).Name, "Cons") && unionCaseInfo.DeclaringType.IsGenericType && object.Equals(unionCaseInfo.DeclaringType.GetGenericTypeDefinition(), typeof(FSharpList<>).GetTypeInfo().IsGenericType ? typeof(FSharpList<>).GetGenericTypeDefinition() : typeof(FSharpList<>)))
                {
                    FSharpExpr head = caseArgs.HeadOrDefault;
                    FSharpList<FSharpExpr> nextAccum = FSharpList<FSharpExpr>.Cons(head, accum);
                    // Moving expr to the tail and looping takes the place of recursion, so long
                    // literal lists do not deepen the call stack.
                    expr = restArgs.HeadOrDefault;
                    accum = nextAccum;
                    continue;
                }
                break;
            }
            FSharpOption<Tuple<UnionCaseInfo, FSharpList<FSharpExpr>>> emptyMatch = Microsoft.FSharp.Quotations.PatternsModule.NewUnionCasePattern(expr);
            UnionCaseInfo emptyCaseInfo;
            if (emptyMatch != null && string.Equals((emptyCaseInfo = emptyMatch.Value.Item1).Name, "Empty") && emptyCaseInfo.DeclaringType.IsGenericType && object.Equals(emptyCaseInfo.DeclaringType.GetGenericTypeDefinition(), typeof(FSharpList<>).GetTypeInfo().IsGenericType ? typeof(FSharpList<>).GetGenericTypeDefinition() : typeof(FSharpList<>)))
            {
                return FSharpOption<FSharpList<FSharpExpr>>.Some(Microsoft.FSharp.Collections.ListModule.Reverse(accum));
            }
            return null;
        }
        /// <summary>
        /// Starts with an empty accumulator, so the items come back in source order.
        /// </summary>
        internal static FSharpOption<FSharpList<FSharpExpr>> TryGetListItems(FSharpExpr expr)
        {
            FSharpList<FSharpExpr> empty = Microsoft.FSharp.Collections.ListModule.Empty<FSharpExpr>();
            return QueryTransformer.CollectListItems(empty, expr);
        }
        /// <summary>
        /// Matches a union case test against the Empty case of an F# list and returns the
        /// expression being tested. Tests of other cases or other unions give null.
        /// </summary>
        internal static FSharpOption<FSharpExpr> TryGetEmptyListTest(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpExpr, UnionCaseInfo>> caseTest = Microsoft.FSharp.Quotations.PatternsModule.UnionCaseTestPattern(expr);
            UnionCaseInfo unionCaseInfo;
            if (caseTest != null && string.Equals((unionCaseInfo = caseTest.Value.Item2).Name, "Empty") && unionCaseInfo.DeclaringType.IsGenericType && object.Equals(unionCaseInfo.DeclaringType.GetGenericTypeDefinition(), typeof(FSharpList<>).GetTypeInfo().IsGenericType ? typeof(FSharpList<>).GetGenericTypeDefinition() : typeof(FSharpList<>)))
            {
                return FSharpOption<Microsoft.FSharp.Quotations.FSharpExpr>.Some(caseTest.Value.Item1);
            }
            return null;
        }
        /// <summary>
        /// Matches a read of a property with no index arguments whose receiver is accepted by
        /// WritePropertyPattern, where the expression from that match is a plain variable. Returns
        /// that variable with the outer property; any failed step gives null.
        /// </summary>
        internal static FSharpOption<Tuple<FSharpVar, PropertyInfo>> TryGetVarPropertyAccess(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> propertyGet = Microsoft.FSharp.Quotations.PatternsModule.PropertyGetPattern(expr);
            FSharpOption<FSharpExpr> target;
            FSharpOption<Tuple<FSharpExpr, PropertyInfo>> optionAccess;
            FSharpOption<FSharpVar> targetVar;
            if (propertyGet != null && (target = propertyGet.Value.Item1) != null && (optionAccess = WritePropertyPattern.Invoke(target.Value)) != null && (targetVar = Microsoft.FSharp.Quotations.PatternsModule.VarPattern(optionAccess.Value.Item1)) != null && propertyGet.Value.Item3.TailOrNull == null)
            {
                return FSharpOption<Tuple<Microsoft.FSharp.Quotations.FSharpVar, System.Reflection.PropertyInfo>>.Some(new Tuple<FSharpVar, PropertyInfo>(targetVar.Value, propertyGet.Value.Item2));
            }
            return null;
        }
        /// <summary>
        /// Gathers every variable that TransExprVarSetSelector yields across all translations, then
        /// removes the variables from the lists ForSelectVarsSelector yields; translations for
        /// which it yields nothing remove nothing. Both sides are sets, so duplicates collapse.
        /// </summary>
        internal static FSharpSet<FSharpVar> downstreamUsages(FSharpList<TransExpr> translations)
        {
            FSharpSet<FSharpVar> first = new FSharpSet<Microsoft.FSharp.Quotations.FSharpVar>(Microsoft.FSharp.Collections.SeqModule.Collect<TransExpr, FSharpSet<FSharpVar>, FSharpVar>(new QueryTransformer.TransExprVarSetSelector(), translations));
            FSharpSet<FSharpVar> second = new FSharpSet<Microsoft.FSharp.Quotations.FSharpVar>(Microsoft.FSharp.Collections.SeqModule.Concat<FSharpList<FSharpVar>, FSharpVar>(Microsoft.FSharp.Collections.SeqModule.Choose(new QueryTransformer.ForSelectVarsSelector(), translations)));
            FSharpSet<FSharpVar> downstreamUsed = first - second;
            return downstreamUsed;
        }
        internal static bool canEliminateMatch(FSharpVar var, FSharpList<TransExpr> translations)
        {
            // TryPick stops at the first translation for which VarEliminationMatcher yields a
            // value, so list order matters and an earlier answer wins over later ones. When none
            // yields a value, including for an empty list, the answer is false.
            return Microsoft.FSharp.Core.OptionModule.DefaultValue<bool>(false, Microsoft.FSharp.Collections.ListModule.TryPick<TransExpr, bool>(new QueryTransformer.VarEliminationMatcher(var), translations));
        }
        /// <summary>
        /// A VertexSource always gives false. VleSource and every other source consult
        /// EdgeVarEliminationMatcher in the same way: the first deciding translation wins, and
        /// false when none decides.
        /// </summary>
        internal static bool canEliminateEdgeMatch(FSharpVar var, SourceContainer source, FSharpList<TransExpr> translations)
        {
            switch (source)
            {
                case SourceContainer.VleSource _:
                    return Microsoft.FSharp.Core.OptionModule.DefaultValue<bool>(false, Microsoft.FSharp.Collections.ListModule.TryPick<TransExpr, bool>(new QueryTransformer.EdgeVarEliminationMatcher(var), translations));
                case SourceContainer.VertexSource _:
                    return false;
                default:
                    return Microsoft.FSharp.Core.OptionModule.DefaultValue<bool>(false, Microsoft.FSharp.Collections.ListModule.TryPick<TransExpr, bool>(new QueryTransformer.EdgeVarEliminationMatcher(var), translations));
            }
        }
    }
}
