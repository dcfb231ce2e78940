/*
 * Resolves graphs by name. GetGraph returns a graph from graphCache when one is there and
 * otherwise loads it and adds it; the Task and F# async variants delegate to step objects in
 * GraphFactories. getGraphCommand builds the SQL that reads a graph's schema and prefixes a create
 * graph if not exists statement when creation is requested or the registration sets the flag.
 * mkGraph turns a reader's schema result into a GraphImpl and throws when no schema was read.
 */
#pragma warning disable 1591

using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using AgensGraphHelpers;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    internal sealed partial class GraphManagerImpl : GraphManager
    {
        internal Store store;
        internal string connectionString;
        internal FSharpMap<string, FSharpList<Tuple<GraphContextAttribute, FSharpList<RootConfiguration>>>> graphRegistrations;
        internal ConcurrentDictionary<string, Graph> graphCache;

        Graph GraphManager.GetGraph(string name, FSharpOption<bool> createIfNotExists)
        {
            Graph cached;
            // A cached graph is returned as is, so createIfNotExists only matters on the first
            // lookup of a name.
            if (graphCache.TryGetValue(name, out cached))
            {
                return cached;
            }

            var create = Microsoft.FSharp.Core.Operators.DefaultArg(createIfNotExists, false);
            var graph = loadGraph(name, create);
            // If another caller cached the name in the meantime, TryAdd leaves that entry in
            // place, but this call still returns the graph it loaded itself.
            graphCache.TryAdd(name, graph);
            return graph;
        }

        Task<Graph> GraphManager.GetGraphAsync(string name, FSharpOption<bool> createIfNotExists, FSharpOption<CancellationToken> ct)
        {
            return TaskBuilder.run<Graph>(new GraphFactories.GraphLoadStep(this, name, createIfNotExists, ct));
        }

        FSharpAsync<Graph> GraphManager.AsyncGetGraph(string name, FSharpOption<bool> createIfNotExists)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Graph>(new GraphFactories.GraphAsyncFactory(this, name, createIfNotExists));
        }

        Graph GraphManager.this[string name]
        {
            // Passes null, which is None, so the indexer never creates a missing graph.
            get { return ((GraphManager)this).GetGraph(name, null); }
        }

        internal string getGraphCommand<TConfig>(string name, FSharpOption<FSharpList<Tuple<GraphContextAttribute, TConfig>>> registration, bool createIfNotExists)
        {
            // False when there is no registration. Otherwise it is the result of the context flag
            // test over the registered attributes.
            var hasCreateContext = OptionModule.DefaultValue(
                false,
                OptionModule.Map(new GraphFactories.ContextFlagExistsTest<TConfig>(new GraphFactories.ContextFlagSelector<TConfig>()), registration));

            var withOptions = createIfNotExists || hasCreateContext;

            var withoutSchema = Constants.GraphSchemaByNameQuery.Invoke(name);

            if (withOptions)
            {
                // Wraps the name in double quotes and doubles any inner quote, so my"g becomes
                // "my""g"; a null name becomes "".
                var quotedName = "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
                return string.Format("create graph if not exists {0};{1}", quotedName, withoutSchema);
            }

            return withoutSchema;
        }

        internal Graph mkGraph<TReader, TAttribute>(TReader reader, FSharpOption<FSharpList<Tuple<TAttribute, FSharpList<RootConfiguration>>>> registration, string name)
        {
            var schema = ConnectionUtils.tryReadGraphSchema<TReader>(reader);
            if (schema == null)
            {
                throw new Exception(string.Format("Graph '{0}' does not exist", name));
            }

            // With no registration the graph gets an empty list of root configurations.
            var roots = OptionModule.DefaultValue(
                FSharpList<RootConfiguration>.Empty,
                OptionModule.Map(new GraphFactories.RegistrationCollector<TAttribute>(new GraphFactories.RegistrationSelector<TAttribute>()), registration));

            return new GraphImpl(name, store, roots, schema.Value);
        }

        internal Task<Graph> loadGraphAsync(string name, bool createIfNotExists, FSharpOption<CancellationToken> cancellationToken)
        {
            return TaskBuilder.run<Graph>(new GraphFactories.ConnectionOpenStep(this, name, createIfNotExists, cancellationToken));
        }
    }
}

#pragma warning restore 1591
