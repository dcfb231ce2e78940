/*
 * Gives out event stores by schema name and installs a schema's table and append function when a
 * caller or the registrations ask for it. The blocking, task and F# async entry points each pass
 * this manager to a closure in EventStoreClosures, which does the lookup. Whether a schema is
 * installed depends on the caller's flag or on the registrations held for that name.
 * getEventRegistrationFunctions and tryGetEventCommandText both read those registrations through
 * registrations. A second class gathers such configurations from a module by reflection: it keeps
 * the public static properties of a matching type and reads their values.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AgensGraphHelpers;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Npgsql;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Hands out the event stores of a database, one schema each, installing a store's schema
    /// when asked or when an [EventContext] of that name asks for it.
    /// </summary>
    internal sealed class EventStoreManagerImpl : EventStoreManager
    {
        internal Store store;
        internal string connectionString;
        /// <summary>
        /// Created empty in the constructor. It is a concurrent dictionary so that several threads
        /// may read from it and add to it at once.
        /// </summary>
        internal ConcurrentDictionary<string, EventStore> eventStoreCache;
        /// <summary>
        /// Keyed by context name. Each entry is a list of pairs, each pairing an [EventContext]
        /// attribute with the configurations found for it, so one name may collect several
        /// contexts.
        /// </summary>
        internal FSharpMap<string, FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>>> eventRegistrations;

        internal EventStoreManagerImpl(Store store, string connectionString, FSharpMap<string, FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>>> eventRegistrations)
        {
            this.store = store;
            this.connectionString = connectionString;
            this.eventRegistrations = eventRegistrations;
            eventStoreCache = new ConcurrentDictionary<string, EventStore>();
        }

        /// <summary>
        /// None for a name with no registrations; both readers below then fall back to a default.
        /// </summary>
        FSharpOption<FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>>> registrations(string name) => eventRegistrations.TryFind(name);

        /// <summary>
        /// For an unregistered name this is the empty list; otherwise the collector applies the
        /// selector over the list of pairs and returns what it gathers.
        /// </summary>
        internal FSharpList<EventConfiguration> getEventRegistrationFunctions(string name)
            => OptionModule.DefaultValue(FSharpList<EventConfiguration>.Empty,
                OptionModule.Map(new EventStoreClosures.EventConfigurationCollector(new EventStoreClosures.EventConfigurationSelector()), registrations(name)));

        /// <summary>
        /// The schema's install text when it is to be created, by the caller or by an applicable
        /// [EventContext] of that name; None otherwise.
        /// </summary>
        internal FSharpOption<string> tryGetEventCommandText(string schema, bool createIfNotExists)
        {
            // False when the name has no registrations; otherwise the result
            // ContextAttributeExists gives with the attribute filter.
            bool fromContext = OptionModule.DefaultValue(false,
                OptionModule.Map(new EventStoreClosures.ContextAttributeExists(new EventStoreClosures.ContextAttributeFilter()), registrations(schema)));
            // Null is how None is represented here, so when both flags are false nothing is
            // installed.
            if (!createIfNotExists && !fromContext) return null;
            // The name is quoted once and spliced into every statement, so a name that needs
            // quoting, such as one with capitals, reaches them all in the same form.
            string s = GraphImpl.quoteIdentifier(schema);
            // Running this on an installed schema only replaces the function: the schema and table
            // use IF NOT EXISTS, and the shared public.event type catches duplicate_object.
            // append_event locks on the stream's hash until the transaction ends, so appends to
            // one stream queue. It then reads the last position (-1 when empty) and checks the
            // expected version. Example: positions 0 to 4 exist, so current_version is 4.
            // p_version 4 inserts and returns 5, p_version 3 raises, and null skips the check.
            return FSharpOption<string>.Some(
                "CREATE SCHEMA IF NOT EXISTS " + s + ";\n" +
                "CREATE TABLE IF NOT EXISTS " + s + ".events (global_position bigserial PRIMARY KEY, id uuid NOT NULL DEFAULT gen_random_uuid(), " +
                "stream_name text NOT NULL, type text NOT NULL, position bigint NOT NULL, data jsonb NOT NULL, metadata jsonb NOT NULL DEFAULT '{}', " +
                "time timestamp NOT NULL DEFAULT (now() at time zone 'utc'), UNIQUE (stream_name, position));\n" +
                "DO $$ BEGIN CREATE TYPE public.event AS (id text, stream_name text, type text, position bigint, global_position bigint, data text, metadata text, time timestamp); " +
                "EXCEPTION WHEN duplicate_object THEN NULL; END $$;\n" +
                "CREATE OR REPLACE FUNCTION " + s + ".append_event(p_stream text, p_type text, p_data jsonb, p_metadata jsonb, p_version bigint) RETURNS bigint LANGUAGE plpgsql AS $$\n" +
                "DECLARE current_version bigint;\n" +
                "BEGIN\n" +
                "  PERFORM pg_advisory_xact_lock(hashtext(p_stream));\n" +
                "  SELECT coalesce(max(e.position), -1) INTO current_version FROM " + s + ".events e WHERE e.stream_name = p_stream;\n" +
                "  IF p_version IS NOT NULL AND p_version <> current_version THEN\n" +
                "    RAISE EXCEPTION 'Wrong expected version: % (Stream: %, Stream Version: %)', p_version, p_stream, current_version USING ERRCODE = 'E0001';\n" +
                "  END IF;\n" +
                "  INSERT INTO " + s + ".events (stream_name, type, position, data, metadata) VALUES (p_stream, p_type, current_version + 1, p_data, p_metadata);\n" +
                "  RETURN current_version + 1;\n" +
                "END $$;");
        }

        /// <summary>
        /// Installs the schema when it is to be created. Connections opened before then know no
        /// event type, so the type information is loaded again and the idle ones are dropped.
        /// </summary>
        internal async Task<Unit> initEventSchemaAsync(string schema, bool createIfNotExists, CancellationToken cancellationToken)
        {
            // The schema step runs first. The check after it repeats the same decision, so the
            // reload below happens only when install text was produced.
            await TaskBuilder.run(new EventStoreClosures.EnsureEventSchemaStep(this, schema, createIfNotExists, cancellationToken));
            if (tryGetEventCommandText(schema, createIfNotExists) != null)
            {
                using (var connection = await ConnectionUtils.openConnectionAsync(connectionString, FSharpOption<CancellationToken>.Some(cancellationToken)))
                {
                    // Reloading lets this connection map the public.event type the install text
                    // may have just created; ClearPool then drops pooled connections that still
                    // carry the older type list.
                    connection.ReloadTypes();
                    NpgsqlConnection.ClearPool(connection);
                }
            }
            // Null is the Unit value F# callers receive.
            return null;
        }

        /// <summary>
        /// Blocks the calling thread on the task version, passing None as the token.
        /// </summary>
        EventStore EventStoreManager.GetEventStore(string name, FSharpOption<bool> createIfNotExists)
            => ((EventStoreManager)this).GetEventStoreAsync(name, createIfNotExists, null).GetAwaiter().GetResult();

        Task<EventStore> EventStoreManager.GetEventStoreAsync(string name, FSharpOption<bool> createIfNotExists, FSharpOption<CancellationToken> cancellationToken)
            => TaskBuilder.run(new EventStoreClosures.GetOrCreateEventStoreStep(this, name, createIfNotExists, cancellationToken));

        /// <summary>
        /// Delay builds a cold F# async: nothing runs until it is started, and each start runs the
        /// lookup again.
        /// </summary>
        FSharpAsync<EventStore> EventStoreManager.AsyncGetEventStore(string name, FSharpOption<bool> createIfNotExists)
            => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new EventStoreClosures.GetOrCreateEventStoreAsyncDelay(this, name, createIfNotExists));

        /// <summary>
        /// The indexer passes None for createIfNotExists.
        /// </summary>
        EventStore EventStoreManager.this[string name] => ((EventStoreManager)this).GetEventStore(name, null);
    }

    /// <summary>
    /// Finds the event configurations of an [EventContext] module: its public values whose type
    /// is a generic EventConfiguration.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class EventStoreRegistration
    {
        internal sealed class RootEventTypeFilter : FSharpFunc<Type, bool>
        {
            public override bool Invoke(Type type) => AssemblyRegistration.isRoot<EventConfiguration>(type);
        }

        internal sealed class EventContextPropertyFilter : FSharpFunc<PropertyInfo, bool>
        {
            /// <summary>
            /// Only the property's declared type is tested; its value is not read until the
            /// mapping.
            /// </summary>
            public override bool Invoke(PropertyInfo property) => EventStoreClosures.EventTypeMatcher.Invoke(property.PropertyType);
        }

        internal sealed class PropertyToEventConfiguration : FSharpFunc<PropertyInfo, EventConfiguration>
        {
            /// <summary>
            /// Static properties are read with a null target; a value that is not an
            /// EventConfiguration throws InvalidCastException.
            /// </summary>
            public override EventConfiguration Invoke(PropertyInfo property) => (EventConfiguration)property.GetValue(null);
        }

        internal sealed class ModuleEventRegistrationLoader : FSharpFunc<Type, FSharpList<EventConfiguration>>
        {
            readonly FSharpFunc<PropertyInfo, bool> filter;
            readonly FSharpFunc<PropertyInfo, EventConfiguration> mapping;

            internal ModuleEventRegistrationLoader(FSharpFunc<PropertyInfo, bool> filter, FSharpFunc<PropertyInfo, EventConfiguration> mapping)
            {
                this.filter = filter;
                this.mapping = mapping;
            }

            /// <summary>
            /// Filtering before mapping means the getters of unmatched properties never run. The
            /// list follows the order GetProperties returns, which reflection does not promise.
            /// </summary>
            public override FSharpList<EventConfiguration> Invoke(Type module)
                => ListModule.Map(mapping, ListModule.Filter(filter, ListModule.OfArray(module.GetProperties(BindingFlags.Public | BindingFlags.Static))));
        }
    }
}
