/*
 * Provides the shared helpers for translating F# query quotations. TransContext is immutable: each
 * context operation builds a new one, copying every field and changing only the alias map, the
 * bound expressions, the variable lists or the parameters, so callers must pass the returned
 * context on. The recognisers look at quotation shapes such as tuples, coercions,
 * GraphQueryBuilder calls, sources and property reads. Each returns an F# option, where null means
 * no match. The closure classes below wrap usages, expand, parameterize, UnwrapLetBindings,
 * TranslateSources and the collectors, so those functions can be mapped, folded or chosen over
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    using SrcBind = Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>;

    /// <summary>
    /// The context operations, recognisers and closures the translation steps share.
    /// </summary>
    internal static partial class QueryTransformer
    {
        // ---- context ----

        /// <summary>
        /// Follows the alias map until the variable is not an alias. A cycle ends the walk at the
        /// variable that closes it.
        /// </summary>
        internal static FSharpVar ResolveAlias(TransContext ctx, FSharpVar v)
        {
            // The seen set stops a cycle in the alias map: seen.Add returns false when a variable
            // comes round again, which ends the loop. Example: with a→b and b→a, starting at a
            // gives b, then a again, and a is returned. A variable with no alias entry is returned
            // unchanged.
            var seen = new HashSet<FSharpVar>();
            FSharpOption<FSharpVar> next;
            // TryFind gives null for None, so the loop also ends at the first variable that is not
            // a key of the map.
            while (seen.Add(v) && (next = ctx.aliasMap.TryFind(v)) != null)
                v = next.Value;
            return v;
        }

        /// <summary>
        /// Some of the variable an alias finally stands for, None when v is no alias.
        /// </summary>
        internal static FSharpOption<FSharpVar> bei(TransContext ctx, FSharpVar v) =>
            ctx.aliasMap.ContainsKey(v) ? FSharpOption<FSharpVar>.Some(ResolveAlias(ctx, v)) : null;

        /// <summary>
        /// F# Map.Add replaces an existing entry, so binding the same variable twice keeps only the
        /// later expression. All other fields are carried over unchanged.
        /// </summary>
        internal static TransContext BindVariable(TransContext ctx, FSharpVar v, FSharpExpr e) =>
            new TransContext(ctx.aliasMap, ctx.exprMap.Add(v, e), ctx.varList, ctx.intoVarList, ctx.optionalGraphHint, ctx.parameterMap);

        /// <summary>
        /// The parameter map is keyed by name; adding a name that is already present replaces its
        /// type and value.
        /// </summary>
        internal static TransContext AddParameter(TransContext ctx, string name, Type type, object value) =>
            new TransContext(ctx.aliasMap, ctx.exprMap, ctx.varList, ctx.intoVarList, ctx.optionalGraphHint, ctx.parameterMap.Add(name, new Tuple<Type, object>(type, value)));

        /// <summary>
        /// Records alias as another name of target.
        /// </summary>
        internal static TransContext bec(TransContext ctx, FSharpVar alias, FSharpVar target) =>
            new TransContext(ctx.aliasMap.Add(alias, target), ctx.exprMap, ctx.varList, ctx.intoVarList, ctx.optionalGraphHint, ctx.parameterMap);

        /// <summary>
        /// Adds the aliases, a later entry replacing an earlier one of the same variable.
        /// </summary>
        internal static TransContext bed(TransContext ctx, FSharpMap<FSharpVar, FSharpVar> aliases) =>
            new TransContext(Map.merge(ctx.aliasMap, aliases), ctx.exprMap, ctx.varList, ctx.intoVarList, ctx.optionalGraphHint, ctx.parameterMap);

        /// <summary>
        /// The variable space the steps after a yield or a select see, in tuple order.
        /// </summary>
        internal static TransContext WithVars(TransContext ctx, FSharpList<FSharpVar> vars, FSharpList<FSharpVar> intoVars) =>
            new TransContext(ctx.aliasMap, ctx.exprMap, vars, intoVars, ctx.optionalGraphHint, ctx.parameterMap);

        /// <summary>
        /// This is the starting point of a translation: empty maps and lists, and no optional-graph
        /// hint (null is None).
        /// </summary>
        internal static readonly TransContext EmptyContext =
            new TransContext(MapModule.Empty<FSharpVar, FSharpVar>(), MapModule.Empty<FSharpVar, FSharpExpr>(), FSharpList<FSharpVar>.Empty, FSharpList<FSharpVar>.Empty, null, MapModule.Empty<string, Tuple<Type, object>>());

        // ---- tuples ----

        internal static FSharpList<FSharpExpr> detuple(FSharpExpr e)
        {
            // An expression that is not a tuple becomes a one-item list, so detuple and retuple
            // undo each other for a single value.
            var items = PatternsModule.NewTuplePattern(e);
            return items != null ? items.Value : FSharpList<FSharpExpr>.Cons(e, FSharpList<FSharpExpr>.Empty);
        }

        /// <summary>
        /// A one-item list gives its item back bare rather than as a 1-tuple, which mirrors
        /// detuple.
        /// </summary>
        internal static FSharpExpr retuple(FSharpList<FSharpExpr> es) =>
            !es.IsEmpty && es.Tail.IsEmpty ? es.Head : FSharpExpr.NewTuple(es);

        /// <summary>
        /// Matches an item of the variable v: TupleGet(v, i) gives i, and v itself (the only
        /// item of a one-variable space) gives 0.
        /// </summary>
        internal static FSharpOption<Tuple<FSharpExpr, int>> TryMatchTupleGet<T>(FSharpVar v, FSharpExpr e)
        {
            // A TupleGet is only matched when its target is the variable itself.
            // TupleGet(TupleGet(v,0),1) fails here, because its target is not a Var.
            var tupleGet = PatternsModule.TupleGetPattern(e);
            if (tupleGet != null)
            {
                // When e is a TupleGet on some other variable, null is returned at once and the
                // bare-variable form is not tried.
                var target = PatternsModule.VarPattern(tupleGet.Value.Item1);
                if (target != null && target.Value.Equals(v))
                    return FSharpOption<Tuple<FSharpExpr, int>>.Some(new Tuple<FSharpExpr, int>(e, tupleGet.Value.Item2));
                return null;
            }
            // A bare v stands for item 0, so a one-variable space is read in the same way as a
            // tuple space.
            var variable = PatternsModule.VarPattern(e);
            if (variable != null && variable.Value.Equals(v))
                return FSharpOption<Tuple<FSharpExpr, int>>.Some(new Tuple<FSharpExpr, int>(e, 0));
            return null;
        }

        /// <summary>
        /// Repeats until no coercion is left, so Coerce(Coerce(x, seq), obj) becomes x.
        /// </summary>
        internal static FSharpExpr StripCoerce(FSharpExpr e)
        {
            FSharpOption<Tuple<FSharpExpr, Type>> coerce;
            while ((coerce = PatternsModule.CoercePattern(e)) != null)
                e = coerce.Value.Item1;
            return e;
        }

        // ---- builder calls ----

        /// <summary>
        /// A call of the builder member name: its arguments after the builder.
        /// </summary>
        internal static FSharpOption<FSharpList<FSharpExpr>> TryMatchBuilderCall(string name, FSharpExpr e)
        {
            // The call must be an instance call (the target option is Some), and the method must
            // be declared on GraphQueryBuilder itself, with the exact name. Item3 holds only the
            // arguments, without the builder target.
            var call = PatternsModule.CallPattern(e);
            if (call != null && call.Value.Item1 != null && call.Value.Item2.DeclaringType == typeof(GraphQueryBuilder) && call.Value.Item2.Name == name)
                return FSharpOption<FSharpList<FSharpExpr>>.Some(call.Value.Item3);
            return null;
        }

        /// <summary>
        /// This is the same test as TryMatchBuilderCall, but any method name of GraphQueryBuilder
        /// is accepted.
        /// </summary>
        internal static bool IsBuilderCall(FSharpExpr e)
        {
            var call = PatternsModule.CallPattern(e);
            return call != null && call.Value.Item1 != null && call.Value.Item2.DeclaringType == typeof(GraphQueryBuilder);
        }

        /// <summary>
        /// builder.Yield(x) gives x.
        /// </summary>
        internal static FSharpOption<FSharpExpr> TryMatchYield(FSharpExpr e)
        {
            // A Yield with any argument count other than one is not matched.
            var args = TryMatchBuilderCall("Yield", e);
            return args != null && args.Value.Length == 1 ? FSharpOption<FSharpExpr>.Some(args.Value.Head) : null;
        }

        /// <summary>
        /// builder.For(source, body) gives (source, body).
        /// </summary>
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> TryMatchFor(FSharpExpr e)
        {
            // Exactly two arguments are required: the source first, then the body.
            var args = TryMatchBuilderCall("For", e);
            return args != null && args.Value.Length == 2 ? FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(new Tuple<FSharpExpr, FSharpExpr>(args.Value.Head, args.Value.Tail.Head)) : null;
        }

        // ---- sources ----

        internal static TransSource WrapSource(bool optional, Source source)
        {
            // ToSourceChoice puts the source into one of four cases. Edge, vertex and
            // variable-length path sources are wrapped as graph sources that keep the optional
            // flag. A query source keeps only its configuration's expression, so the flag is
            // dropped for it.
            var choice = ToSourceChoice(source);
            switch (choice)
            {
                case FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.Choice1Of4 edges:
                    return TransSource.NewGraphSource(SourceContainer.NewEdgeSource(edges.Item, optional));
                case FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.Choice2Of4 vertices:
                    return TransSource.NewGraphSource(SourceContainer.NewVertexSource(vertices.Item, optional));
                case FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.Choice3Of4 paths:
                    return TransSource.NewGraphSource(SourceContainer.NewVleSource(paths.Item, optional));
                default:
                    // Only the fourth case, a query configuration, can reach this cast.
                    var query = ((FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.Choice4Of4)choice).Item;
                    return TransSource.NewQuerySource(query.Configuration.Expr);
            }
        }

        /// <summary>
        /// Evaluates a source expression; !? before it makes the source optional.
        /// </summary>
        internal static TransSource evaluateSource(FSharpExpr e)
        {
            // Coercions are stripped before the operator is looked for, and again from its
            // argument, so a source cast to a sequence type is still recognised.
            e = StripCoerce(e);
            var call = PatternsModule.CallPattern(e);
            // The check is for a static call (no target) to op_BangQmark, the compiled name of
            // F#'s !? operator, with exactly one argument.
            if (call != null && call.Value.Item1 == null && call.Value.Item2.Name == "op_BangQmark" && call.Value.Item3.Length == 1)
                return ToTransSource(true, StripCoerce(call.Value.Item3.Head), null);
            return ToTransSource(false, e, null);
        }

        /// <summary>
        /// The third case covers every source that is not a vertex or edge source: it is cast to
        /// VleSource and its flag is read.
        /// </summary>
        internal static bool IsOptionalSource(SourceContainer source)
        {
            switch (source)
            {
                case SourceContainer.VertexSource v: return v._optional;
                case SourceContainer.EdgeSource e: return e._optional;
                default: return ((SourceContainer.VleSource)source)._optional;
            }
        }

        // ---- expressions left to the later steps ----

        /// <summary>
        /// Path functions keep their pattern untouched, and so do the calls of inline operators
        /// that carry their witnesses (such as + on ints): a witness is a lambda, which
        /// TransformExpr would reduce to its body.
        /// </summary>
        internal static FSharpOption<FSharpExpr> bfe(FSharpExpr e) =>
            AsQueryOperator(e) ?? (PatternsModule.CallWithWitnessesPattern(e) != null ? FSharpOption<FSharpExpr>.Some(e) : null);

        /// <summary>
        /// Pairs and edge patterns are left as they are.
        /// </summary>
        internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> bfd(FSharpExpr e) => TryDecomposePair(e);

        /// <summary>
        /// Drops the coercions F# puts around arguments (a list passed as a sequence, a source
        /// as IEnumerable), which mean nothing in Cypher.
        /// </summary>
        internal static FSharpExpr bgp(FSharpExpr e)
        {
            // The outer coercions go first, so the shape below is the shape of the inner
            // expression.
            e = StripCoerce(e);
            // ShapePattern splits any expression into a variable, a lambda or a combination. Every
            // node is one of the three.
            var shape = ExprShapeModule.ShapePattern(e);
            // A lambda keeps its variable, and only its body is rewritten. A bare variable (the
            // first case) falls through and is returned as it is.
            if (shape is FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3 lambda)
                return FSharpExpr.Lambda(lambda.Item.Item1, bgp(lambda.Item.Item2));
            // A combination is rebuilt from its operator and its recursively stripped arguments,
            // so coercions are removed everywhere in the tree and not only at the top.
            if (shape is FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3 combination)
                return ExprShapeModule.RebuildShapeCombination(combination.Item.Item1, ListModule.Map(FSharpFunc<FSharpExpr, FSharpExpr>.FromConverter(bgp), combination.Item.Item2));
            return e;
        }

        /// <summary>
        /// Scalars a query returns as JSON: primitives, strings and decimals.
        /// </summary>
        internal static FSharpOption<Unit> bhc(Type ty) =>
            ty.IsPrimitive || ty == typeof(string) || ty == typeof(decimal) ? FSharpOption<Unit>.Some(null) : null;

        /// <summary>
        /// Date, time and Guid scalars.
        /// </summary>
        internal static FSharpOption<Unit> bhd(Type ty) =>
            ty == typeof(DateTime) || ty == typeof(DateTimeOffset) || ty == typeof(TimeSpan) || ty == typeof(Guid) ? FSharpOption<Unit>.Some(null) : null;

        // ---- property reads ----

        internal static FSharpOption<Tuple<FSharpExpr, PropertyInfo>> TryMatchInstancePropertyGet(FSharpExpr e)
        {
            // An instance read has a Some target. An empty index list rules out indexers such as
            // e.[i]. The result is the target expression and the property.
            var get = PatternsModule.PropertyGetPattern(e);
            if (get != null && get.Value.Item1 != null && get.Value.Item3.IsEmpty)
                return FSharpOption<Tuple<FSharpExpr, PropertyInfo>>.Some(new Tuple<FSharpExpr, PropertyInfo>(get.Value.Item1.Value, get.Value.Item2));
            return null;
        }

        /// <summary>
        /// This is true for Entity and for any type that derives from it.
        /// </summary>
        internal static bool IsEntityType(Type ty) => typeof(Entity).IsAssignableFrom(ty);

        /// <summary>
        /// e.P with no index arguments.
        /// </summary>
        internal sealed class PropertyPatternA : FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>>
        {
            /// <summary>
            /// This matches any instance property read with no index arguments.
            /// </summary>
            public override FSharpOption<Tuple<FSharpExpr, PropertyInfo>> Invoke(FSharpExpr e) => TryMatchInstancePropertyGet(e);
        }

        /// <summary>
        /// entity.Properties: the typed properties of a vertex or an edge.
        /// </summary>
        internal sealed class PropertyPatternB : FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>>
        {
            public override FSharpOption<Tuple<FSharpExpr, PropertyInfo>> Invoke(FSharpExpr e)
            {
                // Both the name "Properties" and an Entity declaring type are required. The result
                // is the plain instance match: the entity expression and the property.
                var get = TryMatchInstancePropertyGet(e);
                if (get != null && get.Value.Item2.Name == "Properties" && IsEntityType(get.Value.Item2.DeclaringType))
                    return get;
                return null;
            }
        }

        /// <summary>
        /// A static property read such as DateTime.Now: the read itself and the property.
        /// </summary>
        internal sealed class PropertyPatternC : FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>>
        {
            public override FSharpOption<Tuple<FSharpExpr, PropertyInfo>> Invoke(FSharpExpr e)
            {
                // A static read has no target (None is null). Because there is no target to
                // return, the whole read expression is paired with the property.
                var get = PatternsModule.PropertyGetPattern(e);
                if (get != null && get.Value.Item1 == null && get.Value.Item3.IsEmpty)
                    return FSharpOption<Tuple<FSharpExpr, PropertyInfo>>.Some(new Tuple<FSharpExpr, PropertyInfo>(e, get.Value.Item2));
                return null;
            }
        }

        /// <summary>
        /// An indexed read e.[i]: the target and the indexer.
        /// </summary>
        internal sealed class PropertyPatternD : FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>>
        {
            public override FSharpOption<Tuple<FSharpExpr, PropertyInfo>> Invoke(FSharpExpr e)
            {
                // Only instance reads with at least one index argument match. The index arguments
                // are not part of the result.
                var get = PatternsModule.PropertyGetPattern(e);
                if (get != null && get.Value.Item1 != null && !get.Value.Item3.IsEmpty)
                    return FSharpOption<Tuple<FSharpExpr, PropertyInfo>>.Some(new Tuple<FSharpExpr, PropertyInfo>(get.Value.Item1.Value, get.Value.Item2));
                return null;
            }
        }

        /// <summary>
        /// A read of a property of a property, a.B.C: the inner read and C.
        /// </summary>
        internal sealed class PropertyPatternE : FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>>
        {
            public override FSharpOption<Tuple<FSharpExpr, PropertyInfo>> Invoke(FSharpExpr e)
            {
                // The outer read is matched only when its target is itself an instance property
                // read. For a.B.C, the result is (a.B, C).
                var get = TryMatchInstancePropertyGet(e);
                if (get != null && TryMatchInstancePropertyGet(get.Value.Item1) != null)
                    return get;
                return null;
            }
        }

        /// <summary>
        /// CLR member name to property key: the first letter lower-cased, as records are
        /// written.
        /// </summary>
        internal static string ToValidPropertyName(string name) =>
            name.Length == 0 || new LowerCaseCharPredicate().Invoke(name[0]) ? name : TypeHelpers.lowerCaseFirstLetter(name);

        /// <summary>
        /// An item with no alias is named by its expression node.
        /// </summary>
        internal static AstNode GetReturnItemAlias(ReturnItem r) =>
            r._alias != null ? r._alias.Value : r._expression;

        // ---- closures named by the existing steps ----

        internal sealed class UsagesSelector : FSharpFunc<FSharpExpr, FSharpSet<FSharpVar>>
        {
            /// <summary>
            /// This wraps usages so the variable set of each expression can be mapped over a list.
            /// </summary>
            public override FSharpSet<FSharpVar> Invoke(FSharpExpr e) => usages(e);
        }

        /// <summary>
        /// It captures the variable, the method, the builder and a. Each expression it is applied
        /// to is passed as the last argument of BuildBuilderApplication.
        /// </summary>
        internal sealed class ApplicationBuilderClosure<d> : FSharpFunc<d, FSharpExpr> where d : FSharpExpr
        {
            public FSharpVar v;
            public MethodInfo mi;
            public FSharpExpr builder;
            public FSharpExpr a;

            internal ApplicationBuilderClosure(FSharpVar v, MethodInfo mi, FSharpExpr builder, FSharpExpr a)
            {
                this.v = v;
                this.mi = mi;
                this.builder = builder;
                this.a = a;
            }

            public override FSharpExpr Invoke(d e) => BuildBuilderApplication(v, mi, builder, a, e);
        }

        /// <summary>
        /// It takes the same captured values as ApplicationBuilderClosure but calls
        /// BuildCopiedBuilderApplication instead.
        /// </summary>
        internal sealed class ApplicationBuilderAltClosure<c> : FSharpFunc<c, FSharpExpr> where c : FSharpExpr
        {
            public FSharpVar v;
            public MethodInfo mi;
            public FSharpExpr builder;
            public FSharpExpr a;

            internal ApplicationBuilderAltClosure(FSharpVar v, MethodInfo mi, FSharpExpr builder, FSharpExpr a)
            {
                this.v = v;
                this.mi = mi;
                this.builder = builder;
                this.a = a;
            }

            public override FSharpExpr Invoke(c e) => BuildCopiedBuilderApplication(v, mi, builder, a, e);
        }

        /// <summary>
        /// This adapts a curried formatter to a two-argument optimized closure.
        /// </summary>
        internal sealed class TypeToSourceFormatter : OptimizedClosures.FSharpFunc<Type, Source, string>
        {
            public FSharpFunc<Type, FSharpFunc<Source, string>> format;

            internal TypeToSourceFormatter(FSharpFunc<Type, FSharpFunc<Source, string>> format)
            {
                this.format = format;
            }

            /// <summary>
            /// It applies the type first, then the source, in the same order as the curried form.
            /// </summary>
            public override string Invoke(Type t, Source s) => format.Invoke(t).Invoke(s);
        }

        /// <summary>
        /// seq { for a in args -> [a] }: each argument as an argument group of its own.
        /// </summary>
        internal sealed class ArgumentListSequence : GeneratedSequenceBase<FSharpList<FSharpExpr>>
        {
            /// <summary>
            /// The state lives in pc: 0 means not started, 1 means the enumerator over args is
            /// open, and 2 means finished.
            /// </summary>
            public FSharpList<FSharpExpr> args;
            public IEnumerator<FSharpExpr> enumerator;
            public int pc;
            public FSharpList<FSharpExpr> current;

            internal ArgumentListSequence(FSharpList<FSharpExpr> args, IEnumerator<FSharpExpr> enumerator, int pc, FSharpList<FSharpExpr> current)
            {
                this.args = args;
                this.enumerator = enumerator;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// It returns 1 with a fresh one-item list in current, or 0 at the end. For args [x;
            /// y], the calls give [x], then [y], then 0.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FSharpList<FSharpExpr>> next)
            {
                if (pc == 0)
                {
                    // The enumerator is created only on the first call, so a sequence that is
                    // never read never opens one.
                    enumerator = ((IEnumerable<FSharpExpr>)args).GetEnumerator();
                    pc = 1;
                }
                if (pc == 1)
                {
                    if (enumerator.MoveNext())
                    {
                        current = FSharpList<FSharpExpr>.Cons(enumerator.Current, FSharpList<FSharpExpr>.Empty);
                        return 1;
                    }
                    // Reaching the end closes the enumerator and sets pc to 2. Any later call then
                    // skips both branches and returns 0.
                    Close();
                }
                current = null;
                return 0;
            }

            /// <summary>
            /// The enumerator is disposed only when one is open (pc 1). A second Close just clears
            /// the field and keeps pc at 2.
            /// </summary>
            public override void Close()
            {
                if (pc == 1)
                    enumerator.Dispose();
                enumerator = null;
                pc = 2;
            }

            /// <summary>
            /// Closing is needed only while an enumerator is open.
            /// </summary>
            public override bool CheckClose => pc == 1;

            public override FSharpList<FSharpExpr> LastGenerated => current;

            /// <summary>
            /// Each enumeration gets a new instance at pc 0 that shares the same args list, so the
            /// sequence can be read more than once.
            /// </summary>
            public override IEnumerator<FSharpList<FSharpExpr>> GetFreshEnumerator() => new ArgumentListSequence(args, null, 0, null);
        }

        /// <summary>
        /// It captures one context and expands every expression against it.
        /// </summary>
        internal sealed class ArgumentExpander : FSharpFunc<FSharpExpr, FSharpExpr>
        {
            public TransContext ctx;

            internal ArgumentExpander(TransContext ctx)
            {
                this.ctx = ctx;
            }

            public override FSharpExpr Invoke(FSharpExpr e) => expand(ctx, e);
        }

        /// <summary>
        /// It threads the context through parameterize, so each argument sees the parameters added
        /// by the ones before it. Because results are consed, they come out reversed: folding [a;
        /// b] gives [b'; a'].
        /// </summary>
        internal sealed class ArgumentFolder : OptimizedClosures.FSharpFunc<Tuple<TransContext, FSharpList<FSharpExpr>>, FSharpExpr, Tuple<TransContext, FSharpList<FSharpExpr>>>
        {
            public override Tuple<TransContext, FSharpList<FSharpExpr>> Invoke(Tuple<TransContext, FSharpList<FSharpExpr>> acc, FSharpExpr e)
            {
                // step.Item1 is the context with any new parameters, and step.Item2 is the
                // rewritten argument.
                var step = parameterize(acc.Item1, e);
                return new Tuple<TransContext, FSharpList<FSharpExpr>>(step.Item1, FSharpList<FSharpExpr>.Cons(step.Item2, acc.Item2));
            }
        }

        /// <summary>
        /// One argument of a combination in UnwrapLetBindings: its bindings are added (in
        /// reverse, like the rewritten arguments) and its rewritten form is consed.
        /// </summary>
        internal sealed class SourceExprFolder : OptimizedClosures.FSharpFunc<Tuple<TransContext, FSharpList<SrcBind>, FSharpList<FSharpExpr>>, FSharpExpr, Tuple<TransContext, FSharpList<SrcBind>, FSharpList<FSharpExpr>>>
        {
            public FSharpList<TransSource> sources;
            public FSharpVar v;

            internal SourceExprFolder(FSharpList<TransSource> sources, FSharpVar v)
            {
                this.sources = sources;
                this.v = v;
            }

            public override Tuple<TransContext, FSharpList<SrcBind>, FSharpList<FSharpExpr>> Invoke(Tuple<TransContext, FSharpList<SrcBind>, FSharpList<FSharpExpr>> acc, FSharpExpr e)
            {
                // Each argument starts from an empty binding list, so step.Item2 holds only this
                // argument's bindings, while the context is carried over from the earlier
                // arguments.
                var step = UnwrapLetBindings(sources, v, FSharpList<SrcBind>.Empty, acc.Item1, e);
                var bindings = acc.Item2;
                // Consing one binding at a time puts them onto the accumulator in reverse. With
                // [p] accumulated and [q; r] from this step, the result is [r; q; p].
                foreach (var binding in step.Item2)
                    bindings = FSharpList<SrcBind>.Cons(binding, bindings);
                return new Tuple<TransContext, FSharpList<SrcBind>, FSharpList<FSharpExpr>>(step.Item1, bindings, FSharpList<FSharpExpr>.Cons(step.Item3, acc.Item3));
            }
        }

        /// <summary>
        /// It threads the context through TranslateSources and conses each argument's source list.
        /// The outer list is therefore in reverse argument order.
        /// </summary>
        internal sealed class NestedSourceCollector : OptimizedClosures.FSharpFunc<Tuple<TransContext, FSharpList<FSharpList<TransSource>>>, FSharpExpr, Tuple<TransContext, FSharpList<FSharpList<TransSource>>>>
        {
            public override Tuple<TransContext, FSharpList<FSharpList<TransSource>>> Invoke(Tuple<TransContext, FSharpList<FSharpList<TransSource>>> acc, FSharpExpr e)
            {
                var step = TranslateSources(acc.Item1, e);
                return new Tuple<TransContext, FSharpList<FSharpList<TransSource>>>(step.Item1, FSharpList<FSharpList<TransSource>>.Cons(step.Item2, acc.Item2));
            }
        }

        /// <summary>
        /// It passes the context and the expression straight to SubstituteVars.
        /// </summary>
        internal sealed class ContextRewriter : OptimizedClosures.FSharpFunc<TransContext, FSharpExpr, FSharpExpr>
        {
            public override FSharpExpr Invoke(TransContext ctx, FSharpExpr e) => SubstituteVars(ctx, e);
        }

        /// <summary>
        /// This closure and UsageCollector both call CollectLambdaVars with the same arguments, so
        /// they behave the same.
        /// </summary>
        internal sealed class BoundVarCollector : OptimizedClosures.FSharpFunc<FSharpList<FSharpVar>, FSharpExpr, FSharpList<FSharpVar>>
        {
            public override FSharpList<FSharpVar> Invoke(FSharpList<FSharpVar> vars, FSharpExpr e) => CollectLambdaVars(vars, e);
        }

        internal sealed class UsageCollector : OptimizedClosures.FSharpFunc<FSharpList<FSharpVar>, FSharpExpr, FSharpList<FSharpVar>>
        {
            public override FSharpList<FSharpVar> Invoke(FSharpList<FSharpVar> vars, FSharpExpr e) => CollectLambdaVars(vars, e);
        }

        /// <summary>
        /// The isInPath flag is passed through unchanged to CollectPathUsages.
        /// </summary>
        internal sealed class PathUsageCollector : OptimizedClosures.FSharpFunc<FSharpList<FSharpVar>, bool, FSharpExpr, FSharpList<FSharpVar>>
        {
            public override FSharpList<FSharpVar> Invoke(FSharpList<FSharpVar> vars, bool isInPath, FSharpExpr e) => CollectPathUsages(vars, isInPath, e);
        }

        /// <summary>
        /// The isInAggregate flag is passed through unchanged to CollectAggregateUsages.
        /// </summary>
        internal sealed class AggregateUsageCollector : OptimizedClosures.FSharpFunc<FSharpList<FSharpVar>, bool, FSharpExpr, FSharpList<FSharpVar>>
        {
            public override FSharpList<FSharpVar> Invoke(FSharpList<FSharpVar> vars, bool isInAggregate, FSharpExpr e) => CollectAggregateUsages(vars, isInAggregate, e);
        }

        internal sealed class ListReverser : FSharpFunc<FSharpList<TransExpr>, FSharpList<TransExpr>>
        {
            public override FSharpList<TransExpr> Invoke(FSharpList<TransExpr> l) => ListModule.Reverse(l);
        }

        /// <summary>
        /// It is true for any non-empty list, including a list with a single step.
        /// </summary>
        internal sealed class HasTailPredicate : FSharpFunc<FSharpList<TransExpr>, bool>
        {
            public override bool Invoke(FSharpList<TransExpr> l) => !l.IsEmpty;
        }

        /// <summary>
        /// It converts each range through mkRange.
        /// </summary>
        internal sealed class EdgeRangeConverter : FSharpFunc<EdgeRange, EdgeLength>
        {
            public override EdgeLength Invoke(EdgeRange r) => mkRange(r);
        }

        /// <summary>
        /// It maps a step to the variable set GetVariableSet gives for it.
        /// </summary>
        internal sealed class TransExprVarSetSelector : FSharpFunc<TransExpr, FSharpSet<FSharpVar>>
        {
            public override FSharpSet<FSharpVar> Invoke(TransExpr t) => GetVariableSet(t);
        }

        /// <summary>
        /// The variables a step defines.
        /// </summary>
        internal sealed class ForSelectVarsSelector : FSharpFunc<TransExpr, FSharpOption<FSharpList<FSharpVar>>>
        {
            /// <summary>
            /// Every case that returns Some yields the variables the step introduces. A Select
            /// gives its whole intoVars list, and every other step gives None.
            /// </summary>
            public override FSharpOption<FSharpList<FSharpVar>> Invoke(TransExpr t)
            {
                switch (t)
                {
                    // A For introduces its loop variable, held in item2.
                    case TransExpr.For f: return FSharpOption<FSharpList<FSharpVar>>.Some(FSharpList<FSharpVar>.Cons(f.item2, FSharpList<FSharpVar>.Empty));
                    case TransExpr.Select s: return FSharpOption<FSharpList<FSharpVar>>.Some(s._intoVars);
                    case TransExpr.Unwind u: return FSharpOption<FSharpList<FSharpVar>>.Some(FSharpList<FSharpVar>.Cons(u._var, FSharpList<FSharpVar>.Empty));
                    case TransExpr.Path p: return FSharpOption<FSharpList<FSharpVar>>.Some(FSharpList<FSharpVar>.Cons(p._var, FSharpList<FSharpVar>.Empty));
                    case TransExpr.Create c: return FSharpOption<FSharpList<FSharpVar>>.Some(FSharpList<FSharpVar>.Cons(c._var, FSharpList<FSharpVar>.Empty));
                    default: return null;
                }
            }
        }

        /// <summary>
        /// The MATCH of a variable's own source can go when the first step that reads the
        /// variable is a pattern that matches it anyway (a constrain or a named path): that pattern
        /// then carries its label. Any other first reader keeps the MATCH.
        /// </summary>
        internal static FSharpOption<bool> DecideElimination(FSharpVar v, TransExpr t)
        {
            // The three results mean different things. None tells the caller to look at the next
            // step. Some true means the MATCH can go, and Some false means it must stay.
            switch (t)
            {
                // For, Yield and ReadBehaviour steps never decide, whatever variables they hold.
                case TransExpr.For _:
                case TransExpr.Yield _:
                case TransExpr.ReadBehaviour _:
                    return null;
                // A constrain decides only when its body uses v. If it does not use v, it is
                // passed over.
                case TransExpr.Constrain c:
                    return usages(c._body).Contains(v) ? FSharpOption<bool>.Some(true) : null;
                // A named path follows the same rule as a constrain: Some true only when its body
                // uses v.
                case TransExpr.Path p:
                    return usages(p._body).Contains(v) ? FSharpOption<bool>.Some(true) : null;
                default:
                    // Any other step that holds v keeps the MATCH. A step with tag 12 is passed
                    // over, as is a step that does not hold v.
                    return t.Tag != 12 && GetVariableSet(t).Contains(v) ? FSharpOption<bool>.Some(false) : null;
            }
        }

        /// <summary>
        /// It captures v, so DecideElimination can be applied step by step.
        /// </summary>
        internal sealed class VarEliminationMatcher : FSharpFunc<TransExpr, FSharpOption<bool>>
        {
            public FSharpVar v;

            internal VarEliminationMatcher(FSharpVar v)
            {
                this.v = v;
            }

            public override FSharpOption<bool> Invoke(TransExpr t) => DecideElimination(v, t);
        }

        /// <summary>
        /// Its behaviour is identical to VarEliminationMatcher: it calls DecideElimination with the
        /// captured v.
        /// </summary>
        internal sealed class EdgeVarEliminationMatcher : FSharpFunc<TransExpr, FSharpOption<bool>>
        {
            public FSharpVar v;

            internal EdgeVarEliminationMatcher(FSharpVar v)
            {
                this.v = v;
            }

            public override FSharpOption<bool> Invoke(TransExpr t) => DecideElimination(v, t);
        }

        internal sealed class ReturnItemAliasPair : FSharpFunc<ReturnItem, FSharpOption<Tuple<Variable, AstNode>>>
        {
            /// <summary>
            /// Only aliased items give a pair, made of the alias and its expression. An item with
            /// no alias gives None.
            /// </summary>
            public override FSharpOption<Tuple<Variable, AstNode>> Invoke(ReturnItem r) =>
                r._alias != null ? FSharpOption<Tuple<Variable, AstNode>>.Some(new Tuple<Variable, AstNode>(r._alias.Value, r._expression)) : null;
        }

        internal sealed partial class ProjectionFactory
        {
            internal Environment env;
            /// <summary>
            /// Each of these functions takes a list of steps. The first answers yes or no, and the
            /// other two give None when they build no node.
            /// </summary>
            internal FSharpFunc<FSharpList<TransExpr>, bool> hasDistinct;
            internal FSharpFunc<FSharpList<TransExpr>, FSharpOption<AstNode>> tryMkSkip;
            internal FSharpFunc<FSharpList<TransExpr>, FSharpOption<AstNode>> tryMkLimit;
            internal FSharpList<TransExpr> subclauses;
        }
    }
}
