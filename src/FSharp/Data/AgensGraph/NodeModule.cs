/*
 * Classifies untyped syntax tree nodes by trying a cast or union-case test on each one, returning
 * Some of the extracted parts on a match and null (F# None) otherwise. The with and return helpers
 * are built on the projection-clause test, and the projection helper is built on those two. The
 * final-return search walks nested with-clause queries using those helpers. No state is shared, so
 * the helpers can be called in any order.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class NodeModule
    {
        [SpecialName]
        public static FSharpOption<ProjectionClause> AsProjectionClause(AstNode node)
        {
            var projectionClause = node as ProjectionClause;

            if (projectionClause != null)
            {
                var i = projectionClause;

                return FSharpOption<ProjectionClause>.Some(i);
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<WhereClause> AsWhereClause(AstNode node)
        {
            var whereClause = node as WhereClause;

            if (whereClause != null)
            {
                var w = whereClause;

                return FSharpOption<WhereClause>.Some(w);
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<Tuple<Projection, Query>> AsWithClause(AstNode node)
        {
            var matchValue = NodeModule.AsProjectionClause(node);

            if (matchValue != null)
            {
                var matchValue_1 = matchValue.Value;

                // A projection clause that is not a with clause falls through to the final null.
                if (matchValue_1 is ProjectionClause.WithClause)
                {
                    var withClause = (ProjectionClause.WithClause)matchValue_1;

                    var p = withClause.item1;

                    var q = withClause.item2;

                    return FSharpOption<Tuple<Projection, Query>>.Some(new Tuple<Projection, Query>(p, q));
                }
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<Projection> AsReturnProjection(AstNode node)
        {
            var matchValue = NodeModule.AsProjectionClause(node);

            if (matchValue != null)
            {
                var matchValue_1 = matchValue.Value;

                if (matchValue_1 is ProjectionClause.ReturnClause)
                {
                    var returnClause = (ProjectionClause.ReturnClause)matchValue_1;

                    var p = returnClause.item;

                    return FSharpOption<Projection>.Some(p);
                }
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<string> AsVariableName(AstNode node)
        {
            var variable = node as Variable;

            if (variable != null)
            {
                var v = variable;

                return FSharpOption<string>.Some(v.item);
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<Tuple<string, AstNode>> AsPropGetPair(AstNode node)
        {
            var propGet = node as PropGet;

            if (propGet != null)
            {
                var p = propGet;

                // Tuple order is (property name, target node).
                return FSharpOption<Tuple<string, AstNode>>.Some(new Tuple<string, AstNode>(p._propName, p._node));
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<object> AsLiteralValue(AstNode node)
        {
            var value = node as Value;

            if (value != null)
            {
                var matchValue = value;

                switch (matchValue.Tag)
                {
                    case 0:
                        {
                            var literal = (Value.Literal)matchValue;

                            return FSharpOption<object>.Some(literal.item);
                        }
                    // Tag 2 still counts as a match, so callers must check for Some before reading
                    // the inner null.
                    case 2:
                        return FSharpOption<object>.Some(null);
                    // Tag 1 is the parameter case handled by the parameter-name helper, so it is
                    // rejected here along with any other tag.
                    default:
                        return null;
                }
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<string> AsParamName(AstNode node)
        {
            var value = node as Value;

            if (value != null)
            {
                if (value.Tag == 1)
                {
                    var param = (Value.Param)value;

                    return FSharpOption<string>.Some(param.item);
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<FSharpList<AstNode>> AsTupleItems(AstNode node)
        {
            var tupleExpr = node as TupleExpr;

            if (tupleExpr != null)
            {
                var t = tupleExpr;

                return FSharpOption<FSharpList<AstNode>>.Some(t.ItemList);
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<FSharpMap<string, AstNode>> AsRecordFields(AstNode node)
        {
            var recordExpr = node as RecordExpr;

            if (recordExpr != null)
            {
                var r = recordExpr;

                return FSharpOption<FSharpMap<string, AstNode>>.Some(r.FieldMap);
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<Projection> AsProjection(AstNode node)
        {
            var matchValue = NodeModule.AsWithClause(node);

            if (matchValue != null)
            {
                return FSharpOption<Projection>.Some(matchValue.Value.Item1);
            }
            else
            {
                var matchValue_1 = NodeModule.AsReturnProjection(node);

                if (matchValue_1 != null)
                {
                    return FSharpOption<Projection>.Some(matchValue_1.Value);
                }
                else
                {
                    return null;
                }
            }
        }

        [SpecialName]
        public static FSharpOption<Tuple<string, FSharpList<AstNode>>> AsFunctionCallPair(AstNode node)
        {
            var functionCall = node as FunctionCall;

            if (functionCall != null)
            {
                var f = functionCall;

                return FSharpOption<Tuple<string, FSharpList<AstNode>>>.Some(new Tuple<string, FSharpList<AstNode>>(f.CalleeName, f.ArgumentList));
            }

            return null;
        }

        [SpecialName]
        public static FSharpOption<Query> AsQuery(AstNode node)
        {
            var query = node as Query;

            if (query != null)
            {
                var q = query;

                return FSharpOption<Query>.Some(q);
            }

            return null;
        }

        internal static FSharpOption<Projection> FindFinalReturnProjection(Query node)
        {
            FSharpOption<Clause> l;

            while (true)
            {
                // An empty clause list ends the walk, and the check below then returns null.
                l = ListModule.TryLast<Clause>(node.clauseList);

                if (l == null)
                {
                    break;
                }

                var matchValue = NodeModule.AsWithClause(l.Value);

                // A last clause that is not a with clause stops the descent and is tested below as
                // a possible return clause.
                if (matchValue == null)
                {
                    break;
                }

                var x = matchValue.Value.Item2;

                node = x;
            }

            // Here l is the last clause of the innermost query reached. If that clause is not a
            // return clause, the result is null.
            if (l != null)
            {
                var matchValue_1 = NodeModule.AsReturnProjection(l.Value);

                if (matchValue_1 != null)
                {
                    var p = matchValue_1.Value;

                    return FSharpOption<Projection>.Some(p);
                }
            }

            return null;
        }
    }
}
