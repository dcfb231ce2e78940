/*
 * Exposes one shared builder instance per query or configuration kind through an auto-opened Dsl
 * class. F# code that opens the namespace can then use gql, sql, vlabel and the rest directly,
 * without naming the helper registry.
 */
using System;
using Microsoft.FSharp.Core;
using AgensGraphHelpers;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen]
    public static class Dsl
    {
        /// <summary>
        /// Each property hands back the same static instance from BuilderRegistry, not a new
        /// builder per access.
        /// </summary>
        public static GraphQueryBuilder gql => BuilderRegistry.GraphQuery;
        public static TableQueryBuilder sql => BuilderRegistry.TableQuery;
        public static VertexConfigurationBuilder vlabel => BuilderRegistry.VertexConfiguration;
        public static EdgeConfigurationBuilder elabel => BuilderRegistry.EdgeConfiguration;
        /// <summary>
        /// The @ prefix escapes the C# keyword, so the member is named event.
        /// </summary>
        public static EventConfigurationBuilder @event => BuilderRegistry.EventConfiguration;
        public static TableConfigurationBuilder table => BuilderRegistry.TableConfiguration;
        public static IndexBuilder index => BuilderRegistry.Index;
    }
}

namespace AgensGraphHelpers
{
    using FSharp.Data.AgensGraph;

    /// <summary>
    /// These static readonly fields are set once, on first use of the class. The two query builders
    /// are taken from module values, while the configuration and index builders are constructed
    /// here.
    /// </summary>
    internal static class BuilderRegistry
    {
        internal static readonly GraphQueryBuilder GraphQuery = GraphQueryBuilderModule.gql;
        internal static readonly TableQueryBuilder TableQuery = TableQueryBuilderModule.sql;
        internal static readonly VertexConfigurationBuilder VertexConfiguration = new VertexConfigurationBuilder();
        internal static readonly EdgeConfigurationBuilder EdgeConfiguration = new EdgeConfigurationBuilder();
        internal static readonly EventConfigurationBuilder EventConfiguration = new EventConfigurationBuilder();
        internal static readonly TableConfigurationBuilder TableConfiguration = new TableConfigurationBuilder();
        internal static readonly IndexBuilder Index = new IndexBuilder();
    }
}
