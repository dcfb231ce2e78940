/*
 * Implements an event store over a database schema. EventStoreImpl builds its SQL text once in the
 * constructor from the store name. Each read or append method then packs its arguments into a
 * named parameter list and hands a closure, the store and an optional caller connection to
 * ConnectionExtensions in synchronous, F# async or Task form. Event configurations are kept by
 * name in a concurrent dictionary that the constructor fills and Bind can extend later. The
 * open-connection helpers reuse a caller's connection when one is given and otherwise open a new
 * one from the store.
 */
#pragma warning disable 1591

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AgensGraphHelpers;
using FSharp.Data.AgensGraph.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// These F# attributes forbid structural equality and comparison, so F# code cannot compare two
    /// registrations with = or sort them.
    /// </summary>
    [NoEquality]
    [NoComparison]
    internal sealed class EventRegistration
    {
        internal EventContextAttribute contextAttribute;
        internal FSharpList<EventConfiguration> eventConfigurations;

        internal EventRegistration(EventContextAttribute attribute, FSharpList<EventConfiguration> registrations)
        {
            contextAttribute = attribute;
            eventConfigurations = registrations;
        }

        internal EventContextAttribute Attribute
        {
            get { return contextAttribute; }
        }

        internal FSharpList<EventConfiguration> Registrations
        {
            get { return eventConfigurations; }
        }

        public override string ToString()
        {
            // "%+A" is the F# structured formatter with non-public members included, so both
            // internal fields appear in the resulting text.
            var format = new PrintfFormat<FSharpFunc<EventRegistration, string>, Unit, string, string>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString(format).Invoke(this);
        }
    }

    internal class EventStoreImpl : EventStore
    {
        /// <summary>
        /// Set once by the constructor, like the query strings below, which embed the schema name
        /// and so stay tied to the name given at construction.
        /// </summary>
        internal Store store;
        internal string name;
        /// <summary>
        /// Keyed by configuration name. The constructor and Bind both write through the indexer, so
        /// a later entry with the same name replaces the earlier one instead of failing.
        /// </summary>
        internal ConcurrentDictionary<string, EventConfiguration> configurationsByName;
        internal string streamEventsQuery;
        internal string categoryEventsQuery;
        internal string lastEventQuery;
        internal string writeEventQuery;
        internal string typeEventsQuery;

        /// <summary>
        /// The queries read and write the events table of the schema named like the store; each
        /// row reads as one event.
        /// </summary>
        internal EventStoreImpl(string name, Store store, FSharpList<EventConfiguration> configurations)
        {
            this.name = name;
            this.store = store;
            configurationsByName = new ConcurrentDictionary<string, EventConfiguration>();
            foreach (EventConfiguration configuration in configurations)
            {
                configurationsByName[configuration.Name] = configuration;
            }
            // The schema cannot be bound as a SQL parameter, so the name is passed through
            // GraphImpl.quoteIdentifier and spliced into the text.
            string schema = GraphImpl.quoteIdentifier(name);
            // Each row is folded into one public.event composite value, with id, data and metadata
            // cast to text. The trailing space lets each WHERE clause be appended directly.
            string select = "SELECT (e.id::text, e.stream_name, e.type, e.position, e.global_position, e.data::text, e.metadata::text, e.time)::public.event AS event FROM " + schema + ".events e ";
            // Reads one stream forward from @position inclusive, at most @size rows. With position
            // 5 and size 3 it returns positions 5, 6 and 7 if they exist.
            streamEventsQuery = select + "WHERE e.stream_name = @stream AND e.position >= @position ORDER BY e.position LIMIT @size;";
            // A category is the stream name up to its first hyphen, so order-1 and order-2 both
            // fall in category order. A name with no hyphen is its own category. Paging uses
            // global_position, so the position given to the category readers is a global position,
            // not a per-stream one.
            categoryEventsQuery = select + "WHERE split_part(e.stream_name, '-', 1) = @stream AND e.global_position >= @position ORDER BY e.global_position LIMIT @size;";
            // Newest event of one stream by descending position, at most one row.
            lastEventQuery = select + "WHERE e.stream_name = @stream ORDER BY e.position DESC LIMIT 1;";
            // Unlike the other reads, this has no position or size bound and returns every event
            // of the type in global order.
            typeEventsQuery = select + "WHERE e.type = @type ORDER BY e.global_position;";
            // Appending goes through the schema's append_event function with five bound values,
            // which createAppendParameters supplies under the same names.
            writeEventQuery = "SELECT " + schema + ".append_event(@stream, @type, @data, @metadata, @version);";
        }

        Store DataContext.Store
        {
            get { return store; }
        }

        string DataContext.Name
        {
            get { return name; }
        }

        TypedEvents<T> EventStore.Bind<T>(EventConfiguration<Event<T>> configuration)
        {
            // The typed collection is created first. Storing the configuration then replaces any
            // existing one with the same name.
            TypedEvents<T> events = new TypedEventCollection<T>(this, configuration);
            configurationsByName[configuration.Name] = configuration;
            return events;
        }

        FSharpOption<EventConfiguration> EventStore.TryGetConfiguration(string name)
        {
            EventConfiguration configuration;
            // A missing name yields None, which F# represents as null. GetConfiguration instead
            // raises through the dictionary indexer.
            if (configurationsByName.TryGetValue(name, out configuration))
            {
                return FSharpOption<EventConfiguration>.Some(configuration);
            }
            return null;
        }

        EventConfiguration EventStore.GetConfiguration(string name)
        {
            return configurationsByName[name];
        }

        TypeConverterConfiguration DataContext.ConverterConfiguration
        {
            // Built anew on every read, so the result reflects the store's converter configuration
            // at that moment.
            get { return getConverterConfiguration(this); }
        }

        IEnumerable<Event> EventStore.GetStreamEvents(string streamName, FSharpOption<long> position, FSharpOption<long> size, FSharpOption<Connection> connection)
        {
            // A missing position defaults to 0 and a missing size to 10000, so GetStreamEvents(s,
            // None, None, None) asks for the first 10000 events of stream s. The names must match
            // @stream, @position and @size in streamEventsQuery.
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null),
                new Parameter<long>("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
                new Parameter<long>("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10000L), null)
            });

            return ConnectionExtensions.WithConnection<IEnumerable<Event>>(new EventStoreClosures.StreamEventsReader(this, p), store, connection);
        }

        IEnumerable<Event> EventStore.GetCategoryEvents(string category, FSharpOption<long> position, FSharpOption<long> size, FSharpOption<Connection> connection)
        {
            // The category is bound under the name stream because categoryEventsQuery compares it
            // as @stream. The position here is matched against global_position.
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", category, null),
                new Parameter<long>("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
                new Parameter<long>("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10000L), null)
            });

            return ConnectionExtensions.WithConnection<IEnumerable<Event>>(new EventStoreClosures.CategoryEventsReader(this, p), store, connection);
        }

        Event EventStore.GetLastEvent(string streamName, FSharpOption<Connection> connection)
        {
            // Only @stream is bound, matching lastEventQuery.
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null)
            });

            return ConnectionExtensions.WithConnection<Event>(new EventStoreClosures.LastEventReader(this, p), store, connection);
        }

        FSharpAsync<IEnumerable<Event>> EventStore.AsyncGetStreamEvents(string streamName, FSharpOption<long> position, FSharpOption<long> size, FSharpOption<Connection> connection)
        {
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null),
                new Parameter<long>("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
                new Parameter<long>("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10000L), null)
            });

            // Same parameters and defaults as GetStreamEvents; only the closure and the async
            // wrapper differ.
            return ConnectionExtensions.WithConnectionAsync<IEnumerable<Event>>(new EventStoreClosures.StreamEventsAsync(this, p), store, connection);
        }

        FSharpAsync<IEnumerable<Event>> EventStore.AsyncGetCategoryEvents(string streamName, FSharpOption<long> position, FSharpOption<long> size, FSharpOption<Connection> connection)
        {
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null),
                new Parameter<long>("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
                new Parameter<long>("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10000L), null)
            });

            return ConnectionExtensions.WithConnectionAsync<IEnumerable<Event>>(new EventStoreClosures.CategoryEventsAsync(this, p), store, connection);
        }

        FSharpAsync<Event> EventStore.AsyncGetLastEvent(string streamName, FSharpOption<Connection> connection)
        {
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null)
            });

            return ConnectionExtensions.WithConnectionAsync<Event>(new EventStoreClosures.LastEventAsync(this, p), store, connection);
        }

        Task<IEnumerable<Event>> EventStore.GetStreamEventsAsync(string streamName, FSharpOption<long> position, FSharpOption<long> size, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
        {
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null),
                new Parameter<long>("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
                new Parameter<long>("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10000L), null)
            });

            // The optional cancellation token goes both to the closure and to WithConnectionTask.
            return ConnectionExtensions.WithConnectionTask<IEnumerable<Event>>(new EventStoreClosures.StreamEventsTask(this, cancellationToken, p), store, connection, cancellationToken);
        }

        Task<IEnumerable<Event>> EventStore.GetCategoryEventsAsync(string streamName, FSharpOption<long> position, FSharpOption<long> size, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
        {
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null),
                new Parameter<long>("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
                new Parameter<long>("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10000L), null)
            });

            return ConnectionExtensions.WithConnectionTask<IEnumerable<Event>>(new EventStoreClosures.CategoryEventsTask(this, cancellationToken, p), store, connection, cancellationToken);
        }

        Task<Event> EventStore.GetLastEventAsync(string streamName, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
        {
            var p = ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null)
            });

            return ConnectionExtensions.WithConnectionTask<Event>(new EventStoreClosures.LastEventTask(this, cancellationToken, p), store, connection, cancellationToken);
        }

        long EventStore.Append<T>(string streamName, T data, string eventType, FSharpOption<JsonValue> metadata, FSharpOption<long> expectedVersion, FSharpOption<Connection> connection)
        {
            // All three append variants build their values with createAppendParameters, so the
            // bound values are the same whichever execution style is used.
            var p = createAppendParameters(streamName, data, eventType, metadata, expectedVersion);

            return ConnectionExtensions.WithConnection<long>(new EventStoreClosures.WriteEventFunc(this, p), store, connection);
        }

        FSharpAsync<long> EventStore.AsyncAppend<T>(string streamName, T data, string eventType, FSharpOption<JsonValue> metadata, FSharpOption<long> expectedVersion, FSharpOption<Connection> connection)
        {
            var p = createAppendParameters(streamName, data, eventType, metadata, expectedVersion);

            return ConnectionExtensions.WithConnectionAsync<long>(new EventStoreClosures.WriteEventAsync(this, p), store, connection);
        }

        Task<long> EventStore.AppendAsync<T>(string streamName, T data, string eventType, FSharpOption<JsonValue> metadata, FSharpOption<long> expectedVersion, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
        {
            var p = createAppendParameters(streamName, data, eventType, metadata, expectedVersion);

            return ConnectionExtensions.WithConnectionTask<long>(new EventStoreClosures.WriteEventTask(this, cancellationToken, p), store, connection, cancellationToken);
        }

        internal FSharpList<Parameter> createAppendParameters<T>(string streamName, T data, string eventType, FSharpOption<JsonValue> metadata, FSharpOption<long> expectedVersion)
        {
            // Missing metadata becomes an empty JSON record, so append_event always receives a
            // metadata value.
            var metadataValue = Microsoft.FSharp.Core.Operators.DefaultArg(metadata, JsonValueModule.EmptyRecord);

            // Names match @stream, @type, @data, @metadata and @version in writeEventQuery. Only
            // data carries Some(true) as its third argument. expectedVersion stays an option and
            // is bound as given rather than replaced by a default.
            return ListModule.OfArray(new Parameter[] {
                new Parameter<string>("stream", streamName, null),
                new Parameter<string>("type", eventType, null),
                new Parameter<T>("data", data, FSharpOption<bool>.Some(true)),
                new Parameter<JsonValue>("metadata", metadataValue, null),
                new Parameter<FSharpOption<long>>("version", expectedVersion, null)
            });
        }

        internal Connection openConnection(FSharpOption<Connection> connection)
        {
            // None is null at run time, so a missing connection opens a fresh one from the store.
            // A supplied connection is returned as is.
            if (connection == null)
            {
                return store.OpenConnection();
            }
            return connection.Value;
        }

        internal Task<Connection> openConnectionAsync(FSharpOption<CancellationToken> ct, FSharpOption<Connection> connection)
        {
            if (connection == null)
            {
                // Without a token, the store is opened with CancellationToken.None. A supplied
                // connection ignores the token and completes at once via Task.FromResult.
                var token = Microsoft.FSharp.Core.Operators.DefaultArg(ct, CancellationToken.None);
                return store.OpenConnectionAsync(FSharpOption<CancellationToken>.Some(token));
            }
            return Task.FromResult(connection.Value);
        }

        internal FSharpAsync<Connection> asyncOpenConnection(FSharpOption<Connection> connection)
        {
            if (connection == null)
            {
                return store.AsyncOpenConnection();
            }
            // A supplied connection is wrapped in a delayed async, so both branches return the
            // same FSharpAsync type.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Connection>(new EventStoreClosures.ConnectionAsyncDelay(connection.Value));
        }

        internal TypeConverterConfiguration getConverterConfiguration(EventStore eventStore)
        {
            var configuration = store.Configuration.ConverterConfiguration;

            // Copies each setting of the store's converter configuration except the event store
            // slot, which is set to the given store.
            return new TypeConverterConfiguration(configuration.graphOption, FSharpOption<EventStore>.Some(eventStore), configuration.unnestEnabled, configuration.readMode, configuration.coerceJsonEnabled, configuration.valuePrinterOption);
        }
    }
}

#pragma warning restore 1591
