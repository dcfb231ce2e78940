/*
 * Rewrites F# quotations for query translation. TryDecomposePair and TryGetQuotedPropertyArgument
 * pick sub-expressions out of tuple, edge and call shapes. expand walks an expression with a
 * TransContext: it substitutes or re-resolves variables, inlines calls to methods with reflected
 * definitions, and folds let-bindings and directly applied lambdas into the context through
 * BindVariable. parameterize takes an expression and replaces captured named values with parameter
 * expressions registered through AddParameter. It returns the updated context together with the
 * rewritten expression.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Quotations;
using FSharp.Data.AgensGraph;

using ShapeChoice = Microsoft.FSharp.Core.FSharpChoice<Microsoft.FSharp.Quotations.FSharpVar, System.Tuple<Microsoft.FSharp.Quotations.FSharpVar, Microsoft.FSharp.Quotations.FSharpExpr>, System.Tuple<object, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Quotations.FSharpExpr>>>;

namespace FSharp.Data.AgensGraph
{
    /**
     * Module FSharp.Data.AgensGraph.QueryTransformer
     */
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class QueryTransformer
    {
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> TryDecomposePair(FSharpExpr expr)
        {
            FSharpOption<FSharpList<FSharpExpr>> tupleItems = PatternsModule.NewTuplePattern(expr);

            // Only a two-element tuple matches here; tuples of any other length fall through to
            // the edge-pattern check below.
            if (tupleItems != null && tupleItems.Value.Length == 2)
            {
                FSharpList<FSharpExpr> items = tupleItems.Value;
                return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(new Tuple<FSharpExpr, FSharpExpr>(items.Head, items.Tail.Head));
            }

            FSharpOption<Tuple<PatternOperators.PathOperator, FSharpExpr, FSharpExpr>> edgePattern = PatternOperators.TryMatchEdgePattern(expr);

            if (edgePattern == null)
            {
                return null;
            }

            // Tag 0 puts the pattern's third item first and its second item second; tag 1 keeps
            // their order; any other tag yields None.
            switch (edgePattern.Value.Item1.Tag)
            {
                case 0:
                    return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(new Tuple<FSharpExpr, FSharpExpr>(edgePattern.Value.Item3, edgePattern.Value.Item2));

                case 1:
                    return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(new Tuple<FSharpExpr, FSharpExpr>(edgePattern.Value.Item2, edgePattern.Value.Item3));

                default:
                    return null;
            }
        }

        internal static FSharpOption<FSharpExpr> TryGetQuotedPropertyArgument(FSharpExpr input)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> call = PatternsModule.CallPattern(input);

            // Requires a static call (no instance receiver) taking exactly two arguments;
            // otherwise returns None.
            if (call == null || call.Value.Item1 != null || call.Value.Item3.Length != 2)
            {
                return null;
            }

            FSharpList<FSharpExpr> arguments = call.Value.Item3;
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> propertyGet = PatternsModule.PropertyGetPattern(arguments.Head);

            // The first argument must be a static property get, and the second must be a typed
            // quotation; the property itself is not returned, only the expression inside the
            // quotation.
            if (propertyGet == null || propertyGet.Value.Item1 != null)
            {
                return null;
            }

            FSharpOption<FSharpExpr> quoted = PatternsModule.QuoteTypedPattern(arguments.Tail.Head);

            if (quoted == null)
            {
                return null;
            }

            return FSharpOption<FSharpExpr>.Some(quoted.Value);
        }

        internal static FSharpExpr expand(TransContext context, FSharpExpr expr)
        {
            // The loop stands in for tail recursion: each let-binding or applied lambda found in
            // the expanded result updates context and expr, and the body is expanded again.
            while (true)
            {
                FSharpExpr expanded;
                ShapeChoice shape = ExprShapeModule.ShapePattern(expr);
                ShapeChoice.Choice1Of3 variable = shape as ShapeChoice.Choice1Of3;

                // exprMap is checked before aliasMap, so a variable present in both is replaced by
                // its mapped expression and its alias is ignored.
                if (variable != null && context.exprMap.ContainsKey(variable.Item))
                {
                    expanded = context.exprMap[variable.Item];
                }
                else if (variable != null && context.aliasMap.ContainsKey(variable.Item))
                {
                    // The alias is resolved to a variable and expanded again, so an alias whose
                    // target is itself mapped or aliased is followed further.
                    expanded = expand(context, FSharpExpr.Var(ResolveAlias(context, variable.Item)));
                }
                else if (variable != null)
                {
                    expanded = FSharpExpr.Var(variable.Item);
                }
                else
                {
                    FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> call = PatternsModule.CallPattern(expr);
                    // Only calls whose method carries a reflected definition are inlined; other
                    // calls are handled as ordinary combinations further down.
                    FSharpOption<FSharpExpr> definition = call != null ? FSharpExpr.TryGetReflectedDefinition(call.Value.Item2) : null;

                    if (definition != null)
                    {
                        FSharpOption<FSharpExpr> instance = call.Value.Item1;
                        // For an instance call, the definition is first applied to the receiver,
                        // then to the call's arguments grouped into argument lists by
                        // ArgumentListSequence. The result is expanded again, so calls nested
                        // inside the inlined body are also inlined.
                        FSharpExpr function = instance != null
                            ? FSharpExpr.Application(definition.Value, instance.Value)
                            : definition.Value;
                        FSharpList<FSharpList<FSharpExpr>> argumentLists = SeqModule.ToList<FSharpList<FSharpExpr>>(new ArgumentListSequence(call.Value.Item3, null, 0, null));
                        expanded = expand(context, FSharpExpr.Applications(function, argumentLists));
                    }
                    else
                    {
                        ShapeChoice.Choice2Of3 lambda = shape as ShapeChoice.Choice2Of3;

                        if (lambda != null)
                        {
                            // The lambda's variable is kept as is; only its body is expanded.
                            expanded = FSharpExpr.Lambda(lambda.Item.Item1, expand(context, lambda.Item.Item2));
                        }
                        else
                        {
                            ShapeChoice.Choice3Of3 combination = (ShapeChoice.Choice3Of3)shape;
                            // Every child of the combination is mapped through ArgumentExpander,
                            // and the node is rebuilt with the same operator.
                            expanded = ExprShapeModule.RebuildShapeCombination(combination.Item.Item1, ListModule.Map<FSharpExpr, FSharpExpr>(new ArgumentExpander(context), combination.Item.Item2));
                        }
                    }
                }

                FSharpVar boundVar;
                FSharpExpr assigned;
                FSharpExpr body;
                // After the first step, an application whose function is a lambda, for example
                // (fun x -> x + 1) 2, is treated like let x = 2 in x + 1.
                FSharpOption<Tuple<FSharpExpr, FSharpExpr>> application = PatternsModule.ApplicationPattern(expanded);
                ShapeChoice.Choice2Of3 appliedLambda = application != null
                    ? ExprShapeModule.ShapePattern(application.Value.Item1) as ShapeChoice.Choice2Of3
                    : null;

                if (appliedLambda != null)
                {
                    boundVar = appliedLambda.Item.Item1;
                    body = appliedLambda.Item.Item2;
                    assigned = application.Value.Item2;
                }
                else
                {
                    FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> letBinding = PatternsModule.LetPattern(expanded);

                    if (letBinding == null)
                    {
                        // Anything other than an applied lambda or a let is final and is returned
                        // without another pass.
                        return expanded;
                    }

                    boundVar = letBinding.Value.Item1;
                    assigned = letBinding.Value.Item2;
                    body = letBinding.Value.Item3;
                }

                // The assigned value is expanded under the current context before binding. The
                // loop then continues with the body alone, so the let or application node itself
                // disappears from the result.
                context = BindVariable(context, boundVar, expand(context, assigned));
                expr = body;
            }
        }

        internal static Tuple<TransContext, FSharpExpr> parameterize(TransContext ctx, FSharpExpr expr)
        {
            FSharpOption<Tuple<object, Type, string>> namedValue = PatternsModule.ValueWithNamePattern(expr);

            if (namedValue != null)
            {
                object value = namedValue.Value.Item1;

                // GraphQueryBuilder and Source values stay embedded in the expression; every other
                // named value becomes a query parameter.
                if (!(value is GraphQueryBuilder || value is Source))
                {
                    Type valueType = namedValue.Value.Item2;
                    string name = namedValue.Value.Item3;
                    // The parameter name is the value's name, an underscore and its hash code in
                    // hex, with null counting as 0. For example, a value named age with hash code
                    // 255 becomes age_ff.
                    FSharpFunc<string, FSharpFunc<int, string>> formatter = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<int, string>>, Unit, string, string, Tuple<string, int>>("%s_%0x"));
                    string parameterName = FSharpFunc<string, int>.InvokeFast<string>(formatter, name, value == null ? 0 : value.GetHashCode());
                    // The value and its type are registered under that name in the returned
                    // context, and the value node is replaced by a parameter expression of the
                    // same type.
                    return new Tuple<TransContext, FSharpExpr>(AddParameter(ctx, parameterName, valueType, value), QueryOperators.mkParameterExpr<string>(parameterName, valueType));
                }
            }

            ShapeChoice shape = ExprShapeModule.ShapePattern(expr);
            ShapeChoice.Choice2Of3 lambda = shape as ShapeChoice.Choice2Of3;

            if (lambda != null)
            {
                // The lambda variable is kept and only the body is parameterized; parameters added
                // in the body are carried out in the returned context.
                Tuple<TransContext, FSharpExpr> bodyResult = parameterize(ctx, lambda.Item.Item2);
                return new Tuple<TransContext, FSharpExpr>(bodyResult.Item1, FSharpExpr.Lambda(lambda.Item.Item1, bodyResult.Item2));
            }

            ShapeChoice.Choice3Of3 combination = shape as ShapeChoice.Choice3Of3;

            if (combination != null)
            {
                FSharpFunc<Tuple<TransContext, FSharpList<FSharpExpr>>, FSharpFunc<FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>> folder = new ArgumentFolder();
                // ArgumentFolder threads the context through the children from left to right. Its
                // accumulated list is reversed before the node is rebuilt, so the folder must hold
                // children last-first.
                Tuple<TransContext, FSharpList<FSharpExpr>> folded = ListModule.Fold<FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>(folder, new Tuple<TransContext, FSharpList<FSharpExpr>>(ctx, FSharpList<FSharpExpr>.Empty), combination.Item.Item2);
                return new Tuple<TransContext, FSharpExpr>(folded.Item1, ExprShapeModule.RebuildShapeCombination(combination.Item.Item1, ListModule.Reverse<FSharpExpr>(folded.Item2)));
            }

            // Any shape that is neither a lambda nor a combination is a variable, and it is
            // returned unchanged with the incoming context.
            ShapeChoice.Choice1Of3 variable = (ShapeChoice.Choice1Of3)shape;
            return new Tuple<TransContext, FSharpExpr>(ctx, FSharpExpr.Var(variable.Item));
        }
    }
}
