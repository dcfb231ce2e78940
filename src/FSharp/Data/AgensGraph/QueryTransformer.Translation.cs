/*
 * Turns an F# quotation of a graph query into one composed Cypher query with its parameters.
 * TranslateQuery recurses from the outermost builder call down to the innermost source and conses
 * each operation's step in front of the steps it gets back. TranslateFor and TranslateYield handle
 * the for and yield shapes F# emits around custom operations. A TransContext is threaded through
 * every call and returned with the steps. mkGraphQuery then partitions the steps into parts, folds
 * transform over them to build clauses and a Query per part in an Environment, and composes the
 * queries, with bif translating every embedded F# expression into an AstNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace FSharp.Data.AgensGraph
{
    using SrcBind = Tuple<TransSource, Tuple<FSharpVar, FSharpExpr>>;
    using SrcVars = Tuple<TransSource, FSharpList<Tuple<FSharpVar, FSharpExpr>>>;
    using MatchResult = Tuple<TransContext, FSharpList<Tuple<TransSource, FSharpList<Tuple<FSharpVar, FSharpExpr>>>>, FSharpExpr>;

    /// <summary>
    /// The core of the translation: the quoted builder calls become TransExpr steps
    /// (TranslateQuery), the steps of each part become clauses (transform), the F# expressions in
    /// them become Cypher expressions (bif), and the parts are composed into one query.
    /// </summary>
    internal static partial class QueryTransformer
    {
        /// <summary>
        /// Every unsupported shape is reported through this helper. The message ends with the
        /// printed quotation, and the expression itself is also attached as Some, so a caller can
        /// point at the exact node that failed.
        /// </summary>
        static QueryTranslationException Untranslatable(string message, FSharpExpr e) =>
            new QueryTranslationException(message + ": " + e, FSharpOption<FSharpExpr>.Some(e));

        // ---- quotation -> steps ----

        /// <summary>
        /// Walks the builder calls of the quotation and returns the steps in reverse order, with
        /// the context that reached the end (variables, aliases and parameters).
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransExpr>> TranslateQuery(TransContext ctx, FSharpExpr e)
        {
            // Coercions are stripped first, so a boxed or upcast builder expression still matches
            // the let, for, yield and call patterns below.
            e = StripCoerce(e);
            var let = PatternsModule.LetPattern(e);
            // The create case is tested before the plain let below. Otherwise let v = create (...)
            // would be taken as an ordinary variable binding and no Create step would be made.
            if (let != null && TryMatchCreate(let.Value.Item2) != null)
            {
                // let v = create (source, properties): the new vertex or edge is v.
                var create = TryMatchCreate(let.Value.Item2).Value;
                // The source argument is expanded against the context and then evaluated. Only a
                // GraphSource result is accepted, because its item is the vertex or edge
                // description that the Create step records.
                var created = evaluateSource(expand(ctx, create.Item1)) as TransSource.GraphSource;
                if (created == null)
                    throw Untranslatable("Expected a vertex or edge source to create in", create.Item1);
                // The properties are translated before the let body, and the body then continues
                // from the context they return. Anything the properties add to the context is
                // therefore visible to the rest of the query.
                var properties = TranslateTopLevel(ctx, create.Item2);
                var rest = TranslateQuery(properties.Item1, let.Value.Item3);
                // The Create step is appended after the body's steps. Because the list is
                // newest-first, this puts it first in query order. For example, let v = create
                // (...) in a body with a where gives [Where; Create], which is Create then Where
                // in query order.
                return new Tuple<TransContext, FSharpList<TransExpr>>(rest.Item1, ListModule.Append(rest.Item2, FSharpList<TransExpr>.Cons(TransExpr.NewCreate(let.Value.Item1, created.item, NormalizeExpr(properties.Item2)), FSharpList<TransExpr>.Empty)));
            }
            if (let != null)
            {
                // A plain let makes no step of its own. Its value is translated, bound to the let
                // variable in the context, and the body is translated with that extended context.
                var value = TranslateTopLevel(ctx, let.Value.Item2);
                return TranslateQuery(BindVariable(value.Item1, let.Value.Item1, value.Item2), let.Value.Item3);
            }
            // A for and a yield are the shapes F# produces around custom operations. Each has its
            // own translation and returns its own steps.
            var forMatch = TryMatchFor(e);
            if (forMatch != null)
                return TranslateFor(ctx, forMatch.Value.Item1, forMatch.Value.Item2);
            var yieldMatch = TryMatchYield(e);
            if (yieldMatch != null)
                return TranslateYield(ctx, yieldMatch.Value);
            // An empty builder body (Zero) contributes no steps and leaves the context unchanged.
            if (TryMatchBuilderCall("Zero", e) != null)
                return new Tuple<TransContext, FSharpList<TransExpr>>(ctx, FSharpList<TransExpr>.Empty);
            var call = PatternsModule.CallPattern(e);
            // Every remaining shape must be an instance call on GraphQueryBuilder whose first
            // argument is the query so far. A static call, a call declared on another type, or a
            // call with no arguments is rejected.
            if (call == null || call.Value.Item1 == null || call.Value.Item2.DeclaringType != typeof(GraphQueryBuilder) || call.Value.Item3.IsEmpty)
                throw Untranslatable("Unsupported query expression", e);

            // The first argument is translated first, which recurses down to the innermost source.
            // This operation's step is added only after the steps and context of everything before
            // it are known.
            var source = TranslateQuery(ctx, call.Value.Item3.Head);
            var c = source.Item1;
            var steps = source.Item2;
            // The remaining arguments belong to the operation itself: one lambda for most
            // operations, two for Set, and a plain value for Skip and Limit.
            var args = call.Value.Item3.Tail;
            TransExpr step;
            switch (call.Value.Item2.Name)
            {
                case "Where":
                    // The context is passed by ref. Any update the lambda's translation makes
                    // carries into the steps that follow.
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewWhere(body));
                    break;
                case "Select":
                    // The call's shape is checked before translation, and a shape that does not
                    // match is rejected with a message specific to select.
                    if (TryMatchPairCall(e) == null) throw Untranslatable("Unsupported select", e);
                    // The select is built twice. The first build yields the translated body.
                    // SelectVars then gives each item of that body a fresh variable. The step is
                    // rebuilt with those variables, so the operations after the select see the
                    // selected items instead of the earlier variables.
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewSelect(body, FSharpList<FSharpVar>.Empty));
                    c = SelectVars(c, ((TransExpr.Select)step)._body);
                    step = TransExpr.NewSelect(((TransExpr.Select)step)._body, c.varList);
                    break;
                case "Constrain":
                    if (TryMatchTypedPairCall(e) == null) throw Untranslatable("Unsupported constrain", e);
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewConstrain(body));
                    break;
                case "Skip":
                    if (TryMatchIntPairCall(e) == null) throw Untranslatable("Unsupported skip", e);
                    // Skip and Limit take a plain value rather than a lambda. The value is
                    // translated as an expression on its own, with no lambda parameter to relate
                    // to the context's variable.
                    step = TranslateValueStep(ref c, args.Head, TransExpr.NewSkip);
                    break;
                case "Limit":
                    step = TranslateValueStep(ref c, args.Head, TransExpr.NewLimit);
                    break;
                case "OrderBy":
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewOrderBy(body, false));
                    break;
                case "OrderByDesc":
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewOrderBy(body, true));
                    break;
                case "Distinct":
                    // Distinct has no argument of its own beyond the query, so its step carries no
                    // expression.
                    step = TransExpr.Distinct;
                    break;
                case "Set":
                {
                    if (TryMatchTripleCall(e) == null) throw Untranslatable("Unsupported set", e);
                    // Set takes two lambdas: the first picks what is written and the second gives
                    // the value. The first is wrapped in a Where only to reuse
                    // TranslateLambdaStep. Its body is taken back out and paired with the value's
                    // body in the Set step.
                    var key = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewWhere(body));
                    step = TranslateLambdaStep(ref c, args.Tail.Head, body => TransExpr.NewSet(((TransExpr.Where)key)._body, body));
                    break;
                }
                case "Delete":
                    // The flag is the detach choice. It is false here and true for DetachDelete,
                    // and transform passes it on to the DeleteClause.
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewDelete(body, false));
                    break;
                case "DetachDelete":
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewDelete(body, true));
                    break;
                case "Relate":
                    step = TranslateLambdaStep(ref c, args.Head, body => TransExpr.NewRelate(body));
                    break;
                case "ExactlyOne":
                    // Read behaviours carry no expression. transform stores the one it meets in
                    // the Environment, and mkGraphQuery applies it to the rows as they are read.
                    step = TransExpr.NewReadBehaviour(ReadBehaviour.ExactlyOne);
                    break;
                case "ExactlyOneOrNone":
                    step = TransExpr.NewReadBehaviour(ReadBehaviour.ExactlyOneOrNone);
                    break;
                case "First":
                    step = TransExpr.NewReadBehaviour(ReadBehaviour.First);
                    break;
                case "FirstOrNone":
                    step = TransExpr.NewReadBehaviour(ReadBehaviour.FirstOrNone);
                    break;
                default:
                    // Any other GraphQueryBuilder method name fails here, naming the method in the
                    // message.
                    throw Untranslatable("Unsupported query operation " + call.Value.Item2.Name, e);
            }
            // The new step goes in front of the source's steps, which keeps the list newest-first.
            return new Tuple<TransContext, FSharpList<TransExpr>>(c, FSharpList<TransExpr>.Cons(step, steps));
        }

        /// <summary>
        /// create (source, properties): the source and the properties.
        /// </summary>
        static FSharpOption<Tuple<FSharpExpr, FSharpExpr>> TryMatchCreate(FSharpExpr e)
        {
            var call = PatternsModule.CallPattern(StripCoerce(e));
            // Only a static call to QueryOperators.create with exactly two arguments matches,
            // checked after stripping coercions. The pair returned is the source and the
            // properties, in argument order.
            if (call != null && call.Value.Item1 == null && call.Value.Item2.DeclaringType == typeof(QueryOperators) && call.Value.Item2.Name == "create" && call.Value.Item3.Length == 2)
                return FSharpOption<Tuple<FSharpExpr, FSharpExpr>>.Some(new Tuple<FSharpExpr, FSharpExpr>(call.Value.Item3.Head, call.Value.Item3.Tail.Head));
            return null;
        }

        /// <summary>
        /// for vars in source do body: the steps that bind the source's variables, then those of
        /// the body. A source that is itself an earlier part of this query (a for after a custom
        /// operation) is translated inline; a pattern gives a named path.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransExpr>> TranslateFor(TransContext ctx, FSharpExpr source, FSharpExpr body)
        {
            source = StripCoerce(source);
            Tuple<TransContext, FSharpList<TransSource>> sources;
            // A source that is itself a builder expression is the query written before this for.
            // Its steps are translated right here, with the current context.
            if (IsBuilderCall(source))
            {
                // Each for of the earlier part ended in a yield of the variables so far; the last
                // one holds them all, and it is the one the variables of this for are paired with.
                var inline = TranslateQuery(ctx, source);
                // The inline steps are reversed into query order before KeepLastYield. As a
                // result, the yield kept is the one nearest the end of the earlier part.
                sources = new Tuple<TransContext, FSharpList<TransSource>>(inline.Item1, FSharpList<TransSource>.Cons(TransSource.NewInlineSource(KeepLastYield(ListModule.Reverse(inline.Item2))), FSharpList<TransSource>.Empty));
            }
            else if (source.Type.IsGenericType && source.Type.GetGenericTypeDefinition() == typeof(Pattern<>))
            {
                // A Pattern<_> source is not translated at this point. The expression itself
                // becomes a PathSource.
                sources = new Tuple<TransContext, FSharpList<TransSource>>(ctx, FSharpList<TransSource>.Cons(TransSource.NewPathSource(source), FSharpList<TransSource>.Empty));
            }
            else
            {
                // Any other source expression is split by TranslateSources into one or more
                // sources, together with an updated context.
                sources = TranslateSources(ctx, source);
            }
            // A single source is read by LambdaSourceMatcher, which takes the lambda's item lets
            // directly. Several sources go to SourceMatcher, which groups the lets by the source
            // they read.
            var matcher = sources.Item2.Length == 1 ? MakeLambdaSourceMatcher(sources.Item1, sources.Item2) : MakeSourceMatcher(sources.Item1, sources.Item2);
            // Both matchers return null when the body is not a lambda, which is the only failure
            // reported here.
            var matched = matcher.Invoke(body);
            if (matched == null)
                throw Untranslatable("Expected a lambda after the source of a for", body);
            // Each source's group of variables becomes binding steps, such as For and Unwind,
            // starting from the context the matcher returned.
            var bound = TranslateSourceList(matched.Value.Item1, matched.Value.Item2);
            var c = bound.Item1;
            // A list to unwind is an expression like the others: its captured values become
            // parameters.
            var bindingSteps = FSharpList<TransExpr>.Empty;
            // Walking the steps in reverse and consing each one restores their original order, and
            // only Unwind steps are replaced. For example, [For a; Unwind x] comes back as [For a;
            // Unwind x'], with the context threaded through each unwind's translation.
            foreach (var step in ListModule.Reverse(bound.Item2))
            {
                var t = step;
                if (step is TransExpr.Unwind unwind)
                {
                    var list = TranslateTopLevel(c, unwind._body);
                    c = list.Item1;
                    t = TransExpr.NewUnwind(unwind._var, NormalizeExpr(list.Item2));
                }
                bindingSteps = FSharpList<TransExpr>.Cons(t, bindingSteps);
            }
            // The for body is translated after the bindings, so it sees their context. The binding
            // steps are appended after the body's steps, so in the newest-first list they run
            // first.
            var rest = TranslateQuery(c, matched.Value.Item3);
            return new Tuple<TransContext, FSharpList<TransExpr>>(rest.Item1, ListModule.Append(rest.Item2, bindingSteps));
        }

        /// <summary>
        /// Every non-yield step is kept, plus only the last Yield, found from the back and compared
        /// by reference. A list with no yield is returned unchanged. For example, [For a; Yield a;
        /// For b; Yield (a, b)] becomes [For a; For b; Yield (a, b)].
        /// </summary>
        static FSharpList<TransExpr> KeepLastYield(FSharpList<TransExpr> steps)
        {
            var last = ListModule.TryFindBack(FSharpFunc<TransExpr, bool>.FromConverter(t => t is TransExpr.Yield), steps);
            return last == null ? steps : ListModule.Filter(FSharpFunc<TransExpr, bool>.FromConverter(t => !(t is TransExpr.Yield) || ReferenceEquals(t, last.Value)), steps);
        }

        /// <summary>
        /// yield of the variable space (what F# puts at the end of a for) sets the variables the
        /// custom operations after it see; any other yielded value is selected.
        /// </summary>
        internal static Tuple<TransContext, FSharpList<TransExpr>> TranslateYield(TransContext ctx, FSharpExpr x)
        {
            // The yielded value is split into its items by detuple, and each item is checked in
            // turn.
            var items = detuple(StripCoerce(x));
            var vars = FSharpList<FSharpVar>.Empty;
            // The items are walked in reverse and consed, so the resulting variable list follows
            // the items' order.
            foreach (var item in ListModule.Reverse(items))
            {
                var v = PatternsModule.VarPattern(item);
                // As soon as one item is not a variable, the whole yielded value is treated like a
                // select, not only that item. For example, yield (a, a.Name) gives one Select step
                // whose two items each get a ret variable.
                if (v == null)
                {
                    var selected = TranslateTopLevel(ctx, x);
                    var body = NormalizeExpr(selected.Item2);
                    var selectCtx = SelectVars(selected.Item1, body);
                    return new Tuple<TransContext, FSharpList<TransExpr>>(selectCtx, FSharpList<TransExpr>.Cons(TransExpr.NewSelect(body, selectCtx.varList), FSharpList<TransExpr>.Empty));
                }
                // Aliases are resolved here, so the Yield names the variables the context knows
                // rather than the variables of the lambda F# generated.
                vars = FSharpList<FSharpVar>.Cons(ResolveAlias(ctx, v.Value), vars);
            }
            // A yield made only of variables becomes a Yield step, and those variables become the
            // context's variable list.
            return new Tuple<TransContext, FSharpList<TransExpr>>(WithVars(ctx, vars, FSharpList<FSharpVar>.Empty), FSharpList<TransExpr>.Cons(TransExpr.NewYield(vars), FSharpList<TransExpr>.Empty));
        }

        /// <summary>
        /// After a select, the operations that follow see its items: each gets a variable standing
        /// for its expression.
        /// </summary>
        static TransContext SelectVars(TransContext ctx, FSharpExpr body)
        {
            // Each item, in order, gets a new FSharpVar named ret with the item's type, bound in
            // the context to the item's expression. All of these variables share the name ret and
            // differ only as separate instances.
            var vars = FSharpList<FSharpVar>.Empty;
            foreach (var item in ListModule.Reverse(detuple(body)))
            {
                var v = new FSharpVar("ret", item.Type, null);
                ctx = BindVariable(ctx, v, item);
                vars = FSharpList<FSharpVar>.Cons(v, vars);
            }
            // The ret variables replace the context's variable list, so later operations see
            // exactly the selected items.
            return WithVars(ctx, vars, FSharpList<FSharpVar>.Empty);
        }

        /// <summary>
        /// The lambda of a custom operation: its variable (or the items of its tuple) stand for
        /// the variable space; the body is expanded and its captured values made parameters.
        /// </summary>
        static TransExpr TranslateLambdaStep(ref TransContext ctx, FSharpExpr f, Func<FSharpExpr, TransExpr> mk)
        {
            // The operation's argument must be a lambda after stripping coercions. Any other
            // expression is rejected before translation.
            f = StripCoerce(f);
            var lambda = PatternsModule.LambdaPattern(f);
            if (lambda == null)
                throw Untranslatable("Expected a lambda in a query operation", f);
            var param = lambda.Value.Item1;
            // When the context holds exactly one variable and the lambda's parameter is a
            // different variable, bec is given both before translation. With zero or several
            // variables, or when the parameter already is that variable, the context is used as it
            // is.
            if (ctx.varList.Length == 1 && !ctx.varList.Head.Equals(param))
                ctx = bec(ctx, param, ctx.varList.Head);
            // The whole lambda is passed to TranslateTopLevel, not just its body. The translated
            // expression is normalized and given to mk, and the updated context is written back
            // through ref.
            var translated = TranslateTopLevel(ctx, f);
            ctx = translated.Item1;
            return mk(NormalizeExpr(translated.Item2));
        }

        /// <summary>
        /// This is the same as TranslateLambdaStep without the lambda check or the parameter
        /// handling. Skip and Limit use it for their plain values.
        /// </summary>
        static TransExpr TranslateValueStep(ref TransContext ctx, FSharpExpr value, Func<FSharpExpr, TransExpr> mk)
        {
            var translated = TranslateTopLevel(ctx, value);
            ctx = translated.Item1;
            return mk(NormalizeExpr(translated.Item2));
        }

        /// <summary>
        /// The body of a for over several sources (a tuple of sources): the lets that take an item
        /// of the lambda's variable bind the variables of the source at that position.
        /// </summary>
        internal sealed class SourceMatcher : FSharpFunc<FSharpExpr, FSharpOption<MatchResult>>
        {
            /// <summary>
            /// The context and the sources are fixed at construction. Invoke reads them and does
            /// not change them.
            /// </summary>
            public TransContext ctx;
            public FSharpList<TransSource> sources;

            internal SourceMatcher(TransContext ctx, FSharpList<TransSource> sources)
            {
                this.ctx = ctx;
                this.sources = sources;
            }

            public override FSharpOption<MatchResult> Invoke(FSharpExpr e)
            {
                var lambda = PatternsModule.LambdaPattern(e);
                if (lambda == null)
                    return null;
                // UnwrapLetBindings peels lets off the lambda's body and pairs each bound variable
                // with the source it reads. It returns the updated context, those pairs
                // newest-first (reversed on the next line), and the remaining body.
                var unwrapped = UnwrapLetBindings(sources, lambda.Value.Item1, FSharpList<SrcBind>.Empty, ctx, lambda.Value.Item2);
                var bindings = ListModule.Reverse(unwrapped.Item2);
                var groups = FSharpList<SrcVars>.Empty;
                // Each source, in order, collects the bindings whose source is that same object,
                // compared by reference, in binding order. A source with no binding still gets an
                // empty group. For example, sources [s1; s2] with bindings [(s1, a); (s2, b); (s1,
                // c)] give [(s1, [a; c]); (s2, [b])].
                foreach (var source in ListModule.Reverse(sources))
                {
                    var vars = FSharpList<Tuple<FSharpVar, FSharpExpr>>.Empty;
                    foreach (var binding in ListModule.Reverse(bindings))
                        if (ReferenceEquals(binding.Item1, source))
                            vars = FSharpList<Tuple<FSharpVar, FSharpExpr>>.Cons(binding.Item2, vars);
                    groups = FSharpList<SrcVars>.Cons(new SrcVars(source, vars), groups);
                }
                // The match carries the context from UnwrapLetBindings, the groups, and the body
                // left after the lets.
                return FSharpOption<MatchResult>.Some(new MatchResult(unwrapped.Item1, groups, unwrapped.Item3));
            }
        }

        /// <summary>
        /// The body of a for over one source: fun x -> let a = x in ... (or let a = x.Item1 ...
        /// for a source that carries several variables). The lets are the source's variables; the
        /// rest is the body.
        /// </summary>
        internal sealed class LambdaSourceMatcher : FSharpFunc<FSharpExpr, FSharpOption<MatchResult>>
        {
            public TransContext ctx;
            public FSharpList<TransSource> sources;

            internal LambdaSourceMatcher(TransContext ctx, FSharpList<TransSource> sources)
            {
                this.ctx = ctx;
                this.sources = sources;
            }

            public override FSharpOption<MatchResult> Invoke(FSharpExpr e)
            {
                var lambda = PatternsModule.LambdaPattern(e);
                if (lambda == null)
                    return null;
                var param = lambda.Value.Item1;
                // The bindings come from the whole lambda, while the body is found separately by
                // skipping lets just below.
                var bindings = ExtractLambdaBindings(e).Item1;
                var rest = lambda.Value.Item2;
                FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpExpr>> let;
                // Leading lets whose value is a tuple item of the lambda's parameter (let a =
                // x.Item1 ...) are skipped. The remaining expression is the body. The first let of
                // any other kind stops the loop.
                while ((let = PatternsModule.LetPattern(rest)) != null && TryMatchTupleGet<FSharpExpr>(param, let.Value.Item2) != null)
                    rest = let.Value.Item3;
                // When no bindings were found, the lambda's parameter itself is the source's only
                // variable, bound to its own Var expression.
                if (bindings.IsEmpty)
                    bindings = FSharpList<Tuple<FSharpVar, FSharpExpr>>.Cons(new Tuple<FSharpVar, FSharpExpr>(param, FSharpExpr.Var(param)), FSharpList<Tuple<FSharpVar, FSharpExpr>>.Empty);
                // Only the head source is used, which matches how it is chosen in TranslateFor,
                // for a list of exactly one source. The context is passed through unchanged.
                var groups = FSharpList<SrcVars>.Cons(new SrcVars(sources.Head, bindings), FSharpList<SrcVars>.Empty);
                return FSharpOption<MatchResult>.Some(new MatchResult(ctx, groups, rest));
            }
        }

        // ---- steps -> parts ----

        static bool EndsScope(TransExpr t) => t is TransExpr.Select || t is TransExpr.Skip || t is TransExpr.Limit || t is TransExpr.OrderBy || t.IsDistinct;

        /// <summary>
        /// Yield and ReadBehaviour belong with the projection steps, but unlike the EndsScope steps
        /// they never start a new part by themselves.
        /// </summary>
        static bool IsProjectionStep(TransExpr t) => EndsScope(t) || t is TransExpr.Yield || t is TransExpr.ReadBehaviour;

        /// <summary>
        /// Fold step of partition, over the steps in query order: a step that reads or writes the
        /// graph after a projection (select, order, skip, limit, distinct) of the current part
        /// starts a new part; that projection becomes a WITH.
        /// </summary>
        internal sealed class PartitionFolder : OptimizedClosures.FSharpFunc<Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>, TransExpr, Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>>
        {
            /// <summary>
            /// The state holds the pending scope-ending projection, the current part (newest-first)
            /// and the finished parts (newest-first).
            /// </summary>
            public override Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>> Invoke(Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>> state, TransExpr t)
            {
                var pending = state.Item1;
                var current = state.Item2;
                var parts = state.Item3;
                // A projection step joins the current part. A select, order, skip, limit or
                // distinct becomes the pending projection. A yield or read behaviour leaves any
                // earlier pending projection in place.
                if (IsProjectionStep(t))
                    return new Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>(EndsScope(t) ? FSharpOption<TransExpr>.Some(t) : pending, FSharpList<TransExpr>.Cons(t, current), parts);
                // The first non-projection step after a pending projection closes the current part
                // and starts a new part holding just this step, with nothing pending. For example,
                // [For a; Select; For b] gives one part holding For a and Select, and a second
                // part holding For b.
                if (pending != null)
                    return new Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>(null, FSharpList<TransExpr>.Cons(t, FSharpList<TransExpr>.Empty), FSharpList<FSharpList<TransExpr>>.Cons(current, parts));
                // With nothing pending, a reading or writing step simply joins the current part.
                return new Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>(null, FSharpList<TransExpr>.Cons(t, current), parts);
            }
        }

        // ---- F# expressions -> Cypher expressions ----

        internal static readonly AstNode NowNode = new FunctionCall("now", FSharpList<AstNode>.Empty);
        /// <summary>
        /// The default node that bif returns for a Guid.Empty field reference is a literal holding
        /// Guid.Empty's string form, passed into bif as emptyGuid by the helpers below.
        /// </summary>
        internal static readonly AstNode EmptyGuidNode = Value.NewLiteral(Guid.Empty.ToString());

        static FSharpOption<FSharpVar> TryResolveVar(Environment env, FSharpExpr e)
        {
            // Only a bare variable resolves, after stripping coercions. With a context, it is
            // mapped through ResolveAlias, so a pattern uses the query's variable name rather than
            // a lambda parameter's.
            var v = PatternsModule.VarPattern(StripCoerce(e));
            if (v == null)
                return null;
            return FSharpOption<FSharpVar>.Some(env.optionalContext != null ? ResolveAlias(env.optionalContext.Value, v.Value) : v.Value);
        }

        static FSharpOption<Tuple<int, SourceContainer>> TryFindSource(Environment env, FSharpVar v)
        {
            // The lookup is by the variable itself first. If that fails, the first entry in map
            // order whose variable has the same name is taken, which matches a different FSharpVar
            // instance that carries the same name.
            var found = env.sourceMap.TryFind(v);
            if (found != null)
                return found;
            foreach (var entry in env.sourceMap)
                if (entry.Key.Name == v.Name)
                    return FSharpOption<Tuple<int, SourceContainer>>.Some(entry.Value);
            return null;
        }

        static FSharpOption<AstNode> TryFindRecord(Environment env, FSharpVar v)
        {
            // This uses the same two-stage lookup as TryFindSource, by variable first and then by
            // name, over the records of variables whose MATCH was eliminated.
            var found = env.patternRecordMap.TryFind(v);
            if (found != null)
                return found;
            foreach (var entry in env.patternRecordMap)
                if (entry.Key.Name == v.Name)
                    return FSharpOption<AstNode>.Some(entry.Value);
            return null;
        }

        /// <summary>
        /// Maps the compiled names of F# operators, including the custom ones |=|, =~ and @@, to
        /// Cypher binary operators. bif looks them up only for static calls with exactly two
        /// arguments.
        /// </summary>
        static readonly Dictionary<string, BinaryOperator> BinaryOperators = new Dictionary<string, BinaryOperator>
        {
            ["op_Equality"] = BinaryOperator.EqualExpr,
            ["op_Inequality"] = BinaryOperator.NotEqualExpr,
            ["op_LessThan"] = BinaryOperator.LessExpr,
            ["op_LessThanOrEqual"] = BinaryOperator.LessEqualExpr,
            ["op_GreaterThan"] = BinaryOperator.GreaterExpr,
            ["op_GreaterThanOrEqual"] = BinaryOperator.GreaterEqualExpr,
            ["op_Addition"] = BinaryOperator.AddExpr,
            ["op_Subtraction"] = BinaryOperator.SubExpr,
            ["op_Multiply"] = BinaryOperator.MultExpr,
            ["op_Division"] = BinaryOperator.DivExpr,
            ["op_Modulus"] = BinaryOperator.ModExpr,
            ["op_BitwiseAnd"] = BinaryOperator.BitwiseAndExpr,
            ["op_ExclusiveOr"] = BinaryOperator.BitwiseXorExpr,
            ["op_LeftShift"] = BinaryOperator.BitwiseShiftLeftExpr,
            ["op_RightShift"] = BinaryOperator.BitwiseShiftRightExpr,
            ["op_BarEqualsBar"] = BinaryOperator.InExpr,
            ["op_EqualsTwiddle"] = BinaryOperator.RegexMatchExpr,
            ["op_AtAt"] = BinaryOperator.ConcatExpr,
        };

        /// <summary>
        /// Not is the F# not function and becomes a logical NOT. op_LogicalNot is the compiled name
        /// of ~~~ and becomes a bitwise not. bif looks these up only for static calls with one
        /// argument.
        /// </summary>
        static readonly Dictionary<string, UnaryOperator> UnaryOperators = new Dictionary<string, UnaryOperator>
        {
            ["Not"] = UnaryOperator.NotExpr,
            ["op_UnaryNegation"] = UnaryOperator.NegExpr,
            ["op_UnaryPlus"] = UnaryOperator.PosExpr,
            ["op_LogicalNot"] = UnaryOperator.BitwiseNotExpr,
        };

        /// <summary>
        /// The QueryOperators functions that are Cypher functions of the same arguments.
        /// </summary>
        static readonly Dictionary<string, string> QueryFunctions = new Dictionary<string, string>
        {
            ["startVertex"] = "startnode",
            ["endVertex"] = "endnode",
            ["label"] = "label",
            ["labels"] = "labels",
            ["toTsVector"] = "to_tsvector",
            ["toTsQuery"] = "to_tsquery",
        };

        /// <summary>
        /// Builds a Cypher function call with exactly one argument. bif uses it for exists,
        /// shortestpath, allshortestpaths, ltrim and rtrim.
        /// </summary>
        static FunctionCall Function(string name, AstNode arg) => new FunctionCall(name, FSharpList<AstNode>.Cons(arg, FSharpList<AstNode>.Empty));

        /// <summary>
        /// bif accepts these only as instance calls on a string that take exactly one string
        /// argument. Overloads that take a char or a comparison argument fall through to the
        /// unsupported-method error.
        /// </summary>
        static readonly Dictionary<string, BinaryOperator> StringOperators = new Dictionary<string, BinaryOperator>
        {
            ["StartsWith"] = BinaryOperator.StartsWithExpr,
            ["EndsWith"] = BinaryOperator.EndsWithExpr,
            ["Contains"] = BinaryOperator.ContainsExpr,
        };

        /// <summary>
        /// Translates an F# expression of a query (already expanded and parameterized) into a
        /// Cypher expression. now and emptyGuid stand for DateTime.Now and Guid.Empty. Anything
        /// else raises QueryTranslationException.
        /// </summary>
        internal static AstNode bif(Environment env, AstNode now, AstNode emptyGuid, FSharpExpr e)
        {
            // translate is built from the same env, now and emptyGuid, and every subexpression
            // below goes through it.
            var translate = new ExprTranslator(env, now, emptyGuid);
            e = StripCoerce(e);

            // The order of checks matters. Parameter placeholders and the now, UTC now and Guid
            // values are recognised before the generic value and call patterns, which would
            // otherwise match them first.
            var parameter = QueryOperators.TryGetParameterName(e);
            if (parameter != null)
                return Value.NewParam(parameter.Value);
            if (QueryOperators.TryGetNow(e) != null)
                return now;
            // UTC now is the same now node wrapped in timezone with the literal UTC as its first
            // argument.
            if (QueryOperators.TryGetUtcNow(e) != null)
                return new FunctionCall("timezone", FSharpList<AstNode>.Cons(Value.NewLiteral("UTC"), FSharpList<AstNode>.Cons(now, FSharpList<AstNode>.Empty)));
            if (QueryOperators.TryGetGuidField(e) != null)
                return emptyGuid;

            var value = PatternsModule.ValuePattern(e);
            // A null constant becomes Cypher null, and any other constant becomes a literal of its
            // value.
            if (value != null)
                return value.Value.Item1 == null ? Value.Null : Value.NewLiteral(value.Value.Item1);

            var variable = PatternsModule.VarPattern(e);
            if (variable != null)
            {
                var v = variable.Value;
                // With a context, the variable is resolved through its aliases. If the context's
                // exprMap binds it, for example a ret variable made by SelectVars, its bound
                // expression is translated in its place. Otherwise the variable is emitted by
                // name.
                if (env.optionalContext != null)
                {
                    var ctx = env.optionalContext.Value;
                    v = ResolveAlias(ctx, v);
                    var bound = ctx.exprMap.TryFind(v);
                    if (bound != null)
                        return translate.Invoke(bound.Value);
                }
                return Variable.NewVariable(v.Name);
            }

            var graphId = TryMatchGraphIdCase(e);
            if (graphId != null)
                return Value.NewLiteral(graphId.Value);
            var optionCase = TryMatchOptionCaseArgs(e);
            // An option built with no argument (None) becomes null. Some x becomes just the
            // translation of x, with no wrapper around the value.
            if (optionCase != null)
                return optionCase.Value.IsEmpty ? Value.Null : translate.Invoke(optionCase.Value.Head);
            var listItems = TryGetListItems(e);
            // Every item of a list literal is translated in order into a Cypher list.
            if (listItems != null)
                return new ListExpr(ListModule.Map(translate, listItems.Value));

            var optionValue = TryGetOptionValue(e);
            if (optionValue != null)
                return translate.Invoke(optionValue.Value);
            // The three Some tests are tried in turn and the first match wins. They all produce IS
            // NOT NULL on the option, just as the None tests below produce IS NULL.
            var isSome = TryMatchSomeCase(e) ?? TryMatchOptionCallFirst(e) ?? TryMatchOptionProperty("IsSome", e);
            if (isSome != null)
                return new UnaryExpr(UnaryOperator.IsNotNullExpr, translate.Invoke(isSome.Value));
            var isNone = TryMatchNoneCase(e) ?? TryMatchOptionCallSecond(e) ?? TryMatchOptionProperty("IsNone", e);
            if (isNone != null)
                return new UnaryExpr(UnaryOperator.IsNullExpr, translate.Invoke(isNone.Value));

            var tuple = PatternsModule.NewTuplePattern(e);
            if (tuple != null)
                return new TupleExpr(ListModule.Map(translate, tuple.Value));
            // F# gives a record's constructor arguments in field declaration order, the same order
            // GetRecordFields returns. The fields and arguments are therefore walked in step, and
            // each field's property name becomes a key of the map.
            var record = PatternsModule.NewRecordPattern(e);
            if (record != null)
            {
                var fields = FSharpType.GetRecordFields(record.Value.Item1, null);
                var map = MapModule.Empty<string, AstNode>();
                var arg = record.Value.Item2;
                foreach (var field in fields)
                {
                    map = map.Add(new PropertyNameExtractor().Invoke(field), translate.Invoke(arg.Head));
                    arg = arg.Tail;
                }
                return new RecordExpr(map);
            }

            // && and || are matched as derived patterns because F# compiles them to if-then-else.
            // They must come before the IfThenElse pattern, which would otherwise turn them into
            // CASE expressions.
            var andAlso = DerivedPatternsModule.AndAlsoPattern(e);
            if (andAlso != null)
                return new BinaryExpr(translate.Invoke(andAlso.Value.Item1), translate.Invoke(andAlso.Value.Item2), BinaryOperator.AndExpr);
            var orElse = DerivedPatternsModule.OrElsePattern(e);
            if (orElse != null)
                return new BinaryExpr(translate.Invoke(orElse.Value.Item1), translate.Invoke(orElse.Value.Item2), BinaryOperator.OrExpr);
            var ifThenElse = PatternsModule.IfThenElsePattern(e);
            // Every other if-then-else becomes a CASE of the condition, the then-branch and the
            // else-branch.
            if (ifThenElse != null)
                return new CaseExpr(translate.Invoke(ifThenElse.Value.Item1), translate.Invoke(ifThenElse.Value.Item2), translate.Invoke(ifThenElse.Value.Item3));

            // Properties of vertices and edges, and the fields of the records inside them.
            var properties = WritePropertyPattern.Invoke(e);
            // The Properties of a vertex or edge as a whole become properties() of the entity
            // itself.
            if (properties != null)
                return new FunctionCall("properties", FSharpList<AstNode>.Cons(translate.Invoke(properties.Value.Item1), FSharpList<AstNode>.Empty));
            var vertices = QueryOperators.TryGetVerticesProperty(e);
            // A path's vertices and edges map to nodes() and relationships() of the path.
            if (vertices != null)
                return new FunctionCall("nodes", FSharpList<AstNode>.Cons(translate.Invoke(vertices.Value), FSharpList<AstNode>.Empty));
            var edges = QueryOperators.TryGetEdgesProperty(e);
            if (edges != null)
                return new FunctionCall("relationships", FSharpList<AstNode>.Cons(translate.Invoke(edges.Value), FSharpList<AstNode>.Empty));
            var propertyGet = ReadPropertyPattern.Invoke(e);
            if (propertyGet != null)
            {
                // There are four outcomes for a property read. A field read through an entity's
                // Properties becomes a property access on the entity. Id on an entity type becomes
                // id(). A read on a value that is not an entity, not an option and not a string
                // becomes a property access. Anything else is rejected.
                var target = propertyGet.Value.Item1;
                var property = propertyGet.Value.Item2;
                var entityProperties = WritePropertyPattern.Invoke(target);
                if (entityProperties != null)
                    return new PropGet(translate.Invoke(entityProperties.Value.Item1), ToValidPropertyName(property.Name));
                if (IsEntityType(property.DeclaringType) && property.Name == "Id")
                    return new FunctionCall("id", FSharpList<AstNode>.Cons(translate.Invoke(target), FSharpList<AstNode>.Empty));
                if (!IsEntityType(target.Type) && !isOptionDef(target.Type) && target.Type != typeof(string))
                    return new PropGet(translate.Invoke(target), ToValidPropertyName(property.Name));
                throw Untranslatable("Unsupported property " + property.Name, e);
            }

            var call = PatternsModule.CallPattern(e);
            if (call != null)
            {
                var method = call.Value.Item2;
                var args = call.Value.Item3;
                // An erasable call is dropped, and its argument is translated in its place.
                var erased = QueryOperators.TryGetErasableArgument(e);
                if (erased != null)
                    return translate.Invoke(erased.Value);
                var aggregate = QueryOperators.Patterns.TryGetCollectOrAggregate(e);
                // Aggregates are tested before the other call patterns, so an aggregate whose node
                // equals one computed earlier reads that WITH alias rather than computing it
                // again.
                if (aggregate != null)
                {
                    // An aggregate computed by an earlier WITH is read by its alias.
                    AstNode node = new FunctionCall(aggregate.Value.Item1, ListModule.Map(translate, aggregate.Value.Item2));
                    foreach (var pair in env.projectionPairs)
                        if (pair.Item1.Equals(node))
                            return pair.Item2;
                    return node;
                }
                var exists = QueryOperators.Patterns.TryGetExistsArgument(e);
                // These functions take a path pattern, so their argument goes through mkPattern
                // rather than through translate.
                if (exists != null)
                    return Function("exists", mkPattern(env, exists.Value));
                // shortestPath and shortestPathOrNone both become shortestpath. The two only
                // differ outside the Cypher text.
                var shortestPath = QueryOperators.Patterns.TryGetShortestPathArgument(e) ?? QueryOperators.Patterns.TryGetShortestPathOrNoneArgument(e);
                if (shortestPath != null)
                    return Function("shortestpath", mkPattern(env, shortestPath.Value));
                var allShortestPaths = QueryOperators.Patterns.TryGetAllShortestPathsArgument(e);
                if (allShortestPaths != null)
                    return Function("allshortestpaths", mkPattern(env, allShortestPaths.Value));
                var dijkstra = QueryOperators.Patterns.TryGetDijkstraArguments(e);
                if (dijkstra != null)
                    return new FunctionCall("dijkstra", FSharpList<AstNode>.Cons(mkPattern(env, dijkstra.Value.Item1), FSharpList<AstNode>.Cons(translate.Invoke(dijkstra.Value.Item2), ListModule.Map(translate, dijkstra.Value.Item3))));
                if (QueryOperators.TryGetNewGuid(e) != null)
                    return new FunctionCall("gen_random_uuid", FSharpList<AstNode>.Empty);
                var trimStart = QueryOperators.TryGetTrimStartArgument(e);
                if (trimStart != null)
                    return Function("ltrim", translate.Invoke(trimStart.Value));
                var trimEnd = QueryOperators.TryGetTrimEndArgument(e);
                if (trimEnd != null)
                    return Function("rtrim", translate.Invoke(trimEnd.Value));
                // Only methods declared on QueryOperators are looked up in QueryFunctions. All
                // their arguments are translated in order.
                if (method.DeclaringType == typeof(QueryOperators) && QueryFunctions.TryGetValue(method.Name, out var function))
                    return new FunctionCall(function, ListModule.Map(translate, args));
                // A static call is tried as LIKE, then as a binary operator, then as a unary
                // operator. An instance call can only be one of the string operators. A call that
                // matches none of these fails below.
                if (call.Value.Item1 == null)
                {
                    // s =% filter: the LIKE of PostgreSQL.
                    if (args.Length == 2 && method.Name == "op_EqualsPercent")
                        return new FunctionCall("textlike", ListModule.Map(translate, args));
                    if (args.Length == 2 && BinaryOperators.TryGetValue(method.Name, out var binary))
                        return new BinaryExpr(translate.Invoke(args.Head), translate.Invoke(args.Tail.Head), binary);
                    if (args.Length == 1 && UnaryOperators.TryGetValue(method.Name, out var unary))
                        return new UnaryExpr(unary, translate.Invoke(args.Head));
                }
                else if (call.Value.Item1.Value.Type == typeof(string) && args.Length == 1 && args.Head.Type == typeof(string) && StringOperators.TryGetValue(method.Name, out var stringOperator))
                {
                    return new BinaryExpr(translate.Invoke(call.Value.Item1.Value), translate.Invoke(args.Head), stringOperator);
                }
                throw Untranslatable("Unsupported method " + method.DeclaringType.Name + "." + method.Name, e);
            }
            // An edge pattern used as a value, not inside one of the pattern functions above, is
            // emitted as a pattern expression.
            var patternCall = PatternOperators.TryMatchEdgePattern(e);
            if (patternCall != null)
                return mkPattern(env, e);
            throw Untranslatable("Unsupported expression", e);
        }

        /// <summary>
        /// x.IsSome / x.IsNone on an option: the option.
        /// </summary>
        static FSharpOption<FSharpExpr> TryMatchOptionProperty(string name, FSharpExpr e)
        {
            var get = PatternsModule.PropertyGetPattern(e);
            // Two shapes are accepted. One is a property get, where the option is the instance
            // target or else the first index argument. The other is a call to the getter method
            // get_IsSome or get_IsNone on an option type with exactly one argument.
            if (get != null && get.Value.Item2.Name == name && isOptionDef(get.Value.Item2.DeclaringType))
            {
                var target = get.Value.Item1 != null ? get.Value.Item1.Value : get.Value.Item3.IsEmpty ? null : get.Value.Item3.Head;
                if (target != null)
                    return FSharpOption<FSharpExpr>.Some(target);
            }
            var call = PatternsModule.CallPattern(e);
            if (call != null && call.Value.Item2.Name == "get_" + name && isOptionDef(call.Value.Item2.DeclaringType) && call.Value.Item3.Length == 1)
                return FSharpOption<FSharpExpr>.Some(call.Value.Item3.Head);
            return null;
        }

        // ---- patterns ----

        /// <summary>
        /// A source written in a pattern in place of a variable (a -| knows |-> b): its labelled
        /// element, bound to no variable.
        /// </summary>
        static PatternElement TrySourceElement(FSharpExpr e)
        {
            e = StripCoerce(e);
            // Only an expression of a Source type that is not a variable qualifies. A variable is
            // handled as a bound vertex or edge by the callers.
            if (!typeof(Source).IsAssignableFrom(e.Type) || PatternsModule.VarPattern(e) != null)
                return null;
            var named = PatternsModule.ValueWithNamePattern(e);
            // A captured value named in the quotation is used directly. Any other expression is
            // evaluated to obtain the Source.
            var source = (named != null ? named.Value.Item1 : Microsoft.FSharp.Linq.RuntimeHelpers.LeafExpressionConverter.EvaluateQuotation(e)) as Source;
            if (source == null)
                return null;
            var transSource = WrapSource(false, source) as TransSource.GraphSource;
            if (transSource == null)
                return null;
            // The element is built with a placeholder variable named _, and then everything but
            // the first item is cleared from it. For an edge, the fourth and fifth items are kept
            // too. The binding and any properties are dropped.
            var element = SourceElement(new FSharpVar("_", typeof(object), null), transSource.item);
            return element is PatternElement.EdgePattern edge
                ? PatternElement.NewEdgePattern(edge.item1, null, null, edge.item4, edge.item5)
                : PatternElement.NewVertexPattern(((PatternElement.VertexPattern)element).item1, null, null);
        }

        static PatternElement VertexElement(Environment env, FSharpExpr e)
        {
            // A source written in place of the vertex wins over variable lookup, so the element
            // carries no variable.
            var fromSource = TrySourceElement(e);
            if (fromSource != null)
                return fromSource;
            var v = TryResolveVar(env, e);
            if (v == null)
                throw Untranslatable("Expected a vertex variable in a pattern", e);
            // When the variable's own MATCH was eliminated, its stored vertex record supplies the
            // element's first item. The properties are not copied.
            var record = TryFindRecord(env, v.Value);
            if (record != null && record.Value is PatternElement.VertexPattern vertex)
                return PatternElement.NewVertexPattern(vertex.item1, FSharpOption<AstNode>.Some(Variable.NewVariable(v.Value.Name)), null);
            return PatternElement.NewVertexPattern(null, FSharpOption<AstNode>.Some(Variable.NewVariable(v.Value.Name)), null);
        }

        static PatternElement EdgeElement(Environment env, FSharpExpr e, EdgeDirection direction)
        {
            // For an edge written as a source, the direction given by the surrounding operators
            // replaces the one the source element had.
            var fromSource = TrySourceElement(e) as PatternElement.EdgePattern;
            if (fromSource != null)
                return PatternElement.NewEdgePattern(fromSource.item1, null, null, direction, fromSource.item5);
            var v = TryResolveVar(env, e);
            if (v == null)
                throw Untranslatable("Expected an edge variable in a pattern", e);
            var binding = FSharpOption<AstNode>.Some(Variable.NewVariable(v.Value.Name));
            var record = TryFindRecord(env, v.Value);
            // A stored edge record supplies items 1, 3 and 5. The third item carries the
            // properties of a created edge, which lets a relate pattern write them. The direction
            // always comes from the operators.
            if (record != null && record.Value is PatternElement.EdgePattern edge)
                return PatternElement.NewEdgePattern(edge.item1, binding, edge.item3, direction, edge.item5);
            return PatternElement.NewEdgePattern(null, binding, null, direction, null);
        }

        static void CollectPatternElements(Environment env, FSharpExpr e, List<PatternElement> elements)
        {
            e = StripCoerce(e);
            var edgePattern = PatternOperators.TryMatchEdgePattern(e);
            // Any expression that is not an edge pattern is a vertex, which ends this branch of
            // the recursion.
            if (edgePattern == null)
            {
                elements.Add(VertexElement(env, e));
                return;
            }
            var op = edgePattern.Value.Item1;
            // Plain arrows flatten their left side, add an anonymous edge with the arrow's
            // direction, then flatten their right side.
            if (op.IsRightArrow || op.IsLeftArrow || op.IsUndirected)
            {
                CollectPatternElements(env, edgePattern.Value.Item2, elements);
                var direction = op.IsRightArrow ? EdgeDirection.Outbound : op.IsLeftArrow ? EdgeDirection.Inbound : EdgeDirection.Unbound;
                elements.Add(PatternElement.NewEdgePattern(null, null, null, direction, null));
                CollectPatternElements(env, edgePattern.Value.Item3, elements);
                return;
            }
            // x -| e |-> y and its variants: the operators on both sides of the edge give its
            // direction.
            var left = PatternOperators.TryMatchEdgePattern(StripCoerce(edgePattern.Value.Item2));
            // The outer operator's left operand must itself be a bar operator whose right operand
            // is the edge. getEdgeDirection combines the two operators into one direction.
            if (left == null || !(left.Value.Item1.IsRightBar || left.Value.Item1.IsLeftArrowBar))
                throw Untranslatable("Unknown edge pattern", e);
            var edgeDirection = PatternOperators.getEdgeDirection(left.Value.Item1, op);
            // The elements are added as left side, edge, right side. For example, a -| e |-> b
            // adds [a; e; b], so vertices and edges alternate along the chain.
            CollectPatternElements(env, left.Value.Item2, elements);
            elements.Add(EdgeElement(env, left.Value.Item3, edgeDirection));
            CollectPatternElements(env, edgePattern.Value.Item3, elements);
        }

        /// <summary>
        /// A pattern built with the path operators, as one chain of vertices and edges. Variables
        /// whose own MATCH was left out carry their labels here.
        /// </summary>
        internal static PatternExpr mkPattern(Environment env, FSharpExpr e)
        {
            var elements = new List<PatternElement>();
            CollectPatternElements(env, e, elements);
            // The chain is folded from the right: the last element is the tail and each earlier
            // one wraps it, so [a; e; b] becomes Chain(a, Chain(e, b)). The list always has at
            // least one element, because CollectPatternElements either adds one or throws.
            var chain = elements[elements.Count - 1];
            for (int i = elements.Count - 2; i >= 0; i--)
                chain = PatternElement.NewPatternChain(elements[i], chain);
            return new PatternExpr(FSharpList<PatternElement>.Cons(chain, FSharpList<PatternElement>.Empty));
        }

        // ---- projections ----

        internal static FSharpList<OrderByItem> transformOrderByItems(Environment env, FSharpList<TransExpr> subclauses, IDictionary<FSharpExpr, FSharpVar> aliases)
        {
            var items = new List<OrderByItem>();
            foreach (var t in subclauses)
            {
                // Only OrderBy steps are used, in the order they appear. A key found in aliases is
                // ordered by the alias name. Any other key is translated with the default now and
                // Guid nodes.
                if (t is TransExpr.OrderBy order)
                {
                    AstNode key = aliases.TryGetValue(order._expr, out var alias) ? Variable.NewVariable(alias.Name) : bif(env, NowNode, EmptyGuidNode, order._expr);
                    items.Add(OrderByItem.NewOrderByItem(key, FSharpOption<OrderByDirection>.Some(order._desc ? OrderByDirection.Descending : OrderByDirection.Ascending)));
                }
            }
            return ListModule.OfSeq(items);
        }

        /// <summary>
        /// Under DISTINCT, ORDER BY may only use what is returned: a key equal to an aliased item
        /// uses the alias, and any other key is returned as an extra hidden column (named
        /// __hidden__n, which the reader skips) and ordered by that name.
        /// </summary>
        internal static Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>> CollectOrderByAndReturnItems(FSharpMap<Variable, AstNode> aliasMap, FSharpList<OrderByItem> accOrder, FSharpList<ReturnItem> accExtra, FSharpList<OrderByItem> items)
        {
            foreach (var item in items)
            {
                var key = item._expression;
                // A key that is already an alias variable is kept as it is.
                if (key is Variable keyVar && aliasMap.ContainsKey(keyVar))
                {
                    accOrder = FSharpList<OrderByItem>.Cons(item, accOrder);
                    continue;
                }
                Variable alias = null;
                // There is no break, so when several alias entries hold an expression equal to the
                // key, the last one in map order is used.
                foreach (var entry in aliasMap)
                    if (entry.Value.Equals(key))
                        alias = entry.Key;
                if (alias == null)
                {
                    // n is the number of extra items gathered so far. For example, two keys with
                    // no alias, x.age and then x.name, become __hidden__0 and __hidden__1, and the
                    // query is ordered by those names.
                    alias = Variable.NewVariable("__hidden__" + accExtra.Length);
                    accExtra = FSharpList<ReturnItem>.Cons(ReturnItem.NewReturnItem(key, FSharpOption<Variable>.Some(alias)), accExtra);
                }
                accOrder = FSharpList<OrderByItem>.Cons(OrderByItem.NewOrderByItem(alias, item.item2), accOrder);
            }
            // Both accumulators were built newest-first and are reversed here, so the order items
            // and the extra return items follow the input order.
            return new Tuple<FSharpList<OrderByItem>, FSharpList<ReturnItem>>(ListModule.Reverse(accOrder), ListModule.Reverse(accExtra));
        }

        /// <summary>
        /// The items a select returns: one per tuple item, one per record field (named after it),
        /// or the value itself. Scalars are returned as JSON.
        /// </summary>
        static FSharpList<ReturnItem> mkReturnItems(Environment env, FSharpExpr body)
        {
            var toJson = new JsonExprTranslator(env, NowNode, EmptyGuidNode);
            body = StripCoerce(body);
            var items = new List<ReturnItem>();
            var tuple = PatternsModule.NewTuplePattern(body);
            var record = PatternsModule.NewRecordPattern(body);
            // Tuple items are returned without aliases. Record fields are aliased by
            // PropertyColumnNameSelector. Any other body is returned as one unaliased item.
            if (tuple != null)
            {
                foreach (var item in tuple.Value)
                    items.Add(ReturnItem.NewReturnItem(toJson.Invoke(item), null));
            }
            else if (record != null)
            {
                var arg = record.Value.Item2;
                foreach (var field in FSharpType.GetRecordFields(record.Value.Item1, null))
                {
                    items.Add(ReturnItem.NewReturnItem(toJson.Invoke(arg.Head), FSharpOption<Variable>.Some(Variable.NewVariable(new PropertyColumnNameSelector().Invoke(field)))));
                    arg = arg.Tail;
                }
            }
            else
            {
                items.Add(ReturnItem.NewReturnItem(toJson.Invoke(body), null));
            }
            return ListModule.OfSeq(items);
        }

        static FSharpOption<AstNode> FirstValue<T>(Environment env, FSharpList<TransExpr> subclauses, Func<T, FSharpExpr> select) where T : TransExpr
        {
            // Only the first step of type T counts. Its expression is translated, and null means
            // the part has no such step.
            foreach (var t in subclauses)
                if (t is T found)
                    return FSharpOption<AstNode>.Some(bif(env, NowNode, EmptyGuidNode, select(found)));
            return null;
        }

        static Projection mkProjection(Environment env, FSharpList<TransExpr> subclauses)
        {
            // The select is taken, or a yield when there is no select. Only its expression is used
            // for the return items.
            var selected = ProjectionHelper.getSelectOrDefaultYield(subclauses);
            // The items are returned without aliases, so an order key equal to an item is ordered
            // by the expression itself.
            var aliases = new List<Tuple<FSharpExpr, FSharpVar>>();
            // ProjectionFactory receives three callbacks over the steps: whether any step is
            // distinct, the first skip value and the first limit value. The callbacks close over
            // env, so these values are translated with this part's environment.
            var factory = new ProjectionFactory(
                env,
                FSharpFunc<FSharpList<TransExpr>, bool>.FromConverter(steps => ListModule.Exists(FSharpFunc<TransExpr, bool>.FromConverter(t => t.IsDistinct), steps)),
                FSharpFunc<FSharpList<TransExpr>, FSharpOption<AstNode>>.FromConverter(steps => FirstValue<TransExpr.Skip>(env, steps, s => s._expr)),
                FSharpFunc<FSharpList<TransExpr>, FSharpOption<AstNode>>.FromConverter(steps => FirstValue<TransExpr.Limit>(env, steps, l => l._expr)),
                subclauses);
            return factory.Invoke(mkReturnItems(env, selected.Item1), aliases);
        }

        // ---- steps -> clauses ----

        static Environment Update(Environment env, FSharpSet<FSharpVar> defined = null, FSharpList<Query> queries = null, IntermQuery query = null, ReadBehaviour readMode = null, FSharpMap<FSharpVar, AstNode> records = null, FSharpList<Tuple<AstNode, Variable>> projectionPairs = null, bool? isDelete = null) =>
            new Environment(env.sourceMap, defined ?? env.definedVarSet, env.optionalGraph, queries ?? env.queryList, query ?? env.intermQuery, readMode ?? env.readMode, projectionPairs ?? env.projectionPairs, records ?? env.patternRecordMap, env.parameterMap, isDelete ?? env.isDeleteFlag, env.optionalContext);

        /// <summary>
        /// The aggregate calls of a select, and the variables it reads outside them (the
        /// grouping keys).
        /// </summary>
        static void CollectAggregates(Environment env, FSharpExpr e, List<FSharpExpr> aggregates, List<FSharpVar> keys)
        {
            // The walk is depth-first. An aggregate call is collected whole and not descended
            // into, so variables used only inside aggregates never become grouping keys.
            e = StripCoerce(e);
            if (QueryOperators.Patterns.TryGetCollectOrAggregate(e) != null)
            {
                aggregates.Add(e);
                return;
            }
            var shape = ExprShapeModule.ShapePattern(e);
            switch (shape)
            {
                case FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice1Of3 variable:
                {
                    var v = variable.Item;
                    // A variable the context binds, for example a ret variable of a select, is
                    // followed into its bound expression, so its aggregates are found too. Any
                    // other variable becomes a key, and keys are kept unique by name.
                    if (env.optionalContext != null)
                    {
                        v = ResolveAlias(env.optionalContext.Value, v);
                        var bound = env.optionalContext.Value.exprMap.TryFind(v);
                        if (bound != null)
                        {
                            CollectAggregates(env, bound.Value, aggregates, keys);
                            return;
                        }
                    }
                    if (!keys.Exists(k => k.Name == v.Name))
                        keys.Add(v);
                    return;
                }
                case FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice2Of3 lambda:
                    // A lambda's own variable is skipped and only its body is walked.
                    CollectAggregates(env, lambda.Item.Item2, aggregates, keys);
                    return;
                default:
                    // Every other shape has its child expressions walked in turn.
                    foreach (var child in ((FSharpChoice<FSharpVar, Tuple<FSharpVar, FSharpExpr>, Tuple<object, FSharpList<FSharpExpr>>>.Choice3Of3)shape).Item.Item2)
                        CollectAggregates(env, child, aggregates, keys);
                    return;
            }
        }

        /// <summary>
        /// A select with aggregates first computes them in a WITH, next to the variables it
        /// groups by, each aggregate under an alias ret_n; the RETURN reads the aliases.
        /// </summary>
        static Environment CarryAggregates(Environment env, FSharpList<Clause> clauses, FSharpList<TransExpr> subclauses)
        {
            var aggregates = new List<FSharpExpr>();
            var keys = new List<FSharpVar>();
            // Order keys are collected as well, so an aggregate or a grouping variable used only
            // in ORDER BY is still carried through the WITH.
            CollectAggregates(env, ProjectionHelper.getSelectOrDefaultYield(subclauses).Item1, aggregates, keys);
            foreach (var t in subclauses)
                if (t is TransExpr.OrderBy order)
                    CollectAggregates(env, order._expr, aggregates, keys);
            var items = new List<ReturnItem>();
            // The grouping keys come first as plain variables, then each distinct aggregate node
            // under ret_n, where n counts distinct aggregates. Two equal aggregates share ret_0.
            foreach (var key in keys)
                items.Add(ReturnItem.NewReturnItem(Variable.NewVariable(key.Name), null));
            var pairs = new List<Tuple<AstNode, Variable>>();
            foreach (var aggregate in aggregates)
            {
                var node = bif(env, NowNode, EmptyGuidNode, aggregate);
                if (pairs.Exists(pair => pair.Item1.Equals(node)))
                    continue;
                var alias = Variable.NewVariable("ret_" + pairs.Count);
                pairs.Add(new Tuple<AstNode, Variable>(node, alias));
                items.Add(ReturnItem.NewReturnItem(node, FSharpOption<Variable>.Some(alias)));
            }
            // The WITH is a return clause appended to the part's clauses and pushed as a query of
            // its own. The projectionPairs let bif read each aggregate by its alias in the RETURN
            // that follows.
            var with = ProjectionClause.NewReturnClause(Node.Projection(ListModule.OfSeq(items), null, null, null, null));
            var query = new Query(ListModule.Append(clauses, FSharpList<Clause>.Cons(with, FSharpList<Clause>.Empty)));
            return Update(env, queries: FSharpList<Query>.Cons(query, env.queryList), projectionPairs: ListModule.OfSeq(pairs));
        }

        /// <summary>
        /// The pattern element a variable's own MATCH would have had, kept for the pattern that
        /// matches it instead.
        /// </summary>
        static PatternElement SourceElement(FSharpVar v, SourceContainer source)
        {
            // The pattern element is taken from the MATCH clause the variable would have had. When
            // that element is a chain, the element following its first is taken instead.
            var match = (MatchClause)mkMatchClause(v, source);
            var element = ((PatternExpr)match.pattern).PatternItems.Head;
            if (element is PatternElement.PatternChain chain)
                element = ((PatternElement.PatternChain)chain.item2).item1;
            return element;
        }

        /// <summary>
        /// Turns the steps of one part into its clauses and RETURN, and adds the query to the
        /// environment.
        /// </summary>
        internal static Environment transform(Environment env, FSharpList<TransExpr> translations)
        {
            // scope is the number of queries produced before this part, and it is recorded with
            // each source the part registers.
            int scope = env.queryList.Length;
            var clauses = new List<Clause>();
            var projections = new List<TransExpr>();
            var eliminated = new Dictionary<string, bool>();
            // Optional variables are gathered before the main loop, because deciding whether to
            // eliminate a MATCH depends on later optional sources too.
            var optionalVars = new HashSet<string>();
            foreach (var t in translations)
                if (t is TransExpr.For optionalFor && IsOptionalSource(optionalFor.item1))
                    optionalVars.Add(optionalFor.item2.Name);
            for (var rest = translations; !rest.IsEmpty; rest = rest.Tail)
            {
                var t = rest.Head;
                // later holds the steps after the current one. The elimination checks look ahead
                // through it to find the step that could match the variable instead.
                var later = rest.Tail;
                switch (t)
                {
                    case TransExpr.For f:
                    {
                        var v = f.item2;
                        var source = f.item1;
                        // The source is registered under the variable with this part's scope, and
                        // the variable is marked as defined.
                        env = EnvironmentModule.withSources(MapModule.OfList(FSharpList<Tuple<FSharpVar, Tuple<int, SourceContainer>>>.Cons(new Tuple<FSharpVar, Tuple<int, SourceContainer>>(v, new Tuple<int, SourceContainer>(scope, source)), FSharpList<Tuple<FSharpVar, Tuple<int, SourceContainer>>>.Empty)), env);
                        env = Update(env, defined: env.definedVarSet.Add(v));
                        bool eliminate = source is SourceContainer.VertexSource ? canEliminateMatch(v, later) : canEliminateEdgeMatch(v, source, later);
                        // A variable that must match is not left to an OPTIONAL MATCH.
                        if (eliminate && !IsOptionalSource(source))
                        {
                            // The first later step that DecideElimination accepts, a Constrain or
                            // a Path, is checked. If its pattern reads any optional variable, the
                            // MATCH is kept.
                            var decider = ListModule.Find(FSharpFunc<TransExpr, bool>.FromConverter(step => DecideElimination(v, step) != null), later);
                            var body = decider is TransExpr.Constrain dc ? dc._body : ((TransExpr.Path)decider)._body;
                            eliminate = !usages(body).Any(u => optionalVars.Contains(u.Name));
                        }
                        if (eliminate)
                        {
                            // An eliminated variable leaves its element as a pattern record, so
                            // VertexElement and EdgeElement can add its label later. The
                            // eliminated dictionary records whether its source was optional, for
                            // IsOptionalPattern.
                            env = Update(env, records: env.patternRecordMap.Add(v, SourceElement(v, source)));
                            eliminated[v.Name] = IsOptionalSource(source);
                        }
                        else
                        {
                            var match = (MatchClause)mkMatchClause(v, source);
                            // A variable that is kept gets its own MATCH, which is rebuilt with
                            // the optional flag set when its source is optional.
                            clauses.Add(IsOptionalSource(source) ? new MatchClause(true, match.pattern) : match);
                        }
                        break;
                    }
                    case TransExpr.Unwind u:
                    {
                        // UNWIND ends with WITH of its variable alone, so a list that reads no
                        // variable is unwound before the first part's MATCHes.
                        bool independent = scope == 0 && !usages(u._body).Any(v => env.definedVarSet.Contains(v));
                        env = Update(env, defined: env.definedVarSet.Add(u._var));
                        var unwind = new UnwindClause(Variable.NewVariable(u._var.Name), bif(env, NowNode, EmptyGuidNode, u._body));
                        // An independent unwind goes just after any leading UNWIND clauses, so
                        // several independent unwinds keep their order. For example, [MATCH a]
                        // becomes [UNWIND x; MATCH a]. A dependent unwind is appended at the end.
                        clauses.Insert(independent ? clauses.TakeWhile(c => c is UnwindClause).Count() : clauses.Count, unwind);
                        break;
                    }
                    case TransExpr.Path p:
                    {
                        env = Update(env, defined: env.definedVarSet.Add(p._var));
                        var body = StripCoerce(p._body);
                        AstNode target = Variable.NewVariable(p._var.Name);
                        // A dijkstra row: its path and its weight are assigned together.
                        var row = PatternsModule.NewTuplePattern(body);
                        // A tuple body is a dijkstra row. Its second item must be the weight
                        // variable, which is defined too, and the assignment target becomes the
                        // pair of path and weight.
                        if (row != null)
                        {
                            var weight = PatternsModule.VarPattern(row.Value.Tail.Head).Value;
                            env = Update(env, defined: env.definedVarSet.Add(weight));
                            target = new TupleExpr(FSharpList<AstNode>.Cons(target, FSharpList<AstNode>.Cons(Variable.NewVariable(weight.Name), FSharpList<AstNode>.Empty)));
                            body = row.Value.Head;
                        }
                        // A body that is a QueryOperators call, such as a shortest path, goes
                        // through bif. Any other body is a pattern. The MATCH is optional when the
                        // body reads a variable eliminated from an optional source.
                        AstNode path = AsQueryOperator(body) != null ? bif(env, NowNode, EmptyGuidNode, body) : mkPattern(env, body);
                        clauses.Add(new MatchClause(IsOptionalPattern(body, eliminated), new AssignmentStmt(AssignmentOperator.Assign, target, path)));
                        break;
                    }
                    case TransExpr.Constrain c:
                        // A constrain becomes a MATCH of its pattern, optional under the same rule
                        // as a path.
                        clauses.Add(new MatchClause(IsOptionalPattern(c._body, eliminated), mkPattern(env, c._body)));
                        break;
                    case TransExpr.Where w:
                        // Each where becomes its own WhereClause, and WhereClauseMerger later
                        // combines them.
                        clauses.Add(new WhereClause(bif(env, NowNode, EmptyGuidNode, w._body)));
                        break;
                    case TransExpr.Create create:
                    {
                        // A vertex is created where it stands; an edge is created by the relate
                        // pattern that puts it between two vertices.
                        env = EnvironmentModule.withSources(MapModule.OfList(FSharpList<Tuple<FSharpVar, Tuple<int, SourceContainer>>>.Cons(new Tuple<FSharpVar, Tuple<int, SourceContainer>>(create._var, new Tuple<int, SourceContainer>(scope, create._source)), FSharpList<Tuple<FSharpVar, Tuple<int, SourceContainer>>>.Empty)), env);
                        env = Update(env, defined: env.definedVarSet.Add(create._var));
                        var element = SourceElement(create._var, create._source);
                        var properties = FSharpOption<AstNode>.Some(bif(env, NowNode, EmptyGuidNode, create._properties));
                        // A created edge emits no clause. Its record holds the properties until a
                        // relate pattern reaches it through EdgeElement. A vertex becomes a CREATE
                        // of its first two items and the properties.
                        if (element is PatternElement.EdgePattern edge)
                            env = Update(env, records: env.patternRecordMap.Add(create._var, PatternElement.NewEdgePattern(edge.item1, edge.item2, properties, edge.item4, edge.item5)));
                        else
                            clauses.Add(new CreateClause(new PatternExpr(FSharpList<PatternElement>.Cons(PatternElement.NewVertexPattern(((PatternElement.VertexPattern)element).item1, ((PatternElement.VertexPattern)element).item2, properties), FSharpList<PatternElement>.Empty))));
                        break;
                    }
                    case TransExpr.Relate relate:
                        // A relate creates its whole pattern, including any edges recorded by
                        // earlier creates.
                        clauses.Add(new CreateClause(mkPattern(env, relate._body)));
                        break;
                    case TransExpr.Set set:
                    {
                        // The Properties of a vertex or an edge as a whole replace all its
                        // properties.
                        var whole = WritePropertyPattern.Invoke(StripCoerce(set._keyExpr));
                        // A whole Properties key is replaced by its entity, so the entity itself
                        // is assigned. Any other key is translated as it is, for example a
                        // property access.
                        var target = bif(env, NowNode, EmptyGuidNode, whole != null ? whole.Value.Item1 : set._keyExpr);
                        var assignment = new AssignmentStmt(AssignmentOperator.Assign, target, bif(env, NowNode, EmptyGuidNode, set._valueExpr));
                        clauses.Add(new SetClause(FSharpList<AssignmentStmt>.Cons(assignment, FSharpList<AssignmentStmt>.Empty)));
                        break;
                    }
                    case TransExpr.Delete delete:
                        // The delete flag is kept in the Environment and decides later whether the
                        // part returns anything.
                        env = Update(env, isDelete: true);
                        clauses.Add(new DeleteClause(delete._detach, bif(env, NowNode, EmptyGuidNode, delete._expr)));
                        break;
                    case TransExpr.ReadBehaviour r:
                        // A later read behaviour overrides an earlier one. The step is also kept
                        // among the projections.
                        env = Update(env, readMode: r.item);
                        projections.Add(t);
                        break;
                    default:
                        // Any other projection step is collected for the RETURN. A non-projection
                        // step of any other kind raises an error.
                        if (!IsProjectionStep(t))
                            throw new QueryTranslationException("Unsupported query step " + t, null);
                        projections.Add(t);
                        break;
                }
            }
            // WhereClauseMerger folds the clauses into a newest-first list, which is reversed back
            // into clause order.
            var merged = ListModule.Reverse(ListModule.Fold(new WhereClauseMerger(), FSharpList<Clause>.Empty, ListModule.OfSeq(clauses)));
            // Only the last yield of the part's projection steps is kept, as in TranslateFor.
            var subclauses = KeepLastYield(ListModule.OfSeq(projections));
            // A part that ends in a skip, limit or order but yields nothing itself carries on the
            // variables defined so far.
            if (!subclauses.IsEmpty && !ListModule.Exists(FSharpFunc<TransExpr, bool>.FromConverter(s => s is TransExpr.Select || s is TransExpr.Yield), subclauses))
                subclauses = FSharpList<TransExpr>.Cons(TransExpr.NewYield(SetModule.ToList(env.definedVarSet)), subclauses);
            // When the select contains an aggregate, CarryAggregates pushes a query made of the
            // clauses plus a WITH. The clauses are then cleared, so this part's own query holds
            // only its RETURN.
            if (ProjectionHelper.hasSelect(subclauses) && HasAggregate(ProjectionHelper.getSelectOrDefaultYield(subclauses).Item1))
            {
                env = CarryAggregates(env, merged, subclauses);
                merged = FSharpList<Clause>.Empty;
            }
            // A query that deletes returns nothing unless it selects.
            bool returns = env.isDeleteFlag ? ProjectionHelper.hasSelect(subclauses) : ListModule.Exists(FSharpFunc<TransExpr, bool>.FromConverter(s => s is TransExpr.Select || s is TransExpr.Yield), subclauses);
            if (returns)
                merged = ListModule.Append(merged, FSharpList<Clause>.Cons(ProjectionClause.NewReturnClause(mkProjection(env, subclauses)), FSharpList<Clause>.Empty));
            var query = new Query(merged);
            // The query is pushed onto the newest-first queryList, and the part's clauses and
            // projection steps are kept as the IntermQuery.
            return Update(env, queries: FSharpList<Query>.Cons(query, env.queryList), query: new IntermQuery("", merged, subclauses));
        }

        static bool HasAggregate(FSharpExpr e)
        {
            // The keys are collected and discarded. The result is true as soon as one aggregate
            // call appears anywhere in the expression.
            var aggregates = new List<FSharpExpr>();
            CollectAggregates(EnvironmentModule.empty, e, aggregates, new List<FSharpVar>());
            return aggregates.Count > 0;
        }

        static bool IsOptionalPattern(FSharpExpr body, Dictionary<string, bool> eliminated)
        {
            // Only variables eliminated from optional sources count. A variable eliminated from a
            // required source, stored as false, does not make the pattern optional.
            foreach (var v in usages(body))
                if (eliminated.TryGetValue(v.Name, out var optional) && optional)
                    return true;
            return false;
        }

        // ---- the query ----

        /// <summary>
        /// Translates a gql { } quotation into the Cypher query, its parameters and the graph it
        /// runs on, as a source of T.
        /// </summary>
        internal static Source<T> mkGraphQuery<T>(FSharpExpr expr)
        {
            // translate returns the final context together with the steps, and partition splits
            // the steps into parts.
            var translated = translate(EmptyContext, expr);
            var ctx = translated.Item1;
            var parts = partition(translated.Item2);
            var start = EnvironmentModule.empty;
            // The starting environment is the empty one, except that it takes the context's
            // parameters and the context itself. bif uses the context to resolve aliases and bound
            // expressions.
            start = new Environment(start.sourceMap, start.definedVarSet, start.optionalGraph, start.queryList, start.intermQuery, start.readMode, start.projectionPairs, start.patternRecordMap, ctx.parameterMap, start.isDeleteFlag, FSharpOption<TransContext>.Some(ctx));
            // TransformationRunner is folded over the parts in order, carrying the Environment
            // from each part to the next.
            var env = ListModule.Fold(new TransformationRunner(), start, parts);
            // A missing graph after all parts means no source named one, and the query cannot run
            // without a graph.
            if (env.optionalGraph == null)
                throw new QueryTranslationException("A query must read a vertex or edge source of a graph", FSharpOption<FSharpExpr>.Some(expr));
            // queryList is newest-first, so it is reversed into query order before carried items
            // are dropped.
            var queries = DropCarriedItems(ListModule.Reverse(env.queryList));
            var query = QueryComposer.ComposeQueriesWithItems(FSharpList<ReturnItem>.Empty, FSharpList<Query>.Empty, queries);
            var parameters = new List<Parameter>();
            // Each parameter map entry holds a type and a value under its name. A Parameter<> of
            // that type is created by reflection, with null as its third constructor argument.
            foreach (var entry in env.parameterMap)
                parameters.Add((Parameter)Activator.CreateInstance(typeof(Parameter<>).MakeGenericType(entry.Value.Item1), entry.Key, entry.Value.Item2, null));
            var result = new Query<T>(env.optionalGraph.Value, query, parameters, expr);
            // For any read mode other than All, a copy of the graph's converter configuration with
            // the read mode replaced is made. A new command executor then reuses the same command
            // text and parameters.
            if (env.readMode.Tag != ReadBehaviour.Tags.All)
            {
                // The read mode applies to the rows as they are read.
                var config = env.optionalGraph.Value.ConverterConfiguration;
                config = new TypeConverterConfiguration(config.graphOption, config.eventStoreOption, config.unnestEnabled, env.readMode, config.coerceJsonEnabled, config.valuePrinterOption);
                result.commandExecutor = new GraphCommandExecutor(env.optionalGraph.Value, result.commandExecutor.text, parameters, FSharpOption<TypeConverterConfiguration>.Some(config));
            }
            return result;
        }

        /// <summary>
        /// QueryComposer adds what an earlier part returns to the parts after it, so a part other
        /// than the last must not return those variables again.
        /// </summary>
        static FSharpList<Query> DropCarriedItems(FSharpList<Query> queries)
        {
            var carried = new HashSet<string>();
            var result = new List<Query>();
            int i = 0;
            foreach (var query in queries)
            {
                // Only the last query, and any query without a final return projection, are kept
                // untouched.
                bool last = ++i == queries.Length;
                var projection = NodeModule.FindFinalReturnProjection(query);
                if (last || projection == null)
                {
                    result.Add(query);
                    continue;
                }
                var p = projection.Value;
                // Unaliased variable items that an earlier part already returned are dropped.
                // Every kept item's alias, or else its variable name, is added to carried. For
                // example, if part 1 returns a and b and part 2 returns a and c, part 2 keeps only
                // c.
                var kept = ListModule.Filter(FSharpFunc<ReturnItem, bool>.FromConverter(r => !(r._alias == null && r._expression is Variable v && carried.Contains(v.item))), p._projections);
                foreach (var r in kept)
                    carried.Add(r._alias != null ? r._alias.Value.item : r._expression is Variable v ? v.item : "");
                var rewritten = new Projection(p._distinct, kept, p._skip, p._limit, p._orderBy);
                // The return clause is replaced by the rewritten projection, which keeps distinct,
                // skip, limit and order. All other clauses stay as they were.
                result.Add(new Query(ListModule.Map(FSharpFunc<Clause, Clause>.FromConverter(c => NodeModule.AsReturnProjection(c) != null ? ProjectionClause.NewReturnClause(rewritten) : c), query.clauseList)));
            }
            return ListModule.OfSeq(result);
        }
    }
}
