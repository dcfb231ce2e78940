/*
 * Builds a store and the connections, graph loading and collections that hang off it.
 * StoreFactory.Create makes the store first, then scans F# modules marked as graph or event
 * contexts, groups their registrations by context name and gives the grouped maps to the graph and
 * event-store managers, which keep a reference back to the store. ConnectionImpl logs each
 * command, runs it on an Npgsql connection and reads the result through the type manager's
 * converter, with blocking, F# Async and Task entry points that all end in the Task path.
 * ConnectionExtensions runs a function on either a caller's connection or one it opens and
 * disposes. Loading a graph goes through the manager's cache, then reads the label catalog on a
 * connection of its own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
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
    /// The library's start: a store for one database, with the graphs and event stores declared
    /// in the [GraphContext] and [EventContext] F# modules of the given assemblies.
    /// </summary>
    public static class StoreFactory
    {
        /// <summary>
        /// The store is built before the managers because both managers take it as an argument;
        /// until they are assigned, its Graphs and EventStores are null. With no assemblies given,
        /// nothing is scanned and both maps are empty.
        /// </summary>
        public static Store Create(string connectionString, [OptionalArgument] FSharpOption<StoreConfiguration> configuration = null, [OptionalArgument] FSharpOption<FSharpList<Assembly>> assemblies = null)
        {
            FSharpList<Assembly> scanned = Microsoft.FSharp.Core.Operators.DefaultArg(assemblies, FSharpList<Assembly>.Empty);
            var store = new StoreImpl(connectionString, Microsoft.FSharp.Core.Operators.DefaultArg(configuration, StoreConfiguration.Default), ReaderClosures.DefaultTypeManager, false);
            // For a context module, picks the public static properties whose type is a vertex or
            // edge root configuration but not an event configuration, and reads each value with
            // GetValue(null), as static properties have no instance.
            FSharpFunc<Type, FSharpList<RootConfiguration>> graphRoots = FSharpFunc<Type, FSharpList<RootConfiguration>>.FromConverter(module =>
                ListModule.OfSeq(System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Where(module.GetProperties(BindingFlags.Public | BindingFlags.Static),
                        p => (AssemblyRegistration.isRoot<VertexConfiguration>(p.PropertyType) || AssemblyRegistration.isRoot<EdgeConfiguration>(p.PropertyType))
                             && !AssemblyRegistration.isRoot<EventConfiguration>(p.PropertyType)),
                    p => (RootConfiguration)p.GetValue(null))));
            store.graphs = new GraphManagerImpl(store, connectionString,
                byContextName(AssemblyRegistration.collectRegistrations<GraphContextAttribute, RootConfiguration>(graphRoots, AssemblyRegistration.collectModules<GraphContextAttribute>(scanned))));
            store.eventStores = new EventStoreManagerImpl(store, connectionString,
                byContextName(AssemblyRegistration.collectRegistrations<EventContextAttribute, EventConfiguration>(EventStoreClosures.EventConfigurationsByType, AssemblyRegistration.collectModules<EventContextAttribute>(scanned))));
            return store;
        }

        /// <summary>
        /// Folds the registrations into a map keyed by the context attribute's Name. Two modules
        /// both named "social" end up as a two-element list under "social", in scan order; the
        /// first one finds no entry, so DefaultArg starts it from the empty list.
        /// </summary>
        static FSharpMap<string, FSharpList<Tuple<Att, FSharpList<T>>>> byContextName<Att, T>(FSharpList<Tuple<Att, FSharpList<T>>> registrations) where Att : ContextRegistrationAttribute
        {
            var map = MapModule.Empty<string, FSharpList<Tuple<Att, FSharpList<T>>>>();
            foreach (var registration in registrations)
            {
                var existing = map.TryFind(registration.Item1.Name);
                map = map.Add(registration.Item1.Name, ListModule.Append(Microsoft.FSharp.Core.Operators.DefaultArg(existing, FSharpList<Tuple<Att, FSharpList<T>>>.Empty), ListModule.Singleton(registration)));
            }
            return map;
        }
    }

    internal sealed class StoreImpl : Store
    {
        internal string connectionString;
        internal StoreConfiguration configuration;
        internal TypeManager typeManager;
        internal bool bypassMode;
        internal GraphManager graphs;
        internal EventStoreManager eventStores;

        internal StoreImpl(string connectionString, StoreConfiguration configuration, TypeManager typeManager, bool bypassMode)
        {
            this.connectionString = connectionString;
            this.configuration = configuration;
            this.typeManager = typeManager;
            this.bypassMode = bypassMode;
        }

        TypeManager Store.TypeManager => typeManager;
        string Store.ConnectionString => connectionString;
        StoreConfiguration Store.Configuration => configuration;
        GraphManager Store.Graphs => graphs;
        EventStoreManager Store.EventStores => eventStores;
        /// <summary>
        /// Blocks on the Task-based open with no cancellation token.
        /// </summary>
        Connection Store.OpenConnection() => this.createConnectionTaskAsync(null).GetAwaiter().GetResult();
        FSharpAsync<Connection> Store.AsyncOpenConnection() => this.createConnectionAsync();
        Task<Connection> Store.OpenConnectionAsync(FSharpOption<CancellationToken> cancellationToken) => this.createConnectionTaskAsync(cancellationToken);
    }

    /// <summary>
    /// Runs each command on the open connection and reads its result with the type manager. The
    /// store's logger sees every command first.
    /// </summary>
    internal sealed class ConnectionImpl : Connection
    {
        internal NpgsqlConnection connection;
        internal TypeManager typeManager;
        internal Store store;
        internal bool bypassMode;

        internal ConnectionImpl(NpgsqlConnection connection, TypeManager typeManager, Store store, bool bypassMode)
        {
            this.connection = connection;
            this.typeManager = typeManager;
            this.store = store;
            this.bypassMode = bypassMode;
        }

        /// <summary>
        /// Logging happens before the command runs, so a command that fails is still logged. A
        /// per-call converter configuration wins over the store's default.
        /// </summary>
        TypeConverterConfiguration prepare(string commandText, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
        {
            store.Configuration.Logger.LogCommand(commandText, parameters);
            return Microsoft.FSharp.Core.Operators.DefaultArg(configuration, store.Configuration.ConverterConfiguration);
        }

        /// <summary>
        /// A blocking wrapper around ExecuteAsync, with no cancellation token; exceptions surface
        /// directly, not wrapped in an AggregateException.
        /// </summary>
        T Connection.Execute<T>(string commandText, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
            => ((Connection)this).ExecuteAsync<T>(commandText, parameters, configuration, null).GetAwaiter().GetResult();

        /// <summary>
        /// Delay defers all work until the Async is run; at that point the Async's own cancellation
        /// token is read and passed on to the Task path, so cancelling the Async cancels the
        /// command.
        /// </summary>
        FSharpAsync<T> Connection.AsyncExecute<T>(string commandText, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ =>
                builder.Bind(FSharpAsync.CancellationToken, FSharpFunc<CancellationToken, FSharpAsync<T>>.FromConverter(ct =>
                    FSharpAsync.AwaitTask(((Connection)this).ExecuteAsync<T>(commandText, parameters, configuration, FSharpOption<CancellationToken>.Some(ct)))))));
        }

        /// <summary>
        /// The reader is disposed as soon as the converter returns, so the converter must have read
        /// everything it needs by then.
        /// </summary>
        async Task<T> Connection.ExecuteAsync<T>(string commandText, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration, FSharpOption<CancellationToken> cancellationToken)
        {
            var config = prepare(commandText, parameters, configuration);
            using (var reader = await ConnectionUtils.executeReaderAsync(connection, commandText, ConnectionUtils.mkParams(typeManager, config, parameters), cancellationToken))
            {
                return typeManager.GetConverter<T>().Read(reader, config);
            }
        }

        /// <summary>
        /// Disposing this wrapper closes the underlying Npgsql connection.
        /// </summary>
        void IDisposable.Dispose() => connection.Dispose();
    }

    /// <summary>
    /// Runs a function on the caller's connection, or on a connection of its own that it opens
    /// from the store and closes afterwards.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class ConnectionExtensions
    {
        /// <summary>
        /// A connection passed in as Some belongs to the caller and is left open; with None a fresh
        /// one is opened and disposed even if f throws.
        /// </summary>
        internal static T WithConnection<T>(FSharpFunc<Connection, T> f, Store store, FSharpOption<Connection> connection)
        {
            if (connection != null) return f.Invoke(connection.Value);
            using (var c = store.OpenConnection())
            {
                return f.Invoke(c);
            }
        }

        internal static T Bind<T>(FSharpFunc<Connection, T> f, Store store, FSharpOption<Connection> connection) => WithConnection(f, store, connection);

        /// <summary>
        /// With None, Delay means the connection is opened only when the Async runs, and Using
        /// disposes it when f's Async ends, including on failure or cancellation.
        /// </summary>
        internal static FSharpAsync<T> WithConnectionAsync<T>(FSharpFunc<Connection, FSharpAsync<T>> f, Store store, FSharpOption<Connection> connection)
        {
            if (connection != null) return f.Invoke(connection.Value);
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ =>
                builder.Bind(store.AsyncOpenConnection(), FSharpFunc<Connection, FSharpAsync<T>>.FromConverter(c => builder.Using(c, f)))));
        }

        /// <summary>
        /// The cancellation token applies only to opening the connection; f gets no token from
        /// here.
        /// </summary>
        internal static async Task<T> WithConnectionTask<T>(FSharpFunc<Connection, Task<T>> f, Store store, FSharpOption<Connection> connection, FSharpOption<CancellationToken> cancellationToken)
        {
            if (connection != null) return await f.Invoke(connection.Value);
            using (var c = await store.OpenConnectionAsync(cancellationToken))
            {
                return await f.Invoke(c);
            }
        }

        /// <summary>
        /// Any exception from running the command or reading its result becomes Error, so callers
        /// can branch on the result and need not catch.
        /// </summary>
        internal static FSharpResult<T, Exception> TryExecute<T>(Connection connection, string commandText, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
        {
            try
            {
                return FSharpResult<T, Exception>.NewOk(connection.Execute<T>(commandText, parameters, configuration));
            }
            catch (Exception e)
            {
                return FSharpResult<T, Exception>.NewError(e);
            }
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Constants
    {
        /// <summary>
        /// The label catalog of one graph, the graph's name bound as the parameter graphName. A
        /// label with several parents has a row for each.
        /// </summary>
        internal static FSharpFunc<string, string> GraphSchemaByNameQuery { get; } = FSharpFunc<string, string>.FromConverter(name =>
            "\nSELECT g.graphname as graph, l.labid as id, l.labname as name, l.labkind as kind, p.labId as parentId\nFROM pg_catalog.ag_label l\nINNER JOIN pg_catalog.ag_graph g on l.graphid = g.oid\nLEFT JOIN pg_inherits inh on inh.inhrelid =  l.relid\nLEFT JOIN ag_label AS p on p.relid = inh.inhparent\nWHERE g.graphname = @graphName;");

        internal static FSharpList<Parameter> GraphSchemaParameters(string name)
            => ListModule.Singleton<Parameter>(new Parameter<string>("graphName", name, null));
    }

    internal static partial class ConnectionUtils
    {
        /// <summary>
        /// Opens a connection with the graph types mapped; the caller disposes it.
        /// </summary>
        internal static NpgsqlConnection openConnection(string connectionString)
            => openConnectionAsync(connectionString, null).GetAwaiter().GetResult();

        /// <summary>
        /// Reads the rows of the label catalog; None when there is none, as for a graph that does
        /// not exist.
        /// </summary>
        internal static FSharpOption<IEnumerable<GraphLabel>> tryReadGraphSchema<TReader>(TReader reader)
        {
            // TReader carries no constraint, so the cast goes through object; a reader that is not
            // a DbDataReader throws InvalidCastException here.
            var rows = (DbDataReader)(object)reader;
            var labels = new List<GraphLabel>();
            while (rows.Read())
            {
                // A kind of 'e' gives an edge label and any other kind a vertex label.
                // Convert.ToUInt16 throws OverflowException for an id above 65535.
                var label = new GraphLabel(Convert.ToUInt16(rows["id"]), (string)rows["name"], Convert.ToChar(rows["kind"]) == 'e' ? LabelKind.ELabel : LabelKind.VLabel);
                // The catalog query yields one row for each parent, so a label with two parents
                // arrives twice; equal labels are kept only once, found by a linear search.
                if (!labels.Contains(label)) labels.Add(label);
            }
            // No rows give None, not an empty list, so callers can tell a missing graph from an
            // empty one.
            return labels.Count == 0 ? null : FSharpOption<IEnumerable<GraphLabel>>.Some(labels);
        }

        internal sealed partial class ParameterConverter
        {
            /// <summary>
            /// Each parameter is converted with the type manager and converter configuration the
            /// converter was created with.
            /// </summary>
            public override NpgsqlParameter Invoke(Parameter parameter) => ParameterExtensions.CreateNpgsqlParameter(parameter, typeManager, config);
        }
    }

    internal sealed partial class GraphManagerImpl
    {
        /// <summary>
        /// Each manager starts with an empty graph cache of its own, keyed by graph name.
        /// </summary>
        internal GraphManagerImpl(Store store, string connectionString, FSharpMap<string, FSharpList<Tuple<GraphContextAttribute, FSharpList<RootConfiguration>>>> graphRegistrations)
        {
            this.store = store;
            this.connectionString = connectionString;
            this.graphRegistrations = graphRegistrations;
            graphCache = new ConcurrentDictionary<string, Graph>();
        }

        internal Graph loadGraph(string name, bool createIfNotExists)
            => loadGraphAsync(name, createIfNotExists, null).GetAwaiter().GetResult();

        /// <summary>
        /// The registration is None when no graph context module has this name. The command text is
        /// chosen from the registration and createIfNotExists, while the name itself is always
        /// bound as graphName. The connection, command and reader are all disposed once mkGraph
        /// returns.
        /// </summary>
        internal async Task<Graph> readGraphAsync(string name, bool createIfNotExists, CancellationToken cancellationToken)
        {
            var registration = graphRegistrations.TryFind(name);
            using (var connection = await ConnectionUtils.openConnectionAsync(connectionString, FSharpOption<CancellationToken>.Some(cancellationToken)))
            using (var command = new NpgsqlCommand(getGraphCommand(name, registration, createIfNotExists), connection))
            {
                command.Parameters.AddWithValue("graphName", name);
                using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                {
                    return mkGraph(reader, registration, name);
                }
            }
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class GraphFactories
    {
        /// <summary>
        /// One step of a task builder that loads a graph by name, holding the arguments until the
        /// step runs.
        /// </summary>
        internal sealed class GraphLoadStep : FSharpFunc<Unit, TaskBuilder.Step<Graph>>
        {
            readonly GraphManagerImpl manager;
            readonly string name;
            readonly FSharpOption<bool> createIfNotExists;
            readonly FSharpOption<CancellationToken> cancellationToken;

            internal GraphLoadStep(GraphManagerImpl manager, string name, FSharpOption<bool> createIfNotExists, FSharpOption<CancellationToken> cancellationToken)
            {
                this.manager = manager;
                this.name = name;
                this.createIfNotExists = createIfNotExists;
                this.cancellationToken = cancellationToken;
            }

            /// <summary>
            /// The cache first, as GetGraph does; a loaded graph is added to it.
            /// </summary>
            public override TaskBuilder.Step<Graph> Invoke(Unit unit)
            {
                Graph cached;
                if (manager.graphCache.TryGetValue(name, out cached)) return TaskBuilder.Step<Graph>.NewReturn(cached);
                // createIfNotExists defaults to false when not given.
                return TaskBuilder.bindTask(manager.loadGraphAsync(name, Microsoft.FSharp.Core.Operators.DefaultArg(createIfNotExists, false), cancellationToken),
                    FSharpFunc<Graph, TaskBuilder.Step<Graph>>.FromConverter(graph =>
                    {
                        // When two loads of the same name race, both query the database, TryAdd
                        // keeps the first graph, and each caller still gets the graph it loaded
                        // itself.
                        manager.graphCache.TryAdd(name, graph);
                        return TaskBuilder.Step<Graph>.NewReturn(graph);
                    }));
            }
        }

        internal sealed class GraphAsyncFactory : FSharpFunc<Unit, FSharpAsync<Graph>>
        {
            readonly GraphManagerImpl manager;
            readonly string name;
            readonly FSharpOption<bool> createIfNotExists;

            internal GraphAsyncFactory(GraphManagerImpl manager, string name, FSharpOption<bool> createIfNotExists)
            {
                this.manager = manager;
                this.name = name;
                this.createIfNotExists = createIfNotExists;
            }

            /// <summary>
            /// Reads the running Async's cancellation token and passes it to the Task-based
            /// GetGraphAsync, so cancelling the Async cancels the load.
            /// </summary>
            public override FSharpAsync<Graph> Invoke(Unit unit)
                => ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FSharpFunc<CancellationToken, FSharpAsync<Graph>>.FromConverter(ct =>
                    FSharpAsync.AwaitTask(((GraphManager)manager).GetGraphAsync(name, createIfNotExists, FSharpOption<CancellationToken>.Some(ct)))));
        }

        internal sealed class ContextFlagSelector<TConfig> : FSharpFunc<Tuple<GraphContextAttribute, TConfig>, bool>
        {
            /// <summary>
            /// Reports the AutoCreate flag of one registration's context attribute.
            /// </summary>
            public override bool Invoke(Tuple<GraphContextAttribute, TConfig> registration) => registration.Item1.AutoCreate;
        }

        internal sealed class ContextFlagExistsTest<TConfig> : FSharpFunc<FSharpList<Tuple<GraphContextAttribute, TConfig>>, bool>
        {
            readonly FSharpFunc<Tuple<GraphContextAttribute, TConfig>, bool> selector;

            internal ContextFlagExistsTest(FSharpFunc<Tuple<GraphContextAttribute, TConfig>, bool> selector)
            {
                this.selector = selector;
            }

            /// <summary>
            /// True when any registration in the list has the flag; if two modules share a context
            /// name and only one sets AutoCreate, the result is true.
            /// </summary>
            public override bool Invoke(FSharpList<Tuple<GraphContextAttribute, TConfig>> registrations) => ListModule.Exists(selector, registrations);
        }

        internal sealed class RegistrationSelector<TAttribute> : FSharpFunc<Tuple<TAttribute, FSharpList<RootConfiguration>>, FSharpList<RootConfiguration>>
        {
            public override FSharpList<RootConfiguration> Invoke(Tuple<TAttribute, FSharpList<RootConfiguration>> registration) => registration.Item2;
        }

        internal sealed class RegistrationCollector<TAttribute> : FSharpFunc<FSharpList<Tuple<TAttribute, FSharpList<RootConfiguration>>>, FSharpList<RootConfiguration>>
        {
            readonly FSharpFunc<Tuple<TAttribute, FSharpList<RootConfiguration>>, FSharpList<RootConfiguration>> selector;

            internal RegistrationCollector(FSharpFunc<Tuple<TAttribute, FSharpList<RootConfiguration>>, FSharpList<RootConfiguration>> selector)
            {
                this.selector = selector;
            }

            /// <summary>
            /// Flattens the root configurations of all registrations into one list, keeping
            /// registration order and then each registration's own order.
            /// </summary>
            public override FSharpList<RootConfiguration> Invoke(FSharpList<Tuple<TAttribute, FSharpList<RootConfiguration>>> registrations) => ListModule.Collect(selector, registrations);
        }

        internal sealed class ConnectionOpenStep : FSharpFunc<Unit, TaskBuilder.Step<Graph>>
        {
            readonly GraphManagerImpl manager;
            readonly string name;
            readonly bool createIfNotExists;
            readonly FSharpOption<CancellationToken> cancellationToken;

            internal ConnectionOpenStep(GraphManagerImpl manager, string name, bool createIfNotExists, FSharpOption<CancellationToken> cancellationToken)
            {
                this.manager = manager;
                this.name = name;
                this.createIfNotExists = createIfNotExists;
                this.cancellationToken = cancellationToken;
            }

            /// <summary>
            /// A missing token becomes CancellationToken.None, and the step completes with the
            /// result of readGraphAsync.
            /// </summary>
            public override TaskBuilder.Step<Graph> Invoke(Unit unit)
                => TaskBuilder.Step<Graph>.NewReturnFrom(manager.readGraphAsync(name, createIfNotExists, Microsoft.FSharp.Core.Operators.DefaultArg(cancellationToken, CancellationToken.None)));
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class GraphRegistrationModule
    {
        /// <summary>
        /// The collection for a configuration: typed when the configuration is of Vertex&lt;T&gt; or
        /// Edge&lt;VS,E,VE&gt;, otherwise untyped.
        /// </summary>
        internal static Source createCollection(RootConfiguration config, Graph graph)
        {
            Type type = config.Type;
            if (config is EdgeConfiguration edge)
            {
                return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Edge<,,>)
                    ? (Source)Activator.CreateInstance(typeof(TypedEdgeCollection<,,>).MakeGenericType(type.GetGenericArguments()), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { graph, edge }, null)
                    : new EdgeCollection<Edge>(graph, edge);
            }
            var vertex = (VertexConfiguration)config;
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Vertex<>)
                ? (Source)Activator.CreateInstance(typeof(TypedVertexCollection<>).MakeGenericType(type.GetGenericArguments()), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { graph, vertex }, null)
                : new VertexCollection<Vertex>(graph, vertex);
        }
    }
}
