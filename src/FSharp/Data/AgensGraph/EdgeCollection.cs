/*
 * Exposes every edge of one configured label as a queryable, enumerable collection, and lets
 * callers narrow it to variable-length paths. The constructor turns the graph and edge
 * configuration into a query node for the shared base, which prints it once and runs it through a
 * command executor; the Execute variants here only forward to that base. Indexing and slicing wrap
 * this collection and an edge range in a view and build a new VariableLengthEdgeCollection from
 * it, so the original collection is left as it was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    partial class EdgeCollection<T> : GraphCollection<T>, Edges<T> where T : Edge
    {
        #region Members
        internal Graph graph;
        internal EdgeConfiguration configuration;
        #endregion

        /// <summary>
        /// The query node is built from the configuration before the fields below are set, and an
        /// empty parameter list is passed, so the query text alone selects the edges.
        /// </summary>
        internal EdgeCollection(Graph graph, EdgeConfiguration configuration)
            : base(graph, ConfigurationHelpers.mkEdgeQueryNode(graph, configuration), Microsoft.FSharp.Collections.FSharpList<Parameter>.Empty)
        {
            this.graph = graph;
            this.configuration = configuration;
        }

        #region Methods
        /// <summary>
        /// Renders as Edges[name] from the configuration name; for a name KNOWS the result is
        /// Edges[KNOWS].
        /// </summary>
        public override string ToString()
            => PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>(@"Edges[%s]")).Invoke(configuration.Name);
        #endregion

        #region Interface implementations
        Graph SourceWithContext<Graph, EdgeConfiguration>.Context { get { return graph;} }
        EdgeConfiguration SourceWithContext<Graph, EdgeConfiguration>.Configuration { get { return configuration;} }

        /// <summary>
        /// The label is looked up by name on each read rather than cached.
        /// </summary>
        GraphLabel GraphSource<T>.Label { get { return graph.GetLabel(configuration.Name); } }
        System.Collections.Generic.IEnumerable<T> Source<T>.Execute([OptionalArgument]FSharpOption<Connection> connection)
            => Execute(connection);
        FSharpAsync<System.Collections.Generic.IEnumerable<T>> Source<T>.AsyncExecute([OptionalArgument]FSharpOption<Connection> connection)
            => AsyncExecute(connection);
        Task<System.Collections.Generic.IEnumerable<T>> Source<T>.ExecuteAsync([OptionalArgument]FSharpOption<Connection> connection, [OptionalArgument]FSharpOption<System.Threading.CancellationToken> cancellationToken)
            => ExecuteAsync(connection, cancellationToken);

        /// <summary>
        /// F# slice syntax such as edges.[1..3] arrives here as min = Some 1 and max = Some 3; an
        /// omitted bound arrives as None, so edges.[2..] gives a range with no upper end.
        /// </summary>
        VariableLengthEdges<T> Edges<T>.GetSlice(FSharpOption<int> min, FSharpOption<int> max)
        {
            var self = this;
            var vle = self.makeVleConfig(EdgeRange.NewRange(min, max));
            return new VariableLengthEdgeCollection<T>(graph, vle);
        }

        /// <summary>
        /// A single index builds an exact range instead of a min/max range, e.g. edges.[2] yields
        /// Exact 2.
        /// </summary>
        VariableLengthEdges<T> Edges<T>.Item(int index)
        {
            var self = this;
            var vle = self.makeVleConfig(EdgeRange.NewExact(index));
            return new VariableLengthEdgeCollection<T>(graph, vle);
        }

        /// <summary>
        /// The view keeps a reference to this collection together with the range; both GetSlice and
        /// Item pass their result here.
        /// </summary>
        internal VariableLengthEdgeConfiguration makeVleConfig(EdgeRange range)
        {
            return new AgensGraphHelpers.CypherTemplates.VariableLengthEdgeView<T>(this, range);
        }
        #endregion
    }
}
