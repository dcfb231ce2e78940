/*
 * Extracts the projection of a translated query from its clause list. A Select clause supplies its
 * own body and into-variables, while a Yield clause supplies variables that rebuildExpr turns into
 * an expression. The small FSharpFunc subclasses are the callbacks handed to the F# List and
 * Option module functions, so each search walks the list front to back and stops at the first
 * match. getSelectOrDefaultYield prefers a Select and scans for a Yield only when there is none.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    // create select clause that has exactly the same variable expressions as yield clause.
    internal static class ProjectionHelper
    {
        /// <summary>
        /// A single variable becomes a bare Var expression rather than a one-element tuple; for
        /// example, [x] gives x, while [x; y] gives the tuple (x, y) with elements in list order.
        /// </summary>
        internal static FSharpExpr rebuildExpr(FSharpList<FSharpVar> vars)
        {
            if (!vars.IsEmpty && vars.Tail.IsEmpty)
            {
                return FSharpExpr.Var(vars.Head);
            }
            return FSharpExpr.NewTuple(ListModule.Map<FSharpVar, FSharpExpr>(new VarToExprMapper(), vars));
        }

        /// <summary>
        /// Returns the first Yield clause's rebuilt expression paired with its variables; List.pick
        /// raises KeyNotFoundException when no clause is a Yield, so callers need a Yield to be
        /// present.
        /// </summary>
        internal static Tuple<FSharpExpr, FSharpList<FSharpVar>> getYield(FSharpList<TransExpr> clauses)
        {
            return ListModule.Pick<TransExpr, Tuple<FSharpExpr, FSharpList<FSharpVar>>>(new YieldClauseMatcher(), clauses);
        }

        /// <summary>
        /// Same search as getYield, but it returns None instead of raising when the list has no
        /// Yield.
        /// </summary>
        internal static FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>> tryGetYield(FSharpList<TransExpr> clauses)
        {
            return ListModule.TryPick<TransExpr, Tuple<FSharpExpr, FSharpList<FSharpVar>>>(new YieldOptionMatcher(), clauses);
        }

        /// <summary>
        /// Unlike the Yield lookups, the expression returned is the Select's own body, not one
        /// rebuilt from its variables.
        /// </summary>
        internal static FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>> tryGetSelect(FSharpList<TransExpr> clauses)
        {
            return ListModule.TryPick<TransExpr, Tuple<FSharpExpr, FSharpList<FSharpVar>>>(new SelectClauseMatcher(), clauses);
        }

        internal static Tuple<FSharpExpr, FSharpList<FSharpVar>> getSelectOrDefaultYield(FSharpList<TransExpr> clauses)
        {
            // DefaultWith runs the factory only when tryGetSelect finds nothing, so the Yield
            // search, and its exception on a list with neither clause, happens only in that case.
            return OptionModule.DefaultWith<Tuple<FSharpExpr, FSharpList<FSharpVar>>>(new SelectDefaultFactory(clauses), tryGetSelect(clauses));
        }

        internal static bool hasSelect(FSharpList<TransExpr> clauses)
        {
            // True as soon as any clause is a Select, wherever it sits in the list.
            return ListModule.Exists<TransExpr>(new SelectClausePredicate(), clauses);
        }

        internal sealed class VarToExprMapper : FSharpFunc<FSharpVar, FSharpExpr>
        {
            internal VarToExprMapper()
            {
            }

            public override FSharpExpr Invoke(FSharpVar variable)
            {
                return FSharpExpr.Var(variable);
            }
        }

        internal sealed class YieldClauseMatcher : FSharpFunc<TransExpr, FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>>
        {
            internal YieldClauseMatcher()
            {
            }

            public override FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>> Invoke(TransExpr clause)
            {
                if (clause is TransExpr.Yield yieldClause)
                {
                    FSharpList<FSharpVar> yieldVars = yieldClause.item;
                    return FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>.Some(new Tuple<FSharpExpr, FSharpList<FSharpVar>>(rebuildExpr(yieldVars), yieldVars));
                }
                return FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>.None;
            }
        }

        internal sealed class YieldOptionMatcher : FSharpFunc<TransExpr, FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>>
        {
            internal YieldOptionMatcher()
            {
            }

            public override FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>> Invoke(TransExpr clause)
            {
                if (clause is TransExpr.Yield yieldClause)
                {
                    FSharpList<FSharpVar> yieldVars = yieldClause.item;
                    return FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>.Some(new Tuple<FSharpExpr, FSharpList<FSharpVar>>(rebuildExpr(yieldVars), yieldVars));
                }
                return FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>.None;
            }
        }

        internal sealed class SelectClauseMatcher : FSharpFunc<TransExpr, FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>>
        {
            internal SelectClauseMatcher()
            {
            }

            public override FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>> Invoke(TransExpr clause)
            {
                if (clause is TransExpr.Select selectClause)
                {
                    FSharpList<FSharpVar> intoVars = selectClause._intoVars;
                    FSharpExpr body = selectClause._body;
                    // The tuple keeps the same order as the Yield matchers, expression first and
                    // variables second, so callers can treat either source alike.
                    return FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>.Some(new Tuple<FSharpExpr, FSharpList<FSharpVar>>(body, intoVars));
                }
                return FSharpOption<Tuple<FSharpExpr, FSharpList<FSharpVar>>>.None;
            }
        }

        internal sealed class SelectDefaultFactory : FSharpFunc<Unit, Tuple<FSharpExpr, FSharpList<FSharpVar>>>
        {
            /// <summary>
            /// Clause list captured at construction and searched by getYield when the factory is
            /// invoked.
            /// </summary>
            public FSharpList<TransExpr> clauses;

            internal SelectDefaultFactory(FSharpList<TransExpr> clauses)
            {
                this.clauses = clauses;
            }

            public override Tuple<FSharpExpr, FSharpList<FSharpVar>> Invoke(Unit unitVar)
            {
                // Reached only through DefaultWith after no Select was found.
                return getYield(clauses);
            }
        }

        internal sealed class SelectClausePredicate : FSharpFunc<TransExpr, bool>
        {
            internal SelectClausePredicate()
            {
            }

            public override bool Invoke(TransExpr clause)
            {
                return clause is TransExpr.Select;
            }
        }
    }
}
