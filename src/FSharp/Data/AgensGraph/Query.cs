/*
 * A GraphCollection query that also keeps the F# quotation it was built from, so it can serve as a
 * typed source and as a graph query source. Execution forwards to the base collection, and the
 * configuration is built on demand as a view over this object.
 */
using System;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    internal partial class Query<T> : GraphCollection<T>, GraphQuerySource, Source<T>, Source
    {

        #region Members
        internal Query query;
        internal Graph graph;
        internal FSharpExpr expr; 
        #endregion

        /// <summary>
        /// The base receives graph, query and parameters and prints the query there; this
        /// constructor only keeps references to graph and query beside expr.
        /// </summary>
        internal Query(Graph graph, Query query, System.Collections.Generic.IEnumerable<Parameter> parameters, FSharpExpr expr) : base(graph, query, parameters)
        {
            this.graph = graph;
            this.query = query;
            this.expr = expr;
        }

        Graph SourceWithContext<Graph, QueryConfiguration>.Context { get { return graph; } }
        System.Collections.Generic.IEnumerable<T> Source<T>.Execute([Microsoft.FSharp.Core.OptionalArgument] Microsoft.FSharp.Core.FSharpOption<Connection> connection)
            => Execute(connection);
        Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IEnumerable<T>> Source<T>.AsyncExecute([Microsoft.FSharp.Core.OptionalArgument] Microsoft.FSharp.Core.FSharpOption<Connection> connection)
            => AsyncExecute(connection);
        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<T>> Source<T>.ExecuteAsync([Microsoft.FSharp.Core.OptionalArgument] Microsoft.FSharp.Core.FSharpOption<Connection> connection, [Microsoft.FSharp.Core.OptionalArgument] Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken)
            => ExecuteAsync(connection, cancellationToken);

        /// <summary>
        /// A new view wrapping this object is created on every read, so two reads do not return the
        /// same instance.
        /// </summary>
        QueryConfiguration SourceWithContext<Graph, QueryConfiguration>.Configuration {
            get { return new AgensGraphHelpers.CypherTemplates.QueryConfigurationView<T>(this); }
        }
    }
}
