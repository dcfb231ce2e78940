/*
 * Adds typed vertex creation to a vertex collection, offering it both as a .NET Task and as an F#
 * Async, each driven by a body object given this collection and the properties.
 */
using System;
using System.Data.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Npgsql;
using Microsoft.FSharp.Control;
using System.Threading.Tasks;
using FSharp.Control.Tasks;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    internal class TypedVertexCollection<U, V> : VertexCollection<V>, TypedVertices<V, U> where V : Vertex<U>
    {
        internal VertexConfiguration configuration;

        Task<V> TypedVertices<V, U>.CreateAsync(U properties)
        {
            return TaskBuilder.run<V>(new GraphQueryHelpers.VertexCreationTaskBody<U, V>(this, properties));
        }

        FSharpAsync<V> TypedVertices<V, U>.AsyncCreate(U properties)
        {
            // Delay means the creation body runs only when the returned Async is started, and
            // again on each start.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<V>(new GraphQueryHelpers.VertexCreationAsyncBody<U, V>(this, properties));
        }
    }
}
