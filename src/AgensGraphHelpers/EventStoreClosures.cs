/*
 * Function objects (FSharpFunc subclasses) that carry captured state for an event store over
 * AgensGraph. They run the stream, category, last-event and write queries of an EventStoreImpl
 * against a Connection, each in a synchronous, an F# Async and a Task form, and they fetch or
 * build cached EventStoreImpl instances for EventStoreManagerImpl. Each read or write object holds
 * the store and a parameter list and runs one of the store's query texts with the converter
 * configuration the store computes for itself. It then either returns the rows as a sequence or
 * takes the first row with Seq.head. Writes in all three forms turn a PostgresException whose
 * SqlState equals "E0001" into OptimisticConcurrencyException. The store-manager objects share the
 * manager's eventStoreCache: a hit returns at once, and a miss first awaits initEventSchemaAsync
 * and then builds and caches a new store.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using FSharp.Control.Tasks;
using FSharp.Data.AgensGraph;
using Npgsql;

namespace AgensGraphHelpers
{
    internal static partial class EventStoreClosures
    {
        /// <summary>
        /// Type predicate built once in the static constructor from
        /// EventStoreRegistration.RootEventTypeFilter. It is readonly, so after type initialization
        /// it stays the same for the life of the process.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Type, bool> EventTypeMatcher;

        /// <summary>
        /// Function from a Type to its list of EventConfiguration values. It is built in the static
        /// constructor from a property predicate and a property-to-configuration function.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<Type, FSharpList<EventConfiguration>> EventConfigurationsByType;

        /// <summary>
        /// Every path throws, so the FSharpAsync&lt;long&gt; return value is never produced. A
        /// PostgresException whose SqlState equals "E0001" becomes an
        /// OptimisticConcurrencyException carrying the database message. Any other exception,
        /// including a PostgresException with a different state, is thrown again.
        /// ConcurrencyExceptionHandler calls this where an async result is expected.
        /// </summary>
        internal static FSharpAsync<long> MapConcurrencyException(Exception exception)
        {
            // The as-cast yields null for non-Postgres exceptions, so they skip the mapping and
            // reach the final throw. string.Equals is false for a null SqlState, so that case is
            // rethrown as well.
            PostgresException postgresException = exception as PostgresException;
            if (postgresException != null && string.Equals(postgresException.SqlState, "E0001"))
                throw new OptimisticConcurrencyException(postgresException.Message);
            throw exception;
        }

        /// <summary>
        /// Runs once, before the first use of any static member. The filter and the mapping are
        /// created first because the loader takes both as constructor arguments.
        /// </summary>
        static EventStoreClosures()
        {
            EventTypeMatcher = new EventStoreRegistration.RootEventTypeFilter();
            FSharpFunc<System.Reflection.PropertyInfo, bool> propertyFilter = new EventStoreRegistration.EventContextPropertyFilter();
            FSharpFunc<System.Reflection.PropertyInfo, EventConfiguration> propertyMapping = new EventStoreRegistration.PropertyToEventConfiguration();
            // Both function objects built above are passed to the loader, and the loader itself is
            // the Type-to-configurations function stored in the field.
            EventConfigurationsByType = new EventStoreRegistration.ModuleEventRegistrationLoader(propertyFilter, propertyMapping);
        }

        /// <summary>
        /// Synchronous stream read. It holds the store and the query parameters so that the same
        /// read can be run later against whatever Connection is passed to Invoke.
        /// </summary>
        [Serializable]
        internal sealed class StreamEventsReader : FSharpFunc<Connection, IEnumerable<Event>>
        {
            /// <summary>
            /// Supplies streamEventsQuery and getConverterConfiguration, which are read on each
            /// Invoke rather than when the object is built.
            /// </summary>
            public EventStoreImpl eventStore;
            /// <summary>
            /// Passed unchanged as the query parameters; the F# list is used directly as an
            /// IEnumerable&lt;Parameter&gt;.
            /// </summary>
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal StreamEventsReader(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            /// <summary>
            /// Runs streamEventsQuery through Connection.Execute and returns the Rows&lt;Event&gt;
            /// as the result sequence. getConverterConfiguration is a function stored on the store
            /// that takes the store itself, and its result is wrapped in Some, so a converter
            /// configuration is always supplied.
            /// </summary>
            public override IEnumerable<Event> Invoke(Connection c)
            {
                return c.Execute<Rows<Event>>(
                    this.eventStore.streamEventsQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
            }
        }

        /// <summary>
        /// Synchronous category read, built the same way as StreamEventsReader but running
        /// categoryEventsQuery.
        /// </summary>
        [Serializable]
        internal sealed class CategoryEventsReader : FSharpFunc<Connection, IEnumerable<Event>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal CategoryEventsReader(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            /// <summary>
            /// Returns every row of categoryEventsQuery as the sequence. No head or count check is
            /// made, so an empty result gives an empty sequence.
            /// </summary>
            public override IEnumerable<Event> Invoke(Connection c)
            {
                return c.Execute<Rows<Event>>(
                    this.eventStore.categoryEventsQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
            }
        }

        /// <summary>
        /// Synchronous last-event read: it runs lastEventQuery and keeps only the first row the
        /// query returns.
        /// </summary>
        [Serializable]
        internal sealed class LastEventReader : FSharpFunc<Connection, Event>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal LastEventReader(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            public override Event Invoke(Connection c)
            {
                var events = c.Execute<Rows<Event>>(
                    this.eventStore.lastEventQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
                // Seq.head throws ArgumentException when the query returns no rows, so an empty
                // result comes out of Invoke as an exception and never as a null event.
                return SeqModule.Head<Event>((IEnumerable<Event>) events);
            }
        }

        /// <summary>
        /// Async body that completes at once with the sequence it holds. StreamRowsToEventsAsync
        /// uses it to turn rows into an async result.
        /// </summary>
        [Serializable]
        internal sealed class EventsSuccessContinuation : FSharpFunc<AsyncActivation<IEnumerable<Event>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Event> value;

            [DebuggerNonUserCode]
            internal EventsSuccessContinuation(IEnumerable<Event> value)
            {
                this.value = value;
            }

            /// <summary>
            /// OnSuccess passes the stored value to the waiting computation's success path. No
            /// other work happens here.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<Event>> ctxt) => ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Binder for the async stream read. It receives the Rows&lt;Event&gt; produced by
        /// AsyncExecute and returns an async that only yields them.
        /// </summary>
        [Serializable]
        internal sealed class StreamRowsToEventsAsync : FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>>
        {
            [DebuggerNonUserCode]
            internal StreamRowsToEventsAsync()
            {
            }

            public override FSharpAsync<IEnumerable<Event>> Invoke(Rows<Event> rows)
            {
                // The assignment only widens the static type; the same rows object is passed on.
                IEnumerable<Event> events = rows;
                return AsyncPrimitives.MakeAsync<IEnumerable<Event>>(new EventsSuccessContinuation(events));
            }
        }

        /// <summary>
        /// Async body that runs computation (the stream query) and feeds its rows to binder.
        /// </summary>
        [Serializable]
        internal sealed class BindStreamEventsAsync : FSharpFunc<AsyncActivation<IEnumerable<Event>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Rows<Event>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>> binder;

            [DebuggerNonUserCode]
            internal BindStreamEventsAsync(FSharpAsync<Rows<Event>> computation, FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// AsyncPrimitives.Bind drives both steps under the caller's activation context, so
            /// cancellation and any failure of the query reach ctxt without passing through the
            /// binder.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<Event>> ctxt) => AsyncPrimitives.Bind<IEnumerable<Event>, Rows<Event>>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Body of the delayed stream read. It holds the connection as well, because
        /// StreamEventsAsync creates one of these for each Connection it is given.
        /// </summary>
        [Serializable]
        internal sealed class StreamEventsAsyncDelay : FSharpFunc<Unit, FSharpAsync<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal StreamEventsAsyncDelay(EventStoreImpl eventStore, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Builds the query async, the rows-to-sequence binder and the Bind body, and returns
            /// them as one async. This runs only when the delayed async starts, so each start
            /// issues a fresh query.
            /// </summary>
            public override FSharpAsync<IEnumerable<Event>> Invoke(Unit unitVar)
            {
                FSharpAsync<Rows<Event>> computation = this.connection.AsyncExecute<Rows<Event>>(this.eventStore.streamEventsQuery, (IEnumerable<Parameter>) this.parameters, FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
                FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>> binder = new StreamRowsToEventsAsync();
                return AsyncPrimitives.MakeAsync<IEnumerable<Event>>(new BindStreamEventsAsync(computation, binder));
            }
        }

        /// <summary>
        /// Entry point for the async stream read. One instance per store and parameter list can be
        /// reused across connections.
        /// </summary>
        [Serializable]
        internal sealed class StreamEventsAsync : FSharpFunc<Connection, FSharpAsync<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal StreamEventsAsync(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            /// <summary>
            /// Delay keeps Invoke from touching the database: nothing runs until the returned async
            /// is started, and the query runs again on every start.
            /// </summary>
            public override FSharpAsync<IEnumerable<Event>> Invoke(Connection c) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IEnumerable<Event>>(new StreamEventsAsyncDelay(this.eventStore, this.parameters, c));
        }

        /// <summary>
        /// Completes an async with the sequence it holds; CategoryRowsToEventsAsync uses it the way
        /// the stream path uses EventsSuccessContinuation.
        /// </summary>
        [Serializable]
        internal sealed class EventsSuccessReturn : FSharpFunc<AsyncActivation<IEnumerable<Event>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Event> value;

            [DebuggerNonUserCode]
            internal EventsSuccessReturn(IEnumerable<Event> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<Event>> ctxt) => ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Binder for the async category read; it returns the rows as the result sequence
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class CategoryRowsToEventsAsync : FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>>
        {
            [DebuggerNonUserCode]
            internal CategoryRowsToEventsAsync()
            {
            }

            public override FSharpAsync<IEnumerable<Event>> Invoke(Rows<Event> rows)
            {
                IEnumerable<Event> events = rows;
                return AsyncPrimitives.MakeAsync<IEnumerable<Event>>(new EventsSuccessReturn(events));
            }
        }

        /// <summary>
        /// Bind body for the category path that runs the category query async and then
        /// CategoryRowsToEventsAsync.
        /// </summary>
        [Serializable]
        internal sealed class BindCategoryEventsAsync : FSharpFunc<AsyncActivation<IEnumerable<Event>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Rows<Event>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>> binder;

            [DebuggerNonUserCode]
            internal BindCategoryEventsAsync(FSharpAsync<Rows<Event>> computation, FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind runs computation under ctxt and passes the rows to binder only on success.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<Event>> ctxt) => AsyncPrimitives.Bind<IEnumerable<Event>, Rows<Event>>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Body of the delayed category read, holding the connection given to
        /// CategoryEventsAsync.Invoke.
        /// </summary>
        [Serializable]
        internal sealed class CategoryEventsAsyncDelay : FSharpFunc<Unit, FSharpAsync<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal CategoryEventsAsyncDelay(EventStoreImpl eventStore, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Builds the categoryEventsQuery async and its binder only when the delayed async
            /// starts, so each start queries again.
            /// </summary>
            public override FSharpAsync<IEnumerable<Event>> Invoke(Unit unitVar)
            {
                FSharpAsync<Rows<Event>> computation = this.connection.AsyncExecute<Rows<Event>>(this.eventStore.categoryEventsQuery, (IEnumerable<Parameter>) this.parameters, FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
                FSharpFunc<Rows<Event>, FSharpAsync<IEnumerable<Event>>> binder = new CategoryRowsToEventsAsync();
                return AsyncPrimitives.MakeAsync<IEnumerable<Event>>(new BindCategoryEventsAsync(computation, binder));
            }
        }

        /// <summary>
        /// Entry point for the async category read: it is reusable across connections, and each
        /// Invoke wraps a new delayed body for the given Connection.
        /// </summary>
        [Serializable]
        internal sealed class CategoryEventsAsync : FSharpFunc<Connection, FSharpAsync<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal CategoryEventsAsync(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            /// <summary>
            /// No query is sent here; the returned async queries only once it is started.
            /// </summary>
            public override FSharpAsync<IEnumerable<Event>> Invoke(Connection c) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IEnumerable<Event>>(new CategoryEventsAsyncDelay(this.eventStore, this.parameters, c));
        }

        /// <summary>
        /// Completes an Async&lt;Event&gt; with the single event it holds.
        /// </summary>
        [Serializable]
        internal sealed class EventSuccessContinuation : FSharpFunc<AsyncActivation<Event>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Event value;

            [DebuggerNonUserCode]
            internal EventSuccessContinuation(Event value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Event> ctxt) => ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Binder for the async last-event read: it reduces the rows to their first event.
        /// </summary>
        [Serializable]
        internal sealed class RowsHeadAsync : FSharpFunc<Rows<Event>, FSharpAsync<Event>>
        {
            [DebuggerNonUserCode]
            internal RowsHeadAsync()
            {
            }

            public override FSharpAsync<Event> Invoke(Rows<Event> rows)
            {
                // On an empty result Seq.head throws ArgumentException inside the binder, so the
                // async fails instead of yielding a null event.
                Event @event = SeqModule.Head<Event>((IEnumerable<Event>) rows);
                return AsyncPrimitives.MakeAsync<Event>(new EventSuccessContinuation(@event));
            }
        }

        /// <summary>
        /// Bind body that runs the last-event query and then RowsHeadAsync.
        /// </summary>
        [Serializable]
        internal sealed class BindEventAsync : FSharpFunc<AsyncActivation<Event>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Rows<Event>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Rows<Event>, FSharpAsync<Event>> binder;

            [DebuggerNonUserCode]
            internal BindEventAsync(FSharpAsync<Rows<Event>> computation, FSharpFunc<Rows<Event>, FSharpAsync<Event>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// A query failure goes straight to ctxt, and RowsHeadAsync is not called.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Event> ctxt) => AsyncPrimitives.Bind<Event, Rows<Event>>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Body of the delayed last-event read, holding the connection given to
        /// LastEventAsync.Invoke.
        /// </summary>
        [Serializable]
        internal sealed class LastEventAsyncDelay : FSharpFunc<Unit, FSharpAsync<Event>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal LastEventAsyncDelay(EventStoreImpl eventStore, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Builds the lastEventQuery async and the head-taking binder each time the delayed
            /// async starts.
            /// </summary>
            public override FSharpAsync<Event> Invoke(Unit unitVar)
            {
                FSharpAsync<Rows<Event>> computation = this.connection.AsyncExecute<Rows<Event>>(this.eventStore.lastEventQuery, (IEnumerable<Parameter>) this.parameters, FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
                FSharpFunc<Rows<Event>, FSharpAsync<Event>> binder = new RowsHeadAsync();
                return AsyncPrimitives.MakeAsync<Event>(new BindEventAsync(computation, binder));
            }
        }

        /// <summary>
        /// Entry point for the async last-event read, with one instance per store and parameter
        /// list.
        /// </summary>
        [Serializable]
        internal sealed class LastEventAsync : FSharpFunc<Connection, FSharpAsync<Event>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal LastEventAsync(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            /// <summary>
            /// Wraps the read in Delay so that the database is reached only when the returned async
            /// runs.
            /// </summary>
            public override FSharpAsync<Event> Invoke(Connection c) =>
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Event>(new LastEventAsyncDelay(this.eventStore, this.parameters, c));
        }

        /// <summary>
        /// Task step that ends the stream read with the rows as the result sequence.
        /// </summary>
        [Serializable]
        internal sealed class RowsToEventsStep : FSharpFunc<Rows<Event>, TaskBuilder.Step<IEnumerable<Event>>>
        {
            [DebuggerNonUserCode]
            internal RowsToEventsStep()
            {
            }

            /// <summary>
            /// NewReturn finishes the task with this value; there is nothing further to await.
            /// </summary>
            public override TaskBuilder.Step<IEnumerable<Event>> Invoke(Rows<Event> rows) => TaskBuilder.Step<IEnumerable<Event>>.NewReturn((IEnumerable<Event>) rows);
        }

        /// <summary>
        /// Step handed to TaskBuilder.run for the stream read. Unlike the async form, it carries an
        /// optional cancellation token.
        /// </summary>
        [Serializable]
        internal sealed class StreamEventsTaskStep : FSharpFunc<Unit, TaskBuilder.Step<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            /// <summary>
            /// Passed as is to ExecuteAsync, so None leaves cancellation to that method's own
            /// default.
            /// </summary>
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal StreamEventsTaskStep(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Starts the query task. bindTask resumes with RowsToEventsStep once the rows arrive,
            /// and a faulted query task ends the outer task with that fault.
            /// </summary>
            public override TaskBuilder.Step<IEnumerable<Event>> Invoke(Unit unitVar)
            {
                Task<Rows<Event>> rowsTask = this.connection.ExecuteAsync<Rows<Event>>(
                    this.eventStore.streamEventsQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)),
                    this.cancellationToken);
                return TaskBuilder.bindTask<Rows<Event>, IEnumerable<Event>>(rowsTask, new RowsToEventsStep());
            }
        }

        /// <summary>
        /// Task entry point for the stream read. TaskBuilder.run invokes the step immediately, so
        /// here the query starts when Invoke is called, not when the task is awaited.
        /// </summary>
        [Serializable]
        internal sealed class StreamEventsTask : FSharpFunc<Connection, Task<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal StreamEventsTask(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
            }

            /// <summary>
            /// A new step is built for each Connection, so one StreamEventsTask can serve many
            /// connections.
            /// </summary>
            public override Task<IEnumerable<Event>> Invoke(Connection c) => TaskBuilder.run<IEnumerable<Event>>(new StreamEventsTaskStep(this.eventStore, this.cancellationToken, this.parameters, c));
        }

        /// <summary>
        /// Task step that ends the category read with the rows as the result sequence.
        /// </summary>
        [Serializable]
        internal sealed class CategoryRowsToEventsStep : FSharpFunc<Rows<Event>, TaskBuilder.Step<IEnumerable<Event>>>
        {
            [DebuggerNonUserCode]
            internal CategoryRowsToEventsStep()
            {
            }

            public override TaskBuilder.Step<IEnumerable<Event>> Invoke(Rows<Event> rows) => TaskBuilder.Step<IEnumerable<Event>>.NewReturn((IEnumerable<Event>) rows);
        }

        /// <summary>
        /// Step handed to TaskBuilder.run for the category read with an optional cancellation
        /// token.
        /// </summary>
        [Serializable]
        internal sealed class CategoryEventsTaskStep : FSharpFunc<Unit, TaskBuilder.Step<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal CategoryEventsTaskStep(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Starts categoryEventsQuery through ExecuteAsync and binds its rows to
            /// CategoryRowsToEventsStep.
            /// </summary>
            public override TaskBuilder.Step<IEnumerable<Event>> Invoke(Unit unitVar)
            {
                Task<Rows<Event>> rowsTask = this.connection.ExecuteAsync<Rows<Event>>(
                    this.eventStore.categoryEventsQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)),
                    this.cancellationToken);
                return TaskBuilder.bindTask<Rows<Event>, IEnumerable<Event>>(rowsTask, new CategoryRowsToEventsStep());
            }
        }

        /// <summary>
        /// Task entry point for the category read; the query starts as soon as Invoke runs the
        /// step.
        /// </summary>
        [Serializable]
        internal sealed class CategoryEventsTask : FSharpFunc<Connection, Task<IEnumerable<Event>>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal CategoryEventsTask(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
            }

            public override Task<IEnumerable<Event>> Invoke(Connection c) => TaskBuilder.run<IEnumerable<Event>>(new CategoryEventsTaskStep(this.eventStore, this.cancellationToken, this.parameters, c));
        }

        /// <summary>
        /// Task step that reduces the rows to their first event.
        /// </summary>
        [Serializable]
        internal sealed class RowsHeadStep : FSharpFunc<Rows<Event>, TaskBuilder.Step<Event>>
        {
            [DebuggerNonUserCode]
            internal RowsHeadStep()
            {
            }

            /// <summary>
            /// Seq.head throws ArgumentException on an empty result, and the task then ends faulted
            /// rather than returning a null event.
            /// </summary>
            public override TaskBuilder.Step<Event> Invoke(Rows<Event> rows) => TaskBuilder.Step<Event>.NewReturn(SeqModule.Head<Event>((IEnumerable<Event>) rows));
        }

        /// <summary>
        /// Step handed to TaskBuilder.run for the last-event read with an optional cancellation
        /// token.
        /// </summary>
        [Serializable]
        internal sealed class LastEventTaskStep : FSharpFunc<Unit, TaskBuilder.Step<Event>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal LastEventTaskStep(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Starts lastEventQuery and binds its rows to RowsHeadStep, which keeps only the first
            /// event.
            /// </summary>
            public override TaskBuilder.Step<Event> Invoke(Unit unitVar)
            {
                Task<Rows<Event>> rowsTask = this.connection.ExecuteAsync<Rows<Event>>(
                    this.eventStore.lastEventQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)),
                    this.cancellationToken);
                return TaskBuilder.bindTask<Rows<Event>, Event>(rowsTask, new RowsHeadStep());
            }
        }

        /// <summary>
        /// Task entry point for the last-event read; the query starts when Invoke is called.
        /// </summary>
        [Serializable]
        internal sealed class LastEventTask : FSharpFunc<Connection, Task<Event>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal LastEventTask(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
            }

            public override Task<Event> Invoke(Connection c) => TaskBuilder.run<Event>(new LastEventTaskStep(this.eventStore, this.cancellationToken, this.parameters, c));
        }

        /// <summary>
        /// Synchronous write: it runs writeEventQuery and returns the first long value in its
        /// result.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventFunc : FSharpFunc<Connection, long>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal WriteEventFunc(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            public override long Invoke(Connection c)
            {
                try
                {
                    // The result is read as Rows<long>, and only its first value is used.
                    var versions = c.Execute<Rows<long>>(
                        this.eventStore.writeEventQuery,
                        (IEnumerable<Parameter>) this.parameters,
                        FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
                    // With no rows, Seq.head throws ArgumentException. That is not a
                    // PostgresException, so the catch below rethrows it unchanged.
                    return SeqModule.Head<long>((IEnumerable<long>) versions);
                }
                catch (Exception exception)
                {
                    // Same mapping as MapConcurrencyException, except that a bare throw rethrows
                    // the caught exception where it was raised.
                    PostgresException postgresException = exception as PostgresException;
                    if (postgresException != null && string.Equals(postgresException.SqlState, "E0001"))
                        throw new OptimisticConcurrencyException(postgresException.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completes an Async&lt;long&gt; with the value it holds.
        /// </summary>
        [Serializable]
        internal sealed class VersionSuccessContinuation : FSharpFunc<AsyncActivation<long>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public long value;

            [DebuggerNonUserCode]
            internal VersionSuccessContinuation(long value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<long> ctxt) => ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Binder for the async write that keeps the first long of the query result.
        /// </summary>
        [Serializable]
        internal sealed class RowsHeadVersionAsync : FSharpFunc<Rows<long>, FSharpAsync<long>>
        {
            [DebuggerNonUserCode]
            internal RowsHeadVersionAsync()
            {
            }

            public override FSharpAsync<long> Invoke(Rows<long> rows)
            {
                // An empty result throws here; inside the try-with of WriteEventTryWithAsync that
                // exception is rethrown by the handler because it is not a PostgresException.
                long version = SeqModule.Head<long>((IEnumerable<long>) rows);
                return AsyncPrimitives.MakeAsync<long>(new VersionSuccessContinuation(version));
            }
        }

        /// <summary>
        /// Bind body that runs the write query async and then RowsHeadVersionAsync.
        /// </summary>
        [Serializable]
        internal sealed class BindVersionAsync : FSharpFunc<AsyncActivation<long>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Rows<long>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Rows<long>, FSharpAsync<long>> binder;

            [DebuggerNonUserCode]
            internal BindVersionAsync(FSharpAsync<Rows<long>> computation, FSharpFunc<Rows<long>, FSharpAsync<long>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<long> ctxt) => AsyncPrimitives.Bind<long, Rows<long>>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Inner body of the async write, holding the connection given to WriteEventAsync.Invoke.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventAsyncDelay : FSharpFunc<Unit, FSharpAsync<long>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal WriteEventAsyncDelay(EventStoreImpl eventStore, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Creates the writeEventQuery async and the head-taking binder only when this delayed
            /// body runs.
            /// </summary>
            public override FSharpAsync<long> Invoke(Unit unitVar)
            {
                FSharpAsync<Rows<long>> computation = this.connection.AsyncExecute<Rows<long>>(this.eventStore.writeEventQuery, (IEnumerable<Parameter>) this.parameters, FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)));
                FSharpFunc<Rows<long>, FSharpAsync<long>> binder = new RowsHeadVersionAsync();
                return AsyncPrimitives.MakeAsync<long>(new BindVersionAsync(computation, binder));
            }
        }

        /// <summary>
        /// Exception handler for the async write's TryWith. It calls MapConcurrencyException, which
        /// throws before Some is built, so the handler never supplies a replacement computation and
        /// the write fails with either OptimisticConcurrencyException or the original exception.
        /// </summary>
        [Serializable]
        internal sealed class ConcurrencyExceptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<long>>>
        {
            [DebuggerNonUserCode]
            internal ConcurrencyExceptionHandler()
            {
            }

            public override FSharpOption<FSharpAsync<long>> Invoke(Exception exception) => FSharpOption<FSharpAsync<long>>.Some(MapConcurrencyException(exception));
        }

        /// <summary>
        /// Async body that runs the delayed write under TryWith, so failures from the query and
        /// from taking its first row both pass through ConcurrencyExceptionHandler.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventTryWithAsync : FSharpFunc<AsyncActivation<long>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<long> computation;

            [DebuggerNonUserCode]
            internal WriteEventTryWithAsync(FSharpAsync<long> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// A new handler instance is created on every run; it holds no state.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<long> ctxt) => AsyncPrimitives.TryWith<long>(ctxt, this.computation, new ConcurrencyExceptionHandler());
        }

        /// <summary>
        /// Outer delayed body of the async write; it builds the protected computation when the
        /// async starts.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventTryDelay : FSharpFunc<Unit, FSharpAsync<long>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal WriteEventTryDelay(EventStoreImpl eventStore, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
                this.connection = connection;
            }

            public override FSharpAsync<long> Invoke(Unit unitVar)
            {
                // Because the inner write is delayed, creating the AsyncExecute call also happens
                // inside the TryWith region. An exception thrown while the query is being set up
                // is therefore mapped too.
                FSharpAsync<long> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<long>(new WriteEventAsyncDelay(this.eventStore, this.parameters, this.connection));
                return AsyncPrimitives.MakeAsync<long>(new WriteEventTryWithAsync(computation));
            }
        }

        /// <summary>
        /// Entry point for the async write; it is reusable across connections, and Invoke only
        /// wraps a delayed body.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventAsync : FSharpFunc<Connection, FSharpAsync<long>>
        {
            public EventStoreImpl eventStore;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal WriteEventAsync(EventStoreImpl eventStore, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.parameters = parameters;
            }

            /// <summary>
            /// Nothing is written until the returned async is started, and each start runs the
            /// write again.
            /// </summary>
            public override FSharpAsync<long> Invoke(Connection c) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<long>(new WriteEventTryDelay(this.eventStore, this.parameters, c));
        }

        /// <summary>
        /// Completes an Async&lt;long&gt; with the value it holds, in the same way as
        /// VersionSuccessContinuation.
        /// </summary>
        [Serializable]
        internal sealed class VersionReturnContinuation : FSharpFunc<AsyncActivation<long>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public long value;

            [DebuggerNonUserCode]
            internal VersionReturnContinuation(long value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<long> ctxt) => ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Task step that ends the write with the first long of the result, and faults on an empty
        /// result through Seq.head.
        /// </summary>
        [Serializable]
        internal sealed class RowsHeadVersionStep : FSharpFunc<Rows<long>, TaskBuilder.Step<long>>
        {
            [DebuggerNonUserCode]
            internal RowsHeadVersionStep()
            {
            }

            public override TaskBuilder.Step<long> Invoke(Rows<long> rows) => TaskBuilder.Step<long>.NewReturn(SeqModule.Head<long>((IEnumerable<long>) rows));
        }

        /// <summary>
        /// Step that starts the write query with an optional cancellation token.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventTaskStep : FSharpFunc<Unit, TaskBuilder.Step<long>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal WriteEventTaskStep(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// Starts writeEventQuery and binds its rows to RowsHeadVersionStep;
            /// WriteEventTryWithStep supplies the exception mapping around it.
            /// </summary>
            public override TaskBuilder.Step<long> Invoke(Unit unitVar)
            {
                Task<Rows<long>> rowsTask = this.connection.ExecuteAsync<Rows<long>>(
                    this.eventStore.writeEventQuery,
                    (IEnumerable<Parameter>) this.parameters,
                    FSharpOption<TypeConverterConfiguration>.Some(this.eventStore.getConverterConfiguration(this.eventStore)),
                    this.cancellationToken);
                return TaskBuilder.bindTask<Rows<long>, long>(rowsTask, new RowsHeadVersionStep());
            }
        }

        /// <summary>
        /// Task-side handler that maps exceptions in the same way as MapConcurrencyException.
        /// </summary>
        [Serializable]
        internal sealed class ConcurrencyExceptionStepHandler : FSharpFunc<Exception, TaskBuilder.Step<long>>
        {
            [DebuggerNonUserCode]
            internal ConcurrencyExceptionStepHandler()
            {
            }

            /// <summary>
            /// Both branches throw, so no Step is ever returned. The write task ends faulted with
            /// either OptimisticConcurrencyException or the original exception.
            /// </summary>
            public override TaskBuilder.Step<long> Invoke(Exception exception)
            {
                PostgresException postgresException = exception as PostgresException;
                if (postgresException != null && string.Equals(postgresException.SqlState, "E0001"))
                    throw new OptimisticConcurrencyException(postgresException.Message);
                throw exception;
            }
        }

        /// <summary>
        /// Step that wraps the write in TaskBuilder.tryWith so that faults from ExecuteAsync and
        /// from RowsHeadVersionStep reach the handler.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventTryWithStep : FSharpFunc<Unit, TaskBuilder.Step<long>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;
            public Connection connection;

            [DebuggerNonUserCode]
            internal WriteEventTryWithStep(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters, Connection connection)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
                this.connection = connection;
            }

            /// <summary>
            /// A new write step is built inside tryWith, so an exception thrown while the query is
            /// being started is caught as well.
            /// </summary>
            public override TaskBuilder.Step<long> Invoke(Unit unitVar) =>
                TaskBuilder.tryWith<long>(new WriteEventTaskStep(this.eventStore, this.cancellationToken, this.parameters, this.connection), new ConcurrencyExceptionStepHandler());
        }

        /// <summary>
        /// Task entry point for the write. The query starts when Invoke is called, and concurrency
        /// errors come back as a faulted task.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventTask : FSharpFunc<Connection, Task<long>>
        {
            public EventStoreImpl eventStore;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharpList<Parameter> parameters;

            [DebuggerNonUserCode]
            internal WriteEventTask(EventStoreImpl eventStore, FSharpOption<CancellationToken> cancellationToken, FSharpList<Parameter> parameters)
            {
                this.eventStore = eventStore;
                this.cancellationToken = cancellationToken;
                this.parameters = parameters;
            }

            public override Task<long> Invoke(Connection c) => TaskBuilder.run<long>(new WriteEventTryWithStep(this.eventStore, this.cancellationToken, this.parameters, c));
        }

        /// <summary>
        /// Completes an Async&lt;Connection&gt; with the connection it holds.
        /// </summary>
        [Serializable]
        internal sealed class ConnectionSuccessContinuation : FSharpFunc<AsyncActivation<Connection>, AsyncReturn>
        {
            public Connection connection;

            [DebuggerNonUserCode]
            internal ConnectionSuccessContinuation(Connection connection)
            {
                this.connection = connection;
            }

            public override AsyncReturn Invoke(AsyncActivation<Connection> ctxt) => ctxt.OnSuccess(this.connection);
        }

        /// <summary>
        /// Delayed body that yields the held connection when run, without opening or checking it.
        /// </summary>
        [Serializable]
        internal sealed class ConnectionAsyncDelay : FSharpFunc<Unit, FSharpAsync<Connection>>
        {
            public Connection connection;

            [DebuggerNonUserCode]
            internal ConnectionAsyncDelay(Connection connection)
            {
                this.connection = connection;
            }

            /// <summary>
            /// Creates a new success continuation each time the body runs, and each one returns the
            /// same connection instance.
            /// </summary>
            public override FSharpAsync<Connection> Invoke(Unit unitVar) => AsyncPrimitives.MakeAsync<Connection>(new ConnectionSuccessContinuation(this.connection));
        }

        [Serializable]
        internal sealed partial class CreateEventStoreStep : FSharpFunc<Unit, TaskBuilder.Step<EventStore>>
        {
            /// <summary>
            /// Manager that supplies getEventRegistrationFunctions, the store passed to
            /// EventStoreImpl, and eventStoreCache.
            /// </summary>
            public EventStoreManagerImpl @this;
            /// <summary>
            /// Used both as the store name and as the cache key.
            /// </summary>
            public string name;

            internal CreateEventStoreStep(EventStoreManagerImpl @this, string name)
            {
                this.@this = @this;
                this.name = name;
            }

            /// <summary>
            /// Runs only after schema initialization has completed. It builds a new EventStoreImpl
            /// for the name, offers it to the cache and returns it as the task result.
            /// </summary>
            public override TaskBuilder.Step<EventStore> Invoke(Unit unitVar)
            {
                // Event configurations are looked up for this name each time a store is built.
                FSharpList<EventConfiguration> eventConfigList = this.@this.getEventRegistrationFunctions(this.name);
                EventStore eventStore = new EventStoreImpl(this.name, this.@this.store, eventConfigList);
                // The TryAdd result is not checked. If another caller cached a store for this name
                // first, that entry stays in the cache and this new instance is still returned.
                this.@this.eventStoreCache.TryAdd(this.name, eventStore);
                return TaskBuilder.Step<EventStore>.NewReturn(eventStore);
            }
        }

        [Serializable]
        internal sealed partial class GetOrCreateEventStoreStep : FSharpFunc<Unit, TaskBuilder.Step<EventStore>>
        {
            /// <summary>
            /// Manager whose cache is checked first and whose initEventSchemaAsync runs on a miss.
            /// </summary>
            public EventStoreManagerImpl @this;
            public string name;
            /// <summary>
            /// None is treated as false below.
            /// </summary>
            public FSharpOption<bool> createIfNotExists;
            /// <summary>
            /// None is treated as CancellationToken.None below.
            /// </summary>
            public FSharpOption<CancellationToken> cancellationToken;

            internal GetOrCreateEventStoreStep(EventStoreManagerImpl @this, string name, FSharpOption<bool> createIfNotExists, FSharpOption<CancellationToken> cancellationToken)
            {
                this.@this = @this;
                this.name = name;
                this.createIfNotExists = createIfNotExists;
                this.cancellationToken = cancellationToken;
            }

            /// <summary>
            /// Checks the cache before doing any schema work. On a hit the cached store is returned
            /// at once, and createIfNotExists and the token play no part.
            /// </summary>
            public override TaskBuilder.Step<EventStore> Invoke(Unit unitVar)
            {
                EventStore store = null;
                if (this.@this.eventStoreCache.TryGetValue(this.name, out store))
                    return TaskBuilder.Step<EventStore>.NewReturn(store);

                // With no token supplied, schema initialization runs with CancellationToken.None
                // and cannot be cancelled.
                CancellationToken ct = Microsoft.FSharp.Core.Operators.DefaultArg<CancellationToken>(this.cancellationToken, CancellationToken.None);
                // bindTask awaits the schema task and only then runs CreateEventStoreStep. If
                // initEventSchemaAsync faults, no store is built or cached and the task ends with
                // that fault.
                return TaskBuilder.bindTask<Unit, EventStore>(
                    this.@this.initEventSchemaAsync(this.name, Microsoft.FSharp.Core.Operators.DefaultArg<bool>(this.createIfNotExists, false), ct),
                    new CreateEventStoreStep(this.@this, this.name));
            }
        }

        /// <summary>
        /// Async body that completes with whatever the ref cell holds at the moment it runs.
        /// </summary>
        [Serializable]
        internal sealed class CachedEventStoreSuccess : FSharpFunc<AsyncActivation<EventStore>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<EventStore> outArg;

            [DebuggerNonUserCode]
            internal CachedEventStoreSuccess(FSharpRef<EventStore> outArg)
            {
                this.outArg = outArg;
            }

            /// <summary>
            /// contents is read when this runs, not when the object is built, so it reflects the
            /// last value written to the cell.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<EventStore> ctxt) => ctxt.OnSuccess(this.outArg.contents);
        }

        /// <summary>
        /// Completes an Async&lt;EventStore&gt; with the store it holds.
        /// </summary>
        [Serializable]
        internal sealed class EventStoreSuccessContinuation : FSharpFunc<AsyncActivation<EventStore>, AsyncReturn>
        {
            public EventStore eventStore;

            [DebuggerNonUserCode]
            internal EventStoreSuccessContinuation(EventStore eventStore)
            {
                this.eventStore = eventStore;
            }

            public override AsyncReturn Invoke(AsyncActivation<EventStore> ctxt) => ctxt.OnSuccess(this.eventStore);
        }

        [Serializable]
        internal sealed partial class CreateEventStoreAsyncDelay : FSharpFunc<Unit, FSharpAsync<EventStore>>
        {
            /// <summary>
            /// Async counterpart of CreateEventStoreStep: it builds, offers to the cache and
            /// returns a new store after the schema step.
            /// </summary>
            public EventStoreManagerImpl @this;
            public string name;

            internal CreateEventStoreAsyncDelay(EventStoreManagerImpl @this, string name)
            {
                this.@this = @this;
                this.name = name;
            }

            /// <summary>
            /// Same flow as the task form: configurations are looked up, an EventStoreImpl is built
            /// and TryAdd is called. The new instance is returned even if the cache already held
            /// one.
            /// </summary>
            public override FSharpAsync<EventStore> Invoke(Unit unitVar)
            {
                FSharpList<EventConfiguration> eventConfigList = this.@this.getEventRegistrationFunctions(this.name);
                EventStore eventStore = new EventStoreImpl(this.name, this.@this.store, eventConfigList);
                this.@this.eventStoreCache.TryAdd(this.name, eventStore);
                return AsyncPrimitives.MakeAsync<EventStore>(new EventStoreSuccessContinuation(eventStore));
            }
        }

        /// <summary>
        /// Bind body that awaits the schema-initialization async and then runs the store-building
        /// binder.
        /// </summary>
        [Serializable]
        internal sealed class BindEventStoreAsync : FSharpFunc<AsyncActivation<EventStore>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<EventStore>> binder;

            [DebuggerNonUserCode]
            internal BindEventStoreAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<EventStore>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// If the schema step fails, Bind sends the failure to ctxt and the binder never runs,
            /// so no store is created.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<EventStore> ctxt) => AsyncPrimitives.Bind<EventStore, Unit>(ctxt, this.computation, this.binder);
        }

        [Serializable]
        internal sealed partial class InitEventStoreAsync : FSharpFunc<CancellationToken, FSharpAsync<EventStore>>
        {
            /// <summary>
            /// Manager whose initEventSchemaAsync and store-building members this binder uses.
            /// </summary>
            public EventStoreManagerImpl @this;
            public string name;
            /// <summary>
            /// None is treated as false when the schema is initialized.
            /// </summary>
            public FSharpOption<bool> createIfNotExists;

            internal InitEventStoreAsync(EventStoreManagerImpl @this, string name, FSharpOption<bool> createIfNotExists)
            {
                this.@this = @this;
                this.name = name;
                this.createIfNotExists = createIfNotExists;
            }

            /// <summary>
            /// Receives the running async's own cancellation token and starts schema initialization
            /// with it.
            /// </summary>
            public override FSharpAsync<EventStore> Invoke(CancellationToken ct)
            {
                // The schema Task is created right here, when the binder runs, and AwaitTask turns
                // it into an async. A faulted task fails the async, and store creation is then
                // skipped.
                FSharpAsync<Unit> computation = FSharpAsync.AwaitTask<Unit>(this.@this.initEventSchemaAsync(this.name, Microsoft.FSharp.Core.Operators.DefaultArg<bool>(this.createIfNotExists, false), ct));
                FSharpFunc<Unit, FSharpAsync<EventStore>> binder = new CreateEventStoreAsyncDelay(this.@this, this.name);
                return AsyncPrimitives.MakeAsync<EventStore>(new BindEventStoreAsync(computation, binder));
            }
        }

        /// <summary>
        /// Bind body that first reads the cancellation token of the running async and then passes
        /// it to InitEventStoreAsync.
        /// </summary>
        [Serializable]
        internal sealed class BindCancellationTokenAsync : FSharpFunc<AsyncActivation<EventStore>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CancellationToken> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CancellationToken, FSharpAsync<EventStore>> binder;

            [DebuggerNonUserCode]
            internal BindCancellationTokenAsync(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<EventStore>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<EventStore> ctxt) => AsyncPrimitives.Bind<EventStore, CancellationToken>(ctxt, this.computation, this.binder);
        }

        [Serializable]
        internal sealed partial class GetOrCreateEventStoreAsyncDelay : FSharpFunc<Unit, FSharpAsync<EventStore>>
        {
            /// <summary>
            /// Manager whose cache is checked on every start of the async.
            /// </summary>
            public EventStoreManagerImpl @this;
            public string name;
            public FSharpOption<bool> createIfNotExists;

            internal GetOrCreateEventStoreAsyncDelay(EventStoreManagerImpl @this, string name, FSharpOption<bool> createIfNotExists)
            {
                this.@this = @this;
                this.name = name;
                this.createIfNotExists = createIfNotExists;
            }

            /// <summary>
            /// Checks the cache each time the delayed async starts. A hit completes with the cached
            /// store, and a miss reads the ambient cancellation token before schema initialization.
            /// </summary>
            public override FSharpAsync<EventStore> Invoke(Unit unitVar)
            {
                // The ref cell starts as null and is set only on a cache hit, before
                // CachedEventStoreSuccess reads it.
                var result = new FSharpRef<EventStore>(null);
                EventStore cached;
                if (this.@this.eventStoreCache.TryGetValue(this.name, out cached))
                {
                    result.contents = cached;
                    return AsyncPrimitives.MakeAsync<EventStore>(new CachedEventStoreSuccess(result));
                }

                // FSharpAsync.CancellationToken reads the token of whoever runs this async. The
                // async path therefore takes no token parameter, unlike GetOrCreateEventStoreStep.
                FSharpAsync<CancellationToken> computation = FSharpAsync.CancellationToken;
                FSharpFunc<CancellationToken, FSharpAsync<EventStore>> binder = new InitEventStoreAsync(this.@this, this.name, this.createIfNotExists);
                return AsyncPrimitives.MakeAsync<EventStore>(new BindCancellationTokenAsync(computation, binder));
            }
        }

        /// <summary>
        /// Predicate over an attribute-and-configurations pair: it is true when the attribute's
        /// IsApplicable is true, and the configurations are ignored.
        /// </summary>
        [Serializable]
        internal sealed class ContextAttributeFilter : FSharpFunc<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, bool>
        {
            [DebuggerNonUserCode]
            internal ContextAttributeFilter()
            {
            }

            public override bool Invoke(Tuple<EventContextAttribute, FSharpList<EventConfiguration>> tupledArg) => tupledArg.Item1.IsApplicable;
        }

        /// <summary>
        /// Wraps a predicate with List.exists over a list of attribute-and-configurations pairs.
        /// </summary>
        [Serializable]
        internal sealed class ContextAttributeExists : FSharpFunc<FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>>, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, bool> predicate;

            [DebuggerNonUserCode]
            internal ContextAttributeExists(FSharpFunc<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, bool> predicate)
            {
                this.predicate = predicate;
            }

            /// <summary>
            /// List.exists stops at the first pair that matches and returns false for an empty
            /// list.
            /// </summary>
            public override bool Invoke(FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>> list) =>
                ListModule.Exists<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>>(this.predicate, list);
        }

        /// <summary>
        /// Continuation for a non-query command that ignores the affected-row count.
        /// </summary>
        [Serializable]
        internal sealed class DiscardResultStep : FSharpFunc<int, TaskBuilder.Step<Unit>>
        {
            [DebuggerNonUserCode]
            internal DiscardResultStep()
            {
            }

            /// <summary>
            /// TaskBuilder.zero ends the step with unit, so callers see only whether the command
            /// succeeded.
            /// </summary>
            public override TaskBuilder.Step<Unit> Invoke(int affectedRows) => TaskBuilder.zero;
        }

        /// <summary>
        /// Runs one command text on an already opened NpgsqlConnection.
        /// </summary>
        [Serializable]
        internal sealed class ExecuteCommandStep : FSharpFunc<NpgsqlConnection, TaskBuilder.Step<Unit>>
        {
            public CancellationToken cancellationToken;
            public string command;

            [DebuggerNonUserCode]
            internal ExecuteCommandStep(CancellationToken cancellationToken, string command)
            {
                this.cancellationToken = cancellationToken;
                this.command = command;
            }

            /// <summary>
            /// The command runs with an empty parameter list, and the token is always passed as
            /// Some, so cancellation follows whatever token the step was built with.
            /// </summary>
            public override TaskBuilder.Step<Unit> Invoke(NpgsqlConnection conn) =>
                TaskBuilder.bindTask<int, Unit>(
                    ConnectionUtils.executeNonQueryAsync<NpgsqlParameter>(conn, this.command, FSharpList<NpgsqlParameter>.Empty, FSharpOption<CancellationToken>.Some(this.cancellationToken)),
                    new DiscardResultStep());
        }

        [Serializable]
        internal sealed partial class EnsureEventSchemaStep : FSharpFunc<Unit, TaskBuilder.Step<Unit>>
        {
            /// <summary>
            /// Manager that supplies the command text and the connection string.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public EventStoreManagerImpl @this;
            public string schema;
            /// <summary>
            /// Passed to tryGetEventCommandText, which decides which command, if any, is run.
            /// </summary>
            public bool createIfNotExists;
            public CancellationToken cancellationToken;

            internal EnsureEventSchemaStep(EventStoreManagerImpl @this, string schema, bool createIfNotExists, CancellationToken cancellationToken)
            {
                this.@this = @this;
                this.schema = schema;
                this.createIfNotExists = createIfNotExists;
                this.cancellationToken = cancellationToken;
            }

            /// <summary>
            /// Gets the command text for the schema and, if there is one, runs it on a new
            /// connection. The step completes with unit either way.
            /// </summary>
            public override TaskBuilder.Step<Unit> Invoke(Unit unitVar)
            {
                FSharpOption<string> commandTextOption = this.@this.tryGetEventCommandText(this.schema, this.createIfNotExists);
                // F# represents None as null, so when there is no command text the step completes
                // without opening a connection.
                if (commandTextOption == null)
                    return TaskBuilder.zero;

                string commandText = commandTextOption.Value;
                // TaskBuilder.using disposes the connection once ExecuteCommandStep has finished,
                // whether the command succeeds or fails.
                return TaskBuilder.@using<NpgsqlConnection, Unit>(
                    ConnectionUtils.openConnection(this.@this.connectionString),
                    new ExecuteCommandStep(this.cancellationToken, commandText));
            }
        }

        /// <summary>
        /// Takes the configuration list out of an attribute-and-configurations pair and drops the
        /// attribute.
        /// </summary>
        [Serializable]
        internal sealed class EventConfigurationSelector : FSharpFunc<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, FSharpList<EventConfiguration>>
        {
            [DebuggerNonUserCode]
            internal EventConfigurationSelector()
            {
            }

            public override FSharpList<EventConfiguration> Invoke(Tuple<EventContextAttribute, FSharpList<EventConfiguration>> tupledArg) => tupledArg.Item2;
        }

        /// <summary>
        /// Flattens a list of attribute-and-configurations pairs into a single configuration list,
        /// using the mapping it holds.
        /// </summary>
        [Serializable]
        internal sealed class EventConfigurationCollector : FSharpFunc<FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>>, FSharpList<EventConfiguration>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, FSharpList<EventConfiguration>> mapping;

            [DebuggerNonUserCode]
            internal EventConfigurationCollector(FSharpFunc<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, FSharpList<EventConfiguration>> mapping)
            {
                this.mapping = mapping;
            }

            /// <summary>
            /// List.collect concatenates the mapped lists in input order. An empty input gives an
            /// empty list, and duplicates are kept. For example, pairs holding [a; b] and [c] give
            /// [a; b; c].
            /// </summary>
            public override FSharpList<EventConfiguration> Invoke(FSharpList<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>> list) =>
                ListModule.Collect<Tuple<EventContextAttribute, FSharpList<EventConfiguration>>, EventConfiguration>(this.mapping, list);
        }
    }
}
