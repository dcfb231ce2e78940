/*
 * Builds Cypher query text for creating and matching labelled edges and vertices, and defines
 * function objects that serve as the bodies of F# async and task computations. The create bodies
 * ask a typed collection for a create command, run it, and hand back the first returned row
 * through a Seq.head continuation. The event readers run an event collection's query text and
 * parameters with the store's converter configuration and hand the rows back as a sequence. Two
 * view classes expose an edge collection and a typed query through configuration interfaces,
 * forwarding most members and fixing the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FSharp.Control.Tasks;
using FSharp.Data.AgensGraph;
using static FSharp.Data.AgensGraph.ConfigurationHelpers;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace AgensGraphHelpers
{
    /// <summary>
    /// Holds the query templates in static fields plus the function objects below; each function
    /// object keeps the values it needs in public fields set once by its constructor.
    /// </summary>
    internal static class CypherTemplates
    {
        /// <summary>
        /// Assigned to an EdgeQueryFormatter instance in the static constructor; like the other
        /// fields it is readonly, so it is fixed for the process after that.
        /// </summary>
        internal static readonly FSharpFunc<string, string> EdgeNameResolver;
        internal static readonly FSharpFunc<string, string> CreateEdgeTemplate;
        internal static readonly FSharpFunc<string, string> VertexNameResolver;
        internal static readonly FSharpFunc<string, string> CreateVertexTemplate;
        internal static readonly FSharpFunc<string, string> MatchEdgeTemplate;
        internal static readonly FSharpFunc<string, string> MatchVertexTemplate;

        /// <summary>
        /// Runs once before any field is read, so every template and resolver is non-null by the
        /// time callers use it.
        /// </summary>
        static CypherTemplates()
        {
            // The label is joined into the query as text, while @startId, @endId and @properties
            // stay as placeholders to be bound at execution. For label "knows" the body reads
            // "CREATE (a)-[e:knows @properties]->(b)". If either id matches no node, MATCH
            // produces no rows, so nothing is created and no edge comes back.
            CreateEdgeTemplate = FSharpFunc<string, string>.FromConverter(label =>
                "\nMATCH (a), (b) \nWHERE @startId = id(a) and @endId = id(b)\nCREATE (a)-[e:" + label + " @properties]->(b)\nRETURN e;\n");
            EdgeNameResolver = new EdgeQueryFormatter();
            // Same splicing as the edge template: for label "person" the body reads "CREATE
            // (a:person @properties)", and the new vertex is returned as a.
            CreateVertexTemplate = FSharpFunc<string, string>.FromConverter(label =>
                "\nCREATE (a:" + label + " @properties) \nRETURN a;\n");
            VertexNameResolver = new VertexQueryFormatter();
            // Every edge or vertex of a label, the label spliced in as in the create templates.
            MatchEdgeTemplate = FSharpFunc<string, string>.FromConverter(label =>
                "\nMATCH ()-[e:" + label + "]->() \nRETURN e;\n");
            MatchVertexTemplate = FSharpFunc<string, string>.FromConverter(label =>
                "\nMATCH (a:" + label + ") \nRETURN a;\n");
        }

        /// <summary>
        /// Variable length view over the configuration of an edge collection.
        /// </summary>
        internal sealed class VariableLengthEdgeView<T> : VariableLengthEdgeConfiguration where T : Edge
        {
            /// <summary>
            /// The collection whose configuration supplies every forwarded member; read on each
            /// access, not copied.
            /// </summary>
            public EdgeCollection<T> @this;
            /// <summary>
            /// The only value the view owns itself, returned as the variable-length range.
            /// </summary>
            public EdgeRange range;

            /// <summary>
            /// Pairs an edge collection with a range so the pair can be passed wherever a
            /// variable-length edge configuration is expected.
            /// </summary>
            internal VariableLengthEdgeView(EdgeCollection<T> @this, EdgeRange range)
            {
                this.@this = @this;
                this.range = range;
            }

            /// <summary>
            /// Name, type, both endpoint vertex configurations and direction all come straight from
            /// the wrapped collection's configuration.
            /// </summary>
            string RootConfiguration.Name
            {
                get { return @this.configuration.Name; }
            }

            Type RootConfiguration.Type
            {
                get { return @this.configuration.Type; }
            }

            VertexConfiguration EdgeConfiguration.StartVertexConfiguration
            {
                get { return @this.configuration.StartVertexConfiguration; }
            }

            VertexConfiguration EdgeConfiguration.EndVertexConfiguration
            {
                get { return @this.configuration.EndVertexConfiguration; }
            }

            bool EdgeConfiguration.Bidirectional
            {
                get { return @this.configuration.Bidirectional; }
            }

            EdgeRange VariableLengthEdgeConfiguration.Range
            {
                get { return range; }
            }

            /// <summary>
            /// Fixed to false here whatever the wrapped configuration says, so this view never asks
            /// for the edge label to be created.
            /// </summary>
            bool EdgeConfiguration.CreateIfNotExists
            {
                get { return false; }
            }

            /// <summary>
            /// Always empty, so no index definitions travel with the view even if the underlying
            /// configuration has some.
            /// </summary>
            FSharpList<IndexDefinition> EdgeConfiguration.Indexes
            {
                get { return FSharpList<IndexDefinition>.Empty; }
            }

            /// <summary>
            /// Always empty as well; the view reports no inherited edge configurations.
            /// </summary>
            FSharpList<EdgeConfiguration> EdgeConfiguration.Inherits
            {
                get { return FSharpList<EdgeConfiguration>.Empty; }
            }
        }

        /// <summary>
        /// Lets a surrogate parameter be mapped to a Parameter wherever an F# function value is
        /// required, for example in a list map.
        /// </summary>
        internal sealed class ParameterConverter : FSharpFunc<SurrogateParameter, Parameter>
        {
            internal ParameterConverter()
            {
            }

            public override Parameter Invoke(SurrogateParameter parameter)
            {
                return ParameterExtensions.fromSurrogateParameter(parameter);
            }
        }

        /// <summary>
        /// Continuation for the task builder: takes the rows from a create command and makes the
        /// first one the task's result.
        /// </summary>
        internal sealed class FirstVertexStep<V> : FSharpFunc<IEnumerable<Vertex<V>>, TaskBuilder.Step<Vertex<V>>>
        {
            internal FirstVertexStep()
            {
            }

            public override TaskBuilder.Step<Vertex<V>> Invoke(IEnumerable<Vertex<V>> vertices)
            {
                // Seq.head throws ArgumentException on an empty sequence, so a create that returns
                // no rows surfaces as a faulted task, not a default value.
                return TaskBuilder.Step<Vertex<V>>.NewReturn(SeqModule.Head(vertices));
            }
        }

        /// <summary>
        /// Task body for creating one vertex; it is invoked by the task builder, not directly.
        /// </summary>
        internal sealed class VertexCreateTaskBody<V> : FSharpFunc<Unit, TaskBuilder.Step<Vertex<V>>>
        {
            public TypedVertexCollection<V> @this;
            public V properties;
            public FSharpOption<Connection> connection;
            public FSharpOption<CancellationToken> cancellationToken;

            internal VertexCreateTaskBody(TypedVertexCollection<V> @this, V properties, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
            {
                this.@this = @this;
                this.properties = properties;
                this.connection = connection;
                this.cancellationToken = cancellationToken;
            }

            /// <summary>
            /// The command is built from the properties only when the body runs, not when the
            /// object is constructed.
            /// </summary>
            public override TaskBuilder.Step<Vertex<V>> Invoke(Unit unitVar)
            {
                var command = @this.getCreateCommand(properties);
                // Executes with the captured connection and cancellation token options, then binds
                // the row sequence to FirstVertexStep so the task yields the single created
                // vertex.
                return TaskBuilder.bindTask(command.ExecuteAsync<Vertex<V>>(connection, cancellationToken), new FirstVertexStep<V>());
            }
        }

        /// <summary>
        /// Completes an async computation with a vertex already in hand by calling the activation's
        /// success continuation.
        /// </summary>
        internal sealed class VertexResult<V> : FSharpFunc<AsyncActivation<Vertex<V>>, AsyncReturn>
        {
            public Vertex<V> value;

            internal VertexResult(Vertex<V> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Vertex<V>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Async counterpart of FirstVertexStep: picks the first vertex and wraps it in an async
        /// that succeeds with it.
        /// </summary>
        internal sealed class FirstVertexAsync<V> : FSharpFunc<IEnumerable<Vertex<V>>, FSharpAsync<Vertex<V>>>
        {
            internal FirstVertexAsync()
            {
            }

            public override FSharpAsync<Vertex<V>> Invoke(IEnumerable<Vertex<V>> vertices)
            {
                // Throws on an empty sequence, which fails the enclosing async computation.
                var first = SeqModule.Head(vertices);
                return AsyncPrimitives.MakeAsync(new VertexResult<V>(first));
            }
        }

        /// <summary>
        /// Async computation that runs the row query and passes its result to the binder once it
        /// completes.
        /// </summary>
        internal sealed class BindVertexAsync<V> : FSharpFunc<AsyncActivation<Vertex<V>>, AsyncReturn>
        {
            public FSharpAsync<IEnumerable<Vertex<V>>> computation;
            public FSharpFunc<IEnumerable<Vertex<V>>, FSharpAsync<Vertex<V>>> binder;

            internal BindVertexAsync(FSharpAsync<IEnumerable<Vertex<V>>> computation, FSharpFunc<IEnumerable<Vertex<V>>, FSharpAsync<Vertex<V>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Vertex<V>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Async body for creating one vertex; unlike the task body it captures no cancellation
        /// token, and AsyncExecute receives only the connection.
        /// </summary>
        internal sealed class VertexAsyncCreateBody<V> : FSharpFunc<Unit, FSharpAsync<Vertex<V>>>
        {
            public TypedVertexCollection<V> @this;
            public V properties;
            public FSharpOption<Connection> connection;

            internal VertexAsyncCreateBody(TypedVertexCollection<V> @this, V properties, FSharpOption<Connection> connection)
            {
                this.@this = @this;
                this.properties = properties;
                this.connection = connection;
            }

            public override FSharpAsync<Vertex<V>> Invoke(Unit unitVar)
            {
                var command = @this.getCreateCommand(properties);
                var vertices = command.AsyncExecute<Vertex<V>>(connection);
                var binder = new FirstVertexAsync<V>();
                // Nothing is executed here: the returned async runs the command only when started,
                // then reduces the rows to their first vertex.
                return AsyncPrimitives.MakeAsync(new BindVertexAsync<V>(vertices, binder));
            }
        }

        /// <summary>
        /// Edge version of FirstVertexStep: the first returned edge becomes the task result, and an
        /// empty sequence throws.
        /// </summary>
        internal sealed class FirstEdgeStep<VS, E, VE> : FSharpFunc<IEnumerable<Edge<VS, E, VE>>, TaskBuilder.Step<Edge<VS, E, VE>>>
            where VS : Vertex
            where VE : Vertex
        {
            internal FirstEdgeStep()
            {
            }

            public override TaskBuilder.Step<Edge<VS, E, VE>> Invoke(IEnumerable<Edge<VS, E, VE>> edges)
            {
                return TaskBuilder.Step<Edge<VS, E, VE>>.NewReturn(SeqModule.Head(edges));
            }
        }

        /// <summary>
        /// Task body for creating one edge between two given vertices.
        /// </summary>
        internal sealed class EdgeCreateTaskBody<VS, E, VE> : FSharpFunc<Unit, TaskBuilder.Step<Edge<VS, E, VE>>>
            where VS : Vertex
            where VE : Vertex
        {
            public TypedEdgeCollection<VS, E, VE> @this;
            public E properties;
            public VS startVertex;
            public VE endVertex;
            public FSharpOption<Connection> connection;
            public FSharpOption<CancellationToken> cancellationToken;

            internal EdgeCreateTaskBody(TypedEdgeCollection<VS, E, VE> @this, E properties, VS startVertex, VE endVertex, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
            {
                this.@this = @this;
                this.properties = properties;
                this.startVertex = startVertex;
                this.endVertex = endVertex;
                this.connection = connection;
                this.cancellationToken = cancellationToken;
            }

            public override TaskBuilder.Step<Edge<VS, E, VE>> Invoke(Unit unitVar)
            {
                // The command takes the endpoint vertices along with the properties, matching the
                // start and end ids the create-edge template expects.
                var command = @this.getCreateCommand(properties, startVertex, endVertex);
                // Same shape as the vertex task body: execute with connection and token, then keep
                // only the first edge.
                return TaskBuilder.bindTask(command.ExecuteAsync<Edge<VS, E, VE>>(connection, cancellationToken), new FirstEdgeStep<VS, E, VE>());
            }
        }

        /// <summary>
        /// Completes an async edge computation with a ready edge value.
        /// </summary>
        internal sealed class EdgeResult<VS, E, VE> : FSharpFunc<AsyncActivation<Edge<VS, E, VE>>, AsyncReturn>
            where VS : Vertex
            where VE : Vertex
        {
            public Edge<VS, E, VE> value;

            internal EdgeResult(Edge<VS, E, VE> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Edge<VS, E, VE>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Takes the first edge from the rows, throwing on an empty sequence, and wraps it in a
        /// succeeding async.
        /// </summary>
        internal sealed class FirstEdgeAsync<VS, E, VE> : FSharpFunc<IEnumerable<Edge<VS, E, VE>>, FSharpAsync<Edge<VS, E, VE>>>
            where VS : Vertex
            where VE : Vertex
        {
            internal FirstEdgeAsync()
            {
            }

            public override FSharpAsync<Edge<VS, E, VE>> Invoke(IEnumerable<Edge<VS, E, VE>> edges)
            {
                var first = SeqModule.Head(edges);
                return AsyncPrimitives.MakeAsync(new EdgeResult<VS, E, VE>(first));
            }
        }

        /// <summary>
        /// Runs the edge query and feeds its rows to the binder when they arrive.
        /// </summary>
        internal sealed class BindEdgeAsync<VS, E, VE> : FSharpFunc<AsyncActivation<Edge<VS, E, VE>>, AsyncReturn>
            where VS : Vertex
            where VE : Vertex
        {
            public FSharpAsync<IEnumerable<Edge<VS, E, VE>>> computation;
            public FSharpFunc<IEnumerable<Edge<VS, E, VE>>, FSharpAsync<Edge<VS, E, VE>>> binder;

            internal BindEdgeAsync(FSharpAsync<IEnumerable<Edge<VS, E, VE>>> computation, FSharpFunc<IEnumerable<Edge<VS, E, VE>>, FSharpAsync<Edge<VS, E, VE>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Edge<VS, E, VE>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Async body for creating one edge; as with the vertex version, only the connection is
        /// forwarded to AsyncExecute.
        /// </summary>
        internal sealed class EdgeAsyncCreateBody<VS, E, VE> : FSharpFunc<Unit, FSharpAsync<Edge<VS, E, VE>>>
            where VS : Vertex
            where VE : Vertex
        {
            public TypedEdgeCollection<VS, E, VE> @this;
            public E properties;
            public VS startVertex;
            public VE endVertex;
            public FSharpOption<Connection> connection;

            internal EdgeAsyncCreateBody(TypedEdgeCollection<VS, E, VE> @this, E properties, VS startVertex, VE endVertex, FSharpOption<Connection> connection)
            {
                this.@this = @this;
                this.properties = properties;
                this.startVertex = startVertex;
                this.endVertex = endVertex;
                this.connection = connection;
            }

            public override FSharpAsync<Edge<VS, E, VE>> Invoke(Unit unitVar)
            {
                var command = @this.getCreateCommand(properties, startVertex, endVertex);
                var edges = command.AsyncExecute<Edge<VS, E, VE>>(connection);
                var binder = new FirstEdgeAsync<VS, E, VE>();
                // The composed async executes the command and then reduces its rows to the first
                // edge; starting it is left to the caller.
                return AsyncPrimitives.MakeAsync(new BindEdgeAsync<VS, E, VE>(edges, binder));
            }
        }

        /// <summary>
        /// Query configuration view over a typed query.
        /// </summary>
        internal sealed class QueryConfigurationView<T> : QueryConfiguration
        {
            /// <summary>
            /// Source of both members below; they are read from it on each access.
            /// </summary>
            public Query<T> QuerySource;

            internal QueryConfigurationView(Query<T> QuerySource)
            {
                this.QuerySource = QuerySource;
            }

            AstNode QueryConfiguration.Query
            {
                get { return QuerySource.query; }
            }

            FSharpExpr QueryConfiguration.Expr
            {
                get { return QuerySource.expr; }
            }
        }

        /// <summary>
        /// Synchronous read: runs the collection's query text and parameters on the given
        /// connection and returns the rows as a sequence of events.
        /// </summary>
        internal sealed class ExecuteEventsQuery<T> : FSharpFunc<Connection, IEnumerable<T>> where T : Event
        {
            public EventCollection<T> @this;

            internal ExecuteEventsQuery(EventCollection<T> @this)
            {
                this.@this = @this;
            }

            public override IEnumerable<T> Invoke(Connection c)
            {
                // The converter configuration is read from the store at call time and passed as
                // Some, so the store's current settings are used for this query.
                return c.Execute<Rows<T>>(@this.queryText, @this.queryParameters, FSharpOption<TypeConverterConfiguration>.Some(@this.store.ConverterConfiguration));
            }
        }

        /// <summary>
        /// Completes an async read with an events sequence that is already available.
        /// </summary>
        internal sealed class EventsResult<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn> where T : Event
        {
            public IEnumerable<T> value;

            internal EventsResult(IEnumerable<T> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Rows&lt;T&gt; is passed on unchanged, viewed as IEnumerable&lt;T&gt;; no copying or
        /// filtering takes place.
        /// </summary>
        internal sealed class RowsToEvents<T> : FSharpFunc<Rows<T>, FSharpAsync<IEnumerable<T>>> where T : Event
        {
            internal RowsToEvents()
            {
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(Rows<T> rows)
            {
                IEnumerable<T> events = rows;
                return AsyncPrimitives.MakeAsync(new EventsResult<T>(events));
            }
        }

        /// <summary>
        /// Runs the rows query and hands its result to the binder that turns it into events.
        /// </summary>
        internal sealed class BindEventsAsync<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn> where T : Event
        {
            public FSharpAsync<Rows<T>> computation;
            public FSharpFunc<Rows<T>, FSharpAsync<IEnumerable<T>>> binder;

            internal BindEventsAsync(FSharpAsync<Rows<T>> computation, FSharpFunc<Rows<T>, FSharpAsync<IEnumerable<T>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Async body that issues the events query on a specific connection.
        /// </summary>
        internal sealed class ReadEventsAsync<T> : FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> where T : Event
        {
            public EventCollection<T> Events;
            public Connection Connection;

            internal ReadEventsAsync(EventCollection<T> events, Connection connection)
            {
                this.Events = events;
                this.Connection = connection;
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(Unit unitVar)
            {
                // The store's converter configuration is fetched when the body runs, not when the
                // object is built.
                var typeConverterConfiguration = Events.store.ConverterConfiguration;
                var rows = Connection.AsyncExecute<Rows<T>>(Events.queryText, Events.queryParameters, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));
                var binder = new RowsToEvents<T>();
                return AsyncPrimitives.MakeAsync(new BindEventsAsync<T>(rows, binder));
            }
        }

        /// <summary>
        /// Turns a connection into a delayed async read; because of Delay, no query runs until the
        /// async is started, and each start runs the query again.
        /// </summary>
        internal sealed class ReadEventsDeferred<T> : FSharpFunc<Connection, FSharpAsync<IEnumerable<T>>> where T : Event
        {
            public EventCollection<T> Events;

            internal ReadEventsDeferred(EventCollection<T> events)
            {
                this.Events = events;
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(Connection c)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ReadEventsAsync<T>(Events, c));
            }
        }

        /// <summary>
        /// Task-builder continuation that returns the rows as the result sequence without changing
        /// them.
        /// </summary>
        internal sealed class RowsToStep<T> : FSharpFunc<Rows<T>, TaskBuilder.Step<IEnumerable<T>>> where T : Event
        {
            internal RowsToStep()
            {
            }

            public override TaskBuilder.Step<IEnumerable<T>> Invoke(Rows<T> rows)
            {
                return TaskBuilder.Step<IEnumerable<T>>.NewReturn(rows);
            }
        }

        /// <summary>
        /// Task body that issues the events query on a specific connection.
        /// </summary>
        internal sealed class ReadEventsTask<T> : FSharpFunc<Unit, TaskBuilder.Step<IEnumerable<T>>> where T : Event
        {
            public EventCollection<T> Events;
            public Connection Connection;

            internal ReadEventsTask(EventCollection<T> events, Connection connection)
            {
                this.Events = events;
                this.Connection = connection;
            }

            public override TaskBuilder.Step<IEnumerable<T>> Invoke(Unit unitVar)
            {
                var typeConverterConfiguration = Events.store.ConverterConfiguration;
                // Cancellation is passed as None, so this read carries no cancellation token of
                // its own.
                var rows = Connection.ExecuteAsync<Rows<T>>(Events.queryText, Events.queryParameters, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration), FSharpOption<CancellationToken>.None);
                return TaskBuilder.bindTask(rows, new RowsToStep<T>());
            }
        }

        /// <summary>
        /// Turns a connection into a Task of events by running the task body through
        /// TaskBuilder.run, in contrast to the deferred async variant above.
        /// </summary>
        internal sealed class ReadEventsRun<T> : FSharpFunc<Connection, Task<IEnumerable<T>>> where T : Event
        {
            public EventCollection<T> Events;

            internal ReadEventsRun(EventCollection<T> events)
            {
                this.Events = events;
            }

            public override Task<IEnumerable<T>> Invoke(Connection c)
            {
                return TaskBuilder.run(new ReadEventsTask<T>(Events, c));
            }
        }

        /// <summary>
        /// Async body that appends one event to a named stream through the store.
        /// </summary>
        internal sealed class EventAsyncAppendBody<T> : FSharpFunc<Unit, FSharpAsync<long>>
        {
            public TypedEventCollection<T> @this;
            public string streamName;
            public T data;
            public FSharpOption<FSharp.Data.AgensGraph.Json.JsonValue> metadata;
            public FSharpOption<long> expectedVersion;

            internal EventAsyncAppendBody(TypedEventCollection<T> @this, string streamName, T data, FSharpOption<FSharp.Data.AgensGraph.Json.JsonValue> metadata, FSharpOption<long> expectedVersion)
            {
                this.@this = @this;
                this.streamName = streamName;
                this.data = data;
                this.metadata = metadata;
                this.expectedVersion = expectedVersion;
            }

            /// <summary>
            /// Data, metadata and expected version are passed through as given; the collection's
            /// configuration name fills the store's parameter that follows the data, and the call's
            /// result is the long the async yields.
            /// </summary>
            public override FSharpAsync<long> Invoke(Unit unitVar)
            {
                return @this.store.AsyncAppend<T>(streamName, data, @this.configuration.Name, metadata, expectedVersion, null);
            }
        }

        /// <summary>
        /// Task counterpart of the async append, with an added cancellation token option.
        /// </summary>
        internal sealed class EventAppendTaskBody<T> : FSharpFunc<Unit, TaskBuilder.Step<long>>
        {
            public TypedEventCollection<T> @this;
            public string streamName;
            public T data;
            public FSharpOption<FSharp.Data.AgensGraph.Json.JsonValue> metadata;
            public FSharpOption<long> expectedVersion;
            public FSharpOption<CancellationToken> cancellationToken;

            internal EventAppendTaskBody(TypedEventCollection<T> @this, string streamName, T data, FSharpOption<FSharp.Data.AgensGraph.Json.JsonValue> metadata, FSharpOption<long> expectedVersion, FSharpOption<CancellationToken> cancellationToken)
            {
                this.@this = @this;
                this.streamName = streamName;
                this.data = data;
                this.metadata = metadata;
                this.expectedVersion = expectedVersion;
                this.cancellationToken = cancellationToken;
            }

            /// <summary>
            /// NewReturnFrom hands the store's task to the builder, so the step finishes with that
            /// task's long result or its failure; the token is forwarded as given.
            /// </summary>
            public override TaskBuilder.Step<long> Invoke(Unit unitVar)
            {
                return TaskBuilder.Step<long>.NewReturnFrom(@this.store.AppendAsync<T>(streamName, data, @this.configuration.Name, metadata, expectedVersion, null, cancellationToken));
            }
        }
    }
}
