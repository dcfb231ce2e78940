/*
 * Keeps one graph's label catalog and the collections bound to those labels, with each collection
 * indexed both by label name and by numeric label id. The constructor binds every vertex
 * configuration before any edge configuration. Binding reuses an existing label of the right kind.
 * If the label is missing and the configuration allows it, the label's inherited labels are
 * created first, then the label itself through a connection, after which the catalog is reread and
 * a collection is registered. The labels bag and the two dictionaries are the shared state,
 * written by registerCollection, RegisterSource and refreshLabels. Label lookups scan the bag in
 * order, and misses give a null option from Try methods and an exception from Get methods.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Npgsql;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Represents a AgensGraph instance and a database within.
    /// </summary>
    [Serializable]
    internal class GraphImpl : Graph
    {
        /// <summary>
        /// Used as the connection source when a label must be created, and as the origin of the
        /// converter configuration.
        /// </summary>
        internal Store store;
        internal string name;
        internal TypeConverterConfiguration typeConverterConfiguration;
        /// <summary>
        /// Entries are only ever added, never removed. registerCollection and refreshLabels skip a
        /// label whose id is already present, but the constructor copies the initial labels as
        /// given.
        /// </summary>
        internal ConcurrentBag<GraphLabel> labels;
        /// <summary>
        /// Kept in step with collectionsById by registerCollection and RegisterSource, so a label's
        /// name and id normally point at the same collection.
        /// </summary>
        internal ConcurrentDictionary<string, Source> collectionsByName;
        /// <summary>
        /// VertexCollections and EdgeCollections enumerate this dictionary, so each label id yields
        /// at most one collection.
        /// </summary>
        internal ConcurrentDictionary<ushort, Source> collectionsById;

        /// <summary>
        /// Binds every configuration registered for the graph, creating the labels that are
        /// missing where a configuration asks for it.
        /// </summary>
        internal GraphImpl(string name, Store store, FSharpList<RootConfiguration> roots, IEnumerable<GraphLabel> labels)
        {
            this.name = name;
            this.store = store;
            this.labels = new ConcurrentBag<GraphLabel>(labels);
            this.collectionsByName = new ConcurrentDictionary<string, Source>();
            this.collectionsById = new ConcurrentDictionary<ushort, Source>();
            // Captured once here, and ConverterConfiguration derives a graph-aware copy from it on
            // each read.
            this.typeConverterConfiguration = store.Configuration.ConverterConfiguration;
            // Vertex labels first: an edge collection's query names the labels of its ends.
            foreach (VertexConfiguration vertex in roots.OfType<VertexConfiguration>())
                this.createVLabelRecursively(vertex, this, null);
            foreach (EdgeConfiguration edge in roots.OfType<EdgeConfiguration>())
                this.createELabelRecursively(edge, this, null);
        }

        string DataContext.Name
        {
            get
            {
                return this.name;
            }
        }

        Store DataContext.Store
        {
            get
            {
                return this.store;
            }
        }

        IEnumerable<GraphLabel> Graph.Labels
        {
            get
            {
                return this.labels;
            }
        }

        TypeConverterConfiguration DataContext.ConverterConfiguration
        {
            get
            {
                TypeConverterConfiguration source = this.typeConverterConfiguration;
                // Each read builds a new configuration with this graph set as the graph option and
                // every other setting taken from the stored one.
                return new TypeConverterConfiguration(FSharpOption<Graph>.Some((Graph)this), source.eventStoreOption, source.unnestEnabled, source.readMode, source.coerceJsonEnabled, source.valuePrinterOption);
            }
        }

        FSharpOption<GraphLabel> Graph.TryGetLabel(ushort id)
        {
            return this.tryGetLabelById(id);
        }

        FSharpOption<GraphLabel> Graph.TryGetLabel(string name)
        {
            return this.tryGetLabelByName(name);
        }

        GraphLabel Graph.GetLabel(ushort id)
        {
            FSharpOption<GraphLabel> option = ((Graph)this).TryGetLabel(id);
            // An F# None option is represented as null, so this null check is how a missing label
            // is detected.
            if (option == null)
            {
                throw new Exception($"label with id {id} not found in graph '{this.name}'");
            }
            else
            {
                return option.Value;
            }
        }

        GraphLabel Graph.GetLabel(string label)
        {
            FSharpOption<GraphLabel> option = ((Graph)this).TryGetLabel(label);
            if (option == null)
            {
                throw new Exception($"label with name {label} not found in graph '{this.name}'");
            }
            else
            {
                return option.Value;
            }
        }

        IEnumerable<SourceWithContext<Graph, VertexConfiguration>> Graph.VertexCollections
        {
            get
            {
                // The iterator is lazy over a ConcurrentDictionary, so enumeration does not fail
                // if sources are registered meanwhile, though it may or may not see them.
                foreach (KeyValuePair<ushort, Source> pair in this.collectionsById)
                {
                    if (pair.Value is SourceWithContext<Graph, VertexConfiguration> vertexSource)
                    {
                        yield return vertexSource;
                    }
                }
            }
        }

        IEnumerable<SourceWithContext<Graph, EdgeConfiguration>> Graph.EdgeCollections
        {
            get
            {
                foreach (KeyValuePair<ushort, Source> pair in this.collectionsById)
                {
                    if (pair.Value is SourceWithContext<Graph, EdgeConfiguration> edgeSource)
                    {
                        yield return edgeSource;
                    }
                }
            }
        }

        T Graph.RegisterSource<T>(string name, T source)
        {
            // GetLabel throws for an unknown name, so a source can only be registered under a
            // label already in the catalog. Any earlier source for that name and id is replaced.
            GraphLabel label = ((Graph)this).GetLabel(name);
            this.collectionsById[label.id] = (Source)(object)source;
            this.collectionsByName[name] = (Source)(object)source;
            return source;
        }

        Source Graph.GetSource(ushort id)
        {
            return this.collectionsById[id];
        }

        Source Graph.GetSource(string name)
        {
            return this.collectionsByName[name];
        }

        FSharpOption<Source> Graph.TryGetSource(ushort id)
        {
            Source source;
            if (this.collectionsById.TryGetValue(id, out source))
            {
                return FSharpOption<Source>.Some(source);
            }
            return null;
        }

        FSharpOption<Source> Graph.TryGetSource(string name)
        {
            Source source;
            if (this.collectionsByName.TryGetValue(name, out source))
            {
                return FSharpOption<Source>.Some(source);
            }
            return null;
        }

        GraphLabelRegistration<T> Graph.GetGraphLabelRegistration<T>(ushort id)
        {
            Graph graph = this;
            FSharpOption<Source> option = graph.TryGetSource(id);
            FSharpOption<GraphLabel> label = graph.TryGetLabel(id);
            // With no collection registered for the id, the result is LabelOnly when the catalog
            // knows the id, and Unknown otherwise.
            if (option == null)
            {
                return label != null
                    ? GraphLabelRegistration<T>.NewLabelOnly(label.Value)
                    : GraphLabelRegistration<T>.Unknown;
            }
            // A collection of another configuration type yields Unknown even when the label
            // exists. For example, asking for a vertex registration with an edge label's id gives
            // Unknown.
            SourceWithContext<Graph, T> source = option.Value as SourceWithContext<Graph, T>;
            if (source != null && label != null)
            {
                return GraphLabelRegistration<T>.NewLabelAndTypeConfiguration(source.Configuration, label.Value);
            }
            return GraphLabelRegistration<T>.Unknown;
        }

        GraphLabelRegistration<VertexConfiguration> Graph.GetVertexRegistration(ushort id)
        {
            return ((Graph)this).GetGraphLabelRegistration<VertexConfiguration>(id);
        }

        GraphLabelRegistration<EdgeConfiguration> Graph.GetEdgeRegistration(ushort id)
        {
            return ((Graph)this).GetGraphLabelRegistration<EdgeConfiguration>(id);
        }

        Vertices<Vertex> Graph.Vertex
        {
            get
            {
                Graph graph = this;
                // Every read builds a new untyped collection and registers it again, replacing the
                // previous one. A label named ag_vertex must already be in the catalog, or
                // GetLabel throws.
                VertexConfiguration<Vertex> value = VertexBuilderExtensions.startVertex(FSharpOption<string>.Some("ag_vertex"));
                return graph.RegisterSource<VertexCollection<Vertex>>("ag_vertex", new VertexCollection<Vertex>(graph, value));
            }
        }

        Edges<Edge> Graph.Edge
        {
            get
            {
                Graph graph = this;
                EdgeConfigurationDefinition<Edge> value = EdgeConfigurationExtensions.startEdge<Edge>(FSharpOption<string>.Some("ag_edge"));
                return graph.RegisterSource<EdgeCollection<Edge>>("ag_edge", new EdgeCollection<Edge>(graph, value));
            }
        }

        TypedVertices<U> Graph.Bind<U>(VertexConfiguration<Vertex<U>> config)
        {
            return this.bindVertexCollection<U>(config, this);
        }

        TypedEdges<VS, E, VE> Graph.Bind<VS, E, VE>(EdgeConfiguration<Edge<VS, E, VE>> config)
        {
            return this.bindEdgeCollection<VS, E, VE>(config, this);
        }

        Source Graph.this[string name]
        {
            get
            {
                return ((Graph)this).GetSource(name);
            }

            set
            {
                // The returned source is discarded, and the same rules as RegisterSource apply,
                // including the throw for an unknown label name.
                Source existing = ((Graph)this).RegisterSource<Source>(name, value);
            }
        }

        Source Graph.this[ushort id]
        {
            get
            {
                return ((Graph)this).GetSource(id);
            }
        }

        /// <summary>
        /// Linear scan in bag order, returning the first label whose id matches.
        /// </summary>
        internal FSharpOption<GraphLabel> tryGetLabelById(ushort id)
        {
            foreach (GraphLabel label in this.labels)
            {
                if (label.id == id)
                {
                    return FSharpOption<GraphLabel>.Some(label);
                }
            }
            return null;
        }

        internal FSharpOption<GraphLabel> tryGetLabelByName(string name)
        {
            foreach (GraphLabel label in this.labels)
            {
                // Names are compared ordinally and case-sensitively.
                if (string.Equals(label.name, name))
                {
                    return FSharpOption<GraphLabel>.Some(label);
                }
            }
            return null;
        }

        internal bool labelExistsById(ushort id)
        {
            return this.labels.Any(l => l.id == id);
        }

        internal bool labelExistsByName(string name)
        {
            return this.labels.Any(l => string.Equals(l.name, name));
        }

        internal Source registerCollection(GraphLabel label, RootConfiguration config, Graph graph)
        {
            // The label is added only if its id is new. The collection is still rebuilt and
            // overwrites both dictionary entries, so binding a label again replaces the earlier
            // collection.
            if (!this.labelExistsById(label.id))
            {
                this.labels.Add(label);
            }
            Source collection = GraphRegistrationModule.createCollection(config, graph);
            this.collectionsByName[label.name] = collection;
            this.collectionsById[label.id] = collection;
            return collection;
        }

        internal static string quoteIdentifier(string identifier)
        {
            // Wraps the text in double quotes and doubles any embedded quote. For example, a"b
            // becomes "a""b", and null becomes an empty quoted identifier.
            return "\"" + (identifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        internal void createLabel(LabelKind labelKind, string labelName, FSharpList<string> inherits, Connection connection)
        {
            // graph_path is set in the same command text as the CREATE statement, so the label is
            // created in this graph on this connection.
            string graphPath = "set graph_path=" + quoteIdentifier(this.name) + ";";

            string kind = labelKind.IsELabel ? "ELABEL" : "VLABEL";

            // For example, inherits [A; B] gives INHERITS ("A","B"). An empty list leaves only a
            // space before the semicolon.
            string inheritance = inherits.IsEmpty
                ? ""
                : "INHERITS (" + string.Join(",", inherits.Select(quoteIdentifier)) + ")";

            string query = "CREATE " + kind + " IF NOT EXISTS " + quoteIdentifier(labelName) + " " + inheritance + ";";

            FSharpResult<Unit, Exception> result = ConnectionExtensions.TryExecute<Unit>(connection, graphPath + query, FSharpList<Parameter>.Empty, null);
            if (result.IsError)
            {
                PostgresException ex = result.ErrorValue as PostgresException;
                // SQLSTATE 23505 is PostgreSQL's unique_violation. That error is not rethrown: the
                // catalog is reread exactly as on success, so the caller's following lookup can
                // find the label.
                if (ex != null && string.Equals(ex.SqlState, "23505"))
                {
                    this.refreshLabels(connection);
                    return;
                }
                throw result.ErrorValue;
            }
            // The caller reads tryGetLabelByName(...).Value right after this returns, which needs
            // the new label to be in the bag.
            this.refreshLabels(connection);
        }

        /// <summary>
        /// Reads the graph's label catalog again, so labels created since the graph was opened
        /// are known.
        /// </summary>
        internal void refreshLabels(Connection connection)
        {
            // The graph name is both passed to the query builder and bound as the graphName
            // parameter. The cast requires the connection to be a ConnectionImpl, and the command
            // runs directly on its Npgsql connection.
            using (var command = new NpgsqlCommand(Constants.GraphSchemaByNameQuery.Invoke(this.name), ((ConnectionImpl)connection).connection))
            {
                command.Parameters.AddWithValue("graphName", this.name);
                using (var reader = command.ExecuteReader())
                {
                    // When no schema can be read, the sequence is empty and nothing is added.
                    // Labels already known by id are left as they are, not updated.
                    foreach (GraphLabel label in OptionModule.DefaultValue(Enumerable.Empty<GraphLabel>(), ConnectionUtils.tryReadGraphSchema(reader)))
                    {
                        if (!this.labelExistsById(label.id)) this.labels.Add(label);
                    }
                }
            }
        }

        /// <summary>
        /// There are four outcomes. An existing vertex label is registered. A missing label with
        /// CreateIfNotExists set is created. A name held by an edge label throws. A missing label
        /// without CreateIfNotExists throws.
        /// </summary>
        internal Source createVLabelRecursively(VertexConfiguration config, Graph graph, FSharpOption<Connection> connection)
        {
            FSharpOption<GraphLabel> existing = this.tryGetLabelByName(config.Name);

            if (existing != null && existing.Value.kind.Equals(LabelKind.VLabel))
            {
                return this.registerCollection(existing.Value, config, graph);
            }

            if (existing == null && config.CreateIfNotExists)
            {
                // ListModule.Map is eager, so every inherited configuration is bound or created,
                // recursively, before this label, and its name is kept in order for the INHERITS
                // clause. The cast requires createCollection to return a SourceWithContext for a
                // vertex configuration.
                FSharpList<string> inheritedNames = ListModule.Map(
                    FSharpFunc<VertexConfiguration, string>.FromConverter(vt =>
                        ((SourceWithContext<Graph, VertexConfiguration>)this.createVLabelRecursively(vt, graph, connection)).Configuration.Name),
                    config.Inherits);
                // Creation, the lookup of the new label and registration all run in one callback
                // on the same connection c. The lookup's .Value depends on createLabel having
                // refreshed the catalog.
                return ConnectionExtensions.Bind<Source>(
                    FSharpFunc<Connection, Source>.FromConverter(c =>
                    {
                        this.createLabel(LabelKind.VLabel, config.Name, inheritedNames, c);
                        GraphLabel label = this.tryGetLabelByName(config.Name).Value;
                        return this.registerCollection(label, config, graph);
                    }),
                    this.store,
                    connection);
            }

            // Reached when the name exists but its kind is not VLabel. CreateIfNotExists does not
            // matter in this case.
            if (existing != null)
            {
                throw new Exception($"failed to create vertex label '{existing.Value.name}'. edge with same name exists.");
            }

            throw new Exception($"vertex label '{config.Name}' does not exist. enable createIfNotExists to automatically create it.");
        }

        /// <summary>
        /// Mirrors createVLabelRecursively for edge labels. An existing ELabel is registered, a
        /// missing one is created after its inherited edge labels when allowed, and a name held by
        /// a vertex label throws.
        /// </summary>
        internal Source createELabelRecursively(EdgeConfiguration config, Graph graph, FSharpOption<Connection> connection)
        {
            FSharpOption<GraphLabel> existing = this.tryGetLabelByName(config.Name);

            if (existing != null && existing.Value.kind.Equals(LabelKind.ELabel))
            {
                return this.registerCollection(existing.Value, config, graph);
            }

            if (existing == null && config.CreateIfNotExists)
            {
                // Parent edge labels are bound or created first, in list order, with the same
                // connection option, and their names feed the INHERITS clause.
                FSharpList<string> inheritedNames = ListModule.Map(
                    FSharpFunc<EdgeConfiguration, string>.FromConverter(et =>
                        ((SourceWithContext<Graph, EdgeConfiguration>)this.createELabelRecursively(et, graph, connection)).Configuration.Name),
                    config.Inherits);
                return ConnectionExtensions.Bind<Source>(
                    FSharpFunc<Connection, Source>.FromConverter(c =>
                    {
                        // Requires createLabel to have refreshed the catalog, or the following
                        // .Value on a None option fails.
                        this.createLabel(LabelKind.ELabel, config.Name, inheritedNames, c);
                        GraphLabel label = this.tryGetLabelByName(config.Name).Value;
                        return this.registerCollection(label, config, graph);
                    }),
                    this.store,
                    connection);
            }

            if (existing != null)
            {
                throw new Exception($"failed to create edge label '{existing.Value.name}'. vertex with same name exists.");
            }

            throw new Exception($"edge label '{config.Name}' does not exist. enable createIfNotExists to automatically create it.");
        }

        internal TypedVertices<T> bindVertexCollection<T>(VertexConfiguration<Vertex<T>> config, Graph graph)
        {
            Source source;
            // A cached collection is reused only if it implements TypedVertices for the same T. A
            // collection of another element type under this name falls through and is replaced by
            // a new registration.
            if (this.collectionsByName.TryGetValue(config.Name, out source))
            {
                TypedVertices<T> typed = source as TypedVertices<T>;
                if (typed != null)
                {
                    return typed;
                }
            }
            // A null option is None, so no connection is supplied here. The cast requires
            // createCollection to return a TypedVertices<T> for this configuration.
            return (TypedVertices<T>)this.createVLabelRecursively(config, graph, null);
        }

        internal TypedEdges<VS, E, VE> bindEdgeCollection<VS, E, VE>(EdgeConfiguration<Edge<VS, E, VE>> config, Graph graph)
            where VS : Vertex
            where VE : Vertex
        {
            Source source;
            if (this.collectionsByName.TryGetValue(config.Name, out source))
            {
                // Reused only when the cached collection has exactly these VS, E and VE type
                // arguments; otherwise the label is bound again.
                TypedEdges<VS, E, VE> typed = source as TypedEdges<VS, E, VE>;
                if (typed != null)
                {
                    return typed;
                }
            }
            // A null option is None, so no connection is supplied. As with vertices, the cast
            // depends on the collection type that createCollection builds for an edge
            // configuration.
            return (TypedEdges<VS, E, VE>)this.createELabelRecursively(config, graph, null);
        }
    }
}
