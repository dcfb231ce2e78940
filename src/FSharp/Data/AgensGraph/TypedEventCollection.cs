/*
 * Appends typed events to named streams in an event store, either as a plain call, an F# async or
 * a task. The plain call forwards straight to the store with this collection's configuration name,
 * the stream name, the data, optional metadata and an optional expected version. The async and
 * task forms pass this collection and the same arguments to helper bodies.
 */
namespace FSharp.Data.AgensGraph
{
    using Json;
    using Microsoft.FSharp.Core;
    using System;
    using System.Threading;


    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class TypedEventCollection<T> : EventCollection<Event<T>>, TypedEvents<T>
    {
        internal TypedEventCollection(EventStore store, EventConfiguration<Event<T>> configuration) : base(store, configuration)
        {
            this.store = store;
            this.configuration = configuration;
        }

        /// <summary>
        /// Returns the long produced by the store's Append; metadata and expectedVersion stay None
        /// when omitted and go through unchanged, with null as the last argument.
        /// </summary>
        long TypedEvents<T>.Append(string streamName, T data, [OptionalArgument] FSharpOption<JsonValue> metadata, [OptionalArgument] FSharpOption<long> expectedVersion)
            => store.Append<T>(streamName, data, configuration.Name, metadata, expectedVersion, null);

        Microsoft.FSharp.Control.FSharpAsync<long> TypedEvents<T>.AsyncAppend(string streamName, T data, [OptionalArgument] FSharpOption<JsonValue> metadata, [OptionalArgument] FSharpOption<long> expectedVersion)
        {
            // Nothing is appended until the returned async is started.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<long>(new AgensGraphHelpers.CypherTemplates.EventAsyncAppendBody<T>(this, streamName, data, metadata, expectedVersion));
        }

        System.Threading.Tasks.Task<long> TypedEvents<T>.AppendAsync(string streamName, T data, [OptionalArgument] FSharpOption<JsonValue> metadata, [OptionalArgument] FSharpOption<long> expectedVersion, [OptionalArgument] FSharpOption<System.Threading.CancellationToken> cancellationToken)
        {
            return FSharp.Control.Tasks.TaskBuilder.run<long>(new AgensGraphHelpers.CypherTemplates.EventAppendTaskBody<T>(this, streamName, data, metadata, expectedVersion, cancellationToken));
        }

        /// <summary>
        /// Declared after the members but assigned in the constructor, so they are set before any
        /// append runs; Append reads both.
        /// </summary>
        internal EventStore store;
        internal EventConfiguration configuration;
    }
}
