/*
 * Builds and checks the query translation environment: withSources adds variables and their
 * sources to the environment's source map, then checks every source again so that all of them come
 * from one graph, which is kept as the environment's current graph. The check folds the source map
 * with SourceUpdateFunc. For each entry, SourceUpdateFunc builds a chain of curried closures
 * (VarResolverFunc, ContextResolverFunc, DataContextAdapter) that ends in GraphMergeFunc, which
 * compares the source's graph with the graph found so far. Each new Environment copies every field
 * of the old one except the one being changed. A second module picks an intermediate query's
 * select projection, or falls back lazily to its yield.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;
using AgensGraphHelpers;
namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Contains functions for working with the query compilation environment
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    internal static partial class EnvironmentModule {
        /// <summary>
        /// Shared starting values, read from TranslationState rather than built here.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Environment empty => TranslationState.EmptyEnvironment;
        /// <summary>
        /// Entries of sources are added one by one with Map.Add, so a variable already in the
        /// source map takes the new tuple. The whole merged map is then validated again, not just
        /// the new entries. For example, adding a vertex source from graph g to an environment with
        /// no graph gives one whose optionalGraph is Some g.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1,1 })]
        internal static Environment withSources(FSharpMap<FSharpVar, Tuple<int, SourceContainer>> sources, Environment env) =>
            validateGraphContext(new Environment(MapModule.Fold(new SourceMapFoldFunc(), sources, env.sourceMap), env.definedVarSet, env.optionalGraph, env.queryList, env.intermQuery, env.readMode, env.projectionPairs, env.patternRecordMap, env.parameterMap, env.isDeleteFlag, env.optionalContext));
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpMap<FSharpVar, Tuple<int, SourceContainer>> Sources => TranslationState.EmptyVariableScopes;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpList<Query> Queries => TranslationState.EmptyQueries;
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpOption<Graph> CurrentGraph => TranslationState.NoGraph;
        /// <summary>
        /// Returns a fresh updater for MapModule.Fold; T is the first item of each source tuple,
        /// which the updater ignores.
        /// </summary>
        internal static FSharpFunc<Environment, FSharpFunc<FSharpVar, FSharpFunc<Tuple<T, SourceContainer>, Environment>>> CreateSourceUpdater<T>() =>
            new SourceUpdateFunc<T>();
        internal static FSharpFunc<FSharpOption<Graph>, FSharpFunc<DataContext, Graph>> CreateGraphMerger(FSharpVar variable) =>
            new GraphMergeFunc(variable);

        /// <summary>
        /// Decides the graph after one source is added. It returns the source's graph when no graph
        /// is recorded yet, or when that graph equals the recorded one; any other case throws. The
        /// stored variable only names the failing source in the exception.
        /// </summary>
        internal sealed class GraphMergeFunc : OptimizedClosures.FSharpFunc<FSharpOption<Graph>, DataContext, Graph> {
            public FSharpVar variable;
            internal GraphMergeFunc(FSharpVar variable) {
                this.variable = variable;
            }
            public override Graph Invoke(FSharpOption<Graph> current, DataContext newer) {
                var newGraph = newer as Graph;
                // Generic F# equality is used here, not reference identity.
                if (newGraph != null && current != null && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(newGraph, current.Value))
                    return newGraph;
                // A null current is how F# represents None, so this is the first source seen.
                if (newGraph != null && current == null) return newGraph;
                // Reached when the source's context is not a Graph or differs from the recorded
                // graph; the offending variable is attached as the expression.
                var exn = $"{variable.Name} is from a different context context. cross-context queries are not supported";
                throw new QueryTranslationException(exn, FSharpOption<FSharpExpr>.Some(FSharpExpr.Var(variable)));
            }
        }

        /// <summary>
        /// Casts the graph to DataContext so it fits the merger's parameter type; the merger then
        /// casts it back to Graph.
        /// </summary>
        internal sealed class DataContextAdapter : FSharpFunc<Graph, Graph> {
            public FSharpFunc<DataContext, Graph> ContextResolver;
            internal DataContextAdapter(FSharpFunc<DataContext, Graph> contextResolver) {
                ContextResolver = contextResolver;
            }
            public override Graph Invoke(Graph graph) => ContextResolver.Invoke((DataContext)graph);
        }

        /// <summary>
        /// Applies the merger to the current graph, then wraps the partly applied result so that it
        /// accepts a Graph.
        /// </summary>
        internal sealed class ContextResolverFunc : FSharpFunc<FSharpOption<Graph>, FSharpFunc<Graph, Graph>> {
            public FSharpFunc<FSharpOption<Graph>, FSharpFunc<DataContext, Graph>> ContextResolver;
            internal ContextResolverFunc(FSharpFunc<FSharpOption<Graph>, FSharpFunc<DataContext, Graph>> contextResolver) {
                ContextResolver = contextResolver;
            }
            public override FSharpFunc<Graph, Graph> Invoke(FSharpOption<Graph> current) =>
                new DataContextAdapter(ContextResolver.Invoke(current));
        }

        /// <summary>
        /// First link of the chain: given a variable, it builds the merger that names it in errors.
        /// </summary>
        internal sealed class VarResolverFunc : FSharpFunc<FSharpVar, FSharpFunc<FSharpOption<Graph>, FSharpFunc<Graph, Graph>>> {
            internal VarResolverFunc() {
            }
            public override FSharpFunc<FSharpOption<Graph>, FSharpFunc<Graph, Graph>> Invoke(FSharpVar variable) =>
                new ContextResolverFunc(CreateGraphMerger(variable));
        }

        internal sealed class SourceUpdateFunc<T> : OptimizedClosures.FSharpFunc<Environment, FSharpVar, Tuple<T, SourceContainer>, Environment> {
            internal SourceUpdateFunc() {
            }
            /// <summary>
            /// One folding step: only optionalGraph changes in the returned environment, and the
            /// first tuple item is ignored.
            /// </summary>
            public override Environment Invoke(Environment cenv, FSharpVar key, Tuple<T, SourceContainer> tupledArg) {
                SourceContainer tupledArg_2 = tupledArg.Item2;
                // Binds the variable and the current graph now, which leaves a function that needs
                // only the source's graph.
                FSharpFunc<Graph, Graph> makeLocalGraph = FSharpFunc<FSharpVar, FSharpOption<Graph>>.InvokeFast(new VarResolverFunc(), key, cenv.optionalGraph);
                Graph context;
                // Any case other than an edge or variable-length source is cast as a vertex
                // source; another case would throw InvalidCastException.
                if (tupledArg_2 is SourceContainer.EdgeSource edgeSource)
                    context = edgeSource.Item1.Context;
                else if (tupledArg_2 is SourceContainer.VleSource vleSource)
                    context = vleSource.Item1.Context;
                else
                    context = ((SourceContainer.VertexSource)tupledArg_2).Item1.Context;
                return new Environment(cenv.sourceMap, cenv.definedVarSet, 
		FSharpOption<Graph>.Some(makeLocalGraph.Invoke(context)), cenv.queryList, cenv.intermQuery, cenv.readMode, 
		cenv.projectionPairs, cenv.patternRecordMap, cenv.parameterMap, cenv.isDeleteFlag, cenv.optionalContext);
            }
        }

        internal sealed partial class SourceMapFoldFunc : OptimizedClosures.FSharpFunc<FSharpMap<FSharpVar, Tuple<int, SourceContainer>>, FSharpVar, Tuple<int, SourceContainer>, FSharpMap<FSharpVar, Tuple<int, SourceContainer>>> {
            internal SourceMapFoldFunc() {
            }
            /// <summary>
            /// Map.Add replaces an existing binding of the key, so for a duplicate variable the
            /// incoming source wins.
            /// </summary>
            public override FSharpMap<FSharpVar, Tuple<int, SourceContainer>> Invoke(FSharpMap<FSharpVar, Tuple<int, SourceContainer>> acc, FSharpVar key, Tuple<int, SourceContainer> value) =>
                acc.Add(key, value);
        }

        /// <summary>
        /// Merges the graph of every source into the environment's graph; a source from another
        /// graph throws QueryTranslationException.
        /// </summary>
        internal static Environment validateGraphContext(Environment env) =>
            MapModule.Fold(CreateSourceUpdater<int>(), env, env.sourceMap);
    }
    /// <summary>
    /// Contains functions for reasoning about intermediate queries
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    internal static partial class IntermQueryModule {
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static IntermQuery empty => TranslationState.EmptyQuery;
        /// <summary>
        /// Prefers the select projection. The thunk runs only when tryGetSelect gives None, so
        /// getYield is not called when a select exists.
        /// </summary>
        internal static Tuple<FSharpExpr, FSharpList<FSharpVar>> getSelectOrDefaultYield(Environment query) =>
            OptionModule.DefaultWith(new QueryEnvironmentThunk(query), ProjectionHelper.tryGetSelect(query.intermQuery.queryProjections));

        internal sealed partial class QueryEnvironmentThunk : FSharpFunc<Unit, Tuple<FSharpExpr, FSharpList<FSharpVar>>> {
            public Environment query;
            internal QueryEnvironmentThunk(Environment query) {
                this.query = query;
            }
            /// <summary>
            /// The captured environment's projections are read when the default is needed, not when
            /// the thunk is built.
            /// </summary>
            public override Tuple<FSharpExpr, FSharpList<FSharpVar>> Invoke(Unit unitVar) =>
                ProjectionHelper.getYield(query.intermQuery.queryProjections);
        }
    }
}
