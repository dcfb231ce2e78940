/*
 * Builds query syntax trees that MATCH the vertices or edges described by a configuration and
 * RETURN them. makeQuery creates a variable named n and passes it to a pattern factory. It then
 * wraps the pattern the factory returns in a MATCH clause followed by a RETURN of n. The vertex,
 * edge and variable-length edge factories produce label patterns: boq builds a single vertex, and
 * edges become start-edge-end chains. Each label is resolved through graph.GetLabel on a
 * configuration's Name at Invoke time. The file also exposes the string templates from
 * CypherTemplates as function values.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class ConfigurationHelpers
    {
        /// <summary>
        /// Builds a start-edge-end chain in which only the edge may be bound to var. Direction is
        /// Unbound when bidirectional is Some true, and Outbound otherwise. The hop count comes
        /// from range: for example, Exact 3 becomes EdgeLength.Exact 3, and Range(1,4) becomes
        /// EdgeLength.Range(1,4).
        /// </summary>
        internal static PatternElement BuildEdgePattern(VariableLengthEdgeConfiguration @this, Graph graph, EdgeRange range, [OptionalArgument] FSharpOption<AstNode> var, [OptionalArgument] FSharpOption<bool> bidirectional)
        {
            GraphLabel label = graph.GetLabel(@this.Name);
            EdgeDirection dir;
            // A missing bidirectional argument defaults to false, which gives an Outbound edge.
            if (Microsoft.FSharp.Core.Operators.DefaultArg(bidirectional, false))
            {
                dir = EdgeDirection.Unbound;
            }
            else
            {
                dir = EdgeDirection.Outbound;
            }
            EdgeDirection dir2 = dir;
            PatternElement left = boq(@this.StartVertexConfiguration, graph, null);
            PatternElement right = boq(@this.EndVertexConfiguration, graph, null);
            EdgeLength len;
            // Any range that is not Range is cast to Exact, so every other value must be Exact.
            if (range is EdgeRange.Range)
            {
                EdgeRange.Range range2 = (EdgeRange.Range)range;
                len = EdgeLength.NewRange(range2._min, range2._max);
            }
            else
            {
                EdgeRange.Exact exact = (EdgeRange.Exact)range;
                len = EdgeLength.NewExact(exact._hops);
            }
            EdgeLength len2 = len;
            PatternElement middle = PatternElement.NewEdgePattern(FSharpOption<LabelName>.Some(LabelName.NewLabelName(label.name)), var, null, dir2, FSharpOption<EdgeLength>.Some(len2));
            // The chain nests to the right, giving the order start vertex, edge, end vertex.
            return PatternElement.NewPatternChain(left, PatternElement.NewPatternChain(middle, right));
        }

        /// <summary>
        /// Each of these four values returns a template function from CypherTemplates when it is
        /// read.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<string, string> edgeCreationQuery => AgensGraphHelpers.CypherTemplates.CreateEdgeTemplate;

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<string, string> EdgeMatchQuery => AgensGraphHelpers.CypherTemplates.MatchEdgeTemplate;

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<string, string> vertexCreationQuery => AgensGraphHelpers.CypherTemplates.CreateVertexTemplate;

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<string, string> VertexMatchQuery => AgensGraphHelpers.CypherTemplates.MatchVertexTemplate;

        [Serializable]
        internal sealed class EdgeQueryFormatter : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal EdgeQueryFormatter()
            {
            }

            public override string Invoke(string arg10) => EdgeMatchQuery.Invoke(arg10);
        }

        [Serializable]
        internal sealed class VertexQueryFormatter : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal VertexQueryFormatter()
            {
            }

            public override string Invoke(string arg10) => VertexMatchQuery.Invoke(arg10);
        }

        /// <summary>
        /// The vertex pattern of a configuration's label, bound to var when one is given.
        /// </summary>
        internal static PatternElement boq(VertexConfiguration configuration, Graph graph, FSharpOption<AstNode> var)
            => PatternElement.NewVertexPattern(FSharpOption<LabelName>.Some(LabelName.NewLabelName(graph.GetLabel(configuration.Name).name)), var, null);

        /// <summary>
        /// MATCH the pattern that the factory builds around a variable, and RETURN that variable.
        /// </summary>
        internal static Query makeQuery(FSharpFunc<Variable, PatternElement> patternFactory)
        {
            // The variable is always n, and RETURN refers to n, so the factory's pattern must bind
            // this same variable. For a vertex this amounts to MATCH (n:Label) RETURN n.
            Variable var = Variable.NewVariable("n");
            // The clauses are kept in order: MATCH comes first, then RETURN.
            return new Query(Microsoft.FSharp.Collections.ListModule.OfArray(new Clause[] {
                new MatchClause(false, patternFactory.Invoke(var)),
                ProjectionClause.NewReturnClause(Node.Projection(Microsoft.FSharp.Collections.ListModule.Singleton(ReturnItem.NewReturnItem(var, null)), null, null, null, null))
            }));
        }

        /// <summary>
        /// The variable is bound to the edge rather than its endpoints, so the query returns edges.
        /// </summary>
        internal static Query mkEdgeQueryNode(Graph graph, EdgeConfiguration configuration) => makeQuery(new EdgeQueryNodeFactory(graph, configuration));

        [Serializable]
        internal sealed partial class EdgeQueryNodeFactory : FSharpFunc<Variable, PatternElement>
        {
            /// <summary>
            /// The graph is held until Invoke, and the label is looked up only then.
            /// </summary>
            public Graph graph;

            public EdgeConfiguration configuration;

            [DebuggerNonUserCode]
            internal EdgeQueryNodeFactory(Graph graph, EdgeConfiguration configuration)
            {
                this.graph = graph;
                this.configuration = configuration;
            }

            /// <summary>
            /// No EdgeLength is given, so the pattern is a plain single edge; its direction follows
            /// configuration.Bidirectional.
            /// </summary>
            public override PatternElement Invoke(Variable var)
            {
                GraphLabel label = graph.GetLabel(configuration.Name);
                PatternElement edge = PatternElement.NewEdgePattern(FSharpOption<LabelName>.Some(LabelName.NewLabelName(label.name)), FSharpOption<AstNode>.Some(var), null,
                    configuration.Bidirectional ? EdgeDirection.Unbound : EdgeDirection.Outbound, null);
                return PatternElement.NewPatternChain(boq(configuration.StartVertexConfiguration, graph, null),
                    PatternElement.NewPatternChain(edge, boq(configuration.EndVertexConfiguration, graph, null)));
            }
        }

        [Serializable]
        internal sealed partial class VariableLengthEdgeQueryNodeFactory : FSharpFunc<Variable, PatternElement>
        {
            /// <summary>
            /// The bidirectional flag is stored apart from the configuration and overrides nothing
            /// else in it; the hop range is read from configuration.Range.
            /// </summary>
            public Graph graph;

            public VariableLengthEdgeConfiguration configuration;

            public bool bidirectional;

            [DebuggerNonUserCode]
            internal VariableLengthEdgeQueryNodeFactory(Graph graph, VariableLengthEdgeConfiguration configuration, bool bidirectional)
            {
                this.graph = graph;
                this.configuration = configuration;
                this.bidirectional = bidirectional;
            }

            /// <summary>
            /// Always passes Some for var and for bidirectional, so BuildEdgePattern's defaults do
            /// not apply here.
            /// </summary>
            public override PatternElement Invoke(Variable var)
                => BuildEdgePattern(configuration, graph, configuration.Range, FSharpOption<AstNode>.Some(var), FSharpOption<bool>.Some(bidirectional));
        }

        /// <summary>
        /// The variable is bound to a vertex pattern with the configuration's label, so the query
        /// returns vertices.
        /// </summary>
        internal static Query mkVertexQueryNode(Graph graph, VertexConfiguration configuration) => makeQuery(new VertexQueryNodeFactory(graph, configuration));

        [Serializable]
        internal sealed partial class VertexQueryNodeFactory : FSharpFunc<Variable, PatternElement>
        {
            public Graph graph;

            public VertexConfiguration configuration;

            [DebuggerNonUserCode]
            internal VertexQueryNodeFactory(Graph graph, VertexConfiguration configuration)
            {
                this.graph = graph;
                this.configuration = configuration;
            }

            /// <summary>
            /// Unlike the edge factories, this binds var on the vertex pattern itself.
            /// </summary>
            public override PatternElement Invoke(Variable var) => boq(configuration, graph, FSharpOption<AstNode>.Some(var));
        }
    }
}
