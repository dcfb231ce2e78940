/*
 * Declares the public contracts for working with an AgensGraph database. DataContext is the common
 * base, extended by Graph for labelled vertex and edge sources and by EventStore for event
 * streams. GraphManager and EventStoreManager hand out those contexts by name. Connection runs
 * command text. The source interfaces tie each source to its context and configuration through
 * SourceWithContext<TContext, TConfig>. Most operations come in three forms: blocking, F# Async,
 * and Task with an optional CancellationToken. Optional arguments are FSharpOption values whose
 * null default is F#'s None.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    using FSharp.Data.AgensGraph.Json;

    /// <summary>
    /// The shared base of Graph and EventStore: each context has a name, the Store it belongs to,
    /// and the converter configuration used for its values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface DataContext
    {
        string Name { get; }
        Store Store { get; }
        TypeConverterConfiguration ConverterConfiguration { get; }
    }

    /// <summary>
    /// A graph of the database: its labels, and the vertex and edge sources bound to them.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Graph : DataContext
    {
        IEnumerable<GraphLabel> Labels { get; }
        /// <summary>
        /// Labels are looked up by their ushort id or by name; the Try forms return None (a null
        /// option) when nothing matches, while the Get forms return the label itself.
        /// </summary>
        FSharpOption<GraphLabel> TryGetLabel(ushort id);
        FSharpOption<GraphLabel> TryGetLabel(string name);
        GraphLabel GetLabel(ushort id);
        GraphLabel GetLabel(string name);
        /// <summary>
        /// Only the sources of these collections whose configuration is a VertexConfiguration are
        /// listed here; the edge collections are listed separately below.
        /// </summary>
        IEnumerable<SourceWithContext<Graph, VertexConfiguration>> VertexCollections { get; }
        IEnumerable<SourceWithContext<Graph, EdgeConfiguration>> EdgeCollections { get; }
        /// <summary>
        /// Takes and returns the same type T, so a caller registering a source under a name keeps
        /// its static type.
        /// </summary>
        T RegisterSource<T>(string name, T source);
        Source GetSource(ushort id);
        Source GetSource(string name);
        FSharpOption<Source> TryGetSource(ushort id);
        FSharpOption<Source> TryGetSource(string name);
        /// <summary>
        /// Registrations are found by label id; the vertex and edge forms fix the registration's
        /// type parameter to the matching configuration type.
        /// </summary>
        GraphLabelRegistration<T> GetGraphLabelRegistration<T>(ushort id);
        GraphLabelRegistration<VertexConfiguration> GetVertexRegistration(ushort id);
        GraphLabelRegistration<EdgeConfiguration> GetEdgeRegistration(ushort id);
        /// <summary>
        /// Untyped sources over all vertices and all edges of the graph.
        /// </summary>
        Vertices<Vertex> Vertex { get; }
        Edges<Edge> Edge { get; }
        /// <summary>
        /// Bind turns a typed configuration into a typed source; the edge overload requires both
        /// endpoint types to derive from Vertex.
        /// </summary>
        TypedVertices<U> Bind<U>(VertexConfiguration<Vertex<U>> config);
        TypedEdges<VS, E, VE> Bind<VS, E, VE>(EdgeConfiguration<Edge<VS, E, VE>> config) where VS : Vertex where VE : Vertex;
        /// <summary>
        /// The name indexer can both read and assign a source, while the id indexer can only read
        /// one.
        /// </summary>
        Source this[string name] { get; set; }
        Source this[ushort id] { get; }
    }

    /// <summary>
    /// Gives out Graph contexts by name, blocking, as F# Async, or as a Task; createIfNotExists is
    /// left to the implementation when omitted (None).
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface GraphManager
    {
        Graph GetGraph(string name, [OptionalArgument] FSharpOption<bool> createIfNotExists = null);
        Task<Graph> GetGraphAsync(string name, [OptionalArgument] FSharpOption<bool> createIfNotExists = null, [OptionalArgument] FSharpOption<CancellationToken> ct = null);
        FSharpAsync<Graph> AsyncGetGraph(string name, [OptionalArgument] FSharpOption<bool> createIfNotExists = null);
        Graph this[string name] { get; }
    }

    /// <summary>
    /// An event store: a schema of streams of events, appended with an optional expected
    /// version and read by stream, by category or last event.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface EventStore : DataContext
    {
        /// <summary>
        /// Binding a typed event configuration yields a typed events source for that schema.
        /// </summary>
        TypedEvents<T> Bind<T>(EventConfiguration<Event<T>> configuration);
        FSharpOption<EventConfiguration> TryGetConfiguration(string name);
        EventConfiguration GetConfiguration(string name);
        /// <summary>
        /// position and size bound the slice of the stream that is read, and an optional Connection
        /// can be passed to read through it.
        /// </summary>
        IEnumerable<Event> GetStreamEvents(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null, [OptionalArgument] FSharpOption<Connection> connection = null);
        /// <summary>
        /// Reads by category rather than by a single stream name, with the same optional position,
        /// size and connection.
        /// </summary>
        IEnumerable<Event> GetCategoryEvents(string category, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null, [OptionalArgument] FSharpOption<Connection> connection = null);
        Event GetLastEvent(string streamName, [OptionalArgument] FSharpOption<Connection> connection = null);
        FSharpAsync<IEnumerable<Event>> AsyncGetStreamEvents(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null, [OptionalArgument] FSharpOption<Connection> connection = null);
        FSharpAsync<IEnumerable<Event>> AsyncGetCategoryEvents(string category, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null, [OptionalArgument] FSharpOption<Connection> connection = null);
        FSharpAsync<Event> AsyncGetLastEvent(string streamName, [OptionalArgument] FSharpOption<Connection> connection = null);
        Task<IEnumerable<Event>> GetStreamEventsAsync(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null, [OptionalArgument] FSharpOption<Connection> connection = null, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null);
        Task<IEnumerable<Event>> GetCategoryEventsAsync(string category, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null, [OptionalArgument] FSharpOption<Connection> connection = null, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null);
        Task<Event> GetLastEventAsync(string streamName, [OptionalArgument] FSharpOption<Connection> connection = null, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null);
        /// <summary>
        /// Appends one event of data under eventType to a stream, with optional JSON metadata, an
        /// optional expected version, and an optional connection, and returns a long.
        /// </summary>
        long Append<T>(string streamName, T data, string eventType, [OptionalArgument] FSharpOption<JsonValue> metadata = null, [OptionalArgument] FSharpOption<long> expectedVersion = null, [OptionalArgument] FSharpOption<Connection> connection = null);
        FSharpAsync<long> AsyncAppend<T>(string streamName, T data, string eventType, [OptionalArgument] FSharpOption<JsonValue> metadata = null, [OptionalArgument] FSharpOption<long> expectedVersion = null, [OptionalArgument] FSharpOption<Connection> connection = null);
        Task<long> AppendAsync<T>(string streamName, T data, string eventType, [OptionalArgument] FSharpOption<JsonValue> metadata = null, [OptionalArgument] FSharpOption<long> expectedVersion = null, [OptionalArgument] FSharpOption<Connection> connection = null, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null);
    }

    /// <summary>
    /// Gives out EventStore contexts by name, in blocking, F# Async, and Task forms.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface EventStoreManager
    {
        EventStore GetEventStore(string name, [OptionalArgument] FSharpOption<bool> createIfNotExists = null);
        Task<EventStore> GetEventStoreAsync(string name, [OptionalArgument] FSharpOption<bool> createIfNotExists = null, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null);
        FSharpAsync<EventStore> AsyncGetEventStore(string name, [OptionalArgument] FSharpOption<bool> createIfNotExists = null);
        EventStore this[string name] { get; }
    }

    /// <summary>
    /// An open connection: runs command text with parameters and reads the result as T (Rows of
    /// a type, or Unit). Disposing it closes the connection.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Connection : IDisposable
    {
        /// <summary>
        /// The result type T is chosen by the caller; an optional TypeConverterConfiguration
        /// governs how returned values are converted.
        /// </summary>
        T Execute<T>(string commandText, IEnumerable<Parameter> parameters, [OptionalArgument] FSharpOption<TypeConverterConfiguration> configuration = null);
        FSharpAsync<T> AsyncExecute<T>(string commandText, IEnumerable<Parameter> parameters, [OptionalArgument] FSharpOption<TypeConverterConfiguration> configuration = null);
        Task<T> ExecuteAsync<T>(string commandText, IEnumerable<Parameter> parameters, [OptionalArgument] FSharpOption<TypeConverterConfiguration> configuration = null, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken = null);
    }

    /// <summary>
    /// A graph source is a Source bound to one GraphLabel.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface GraphSource<T> : Source<T>
    {
        GraphLabel Label { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Vertices<T> : GraphSource<T>, SourceWithContext<Graph, VertexConfiguration> { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Edges<T> : GraphSource<T>, SourceWithContext<Graph, EdgeConfiguration>
    {
        /// <summary>
        /// GetSlice and Item are the members F# uses for slice and index syntax, so
        /// edges.[min..max] or edges.[n] produce a variable-length edge source; either bound of the
        /// slice may be omitted.
        /// </summary>
        VariableLengthEdges<T> GetSlice(FSharpOption<int> min, FSharpOption<int> max);
        VariableLengthEdges<T> Item(int hops);
    }

    /// <summary>
    /// Each element is an F# list of T, one entry per edge along a matched path.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface VariableLengthEdges<T> : GraphSource<FSharpList<T>>, SourceWithContext<Graph, VariableLengthEdgeConfiguration> { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Events<T> : Source<T>, SourceWithContext<EventStore, EventConfiguration> { }

    /// <summary>
    /// Pairs the query's AstNode with the F# quotation it was built from.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface QueryConfiguration
    {
        AstNode Query { get; }
        FSharpExpr Expr { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface GraphQuerySource : SourceWithContext<Graph, QueryConfiguration> { }

    /// <summary>
    /// Names the vertex configurations at both ends of the edge, whether it runs both ways, whether
    /// it may be created when missing, its indexes, and the edge configurations it inherits from.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface EdgeConfiguration : RootConfiguration
    {
        VertexConfiguration StartVertexConfiguration { get; }
        VertexConfiguration EndVertexConfiguration { get; }
        bool Bidirectional { get; }
        bool CreateIfNotExists { get; }
        FSharpList<IndexDefinition> Indexes { get; }
        FSharpList<EdgeConfiguration> Inherits { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface EventConfiguration : RootConfiguration { }

    /// <summary>
    /// These generic interfaces add no members; their type parameter records the element type that
    /// Bind uses to pick the typed source.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface VertexConfiguration<T> : VertexConfiguration { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface EdgeConfiguration<T> : EdgeConfiguration { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface EventConfiguration<T> : EventConfiguration { }
}
