/*
 * Exposes every vertex of one configured label as a queryable collection of T. The constructor
 * builds the vertex query node from the graph and configuration and hands it with no parameters to
 * the base, which prints it once and runs it on each execute call or enumeration. The interface
 * members return the graph, the configuration and the label, and forward execution to the base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    partial class VertexCollection<T> : GraphCollection<T>, Vertices<T> where T : Vertex
    { 
    #region Members
        internal Graph graph;
        internal VertexConfiguration configuration;
    #endregion

        internal VertexCollection(Graph graph, VertexConfiguration configuration)
            : base(graph, ConfigurationHelpers.mkVertexQueryNode(graph, configuration), Microsoft.FSharp.Collections.FSharpList<Parameter>.Empty)
        {
            this.graph = graph;
            this.configuration = configuration;
        }

    #region Methods
        /// <summary>
        /// For a configuration named Person the text is Vertices[Person].
        /// </summary>
        public override string ToString()
            => PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>(@"Vertices[%s]")).Invoke(configuration.Name);
    #endregion

    #region Interface implementations
        /// <summary>
        /// GetLabel is called on each read, using the configuration name.
        /// </summary>
        GraphLabel GraphSource<T>.Label { get { return graph.GetLabel(configuration.Name); } }
        Graph SourceWithContext<Graph, VertexConfiguration>.Context { get { return graph;} }
        VertexConfiguration SourceWithContext<Graph, VertexConfiguration>.Configuration { get { return configuration;} }

        /// <summary>
        /// A null connection is F# None and is passed on unchanged.
        /// </summary>
        System.Collections.Generic.IEnumerable<T> Source<T>.Execute([OptionalArgument]FSharpOption<Connection> connection)
            => Execute(connection);
        FSharpAsync<System.Collections.Generic.IEnumerable<T>> Source<T>.AsyncExecute([OptionalArgument]FSharpOption<Connection> connection)
            => AsyncExecute(connection);
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<T>> Source<T>.ExecuteAsync([OptionalArgument]FSharpOption<Connection> connection, [OptionalArgument]FSharpOption<System.Threading.CancellationToken> cancellationToken)
            => ExecuteAsync(connection, cancellationToken);
    #endregion
    }
}
