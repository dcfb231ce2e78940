using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// The gql { } builder. Run receives the whole body as a quotation and translates it; the
    /// other members are only there to be quoted, by the exact signatures the translator binds,
    /// and throw when called. F# does not take CustomOperation attributes from a C# assembly, so
    /// the custom operations (where, select, constrain, ...) are declared on these members by the
    /// F# extensions in src/Dsl.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class GraphQueryBuilder
    {
        public GraphQueryBuilder()
        {
        }

        /// <summary>
        /// for x in source do: a vertex, edge or query source, or a list to unwind.
        /// </summary>
        public Source<R> For<T, R>(IEnumerable<T> source, FSharpFunc<T, Source<R>> body) => QueryOperators.unreachable<Source<R>>();

        /// <summary>
        /// for p in pattern do: binds p to each path the pattern matches (a named path).
        /// </summary>
        public Source<R> For<T, R>(Pattern<T> pattern, FSharpFunc<Path, Source<R>> body) => QueryOperators.unreachable<Source<R>>();

        /// <summary>
        /// for p in shortestPath (...) do: binds p to the path a path function returns.
        /// </summary>
        public Source<R> For<R>(Path path, FSharpFunc<Path, Source<R>> body) => QueryOperators.unreachable<Source<R>>();

        public Source<T> Yield<T>(T value) => QueryOperators.unreachable<Source<T>>();

        public Source<T> Zero<T>() => QueryOperators.unreachable<Source<T>>();

        public FSharpExpr<T> Quote<T>(FSharpExpr<T> expr) => expr;

        /// <summary>
        /// Translates the quoted query into Cypher and returns it as a source of its rows.
        /// </summary>
        public Source<T> Run<T>(FSharpExpr<Source<T>> expr) => QueryTransformer.mkGraphQuery<T>(expr);

        public Source<T> Where<T>(Source<T> source, FSharpFunc<T, bool> predicate) => QueryOperators.unreachable<Source<T>>();

        public Source<R> Select<T, R>(Source<T> source, FSharpFunc<T, R> projection) => QueryOperators.unreachable<Source<R>>();

        public Source<T> Constrain<T, R>(Source<T> source, FSharpFunc<T, Pattern<R>> pattern) => QueryOperators.unreachable<Source<T>>();

        public Source<T> Skip<T>(Source<T> source, int count) => QueryOperators.unreachable<Source<T>>();

        public Source<T> Limit<T>(Source<T> source, int count) => QueryOperators.unreachable<Source<T>>();

        public Source<T> OrderBy<T, K>(Source<T> source, FSharpFunc<T, K> key) => QueryOperators.unreachable<Source<T>>();

        public Source<T> OrderByDesc<T, K>(Source<T> source, FSharpFunc<T, K> key) => QueryOperators.unreachable<Source<T>>();

        public Source<T> Distinct<T>(Source<T> source) => QueryOperators.unreachable<Source<T>>();

        public Source<T> Set<T, R>(Source<T> source, FSharpFunc<T, R> key, FSharpFunc<T, R> value) => QueryOperators.unreachable<Source<T>>();
    }
}
