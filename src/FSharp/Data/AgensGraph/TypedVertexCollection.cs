/*
 * Creates typed vertices under the label named by its configuration, either synchronously, as a
 * task or as an F# async. getCreateCommand turns the label's name into the creation query text and
 * binds the property object as the single parameter. Create executes that command and returns the
 * first vertex. The task and async forms pass this collection and their arguments to helper
 * bodies.
 */
namespace FSharp.Data.AgensGraph
{
    using System;
    using Microsoft.FSharp.Core;


    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class TypedVertexCollection<V> : VertexCollection<Vertex<V>>, TypedVertices<V>
    {
        internal Graph graph;
        internal VertexConfiguration configuration;

        internal TypedVertexCollection(Graph graph, VertexConfiguration configuration) : base(graph, configuration)
        {
            this.graph = graph;
            this.configuration = configuration;
        }

        /// <summary>
        /// Executes on the supplied connection, or with None when omitted; SeqModule.Head throws if
        /// no vertex comes back, so callers see an exception rather than null.
        /// </summary>
        Vertex<V> TypedVertices<V>.Create(V properties, [OptionalArgument] FSharpOption<Connection> connection)
            => Microsoft.FSharp.Collections.SeqModule.Head(getCreateCommand(properties).Execute<Vertex<V>>(connection));

        /// <summary>
        /// Builds the creation command without running it, as the edge collection does.
        /// </summary>
        internal GraphCommandExecutor getCreateCommand(V properties)
        {
            var label = this.graph.GetLabel(this.configuration.Name);
            // The query text is built from the returned label's own name rather than from the
            // configuration Name used for the lookup.
            var text = ConfigurationHelpers.vertexCreationQuery.Invoke(label.name);
            // Unlike edge creation, no start or end id is bound; properties is the only parameter
            // and carries Some(true).
            var parameters = Microsoft.FSharp.Collections.ListModule.OfArray(new Parameter[1] { new Parameter<V>("properties", properties, FSharpOption<bool>.Some(true)) });
            return new GraphCommandExecutor(this.graph, text, parameters, null);
        }

        System.Threading.Tasks.Task<Vertex<V>> TypedVertices<V>.CreateAsync(V properties, [OptionalArgument] FSharpOption<Connection> connection, [OptionalArgument] FSharpOption<System.Threading.CancellationToken> cancellationToken)
        {
            // The cancellation token goes to the task body together with the connection.
            return FSharp.Control.Tasks.TaskBuilder.run<Vertex<V>>(new AgensGraphHelpers.CypherTemplates.VertexCreateTaskBody<V>(this, properties, connection, cancellationToken));
        }

        Microsoft.FSharp.Control.FSharpAsync<Vertex<V>> TypedVertices<V>.AsyncCreate(V properties, [OptionalArgument] FSharpOption<Connection> connection)
        {
            // Delay defers creation until the async is run and repeats it on each run.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Vertex<V>>(new AgensGraphHelpers.CypherTemplates.VertexAsyncCreateBody<V>(this, properties, connection));
        }
    }
}
