/*
 * Creates typed edges between two existing vertices in a graph, either synchronously, as a task or
 * as an F# async. Every route relies on getCreateCommand, which looks up the label named by the
 * configuration, turns it into the creation query text and binds both vertex ids plus the property
 * object. The synchronous path executes that command and keeps the first edge returned. The task
 * and async paths hand this collection and their arguments to helper bodies instead.
 */
namespace FSharp.Data.AgensGraph
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System;
    using System.Threading;


    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class TypedEdgeCollection<VS, E, VE> : EdgeCollection<Edge<VS, E, VE>>, TypedEdges<VS, E, VE>
  where VS : Vertex
  where VE : Vertex
    {
        internal Graph graph;
        internal EdgeConfiguration configuration;

        /// <summary>
        /// The graph and configuration are kept in fields as well as passed to the base, because
        /// getCreateCommand reads them from these fields.
        /// </summary>
        internal TypedEdgeCollection(Graph graph, EdgeConfiguration configuration) : base(graph, configuration)
        {
            this.graph = graph;
            this.configuration = configuration;
        }

        /// <summary>
        /// Runs on the supplied connection, or with None when omitted, and returns the first edge
        /// of the result; SeqModule.Head throws when the query yields no rows, so an empty result
        /// surfaces as an exception rather than a null edge.
        /// </summary>
        Edge<VS, E, VE> TypedEdges<VS, E, VE>.Create(E properties, VS startVertex, VE endVertex, [OptionalArgument] FSharpOption<Connection> connection)
            => SeqModule.Head(getCreateCommand(properties, startVertex, endVertex).Execute<Edge<VS, E, VE>>(connection));

        System.Threading.Tasks.Task<Edge<VS, E, VE>> TypedEdges<VS, E, VE>.CreateAsync(E properties, VS startVertex, VE endVertex, [OptionalArgument] FSharpOption<Connection> connection, [OptionalArgument] FSharpOption<System.Threading.CancellationToken> cancellationToken)
        {
            return FSharp.Control.Tasks.TaskBuilder.run<Edge<VS, E, VE>>(new AgensGraphHelpers.CypherTemplates.EdgeCreateTaskBody<VS, E, VE>(this, properties, startVertex, endVertex, connection, cancellationToken));
        }

        Microsoft.FSharp.Control.FSharpAsync<Edge<VS, E, VE>> TypedEdges<VS, E, VE>.AsyncCreate(E properties, VS startVertex, VE endVertex, [OptionalArgument] FSharpOption<Connection> connection)
        {
            // Delay wraps the body so nothing is created until the returned async is started, and
            // it runs again each time it is started.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Edge<VS, E, VE>>(new AgensGraphHelpers.CypherTemplates.EdgeAsyncCreateBody<VS, E, VE>(this, properties, startVertex, endVertex, connection));
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal GraphCommandExecutor getCreateCommand(E properties, VS startVertex, VE endVertex)
        {
            var label = this.graph.GetLabel(this.configuration.Name);
            var props = ConfigurationHelpers.edgeCreationQuery.Invoke(label.name);
            // startId and endId are read from the vertices' Id values, so both vertices need ids
            // before the call; only the properties parameter passes Some(true), while the two ids
            // pass null there.
            var paramList = ListModule.OfArray(new Parameter[3] { new Parameter<GraphId>("startId", startVertex.Id, null), new Parameter<GraphId>("endId", endVertex.Id, null), new Parameter<E>("properties", properties, FSharpOption<bool>.Some(true)) });
            return new GraphCommandExecutor(this.graph, props, paramList, null);
        }
    }
}
