/*
 * Recognises calls to particular methods inside F# quotation trees and extracts their arguments
 * for query translation. Each of the four matchers rebuilds a template quotation with
 * FSharpExpr.Deserialize40 from a byte blob, a table of referenced types and TranslationState as
 * the qualifying type. It hands that template to DerivedPatternsModule.SpecificCallPattern and
 * runs the resulting matcher on the input expression. On a match, the matcher walks the cons cells
 * of the argument list, and in one case the type-argument list, to check the exact length, then
 * returns the arguments as a tuple in Some. Any mismatch returns null, which F# reads as None, and
 * the matchers share no state, so call order does not matter.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    internal static partial class QueryTransformer
    {
        /// <summary>
        /// Succeeds only when expr calls the same method as the embedded template and passes
        /// exactly two arguments; returns those two arguments in call order as Some.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> TryMatchPairCall(
            FSharpExpr expr)
        {
            // SpecificCallPattern yields a function over expressions that returns Some(instance,
            // type arguments, arguments) when expr calls the template's method, or null otherwise.
            // The byte array and type table must stay in step, because the blob refers to the
            // types by their index in this array.
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> tupledArg =
                DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof (AgensGraphHelpers.TranslationState), new Type[8]
                {
                    typeof (Tuple<,>),
                    typeof (Source<>),
                    typeof (object),
                    typeof (GraphQueryBuilder),
                    typeof (GraphQueryBuilderModule),
                    typeof (string),
                    typeof (Tuple<,,,,>),
                    typeof (int)
                }, new Type[0], new FSharpExpr[0], new byte[] { 1, 9, 116, 117, 112, 108, 101, 100, 65, 114, 103, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 5, 97, 114, 103, 48, 48, 1, 5, 97, 114, 103, 48, 49, 1, 1, 51, 1, 6, 83, 101, 108, 101, 99, 116, 1, 1, 52, 1, 3, 103, 113, 108, 1, 1, 53, 1, 1, 54, 1, 1, 55, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 80, 47, 85, 115, 101, 114, 115, 47, 103, 117, 101, 115, 116, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 81, 117, 101, 114, 121, 46, 102, 115, 0, 129, 141, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 0, 35, 0, 1, 0, 9, 0, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 5, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 35, 0, 1, 0, 9, 1, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 6, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 31, 7, 2, 1, 1, 2, 3, 2, 1, 0, 0, 0, 1, 1, 1, 1, 0, 0, 1, 0, 1, 0, 0, 1, 2, 3, 2, 1, 0, 1, 0, 8, 2, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 0, 1, 9, 2, 10, 1, 0, 0, 1, 1, 1, 1, 1, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 1, 2, 1, 1, 2, 11, 2, 0, 1, 1, 2, 12, 2, 1, 1, 2, 11, 2, 0, 1, 1, 2, 13, 2, 0, 1, 1, 2, 13, 2, 0, 1, 1, 2, 13, 2, 0, 1, 1, 2, 13, 2, 0, 0, 0, 0, 1, 0, 12, 14, 1, 1, 2, 11, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 12, 2, 1, 1, 2, 11, 2, 0, 1, 1, 2, 13, 2, 0, 1, 1, 2, 13, 2, 0, 1, 1, 2, 13, 2, 0, 1, 1, 2, 13, 2, 0, 0, 0, 1, 0, 12, 15, 1, 1, 2, 11, 2, 0, 0, 0, 1, 0, 20, 131, 60, 1, 1, 2, 13, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 13, 2, 0, 0, 0, 1, 0, 20, 131, 60, 1, 1, 2, 13, 2, 0, 0, 0, 1, 0, 20, 37, 1, 1, 2, 13, 2, 0, 0, 0, 0, 0, 0 }
                    )
                ).Invoke(expr);
            // A null option means expr is not that call. For a non-null match, TailOrNull being
            // non-null on the argument list means at least one cons cell, i.e. one or more
            // arguments. An empty F# list is the only list whose TailOrNull is null.
            if (tupledArg != null && tupledArg.Value.Item3.TailOrNull != null)
            {
                FSharpList<FSharpExpr> args = tupledArg.Value.Item3;
                // The second cell exists only if the tail of the first cell is itself a cons. [a]
                // has tail [], whose TailOrNull is null, so it stops here, while [a; b] goes on.
                if (args.TailOrNull.TailOrNull != null)
                {
                    FSharpList<FSharpExpr> tailOrNull = args.TailOrNull;
                    // Exactly two: for [a; b] the tail is [b], its tail is [], and [].TailOrNull
                    // is null, so this passes. For [a; b; c] the third cell makes it non-null, so
                    // it fails.
                    if (tailOrNull.TailOrNull.TailOrNull == null)
                    {
                        // HeadOrDefault is read only after the length checks, so both heads come
                        // from cons cells and are real argument expressions, not defaults.
                        FSharpExpr first = args.HeadOrDefault;
                        FSharpExpr second = tailOrNull.HeadOrDefault;

                        // The instance slot and the type arguments of the match are dropped;
                        // callers receive only the two argument expressions.
                        return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(Tuple.Create<FSharpExpr, FSharpExpr>(first, second));
                    }
                }
            }

            // Reached when the method differs or the argument count is not two. A null
            // FSharpOption is None to F# callers.
            return null;
        }

        /// <summary>
        /// Same approach as TryMatchPairCall, but against a different template and for calls that
        /// pass exactly three arguments, returned in call order.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr, FSharpExpr>> TryMatchTripleCall(FSharpExpr expr)
        {
            // Rebuilds this matcher's template on every call and applies it to expr. The type
            // table here has nine entries, and the blob's type indices refer to this array, not to
            // the one in the other matchers.
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> tupledArg =
                DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof (AgensGraphHelpers.TranslationState), new Type[9]
                {
                    typeof (Tuple<,,>),
                    typeof (Source<>),
                    typeof (object),
                    typeof (GraphQueryBuilder),
                    typeof (GraphQueryBuilderModule),
                    typeof (Tuple<,>),
                    typeof (string),
                    typeof (Tuple<,,,,>),
                    typeof (int)
                }, new Type[0], new FSharpExpr[0], new byte[] { 1, 9, 116, 117, 112, 108, 101, 100, 65, 114, 103, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 5, 97, 114, 103, 48, 48, 1, 5, 97, 114, 103, 48, 49, 1, 5, 97, 114, 103, 48, 50, 1, 1, 51, 1, 3, 83, 101, 116, 1, 1, 52, 1, 3, 103, 113, 108, 1, 1, 53, 1, 1, 54, 1, 1, 55, 1, 1, 56, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 80, 47, 85, 115, 101, 114, 115, 47, 103, 117, 101, 115, 116, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 81, 117, 101, 114, 121, 46, 102, 115, 0, 130, 28, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 0, 35, 0, 1, 0, 9, 0, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 5, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 35, 0, 1, 0, 9, 1, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 6, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 35, 0, 1, 0, 9, 2, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 7, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 0, 0, 31, 8, 2, 1, 1, 2, 3, 2, 1, 0, 0, 0, 1, 1, 1, 1, 0, 0, 1, 0, 1, 0, 1, 1, 1, 1, 0, 0, 1, 0, 1, 0, 0, 1, 2, 3, 2, 1, 0, 0, 0, 9, 2, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 0, 1, 10, 2, 11, 1, 0, 0, 1, 1, 1, 1, 1, 2, 1, 1, 3, 0, 0, 0, 0, 1, 0, 8, 1, 1, 2, 12, 2, 1, 1, 2, 13, 2, 0, 1, 1, 2, 14, 2, 1, 1, 2, 13, 2, 0, 1, 1, 2, 15, 2, 0, 1, 1, 2, 15, 2, 0, 1, 1, 2, 15, 2, 0, 1, 1, 2, 15, 2, 0, 0, 0, 0, 1, 0, 12, 16, 1, 1, 2, 13, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 14, 2, 1, 1, 2, 13, 2, 0, 1, 1, 2, 15, 2, 0, 1, 1, 2, 15, 2, 0, 1, 1, 2, 15, 2, 0, 1, 1, 2, 15, 2, 0, 0, 0, 1, 0, 12, 17, 1, 1, 2, 13, 2, 0, 0, 0, 1, 0, 20, 131, 64, 1, 1, 2, 15, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 15, 2, 0, 0, 0, 1, 0, 20, 131, 64, 1, 1, 2, 15, 2, 0, 0, 0, 1, 0, 20, 34, 1, 1, 2, 15, 2, 0, 0, 0, 0, 0, 0 }
                    )
                ).Invoke(expr);
            // Null means no match. Otherwise a non-null tail confirms the argument list holds at
            // least one cell.
            if (tupledArg != null && tupledArg.Value.Item3.TailOrNull != null)
            {
                FSharpList<FSharpExpr> args = tupledArg.Value.Item3;
                // At least two arguments: [a] stops here because its tail's TailOrNull is null.
                if (args.TailOrNull.TailOrNull != null)
                {
                    FSharpList<FSharpExpr> tailOrNull = args.TailOrNull;
                    // At least three: for [a; b] the chain reaches [] and then null, so it fails.
                    // For [a; b; c] the chain reaches [c], whose TailOrNull is the non-null empty
                    // list.
                    if (tailOrNull.TailOrNull.TailOrNull != null)
                    {
                        FSharpList<FSharpExpr> thirdOnward = tailOrNull.TailOrNull;
                        // thirdOnward starts at the third argument. Requiring nothing after the
                        // fourth position's tail means exactly three: [a; b; c] passes, [a; b; c;
                        // d] fails.
                        if (thirdOnward.TailOrNull.TailOrNull == null)
                        {
                            // All three cells are proven to exist by this point, so each head is a
                            // real argument. The tuple is built as (first, second, third) to keep
                            // call order, whatever order the locals are read in.
                            FSharpExpr third = thirdOnward.HeadOrDefault;
                            FSharpExpr first = args.HeadOrDefault;
                            FSharpExpr second = tailOrNull.HeadOrDefault;
                            return FSharpOption<Tuple<FSharpExpr, FSharpExpr, FSharpExpr>>.Some(Tuple.Create<FSharpExpr, FSharpExpr, FSharpExpr>(first, second, third));
                        }
                    }
                }
            }

            // Any other method, or any argument count other than three, returns None as null.
            return null;
        }

        /// <summary>
        /// Matches calls that have exactly two generic type arguments and exactly two value
        /// arguments. The type arguments are only counted, never returned, so only the two value
        /// arguments come back.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> TryMatchTypedPairCall(FSharpExpr expr)
        {
            // Rebuilds the template for this matcher from its own nine-entry type table and blob,
            // then runs it on expr.
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> tupledArg =
                DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof (AgensGraphHelpers.TranslationState), new Type[9]
                {
                    typeof (Tuple<,>),
                    typeof (Source<>),
                    typeof (object),
                    typeof (Pattern<>),
                    typeof (GraphQueryBuilder),
                    typeof (GraphQueryBuilderModule),
                    typeof (string),
                    typeof (Tuple<,,,,>),
                    typeof (int)
                }, new Type[0], new FSharpExpr[0], new byte[] { 1, 9, 116, 117, 112, 108, 101, 100, 65, 114, 103, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 1, 51, 1, 5, 97, 114, 103, 48, 48, 1, 5, 97, 114, 103, 48, 49, 1, 1, 52, 1, 9, 67, 111, 110, 115, 116, 114, 97, 105, 110, 1, 1, 53, 1, 3, 103, 113, 108, 1, 1, 54, 1, 1, 55, 1, 1, 56, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 80, 47, 85, 115, 101, 114, 115, 47, 103, 117, 101, 115, 116, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 81, 117, 101, 114, 121, 46, 102, 115, 0, 129, 171, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 5, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 0, 0, 35, 0, 1, 0, 9, 0, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 5, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 6, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 35, 0, 1, 0, 9, 1, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 5, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 7, 1, 1, 1, 1, 2, 4, 2, 0, 1, 1, 2, 5, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 0, 31, 8, 2, 1, 1, 2, 3, 2, 1, 0, 0, 0, 1, 1, 1, 1, 0, 0, 1, 1, 2, 5, 2, 1, 0, 1, 0, 0, 0, 1, 2, 3, 2, 1, 0, 0, 0, 9, 2, 1, 1, 2, 4, 2, 0, 1, 1, 2, 4, 2, 0, 0, 1, 0, 1, 10, 2, 11, 1, 0, 0, 1, 1, 1, 1, 1, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 1, 2, 1, 1, 2, 12, 2, 0, 1, 1, 2, 13, 2, 1, 1, 2, 12, 2, 0, 1, 1, 2, 14, 2, 0, 1, 1, 2, 14, 2, 0, 1, 1, 2, 14, 2, 0, 1, 1, 2, 14, 2, 0, 0, 0, 0, 1, 0, 12, 15, 1, 1, 2, 12, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 13, 2, 1, 1, 2, 12, 2, 0, 1, 1, 2, 14, 2, 0, 1, 1, 2, 14, 2, 0, 1, 1, 2, 14, 2, 0, 1, 1, 2, 14, 2, 0, 0, 0, 1, 0, 12, 16, 1, 1, 2, 12, 2, 0, 0, 0, 1, 0, 20, 131, 68, 1, 1, 2, 14, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 14, 2, 0, 0, 0, 1, 0, 20, 131, 68, 1, 1, 2, 14, 2, 0, 0, 0, 1, 0, 20, 40, 1, 1, 2, 14, 2, 0, 0, 0, 0, 0, 0 }
                    )
                ).Invoke(expr);
            // Item2 holds the type arguments that the matched call was instantiated with. Non-null
            // TailOrNull means at least one is present.
            if (tupledArg != null && tupledArg.Value.Item2.TailOrNull != null)
            {
                FSharpList<Type> typeArgs = tupledArg.Value.Item2;
                // At least two type arguments; a call with one generic argument fails here.
                if (typeArgs.TailOrNull.TailOrNull != null)
                {
                    FSharpList<Type> typeTail = typeArgs.TailOrNull;
                    // Exactly two type arguments, by the same walk as the value checks: the second
                    // cell's tail must be the empty list. Only then are the value arguments
                    // checked for being non-empty.
                    if (typeTail.TailOrNull.TailOrNull == null &&
                        tupledArg.Value.Item3.TailOrNull != null)
                    {
                        // The value arguments are checked only after the type-argument count
                        // succeeds. A call with the right arguments but a different number of
                        // generic parameters still returns None.
                        FSharpList<FSharpExpr> args = tupledArg.Value.Item3;
                        if (args.TailOrNull.TailOrNull != null)
                        {
                            FSharpList<FSharpExpr> tailOrNull = args.TailOrNull;
                            // Exactly two value arguments: [a; b] passes, while [a] and [a; b; c]
                            // fall through to the null return.
                            if (tailOrNull.TailOrNull.TailOrNull == null)
                            {
                                // Both heads come from proven cons cells. Item1, the instance
                                // slot, is ignored, just as in the other matchers.
                                FSharpExpr first = args.HeadOrDefault;
                                FSharpExpr second = tailOrNull.HeadOrDefault;
                                return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(Tuple.Create<FSharpExpr, FSharpExpr>(first, second));
                            }
                        }
                    }
                }
            }

            // Covers a non-matching method, a type-argument count other than two, and a
            // value-argument count other than two.
            return null;
        }

        /// <summary>
        /// Same shape rule as TryMatchPairCall, exactly two arguments returned in call order, but
        /// matched against its own template, so it recognises a different method.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> TryMatchIntPairCall(FSharpExpr expr)
        {
            // The type table has eight entries in a different order from TryMatchPairCall's. The
            // indices in this blob are valid only against this array.
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> tupledArg =
                DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof (AgensGraphHelpers.TranslationState), new Type[8]
                {
                    typeof (Tuple<,>),
                    typeof (Source<>),
                    typeof (object),
                    typeof (int),
                    typeof (GraphQueryBuilder),
                    typeof (GraphQueryBuilderModule),
                    typeof (string),
                    typeof (Tuple<,,,,>)
                }, new Type[0], new FSharpExpr[0], new byte[] { 1, 9, 116, 117, 112, 108, 101, 100, 65, 114, 103, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 1, 51, 1, 5, 97, 114, 103, 48, 48, 1, 5, 97, 114, 103, 48, 49, 1, 1, 52, 1, 4, 83, 107, 105, 112, 1, 1, 53, 1, 3, 103, 113, 108, 1, 1, 54, 1, 1, 55, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 80, 47, 85, 115, 101, 114, 115, 47, 103, 117, 101, 115, 116, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 81, 117, 101, 114, 121, 46, 102, 115, 0, 129, 91, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 2, 5, 2, 0, 0, 0, 0, 35, 0, 1, 0, 9, 0, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 2, 5, 2, 0, 0, 0, 1, 1, 0, 0, 1, 2, 6, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 0, 0, 35, 0, 1, 0, 9, 1, 1, 1, 2, 1, 2, 1, 1, 2, 3, 2, 1, 1, 2, 4, 2, 0, 0, 1, 1, 2, 5, 2, 0, 0, 0, 1, 1, 0, 0, 1, 2, 7, 1, 2, 5, 2, 0, 0, 0, 31, 8, 2, 1, 1, 2, 3, 2, 1, 0, 0, 0, 1, 1, 2, 5, 2, 0, 0, 1, 2, 3, 2, 1, 0, 0, 0, 9, 1, 1, 1, 2, 4, 2, 0, 0, 1, 0, 1, 10, 2, 11, 1, 0, 0, 1, 1, 1, 1, 1, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 1, 2, 1, 1, 2, 12, 2, 0, 1, 1, 2, 13, 2, 1, 1, 2, 12, 2, 0, 1, 1, 2, 5, 2, 0, 1, 1, 2, 5, 2, 0, 1, 1, 2, 5, 2, 0, 1, 1, 2, 5, 2, 0, 0, 0, 0, 1, 0, 12, 14, 1, 1, 2, 12, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 13, 2, 1, 1, 2, 12, 2, 0, 1, 1, 2, 5, 2, 0, 1, 1, 2, 5, 2, 0, 1, 1, 2, 5, 2, 0, 1, 1, 2, 5, 2, 0, 0, 0, 1, 0, 12, 15, 1, 1, 2, 12, 2, 0, 0, 0, 1, 0, 20, 131, 72, 1, 1, 2, 5, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 5, 2, 0, 0, 0, 1, 0, 20, 131, 72, 1, 1, 2, 5, 2, 0, 0, 0, 1, 0, 20, 35, 1, 1, 2, 5, 2, 0, 0, 0, 0, 0, 0 }
                    )
                ).Invoke(expr);
            // Null means expr is not a call to this template's method. Otherwise there is at least
            // one argument.
            if (tupledArg != null && tupledArg.Value.Item3.TailOrNull != null)
            {
                FSharpList<FSharpExpr> args = tupledArg.Value.Item3;
                if (args.TailOrNull.TailOrNull != null)
                {
                    FSharpList<FSharpExpr> tailOrNull = args.TailOrNull;
                    // Passes only for exactly two arguments: for [a; b] the walk ends on [], whose
                    // TailOrNull is null.
                    if (tailOrNull.TailOrNull.TailOrNull == null)
                    {
                        // Safe to read both heads here because two cons cells were proven above.
                        FSharpExpr first = args.HeadOrDefault;
                        FSharpExpr second = tailOrNull.HeadOrDefault;

                        return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(Tuple.Create<FSharpExpr, FSharpExpr>(first, second));
                    }
                }
            }
            // Any mismatch in method or argument count ends here with None, represented as null.
            return null;
        }
    }
}
