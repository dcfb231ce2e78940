using System;
using Microsoft.FSharp.Quotations;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    internal partial class Query<T> : GraphCollection<T>, GraphQuerySource, Source<T>, Source
    {

        #region Members
        /// <summary>
        /// These hide the base fields of the same names. expr is kept beside them.
        /// </summary>
        internal Query query;
        internal Graph graph;
        internal FSharpExpr expr; 
        #endregion

        /// <summary>
        /// A new view over this query is built on every read.
        /// </summary>
        QueryConfiguration SourceWithContext<Graph, QueryConfiguration>.Configuration {
            get { return new AgensGraphHelpers.CypherTemplates.QueryConfigurationView<T>(this); }
        }
    }
}
