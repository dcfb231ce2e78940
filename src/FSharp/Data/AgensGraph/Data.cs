/*
 * Declares the contracts that expose an AgensGraph database to callers: an event context keyed by
 * string, a graph context whose sources can be reached by string or by ushort, schema lookups, AST
 * printing, and typed creation of vertices and edges. Lookups come in pairs: a Get method returns
 * the item directly and a TryGet method returns an F# option for the missing case. Operations that
 * reach the database come in three forms with the same parameters: synchronous, as an F# Async
 * (the Async prefix) and as a .NET Task (the Async suffix).
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Npgsql;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FSharp.Control.Tasks;
using static NpgsqlTypes.NpgsqlDbType;
using System.Text;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Holds event sources keyed by string. The string indexer has both a getter and a setter, so
    /// sources can be assigned through it as well as read.
    /// </summary>
    public interface EventContext : DataContext
    {
        TypeConverterConfiguration DefaultConverterConfiguration { get; }
        IEnumerable<SourceWithConfiguration<EventConfiguration>> EventCollections { get; }
        RootEvents Events { get; }
        /// <summary>
        /// The TryGet form reports a missing key through an F# option. Use it wherever a key may be
        /// absent.
        /// </summary>
        FSharpOption<SourceWithConfiguration<EventConfiguration>> TryGetSource(string p0);
        SourceWithConfiguration<EventConfiguration> GetSource(string p0);
        /// <summary>
        /// The argument counts make F# callers pass RegisterSource's two arguments as separate
        /// curried groups. It returns a T, the type of the second argument, so callers keep the
        /// concrete type without a cast.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        T RegisterSource<T>(string p0, T p1) where T : SourceWithConfiguration<EventConfiguration>;
        SourceWithConfiguration<EventConfiguration> this[string p0] { get; set; }
    }
}

namespace FSharp.Data.AgensGraph
{
    public interface GraphContext : DataContext
    {
        IGraphSchema Schema { get; }
        /// <summary>
        /// Edge and vertex registrations are keyed by ushort. General sources can be reached by
        /// either a string or a ushort key.
        /// </summary>
        GraphLabelRegistration<EdgeConfiguration> GetEdgeRegistration(ushort p0);
        GraphLabelRegistration<VertexConfiguration> GetVertexRegistration(ushort p0);
        TypeConverterConfiguration DefaultConverterConfiguration { get; }
        Vertices<Vertex> Vertex { get; }
        Edges<Edge> Edge { get; }
        IEnumerable<SourceWithConfiguration<VertexConfiguration>> VertexCollections { get; }
        IEnumerable<SourceWithConfiguration<EdgeConfiguration>> EdgeCollections { get; }
        /// <summary>
        /// Here T only has to be a Source, unlike the event context, whose RegisterSource requires
        /// a source with an EventConfiguration.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        T RegisterSource<T>(string p0, T p1) where T : Source;
        GraphLabelRegistration<T> GetGraphLabelRegistration<T>(ushort p0);
        Source GetSource(string p0);
        Source GetSource(ushort p0);
        FSharpOption<Source> TryGetSource(string p0);
        FSharpOption<Source> TryGetSource(ushort p0);
        Source this[string p0] { get; set; }
        /// <summary>
        /// The ushort indexer is read-only; only the string indexer has a setter.
        /// </summary>
        Source this[ushort p0] { get; }
    }
}

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Labels can be fetched by ushort or by string key, and each key type has an option-returning
    /// TryGetLabel counterpart.
    /// </summary>
    public interface IGraphSchema
    {
        GraphLabel GetLabel(ushort p0);
        GraphLabel GetLabel(string p0);
        FSharpOption<GraphLabel> TryGetLabel(ushort p0);
        FSharpOption<GraphLabel> TryGetLabel(string p0);
    }
}

namespace FSharp.Data.AgensGraph
{
    public interface AstNode
    {
        /// <summary>
        /// Appends the node's text to the caller's builder instead of returning a string. An
        /// omitted options argument arrives as null, which is how F# represents None.
        /// </summary>
        void Print(StringBuilder builder, [OptionalArgument] FSharpOption<PrintOptions> options = null);
    }
}

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Internal source that carries a quotation, a query and the graph context it is tied to.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IQuerySource : Source
    {
        FSharpExpr Expr { get; }
        Query Query { get; }
        GraphContext Graph { get; }
    }
}

namespace FSharp.Data.AgensGraph
{
    public interface IRelationalSchema
    {
        TableInfo GetTable(string p0);
    }
}

namespace FSharp.Data.AgensGraph
{
    public interface RootEvents : Source<Event>
    {
        /// <summary>
        /// position and size are optional longs. Leaving them out passes null, the F#
        /// representation of None.
        /// </summary>
        IEnumerable<Event> GetStreamEvents(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null);
        IEnumerable<Event> GetCategoryEvents(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null);
        Event GetLastEvent(string streamName);
        FSharpAsync<IEnumerable<Event>> AsyncGetStreamEvents(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null);
        FSharpAsync<IEnumerable<Event>> AsyncGetCategoryEvents(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null);
        FSharpAsync<Event> AsyncGetLastEvent(string streamName);
        Task<IEnumerable<Event>> GetStreamEventsAsync(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null);
        Task<IEnumerable<Event>> GetCategoryEventsAsync(string streamName, [OptionalArgument] FSharpOption<long> position = null, [OptionalArgument] FSharpOption<long> size = null);
        Task<Event> GetLastEventAsync(string streamName);
        /// <summary>
        /// Takes optional JSON metadata and an optional expected version and returns a long.
        /// AsyncAppend and AppendAsync take the same arguments and differ only in returning an F#
        /// Async or a Task.
        /// </summary>
        long Append<T>(string streamName, T data, string eventType, [OptionalArgument] FSharpOption<Json.JsonValue> metadata = null, [OptionalArgument] FSharpOption<long> expectedVersion = null);
        FSharpAsync<long> AsyncAppend<T>(string streamName, T data, string eventType, [OptionalArgument] FSharpOption<Json.JsonValue> metadata = null, [OptionalArgument] FSharpOption<long> expectedVersion = null);
        Task<long> AppendAsync<T>(string streamName, T data, string eventType, [OptionalArgument] FSharpOption<Json.JsonValue> metadata = null, [OptionalArgument] FSharpOption<long> expectedVersion = null);
    }
}

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Pairs a source with a configuration of type T. The contexts above use it with
    /// EventConfiguration, VertexConfiguration and EdgeConfiguration.
    /// </summary>
    public interface SourceWithConfiguration<T> : Source
    {
        T Configuration { get; }
    }
}

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// E fixes the types VS, U and VE, so the compiler checks Create's three arguments against the
    /// edge type.
    /// </summary>
    public interface TypedEdges<E, VS, U, VE> : Edges<E> where E : Edge<VS, U, VE> where VS : Vertex where VE : Vertex
    {
        E Create(U p0, VS p1, VE p2);
        FSharpAsync<E> AsyncCreate(U p0, VS p1, VE p2);
        Task<E> CreateAsync(U p0, VS p1, VE p2);
    }
}

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// V is a Vertex of U, so Create accepts a U and returns the typed vertex.
    /// </summary>
    public interface TypedVertices<V, U> : Vertices<V> where V : Vertex<U>
    {
        V Create(U p0);
        FSharpAsync<V> AsyncCreate(U p0);
        Task<V> CreateAsync(U p0);
    }
}
