/*
 * Shared base for graph queries that yield values of T: it keeps a graph, a query tree and its
 * parameters, and prints the tree to text once in the constructor. That text and the parameters go
 * into a single GraphCommandExecutor, which the synchronous, F# async and Task Execute methods all
 * call. Enumerating the collection takes the synchronous path, so each foreach sends the query
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.AbstractClassAttribute]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    abstract partial class GraphCollection<T> : IEnumerable, IEnumerable<T>, Source
    {
        #region Members
        internal Query query;
        internal Graph graph;
        internal IEnumerable<Parameter> parameterList;
        internal GraphCommandExecutor commandExecutor;
        #endregion

        internal GraphCollection(Graph graph, Query query, IEnumerable<Parameter> parameters)
        {
            this.graph = graph;
            this.query = query;
            parameterList = parameters;
            // The query is printed now, so the executor holds fixed text; assigning query or
            // parameterList afterwards does not change what runs.
            var text = new System.Text.StringBuilder();
            ((AstNode)query).Print(text, null);
            commandExecutor = new GraphCommandExecutor(graph, text.ToString(), parameters, null);
        }

        #region Properties
        internal IEnumerable<Parameter> Parameters { get { return parameterList; } }
        internal Query Query { get { return query; } }
        internal Graph Graph { get { return graph; } }
        #endregion

        #region Methods
        /// <summary>
        /// A null connection is F# None and is handed to the executor unchanged.
        /// </summary>
        internal IEnumerable<T> Execute([OptionalArgument]FSharpOption<Connection> connection)
            => commandExecutor.Execute<T>(connection);

        internal FSharpAsync<IEnumerable<T>> AsyncExecute([OptionalArgument]FSharpOption<Connection> connection)
            => commandExecutor.AsyncExecute<T>(connection);

        internal Task<IEnumerable<T>> ExecuteAsync([OptionalArgument]FSharpOption<Connection> connection, [OptionalArgument]FSharpOption<CancellationToken> cancellationToken)
            => commandExecutor.ExecuteAsync<T>(connection, cancellationToken);
        /// <summary>
        /// %A prints a string with quotes, so a T named Person gives Query["Person"].
        /// </summary>
        public override string ToString()
            => PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>(@"Query[%A]")).Invoke(typeof(T).Name);
        /// <summary>
        /// Same text as ToString, exposed as a property.
        /// </summary>
        internal string Display { get { return this.ToString(); } }
        #endregion

        #region Interface implementations
        Store Source.Store { get { return graph.Store; } }
        /// <summary>
        /// Calls Execute with no connection on every GetEnumerator call.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => Execute(null).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<T>)this).GetEnumerator();
        #endregion
    }
}
