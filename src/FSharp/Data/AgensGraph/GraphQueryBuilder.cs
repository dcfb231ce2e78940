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

        /// <summary>
        /// set key value: SET key = value, where key is a property of a vertex or an edge, or
        /// its Properties as a whole.
        /// </summary>
        public Source<T> Set<T, R>(Source<T> source, FSharpFunc<T, R> key, FSharpFunc<T, R> value) => QueryOperators.unreachable<Source<T>>();

        /// <summary>
        /// delete x: DELETE of a vertex or an edge.
        /// </summary>
        public Source<T> Delete<T, R>(Source<T> source, FSharpFunc<T, R> item) => QueryOperators.unreachable<Source<T>>();

        /// <summary>
        /// detachDelete x: DETACH DELETE of a vertex with its edges.
        /// </summary>
        public Source<T> DetachDelete<T, R>(Source<T> source, FSharpFunc<T, R> item) => QueryOperators.unreachable<Source<T>>();

        /// <summary>
        /// relate (a -| e |-> b): CREATE of the edges of the pattern between bound vertices.
        /// </summary>
        public Source<T> Relate<T, R>(Source<T> source, FSharpFunc<T, Pattern<R>> pattern) => QueryOperators.unreachable<Source<T>>();

        /// <summary>
        /// The read modes: the rows must be exactly one, or at most one (read as an option), or
        /// only the first is read (an option when there may be none).
        /// </summary>
        public Source<T> ExactlyOne<T>(Source<T> source) => QueryOperators.unreachable<Source<T>>();

        public Source<FSharpOption<T>> ExactlyOneOrNone<T>(Source<T> source) => QueryOperators.unreachable<Source<FSharpOption<T>>>();

        public Source<T> First<T>(Source<T> source) => QueryOperators.unreachable<Source<T>>();

        public Source<FSharpOption<T>> FirstOrNone<T>(Source<T> source) => QueryOperators.unreachable<Source<FSharpOption<T>>>();
    }
}
