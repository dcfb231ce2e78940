/*
 * Reads the events of one configured event type from an event store, as a source that runs
 * synchronously, as an F# async or as a Task, and as a plain enumerable. The constructor takes the
 * store's type-events query text and binds the configuration name as its type parameter. Each
 * execution path hands this collection to a query template and runs it against the store's
 * underlying Store with the optional connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    internal partial class EventCollection<T> : IEnumerable, IEnumerable<T>, FSharp.Data.AgensGraph.Events<T> where T : Event
    {
        #region Members
        internal EventStore store;
        internal EventConfiguration configuration;

        internal string queryText;
        internal FSharpList<Parameter> queryParameters;
        #endregion

        /// <summary>
        /// Reads every event of the configured type in the order they were appended.
        /// </summary>
        internal EventCollection(EventStore store, EventConfiguration configuration)
        {
            this.store = store;
            this.configuration = configuration;
            // The store must be an EventStoreImpl, since the cast throws InvalidCastException for
            // any other EventStore; the query text is read once, here.
            queryText = ((EventStoreImpl)store).typeEventsQuery;
            // The query gets one parameter named type holding the configuration name, so an event
            // type named OrderPlaced filters on that string.
            queryParameters = ListModule.Singleton<Parameter>(new Parameter<string>("type", configuration.Name, null));
        }

        #region Interface implementations
        EventStore SourceWithContext<EventStore, EventConfiguration>.Context { get { return store; } }
        Store Source.Store { get { return store.Store; } }
        EventConfiguration SourceWithContext<EventStore, EventConfiguration>.Configuration { get { return configuration; } }

        /// <summary>
        /// Each of the three paths wraps a different template object around this collection; a null
        /// connection argument is F# None.
        /// </summary>
        IEnumerable<T> Source<T>.Execute([OptionalArgument] FSharpOption<Connection> connection)
                    => ConnectionExtensions.WithConnection<IEnumerable<T>>(new AgensGraphHelpers.CypherTemplates.ExecuteEventsQuery<T>(this), store.Store, connection);
        FSharpAsync<IEnumerable<T>> Source<T>.AsyncExecute([OptionalArgument] FSharpOption<Connection> connection)
            => ConnectionExtensions.WithConnectionAsync<IEnumerable<T>>(new AgensGraphHelpers.CypherTemplates.ReadEventsDeferred<T>(this), store.Store, connection);
        System.Threading.Tasks.Task<IEnumerable<T>> Source<T>.ExecuteAsync([OptionalArgument] FSharpOption<Connection> connection, [OptionalArgument] FSharpOption<System.Threading.CancellationToken> cancellationToken)
            => ConnectionExtensions.WithConnectionTask<IEnumerable<T>>(new AgensGraphHelpers.CypherTemplates.ReadEventsRun<T>(this), store.Store, connection, cancellationToken);

        /// <summary>
        /// Every enumeration runs the query again through Execute with no connection supplied, so
        /// results reflect the store at that moment.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((Source<T>)this).Execute(null).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<T>)this).GetEnumerator();
        #endregion
    }
}
