/*
 * Queries variable-length edge paths: each result is an F# list of edges of type T. The
 * constructor asks a query node factory, given the graph, the configuration and its Bidirectional
 * flag, for the query, then passes it with an empty parameter list to the base, which prints and
 * executes it. The remaining members supply the label, context and configuration to callers and
 * forward the three execute methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using FsCollections = Microsoft.FSharp.Collections;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    partial class VariableLengthEdgeCollection<T> : GraphCollection<FsCollections::FSharpList<T>>, VariableLengthEdges<T> where T : Edge
    { 
    #region Members
        internal Graph graph;
        internal VariableLengthEdgeConfiguration configuration;
    #endregion

        /// <summary>
        /// configuration.Bidirectional is read here, so direction is fixed when the collection is
        /// created.
        /// </summary>
        internal VariableLengthEdgeCollection(Graph graph, VariableLengthEdgeConfiguration configuration)
            : base(graph, ConfigurationHelpers.makeQuery(new ConfigurationHelpers.VariableLengthEdgeQueryNodeFactory(graph, configuration, configuration.Bidirectional)), FsCollections::FSharpList<Parameter>.Empty)
        {
            this.graph = graph;
            this.configuration = configuration;
        }

    #region Methods
        /// <summary>
        /// A configuration named KNOWS renders as VLEdges[KNOWS].
        /// </summary>
        public override string ToString()
            => PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>(@"VLEdges[%s]")).Invoke(configuration.Name);
    #endregion

    #region interface implementations
        /// <summary>
        /// The label is looked up by configuration name on every read.
        /// </summary>
        GraphLabel GraphSource<FsCollections::FSharpList<T>>.Label { get { return graph.GetLabel(configuration.Name); } }
        Graph SourceWithContext<Graph, VariableLengthEdgeConfiguration>.Context { get { return graph;} }
        VariableLengthEdgeConfiguration SourceWithContext<Graph, VariableLengthEdgeConfiguration>.Configuration { get { return configuration;} }

        IEnumerable<FsCollections::FSharpList<T>> Source<FsCollections::FSharpList<T>>.Execute([OptionalArgument] FSharpOption<Connection> connection)
            => Execute(connection);
        FSharpAsync<IEnumerable<FsCollections::FSharpList<T>>> Source<FsCollections::FSharpList<T>>.AsyncExecute([OptionalArgument] FSharpOption<Connection> connection)
            => AsyncExecute(connection);
        System.Threading.Tasks.Task<IEnumerable<FsCollections::FSharpList<T>>> Source<FsCollections::FSharpList<T>>.ExecuteAsync([OptionalArgument] FSharpOption<Connection> connection, [OptionalArgument] FSharpOption<System.Threading.CancellationToken> cancellationToken)
            => ExecuteAsync(connection, cancellationToken);
    #endregion
    }
}
