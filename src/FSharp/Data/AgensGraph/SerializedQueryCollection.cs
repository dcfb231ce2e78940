/*
 * A typed source over an already built query and its parameters, adding no state of its own. Its
 * three Source<T> methods forward to the base GraphCollection, which printed the query and built
 * the executor in its constructor.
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
    internal partial class SerializedQueryCollection<T> : GraphCollection<T>, Source<T>
    {
        internal SerializedQueryCollection(Graph graph, Query query, System.Collections.Generic.IEnumerable<Parameter> parameters) : base(graph, query, parameters) { }

        #region Interface implementations
        /// <summary>
        /// Like the two methods below, this passes the optional connection straight to the base.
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
