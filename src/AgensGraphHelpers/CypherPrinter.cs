/*
 * Turns a parsed Cypher query tree back into query text, with one small closure type per piece of
 * syntax. Each printer is an FSharpFunc from unit to SB, the step type of the stringBuilder
 * computation builder from Helper. A printer writes its child nodes straight into the
 * StringBuilder it carries by calling AstNode.Print, yields its fixed keyword or punctuation, and
 * then Delays the next printer. Chained this way, each clause is spelled out left to right, for
 * example SELECT, return items, FROM, ORDER BY, SKIP, LIMIT. Every printer in a chain carries the
 * same StringBuilder and optional PrintOptions, and the projection and select chains also carry a
 * separator char that ends each sub-clause. FormatLabel, the value formatters and the
 * option-to-list helpers at the end hold small rules shared across the chains.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSharp.Data.AgensGraph;
using static FSharp.Data.AgensGraph.Helper;

namespace AgensGraphHelpers
{
    /// <summary>
    /// Holds no instance state of its own. Every printer below gets its node, target StringBuilder
    /// and options through its constructor and keeps them in public fields until Invoke runs.
    /// </summary>
    internal static class CypherPrinter
    {
        /// <summary>
        /// Created once when the type is initialized and shared by every reader of this static
        /// field.
        /// </summary>
        internal static readonly StringBuilderM Builder = new StringBuilderM();

        /// <summary>
        /// Builds the label suffix used inside vertex and edge patterns. The result is either an
        /// empty string or a colon followed by the label name, formatted with %A.
        /// </summary>
        internal static string FormatLabel(FSharpOption<LabelName> label)
        {
            // An F# option of None is null at runtime, so a missing label gives an empty suffix
            // and the pattern prints with no colon at all.
            if (label is null) { return ""; } else { }
            var oLabel = label;
            var labelName = ((oLabel.Value).item);
            // An empty name and the two generic names ag_vertex and ag_edge are dropped, so a
            // pattern whose label is one of them prints as if it had no label.
            if (string.Equals(labelName, "")) { return ""; } else { }
            if (string.Equals(labelName, "ag_vertex")) { return ""; } else { }
            if (string.Equals(labelName, "ag_edge")) { return ""; } else { }
            var vlabel = labelName;
            // The %A format renders a string with surrounding double quotes, so a label named
            // Person becomes :"Person" rather than :Person.
            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>(":%A")).Invoke(vlabel);
        }

        /// <summary>
        /// Gives printSeperatedListf a per-entry printer for record fields. Each call of the
        /// returned function appends one key and its value node to builder, as MapEntryPrinter
        /// shows.
        /// </summary>
        internal static FSharpFunc<Tuple<string, T>, Unit> CreateEntryPrinter<T>(StringBuilder builder, FSharpOption<PrintOptions> options) where T : AstNode
        {
            return new MapEntryPrinter<T>(builder, options);
        }

        /// <summary>
        /// Prints one ORDER BY item: the sort expression first, then an optional direction word.
        /// </summary>
        internal sealed class OrderByItemPrinter : FSharpFunc<Unit, SB>
        {
            public OrderByItem node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal OrderByItemPrinter(OrderByItem node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The direction is an option taken from the node's second item. It decides only
                // the text that follows the expression.
                var direction = node.item2;
                ((AstNode)node._expression).Print(builder, options);
                // With no direction, nothing follows the expression. Some Descending gives " DESC"
                // and any other Some value gives " ASC", so sorting age descending prints age
                // DESC.
                if (direction is null) { return stringBuilder.Zero(); }
                return direction.Value.IsDescending ? stringBuilder.Yield(" DESC") : stringBuilder.Yield(" ASC");
            }
        }

        /// <summary>
        /// Tail step of ReturnItemPrinter. It prints the alias variable through the variable's own
        /// Print and adds no text of its own, hence the Zero result.
        /// </summary>
        internal sealed class VariableBindingPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public Variable binding;

            internal VariableBindingPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, Variable binding)
            {
                this.builder = builder;
                this.options = options;
                this.binding = binding;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)binding).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Prints one return item as its expression, optionally followed by " as " and the alias.
        /// An expression n.name aliased to nm reads n.name as nm.
        /// </summary>
        internal sealed class ReturnItemPrinter : FSharpFunc<Unit, SB>
        {
            public ReturnItem node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal ReturnItemPrinter(ReturnItem node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The alias is captured before the expression is printed. It only selects which
                // tail is returned, so the order of these two lines does not change the output.
                var alias = node._alias;
                ((AstNode)node._expression).Print(builder, options);
                // No alias means the item ends right after the expression.
                if (alias is null) { return stringBuilder.Zero(); }
                return stringBuilder.Combine(stringBuilder.Yield(" as "), stringBuilder.Delay(new VariableBindingPrinter(builder, options, alias.Value)));
            }
        }

        /// <summary>
        /// Prints a variable's name on its own, quoted by %A.
        /// </summary>
        internal sealed class VariableNamePrinter : FSharpFunc<Unit, SB>
        {
            public Variable node;

            internal VariableNamePrinter(Variable node)
            {
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                var name = node.item;
                // A null, empty or whitespace-only name prints nothing rather than an empty pair
                // of quotes.
                if (string.IsNullOrWhiteSpace(name)) { return stringBuilder.Zero(); }
                // %A wraps the string in double quotes, so the name n prints as "n".
                return stringBuilder.Yield(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%A")).Invoke(name));
            }
        }

        /// <summary>
        /// Final step of a vertex pattern. It prints the optional property record through iterPrint
        /// and then closes the parenthesis opened by PatternElementPrinter.
        /// </summary>
        internal sealed class RecordClosePrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public FSharpOption<AstNode> @record;

            internal RecordClosePrinter(StringBuilder builder, FSharpOption<PrintOptions> options, FSharpOption<AstNode> @record)
            {
                this.builder = builder;
                this.options = options;
                this.@record = @record;
            }

            public override SB Invoke(Unit unitVar)
            {
                // iterPrint is applied to the option itself, so whether anything is written for a
                // missing record is left to iterPrint. The closing ')' is yielded in either case.
                _ = iterPrint<AstNode>(builder, options).Invoke(@record);
                return stringBuilder.Yield(')');
            }
        }

        /// <summary>
        /// Body of a vertex pattern after the '(' yielded by PatternElementPrinter. It prints the
        /// optional binding, then the FormatLabel suffix, then hands off to RecordClosePrinter for
        /// the record and ')'. A binding n with label Person and no record therefore reads
        /// (n:"Person") when n prints as n.
        /// </summary>
        internal sealed class VertexPatternPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public FSharpOption<AstNode> @record;
            public FSharpOption<LabelName> label;
            public FSharpOption<AstNode> binding;

            internal VertexPatternPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, FSharpOption<AstNode> @record, FSharpOption<LabelName> label, FSharpOption<AstNode> binding)
            {
                this.builder = builder;
                this.options = options;
                this.@record = @record;
                this.label = label;
                this.binding = binding;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The binding is written straight into builder here, so it lands before the label
                // text yielded on the next line.
                _ = iterPrint<AstNode>(builder, options).Invoke(binding);
                return stringBuilder.Combine(stringBuilder.Yield(FormatLabel(label)), stringBuilder.Delay(new RecordClosePrinter(builder, options, @record)));
            }
        }

        /// <summary>
        /// Optional upper bound of a variable-length edge. Nothing is printed when it is None, so
        /// the range stays open-ended.
        /// </summary>
        internal sealed class UpperBoundPrinter : FSharpFunc<Unit, SB>
        {
            public FSharpOption<int> hi;

            internal UpperBoundPrinter(FSharpOption<int> hi)
            {
                this.hi = hi;
            }

            public override SB Invoke(Unit unitVar)
            {
                if (hi is null) { return stringBuilder.Zero(); }
                // The int is yielded as-is, so 3 contributes 3 with no padding or sign.
                return stringBuilder.Yield(hi.Value);
            }
        }

        /// <summary>
        /// Prints the two dots of a range, then the optional upper bound through UpperBoundPrinter.
        /// The dots are printed even when both bounds are missing.
        /// </summary>
        internal sealed class RangeTailPrinter : FSharpFunc<Unit, SB>
        {
            public FSharpOption<int> hi;

            internal RangeTailPrinter(FSharpOption<int> hi)
            {
                this.hi = hi;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield(".."), stringBuilder.Delay(new UpperBoundPrinter(hi)));
            }
        }

        /// <summary>
        /// Prints a hop range after the '*' that EdgeLengthPrinter yields. Lower bound 1 and upper
        /// bound 3 give *1..3, only an upper bound of 5 gives *..5, and no bounds at all give *..
        /// </summary>
        internal sealed class RangeBoundsPrinter : FSharpFunc<Unit, SB>
        {
            public FSharpOption<int> lo;
            public FSharpOption<int> hi;

            internal RangeBoundsPrinter(FSharpOption<int> lo, FSharpOption<int> hi)
            {
                this.lo = lo;
                this.hi = hi;
            }

            public override SB Invoke(Unit unitVar)
            {
                // A missing lower bound contributes Zero, so the range starts directly with the
                // dots.
                var lower = lo is null ? stringBuilder.Zero() : stringBuilder.Yield(lo.Value);
                return stringBuilder.Combine(lower, stringBuilder.Delay(new RangeTailPrinter(hi)));
            }
        }

        /// <summary>
        /// Prints the fixed hop count of an edge after its '*', so an exact length of 2 gives *2.
        /// </summary>
        internal sealed class ExactHopsPrinter : FSharpFunc<Unit, SB>
        {
            public int len;

            internal ExactHopsPrinter(int len)
            {
                this.len = len;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Yield(len);
            }
        }

        /// <summary>
        /// Closes an edge's bracket. An outbound edge gets "]-&gt;" and any other direction gets
        /// "]-".
        /// </summary>
        internal sealed class EdgeDirectionSuffixPrinter : FSharpFunc<Unit, SB>
        {
            public EdgeDirection direction;

            internal EdgeDirectionSuffixPrinter(EdgeDirection direction)
            {
                this.direction = direction;
            }

            public override SB Invoke(Unit unitVar)
            {
                // Only IsOutbound is tested here, while the opening token in PatternElementPrinter
                // tests only IsInbound. A direction that is neither therefore prints as -[...]-.
                return stringBuilder.Yield(direction.IsOutbound ? "]->" : "]-");
            }
        }

        /// <summary>
        /// Second half of an edge pattern. It prints the record, then the optional length, then the
        /// closing token from EdgeDirectionSuffixPrinter.
        /// </summary>
        internal sealed class EdgeLengthPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public FSharpOption<AstNode> @record;
            public FSharpOption<EdgeLength> range;
            public EdgeDirection direction;

            internal EdgeLengthPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, FSharpOption<AstNode> @record, FSharpOption<EdgeLength> range, EdgeDirection direction)
            {
                this.builder = builder;
                this.options = options;
                this.@record = @record;
                this.range = range;
                this.direction = direction;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The property record goes into builder before the length, so an edge with a
                // record and a length reads [e {...}*2] in that order, with spacing left to the
                // record's own Print.
                _ = iterPrint<AstNode>(builder, options).Invoke(@record);
                SB length;
                // With no length, nothing is written between the record and the closing bracket.
                if (range is null)
                {
                    length = stringBuilder.Zero();
                }
                else if (range.Value is EdgeLength.Range bounds)
                {
                    // The Range case holds optional min and max values, and both are passed on
                    // even when absent so RangeBoundsPrinter can decide what to print.
                    length = stringBuilder.Combine(stringBuilder.Yield("*"), stringBuilder.Delay(new RangeBoundsPrinter(bounds._min, bounds._max)));
                }
                else
                {
                    // Any length that is not a Range is cast to Exact. A value of another case
                    // would make this cast throw InvalidCastException.
                    var exact = (EdgeLength.Exact)range.Value;
                    length = stringBuilder.Combine(stringBuilder.Yield("*"), stringBuilder.Delay(new ExactHopsPrinter(exact._hops)));
                }
                // The closing token comes after the length whichever branch produced it, so it
                // always ends the edge text.
                return stringBuilder.Combine(length, stringBuilder.Delay(new EdgeDirectionSuffixPrinter(direction)));
            }
        }

        /// <summary>
        /// First half of an edge pattern, after the opening token. It prints the binding, then the
        /// label suffix, then delegates to EdgeLengthPrinter. An inbound edge bound to e with label
        /// KNOWS and exact length 2 reads &lt;-[e:"KNOWS"*2]-, assuming e prints as e.
        /// </summary>
        internal sealed class EdgePatternPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public FSharpOption<AstNode> @record;
            public FSharpOption<EdgeLength> range;
            public FSharpOption<LabelName> label;
            public EdgeDirection direction;
            public FSharpOption<AstNode> binding;

            internal EdgePatternPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, FSharpOption<AstNode> @record, FSharpOption<EdgeLength> range, FSharpOption<LabelName> label, EdgeDirection direction, FSharpOption<AstNode> binding)
            {
                this.builder = builder;
                this.options = options;
                this.@record = @record;
                this.range = range;
                this.label = label;
                this.direction = direction;
                this.binding = binding;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The binding is written directly into builder, so it precedes the label yielded
                // next.
                _ = iterPrint<AstNode>(builder, options).Invoke(binding);
                return stringBuilder.Combine(stringBuilder.Yield(FormatLabel(label)), stringBuilder.Delay(new EdgeLengthPrinter(builder, options, @record, range, direction)));
            }
        }

        /// <summary>
        /// Dispatches a pattern element to the edge, chain or vertex printing path. Each path opens
        /// its own bracket or parenthesis, and the printers it delays close it.
        /// </summary>
        internal sealed class PatternElementPrinter : FSharpFunc<Unit, SB>
        {
            public PatternElement node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal PatternElementPrinter(PatternElement node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                // Edge patterns are tested first. In this code an edge's item1 is the label, item2
                // the binding, item3 the record, item4 the direction and item5 the length.
                if (node is PatternElement.EdgePattern edge)
                {
                    // Only an inbound edge gets the arrowhead on the left. Every other direction
                    // opens with a plain dash.
                    var open = edge.item4.IsInbound ? "<-[" : "-[";
                    return stringBuilder.Combine(stringBuilder.Yield(open),
                        stringBuilder.Delay(new EdgePatternPrinter(builder, options, edge.item3, edge.item5, edge.item1, edge.item4, edge.item2)));
                }
                // A chain prints its two parts back to back with no separator. Any arrows or
                // brackets between vertices come from the parts' own Print calls.
                if (node is PatternElement.PatternChain chain)
                {
                    ((AstNode)chain.item1).Print(builder, options);
                    ((AstNode)chain.item2).Print(builder, options);
                    return stringBuilder.Zero();
                }
                // Whatever is neither an edge nor a chain is treated as a vertex, and the cast
                // throws InvalidCastException for any other case. Here item1 is the label, item2
                // the binding and item3 the record.
                var vertex = (PatternElement.VertexPattern)node;
                return stringBuilder.Combine(stringBuilder.Yield('('),
                    stringBuilder.Delay(new VertexPatternPrinter(builder, options, vertex.item3, vertex.item1, vertex.item2)));
            }
        }

        /// <summary>
        /// Adapts PrintOptionExtensions.defaultValuePrinter to an F# function from object to
        /// string, the shape a PrintOptions value printer takes.
        /// </summary>
        internal sealed class DefaultValueFormatter : FSharpFunc<object, string>
        {
            internal DefaultValueFormatter()
            {
            }

            public override string Invoke(object value)
            {
                return PrintOptionExtensions.defaultValuePrinter(value);
            }
        }

        /// <summary>
        /// Prints a projection's ORDER BY items separated by commas, then the chain's separator so
        /// the next sub-clause starts on a fresh word or line.
        /// </summary>
        internal sealed class OrderBySeparatorPrinter : FSharpFunc<Unit, SB>
        {
            public Projection node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal OrderBySeparatorPrinter(Projection node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The comma joins the items, while sep is the clause-level separator, a space or a
                // newline chosen upstream.
                _ = printSeperatedList<OrderByItem>(',', builder, options, node._orderBy);
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Prints the SKIP expression of a projection, then the separator.
        /// </summary>
        internal sealed class ProjectionSeparatorPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;
            public AstNode node;

            internal ProjectionSeparatorPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, char sep, AstNode node)
            {
                this.builder = builder;
                this.options = options;
                this.sep = sep;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node).Print(builder, options);
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Prints the LIMIT expression of a projection, then the separator. Its code matches
        /// ProjectionSeparatorPrinter and differs only in where it is used.
        /// </summary>
        internal sealed class ProjectionItemSeparatorPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;
            public AstNode node;

            internal ProjectionItemSeparatorPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, char sep, AstNode node)
            {
                this.builder = builder;
                this.options = options;
                this.sep = sep;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node).Print(builder, options);
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Last step of the projection chain. With a limit it yields "LIMIT " plus the expression
        /// plus the separator, and without one it ends the chain with nothing.
        /// </summary>
        internal sealed class ProjectionLimitPrinter : FSharpFunc<Unit, SB>
        {
            public Projection node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal ProjectionLimitPrinter(Projection node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                var limit = node._limit;
                if (limit is null) { return stringBuilder.Zero(); }
                return stringBuilder.Combine(stringBuilder.Yield("LIMIT "), stringBuilder.Delay(new ProjectionItemSeparatorPrinter(builder, options, sep, limit.Value)));
            }
        }

        /// <summary>
        /// Prints the optional SKIP part and then always hands off to ProjectionLimitPrinter, so
        /// LIMIT is never printed before SKIP.
        /// </summary>
        internal sealed class ProjectionSkipLimitPrinter : FSharpFunc<Unit, SB>
        {
            public Projection node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal ProjectionSkipLimitPrinter(Projection node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                var skip = node._skip;
                // A missing skip contributes Zero, and the chain moves straight on to LIMIT.
                var skipPart = skip is null
                    ? stringBuilder.Zero()
                    : stringBuilder.Combine(stringBuilder.Yield("SKIP "), stringBuilder.Delay(new ProjectionSeparatorPrinter(builder, options, sep, skip.Value)));
                return stringBuilder.Combine(skipPart, stringBuilder.Delay(new ProjectionLimitPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Prints the optional ORDER BY part of a projection, then continues with SKIP and LIMIT.
        /// </summary>
        internal sealed class ProjectionOrderByPrinter : FSharpFunc<Unit, SB>
        {
            public Projection node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal ProjectionOrderByPrinter(Projection node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                // An empty ORDER BY list prints no keyword at all rather than a bare ORDER BY.
                var orderPart = node._orderBy.IsEmpty
                    ? stringBuilder.Zero()
                    : stringBuilder.Combine(stringBuilder.Yield("ORDER BY "), stringBuilder.Delay(new OrderBySeparatorPrinter(node, builder, options, sep)));
                return stringBuilder.Combine(orderPart, stringBuilder.Delay(new ProjectionSkipLimitPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Prints the projection's return items separated by commas and a separator, then continues
        /// with ORDER BY, SKIP and LIMIT.
        /// </summary>
        internal sealed class ReturnItemsPrinter : FSharpFunc<Unit, SB>
        {
            public Projection node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal ReturnItemsPrinter(Projection node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<ReturnItem>(',', builder, options, node._projections);
                // The separator follows the items even when no sub-clause comes after, so the
                // projection text always ends with sep.
                return stringBuilder.Combine(stringBuilder.Yield(sep), stringBuilder.Delay(new ProjectionOrderByPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Head of the projection chain used by WITH and RETURN. With a space as sep, a distinct
        /// projection of n ordered by n.age and limited to 10 reads " DISTINCT n ORDER BY n.age
        /// LIMIT 10 " with a trailing separator, assuming the nodes print as their names.
        /// </summary>
        internal sealed class ProjectionDistinctPrinter : FSharpFunc<Unit, SB>
        {
            public Projection node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal ProjectionDistinctPrinter(Projection node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                // The keyword carries spaces on both sides so it stands apart from the text before
                // it and from the first item.
                var distinct = node._distinct ? stringBuilder.Yield(" DISTINCT ") : stringBuilder.Zero();
                return stringBuilder.Combine(distinct, stringBuilder.Delay(new ReturnItemsPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Yields a property name exactly as stored, with no quoting. This differs from
        /// VariableNamePrinter and FormatLabel, which quote through %A.
        /// </summary>
        internal sealed class PropertyNamePrinter : FSharpFunc<Unit, SB>
        {
            public PropGet node;

            internal PropertyNamePrinter(PropGet node)
            {
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Yield(node._propName);
            }
        }

        /// <summary>
        /// Prints a property access as the owning expression, a dot, then the raw property name, so
        /// n with name reads n.name.
        /// </summary>
        internal sealed class PropertyAccessPrinter : FSharpFunc<Unit, SB>
        {
            public PropGet node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal PropertyAccessPrinter(PropGet node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node._node).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield('.'), stringBuilder.Delay(new PropertyNamePrinter(node)));
            }
        }

        /// <summary>
        /// Prints the target type name of a cast through %A, which wraps it in double quotes.
        /// </summary>
        internal sealed class CastTypePrinter : FSharpFunc<Unit, SB>
        {
            public Cast node;

            internal CastTypePrinter(Cast node)
            {
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Yield(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%A")).Invoke(node._typeName));
            }
        }

        /// <summary>
        /// Prints a cast as the expression followed by "::" and the quoted type name, so x cast to
        /// int reads x::"int".
        /// </summary>
        internal sealed class CastPrinter : FSharpFunc<Unit, SB>
        {
            public Cast node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CastPrinter(Cast node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node._expr).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield("::"), stringBuilder.Delay(new CastTypePrinter(node)));
            }
        }

        /// <summary>
        /// Wraps PrintOptionExtensions.defaultValuePrinter as an F# function from object to string,
        /// the same shape as DefaultValueFormatter.
        /// </summary>
        internal sealed class PrintValueFormatter : FSharpFunc<object, string>
        {
            internal PrintValueFormatter()
            {
            }

            public override string Invoke(object value)
            {
                return PrintOptionExtensions.defaultValuePrinter(value);
            }
        }

        /// <summary>
        /// Prints a value node as a parameter reference, NULL, an ellipsis or a formatted literal.
        /// </summary>
        internal sealed class ValuePrinter : FSharpFunc<Unit, SB>
        {
            public Value node;
            /// <summary>
            /// This field is a plain PrintOptions, not an option, so the caller must supply one and
            /// PrintValue can be called without a default.
            /// </summary>
            public PrintOptions options;

            internal ValuePrinter(Value node, PrintOptions options)
            {
                this.node = node;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                // A parameter prints as @ followed by its name, formatted with %s so it is not
                // quoted: limit gives @limit.
                if (node is Value.Param param)
                {
                    return stringBuilder.Yield(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("@%s")).Invoke(param.item));
                }
                // The null and ellipsis cases yield fixed text and never reach the PrintValue
                // formatter.
                if (node.IsNull) { return stringBuilder.Yield("NULL"); }
                if (node.IsEllips) { return stringBuilder.Yield('*'); }
                // Any remaining case is cast to Literal, which throws InvalidCastException for a
                // value of any other case. Literal text comes only from the caller's PrintValue
                // function.
                var literal = (Value.Literal)node;
                return stringBuilder.Yield(options.PrintValue.Invoke(literal.item));
            }
        }

        /// <summary>
        /// Prints the right-hand side of an assignment and adds no text of its own.
        /// </summary>
        internal sealed class AssignmentTargetPrinter : FSharpFunc<Unit, SB>
        {
            public AssignmentStmt node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal AssignmentTargetPrinter(AssignmentStmt node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.ValueNode).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Prints an assignment as target, operator, value. Update maps to +=, Delete to -=, and
        /// every other kind to plain =, so setting n.age to 3 reads n.age = 3.
        /// </summary>
        internal sealed class AssignmentPrinter : FSharpFunc<Unit, SB>
        {
            public AssignmentStmt node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal AssignmentPrinter(AssignmentStmt node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.AssigneeNode).Print(builder, options);
                var op = node.OpKind.IsUpdate ? " += " : node.OpKind.IsDelete ? " -= " : " = ";
                return stringBuilder.Combine(stringBuilder.Yield(op), stringBuilder.Delay(new AssignmentTargetPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints a call's arguments separated by commas, then the closing parenthesis. A call with
        /// no arguments still ends with ')'.
        /// </summary>
        internal sealed class FunctionArgumentsPrinter : FSharpFunc<Unit, SB>
        {
            public FunctionCall node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal FunctionArgumentsPrinter(FunctionCall node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<AstNode>(',', builder, options, node.ArgumentList);
                return stringBuilder.Yield(')');
            }
        }

        /// <summary>
        /// Yields the opening parenthesis of a call's argument list and then delegates to
        /// FunctionArgumentsPrinter.
        /// </summary>
        internal sealed class FunctionArgumentsOpenPrinter : FSharpFunc<Unit, SB>
        {
            public FunctionCall node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal FunctionArgumentsOpenPrinter(FunctionCall node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield('('), stringBuilder.Delay(new FunctionArgumentsPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints a function call as the callee name followed by the parenthesized arguments, so
        /// count with one argument n reads count(n). The name is yielded as-is.
        /// </summary>
        internal sealed class FunctionCallPrinter : FSharpFunc<Unit, SB>
        {
            public FunctionCall node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal FunctionCallPrinter(FunctionCall node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield(node.CalleeName), stringBuilder.Delay(new FunctionArgumentsOpenPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Last step of a binary expression. It prints the right operand and closes the parenthesis
        /// opened by BinaryExprPrinter.
        /// </summary>
        internal sealed class ParenthesizedClosePrinter : FSharpFunc<Unit, SB>
        {
            public BinaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal ParenthesizedClosePrinter(BinaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.RhsNode).Print(builder, options);
                return stringBuilder.Yield(')');
            }
        }

        /// <summary>
        /// Yields the space between the operator and the right operand, then continues with
        /// ParenthesizedClosePrinter.
        /// </summary>
        internal sealed class BinaryOperatorPrinter : FSharpFunc<Unit, SB>
        {
            public BinaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal BinaryOperatorPrinter(BinaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield(' '), stringBuilder.Delay(new ParenthesizedClosePrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Turns the binary operator into its text and continues with the space and the right
        /// operand.
        /// </summary>
        internal sealed class OperatorNamePrinter : FSharpFunc<Unit, SB>
        {
            public BinaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal OperatorNamePrinter(BinaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                var op = node.BinOp;
                // The cases are tested in order and the first match wins. Any operator not listed
                // falls through to "=", which is also how equality is printed.
                string text =
                    op.IsInExpr ? "IN"
                    : op.IsNotEqualExpr ? "<>"
                    : op.IsLessEqualExpr ? "<="
                    : op.IsLessExpr ? "<"
                    : op.IsGreaterEqualExpr ? ">="
                    : op.IsGreaterExpr ? ">"
                    : op.IsOrExpr ? "OR"
                    : op.IsAndExpr ? "AND"
                    : op.IsAddExpr ? "+"
                    : op.IsSubExpr ? "-"
                    : op.IsMultExpr ? "*"
                    : op.IsDivExpr ? "/"
                    : op.IsModExpr ? "%"
                    : op.IsExponExpr ? "^"
                    : op.IsBitwiseAndExpr ? "&"
                    : op.IsBitwiseXorExpr ? "#"
                    : op.IsBitwiseShiftLeftExpr ? "<<"
                    : op.IsBitwiseShiftRightExpr ? ">>"
                    : op.IsStartsWithExpr ? "STARTS WITH"
                    : op.IsEndsWithExpr ? "ENDS WITH"
                    : op.IsContainsExpr ? "CONTAINS"
                    : op.IsRegexMatchExpr ? "=~"
                    : op.IsConcatExpr ? "@@"
                    : "=";
                return stringBuilder.Combine(stringBuilder.Yield(text), stringBuilder.Delay(new BinaryOperatorPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the left operand into builder, then yields the space before the operator.
        /// </summary>
        internal sealed class BinaryLeftPrinter : FSharpFunc<Unit, SB>
        {
            public BinaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal BinaryLeftPrinter(BinaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.LhsNode).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(' '), stringBuilder.Delay(new OperatorNamePrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Head of the binary expression chain. Every binary expression is fully parenthesized, so
        /// a &lt; b reads (a &lt; b) and nested expressions such as (a + b) * c keep their grouping
        /// when printed.
        /// </summary>
        internal sealed class BinaryExprPrinter : FSharpFunc<Unit, SB>
        {
            public BinaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal BinaryExprPrinter(BinaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield('('), stringBuilder.Delay(new BinaryLeftPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Yields the operator text it was built with. Only UnaryOperatorSpacePrinter uses it, for
        /// postfix operators.
        /// </summary>
        internal sealed class OperatorTextPrinter : FSharpFunc<Unit, SB>
        {
            public string @operator;

            internal OperatorTextPrinter(string @operator)
            {
                this.@operator = @operator;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Yield(@operator);
            }
        }

        /// <summary>
        /// Runs after the operand's closing parenthesis. For IS NULL and IS NOT NULL it adds a
        /// space and the operator, and for prefix operators it adds nothing because the text was
        /// already printed.
        /// </summary>
        internal sealed class UnaryOperatorSpacePrinter : FSharpFunc<Unit, SB>
        {
            public UnaryExpr node;
            public string @operator;

            internal UnaryOperatorSpacePrinter(UnaryExpr node, string @operator)
            {
                this.node = node;
                this.@operator = @operator;
            }

            public override SB Invoke(Unit unitVar)
            {
                // This postfix test must match the one in UnaryOperatorPrinter, or an operator
                // would print twice or not at all.
                bool postfix = node.UnOp.IsIsNullExpr || node.UnOp.IsIsNotNullExpr;
                if (!postfix) { return stringBuilder.Zero(); }
                return stringBuilder.Combine(stringBuilder.Yield(' '), stringBuilder.Delay(new OperatorTextPrinter(@operator)));
            }
        }

        /// <summary>
        /// Prints the operand into builder, yields ')', then lets UnaryOperatorSpacePrinter append
        /// a postfix operator if there is one.
        /// </summary>
        internal sealed class UnaryOperandPrinter : FSharpFunc<Unit, SB>
        {
            public UnaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public string @operator;

            internal UnaryOperandPrinter(UnaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options, string @operator)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.@operator = @operator;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.OperandNode).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(')'), stringBuilder.Delay(new UnaryOperatorSpacePrinter(node, @operator)));
            }
        }

        /// <summary>
        /// Yields the '(' around a unary operand and continues with UnaryOperandPrinter.
        /// </summary>
        internal sealed class UnaryExprPrinter : FSharpFunc<Unit, SB>
        {
            public UnaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public string @operator;

            internal UnaryExprPrinter(UnaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options, string @operator)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.@operator = @operator;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield('('), stringBuilder.Delay(new UnaryOperandPrinter(node, builder, options, @operator)));
            }
        }

        /// <summary>
        /// Head of the unary expression chain. Prefix operators come directly before the
        /// parenthesized operand, so NOT applied to x reads NOT(x), while postfix ones come after
        /// it, so x IS NULL reads (x) IS NULL.
        /// </summary>
        internal sealed class UnaryOperatorPrinter : FSharpFunc<Unit, SB>
        {
            public UnaryExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal UnaryOperatorPrinter(UnaryExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                var op = node.UnOp;
                // Operators are tested in order, and any operator not listed prints as "~".
                string text =
                    op.IsNotExpr ? "NOT"
                    : op.IsNegExpr ? "-"
                    : op.IsPosExpr ? "+"
                    : op.IsIsNullExpr ? "IS NULL"
                    : op.IsIsNotNullExpr ? "IS NOT NULL"
                    : "~";
                // The operator text is computed once and passed down the chain. Only the position
                // where it is written depends on whether it is postfix.
                bool postfix = op.IsIsNullExpr || op.IsIsNotNullExpr;
                var prefix = postfix ? stringBuilder.Zero() : stringBuilder.Yield(text);
                return stringBuilder.Combine(prefix, stringBuilder.Delay(new UnaryExprPrinter(node, builder, options, text)));
            }
        }

        /// <summary>
        /// Converts a string-keyed map of nodes into a list of key and node pairs through
        /// Map.toList, which returns them sorted by key.
        /// </summary>
        internal sealed class MapToListConverter : FSharpFunc<FSharpMap<string, AstNode>, FSharpList<Tuple<string, AstNode>>>
        {
            internal MapToListConverter()
            {
            }

            public override FSharpList<Tuple<string, AstNode>> Invoke(FSharpMap<string, AstNode> table)
            {
                return MapModule.ToList(table);
            }
        }

        /// <summary>
        /// Prints a record's fields as 'key': value entries separated by commas, then the closing "
        /// }".
        /// </summary>
        internal sealed class RecordBodyPrinter : FSharpFunc<Unit, SB>
        {
            public RecordExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal RecordBodyPrinter(RecordExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                var printer = CreateEntryPrinter<AstNode>(builder, options);
                // Map.toList returns the fields in key order, so a record holding name and age
                // prints age before name whatever order they were written in.
                _ = printSeperatedListf<Tuple<string, AstNode>>(printer, ',', builder, MapModule.ToList(node.FieldMap));
                return stringBuilder.Yield(" }");
            }
        }

        /// <summary>
        /// Head of the record printer. It yields "{ " and delegates to RecordBodyPrinter, so a
        /// record with one field x reads { 'x': ... } with the value printed by the field's own
        /// Print.
        /// </summary>
        internal sealed class RecordExprPrinter : FSharpFunc<Unit, SB>
        {
            public RecordExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal RecordExprPrinter(RecordExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("{ "), stringBuilder.Delay(new RecordBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Per-entry printer used by printSeperatedListf for record fields. It appends the key in
        /// single quotes with a colon, then prints the value node.
        /// </summary>
        internal sealed class MapEntryPrinter<T> : FSharpFunc<Tuple<string, T>, Unit> where T : AstNode
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MapEntryPrinter(StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.builder = builder;
                this.options = options;
            }

            public override Unit Invoke(Tuple<string, T> tupledArg)
            {
                var label = tupledArg.Item1;
                var post = tupledArg.Item2;
                // %s inserts the key unchanged between single quotes, so key age gives 'age':
                // before the value.
                _ = builder.Append(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("'%s': ")).Invoke(label));
                ((AstNode)post).Print(builder, options);
                // F# represents unit as null, so returning null is the unit result this function
                // type expects.
                return null;
            }
        }

        /// <summary>
        /// Prints list elements separated by commas, then the closing bracket. An empty list gives
        /// [].
        /// </summary>
        internal sealed class ListBodyPrinter : FSharpFunc<Unit, SB>
        {
            public ListExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal ListBodyPrinter(ListExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<AstNode>(',', builder, options, node.elementList);
                return stringBuilder.Yield(']');
            }
        }

        /// <summary>
        /// Head of the list expression printer. It yields '[' and delegates to ListBodyPrinter.
        /// </summary>
        internal sealed class ListExprPrinter : FSharpFunc<Unit, SB>
        {
            public ListExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal ListExprPrinter(ListExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield('['), stringBuilder.Delay(new ListBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Last step of a CASE expression. It prints the else branch and closes with ") END".
        /// </summary>
        internal sealed class CaseElsePrinter : FSharpFunc<Unit, SB>
        {
            public CaseExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CaseElsePrinter(CaseExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.elseNode).Print(builder, options);
                return stringBuilder.Yield(") END");
            }
        }

        /// <summary>
        /// Prints the THEN branch, then opens the ELSE branch.
        /// </summary>
        internal sealed class CaseThenPrinter : FSharpFunc<Unit, SB>
        {
            public CaseExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CaseThenPrinter(CaseExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.thenNode).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(") ELSE ("), stringBuilder.Delay(new CaseElsePrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the WHEN guard, then opens the THEN branch.
        /// </summary>
        internal sealed class CaseWhenPrinter : FSharpFunc<Unit, SB>
        {
            public CaseExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CaseWhenPrinter(CaseExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.guardNode).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(") THEN ("), stringBuilder.Delay(new CaseThenPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Head of the CASE printer. Each CASE has exactly one guard, one result and one else part,
        /// printed as CASE WHEN (g) THEN (t) ELSE (e) END.
        /// </summary>
        internal sealed class CaseExprPrinter : FSharpFunc<Unit, SB>
        {
            public CaseExpr node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CaseExprPrinter(CaseExpr node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("CASE WHEN ("), stringBuilder.Delay(new CaseWhenPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the MATCH pattern and adds no text of its own.
        /// </summary>
        internal sealed class MatchPatternPrinter : FSharpFunc<Unit, SB>
        {
            public MatchClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MatchPatternPrinter(MatchClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.pattern).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Yields "MATCH " and then the pattern.
        /// </summary>
        internal sealed class MatchClausePrinter : FSharpFunc<Unit, SB>
        {
            public MatchClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MatchClausePrinter(MatchClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("MATCH "), stringBuilder.Delay(new MatchPatternPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Head of the MATCH printer. An optional match gets "OPTIONAL " first, so the clause reads
        /// OPTIONAL MATCH followed by the pattern.
        /// </summary>
        internal sealed class MatchOptionalPrinter : FSharpFunc<Unit, SB>
        {
            public MatchClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MatchOptionalPrinter(MatchClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                var optional = node.isOptional ? stringBuilder.Yield("OPTIONAL ") : stringBuilder.Zero();
                return stringBuilder.Combine(optional, stringBuilder.Delay(new MatchClausePrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Last step of the UNWIND chain. It prints the node's variable field and adds no text.
        /// </summary>
        internal sealed class UnwindSourcePrinter : FSharpFunc<Unit, SB>
        {
            public UnwindClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal UnwindSourcePrinter(UnwindClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.variable).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Prints the variable field, then yields " WITH " and continues with UnwindSourcePrinter.
        /// </summary>
        internal sealed class UnwindWithPrinter : FSharpFunc<Unit, SB>
        {
            public UnwindClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal UnwindWithPrinter(UnwindClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.variable).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(" WITH "), stringBuilder.Delay(new UnwindSourcePrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the unwound expression, then yields " AS " and continues with UnwindWithPrinter.
        /// </summary>
        internal sealed class UnwindAliasPrinter : FSharpFunc<Unit, SB>
        {
            public UnwindClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal UnwindAliasPrinter(UnwindClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.expr).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(" AS "), stringBuilder.Delay(new UnwindWithPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Head of the UNWIND printer. The clause reads UNWIND, the expression, AS, and then the
        /// variable field printed on both sides of WITH by the following printers.
        /// </summary>
        internal sealed class UnwindClausePrinter : FSharpFunc<Unit, SB>
        {
            public UnwindClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal UnwindClausePrinter(UnwindClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("UNWIND "), stringBuilder.Delay(new UnwindAliasPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the WHERE condition and adds no text of its own.
        /// </summary>
        internal sealed class WhereBodyPrinter : FSharpFunc<Unit, SB>
        {
            public WhereClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal WhereBodyPrinter(WhereClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.expression).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Head of the WHERE printer. It yields "WHERE " and then the condition.
        /// </summary>
        internal sealed class WhereClausePrinter : FSharpFunc<Unit, SB>
        {
            public WhereClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal WhereClausePrinter(WhereClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("WHERE "), stringBuilder.Delay(new WhereBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the ON CREATE SET assignments of a MERGE separated by commas.
        /// </summary>
        internal sealed class CreateAssignmentsPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public FSharpList<AssignmentStmt> assignments;

            internal CreateAssignmentsPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, FSharpList<AssignmentStmt> assignments)
            {
                this.builder = builder;
                this.options = options;
                this.assignments = assignments;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<AssignmentStmt>(',', builder, options, assignments);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Prints the ON MATCH SET assignments of a MERGE separated by commas. Its code matches
        /// CreateAssignmentsPrinter.
        /// </summary>
        internal sealed class MergeSetItemsPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public FSharpList<AssignmentStmt> assignments;

            internal MergeSetItemsPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, FSharpList<AssignmentStmt> assignments)
            {
                this.builder = builder;
                this.options = options;
                this.assignments = assignments;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<AssignmentStmt>(',', builder, options, assignments);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Last step of a MERGE. It adds " ON MATCH SET " and the assignments only when there are
        /// any.
        /// </summary>
        internal sealed class MergeMatchPrinter : FSharpFunc<Unit, SB>
        {
            public MergeClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MergeMatchPrinter(MergeClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                var onMatch = node.onMatchSet;
                // An empty list prints nothing, so a MERGE without match actions ends after the
                // pattern or the ON CREATE part.
                if (onMatch.IsEmpty) { return stringBuilder.Zero(); }
                return stringBuilder.Combine(stringBuilder.Yield(" ON MATCH SET "), stringBuilder.Delay(new MergeSetItemsPrinter(builder, options, onMatch)));
            }
        }

        /// <summary>
        /// Prints the MERGE pattern, then the optional ON CREATE SET part, then the ON MATCH part.
        /// </summary>
        internal sealed class MergeBodyPrinter : FSharpFunc<Unit, SB>
        {
            public MergeClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MergeBodyPrinter(MergeClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.pattern).Print(builder, options);
                var onCreate = node.onCreateSet;
                // ON CREATE is printed before ON MATCH whenever both are present. An empty create
                // list is skipped entirely.
                var createPart = onCreate.IsEmpty
                    ? stringBuilder.Zero()
                    : stringBuilder.Combine(stringBuilder.Yield(" ON CREATE SET "), stringBuilder.Delay(new CreateAssignmentsPrinter(builder, options, onCreate)));
                return stringBuilder.Combine(createPart, stringBuilder.Delay(new MergeMatchPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Head of the MERGE printer. A merge of (n) with one create assignment reads MERGE (n) ON
        /// CREATE SET n.x = 1, assuming the nodes print that way.
        /// </summary>
        internal sealed class MergeClausePrinter : FSharpFunc<Unit, SB>
        {
            public MergeClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal MergeClausePrinter(MergeClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("MERGE "), stringBuilder.Delay(new MergeBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Another wrapper of PrintOptionExtensions.defaultValuePrinter as an F# function from
        /// object to string.
        /// </summary>
        internal sealed class MergeValueFormatter : FSharpFunc<object, string>
        {
            internal MergeValueFormatter()
            {
            }

            public override string Invoke(object value)
            {
                return PrintOptionExtensions.defaultValuePrinter(value);
            }
        }

        /// <summary>
        /// Prints the WITH projection and then the query that follows it, both straight into
        /// builder with nothing between them but what their own Print adds.
        /// </summary>
        internal sealed class WithProjectionPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public Projection projection;
            public Query node;

            internal WithProjectionPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, Projection projection, Query node)
            {
                this.builder = builder;
                this.options = options;
                this.projection = projection;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)projection).Print(builder, options);
                ((AstNode)node).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Prints the RETURN projection and adds no text of its own.
        /// </summary>
        internal sealed class ReturnProjectionPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public Projection projection;

            internal ReturnProjectionPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, Projection projection)
            {
                this.builder = builder;
                this.options = options;
                this.projection = projection;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)projection).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Prints a projection clause as WITH followed by a projection and the rest of the query,
        /// or as RETURN followed by a projection.
        /// </summary>
        internal sealed class ProjectionClausePrinter : FSharpFunc<Unit, SB>
        {
            public ProjectionClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal ProjectionClausePrinter(ProjectionClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                // A WITH clause carries both the projection (item1) and the query after it
                // (item2). Both go to WithProjectionPrinter in that order.
                if (node is ProjectionClause.WithClause pwith)
                {
                    return stringBuilder.Combine(stringBuilder.Yield("WITH "), stringBuilder.Delay(new WithProjectionPrinter(builder, options, pwith.item1, pwith.item2)));
                }
                // Any clause that is not a WITH is cast to ReturnClause, and the cast throws
                // InvalidCastException for any other case.
                var pret = (ProjectionClause.ReturnClause)node;
                return stringBuilder.Combine(stringBuilder.Yield("RETURN "), stringBuilder.Delay(new ReturnProjectionPrinter(builder, options, pret.item)));
            }
        }

        /// <summary>
        /// Prints the CREATE pattern and adds no text of its own.
        /// </summary>
        internal sealed class CreateBodyPrinter : FSharpFunc<Unit, SB>
        {
            public CreateClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CreateBodyPrinter(CreateClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.pattern).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Head of the CREATE printer. It yields "CREATE " and then the pattern.
        /// </summary>
        internal sealed class CreateClausePrinter : FSharpFunc<Unit, SB>
        {
            public CreateClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal CreateClausePrinter(CreateClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("CREATE "), stringBuilder.Delay(new CreateBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints a SET clause's assignments separated by commas, each through AssignmentStmt's own
        /// Print.
        /// </summary>
        internal sealed class SetItemsPrinter : FSharpFunc<Unit, SB>
        {
            public SetClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal SetItemsPrinter(SetClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<AssignmentStmt>(',', builder, options, node.assignments);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Head of the SET printer. Two assignments read SET a = 1,b = 2, with spacing after the
        /// comma left to printSeperatedList.
        /// </summary>
        internal sealed class SetClausePrinter : FSharpFunc<Unit, SB>
        {
            public SetClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal SetClausePrinter(SetClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("SET "), stringBuilder.Delay(new SetItemsPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Prints the DELETE target and adds no text of its own.
        /// </summary>
        internal sealed class DeleteBodyPrinter : FSharpFunc<Unit, SB>
        {
            public DeleteClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal DeleteBodyPrinter(DeleteClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.node).Print(builder, options);
                return stringBuilder.Zero();
            }
        }

        /// <summary>
        /// Yields "DELETE " and then the target.
        /// </summary>
        internal sealed class DeleteItemsPrinter : FSharpFunc<Unit, SB>
        {
            public DeleteClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal DeleteItemsPrinter(DeleteClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("DELETE "), stringBuilder.Delay(new DeleteBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Head of the DELETE printer. A detaching delete gets "DETACH " first, so it reads DETACH
        /// DELETE n.
        /// </summary>
        internal sealed class DeleteClausePrinter : FSharpFunc<Unit, SB>
        {
            public DeleteClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal DeleteClausePrinter(DeleteClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                var detach = node.detach ? stringBuilder.Yield("DETACH ") : stringBuilder.Zero();
                return stringBuilder.Combine(detach, stringBuilder.Delay(new DeleteItemsPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Value formatter used to build the fallback PrintOptions in SelectBodyPrinter. It wraps
        /// PrintOptionExtensions.defaultValuePrinter.
        /// </summary>
        internal sealed class SelectValueFormatter : FSharpFunc<object, string>
        {
            internal SelectValueFormatter()
            {
            }

            public override string Invoke(object value)
            {
                return PrintOptionExtensions.defaultValuePrinter(value);
            }
        }

        /// <summary>
        /// Yields only the separator char. It ends the FROM sub-query part of a SELECT.
        /// </summary>
        internal sealed class SeparatorPrinter : FSharpFunc<Unit, SB>
        {
            public char sep;

            internal SeparatorPrinter(char sep)
            {
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Prints the FROM source into builder, closes its parenthesis, then adds the separator.
        /// </summary>
        internal sealed class SubQueryCloserPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;
            public AstNode node;

            internal SubQueryCloserPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, char sep, AstNode node)
            {
                this.builder = builder;
                this.options = options;
                this.sep = sep;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(')'), stringBuilder.Delay(new SeparatorPrinter(sep)));
            }
        }

        /// <summary>
        /// Yields the '(' around a SELECT's FROM source and continues with SubQueryCloserPrinter.
        /// </summary>
        internal sealed class SubQueryOpenPrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;
            public AstNode node;

            internal SubQueryOpenPrinter(StringBuilder builder, FSharpOption<PrintOptions> options, char sep, AstNode node)
            {
                this.builder = builder;
                this.options = options;
                this.sep = sep;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield('('), stringBuilder.Delay(new SubQueryCloserPrinter(builder, options, sep, node)));
            }
        }

        /// <summary>
        /// Prints the SELECT's ORDER BY items separated by commas, then the separator.
        /// </summary>
        internal sealed class SelectOrderByListPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal SelectOrderByListPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<OrderByItem>(',', builder, options, node.orderByItems);
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Prints the SELECT's SKIP expression, then the separator.
        /// </summary>
        internal sealed class SkipNodePrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;
            public AstNode node;

            internal SkipNodePrinter(StringBuilder builder, FSharpOption<PrintOptions> options, char sep, AstNode node)
            {
                this.builder = builder;
                this.options = options;
                this.sep = sep;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node).Print(builder, options);
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Prints the SELECT's LIMIT expression, then the separator.
        /// </summary>
        internal sealed class LimitNodePrinter : FSharpFunc<Unit, SB>
        {
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;
            public AstNode node;

            internal LimitNodePrinter(StringBuilder builder, FSharpOption<PrintOptions> options, char sep, AstNode node)
            {
                this.builder = builder;
                this.options = options;
                this.sep = sep;
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node).Print(builder, options);
                return stringBuilder.Yield(sep);
            }
        }

        /// <summary>
        /// Last step of the SELECT chain. It yields "LIMIT " plus the expression and separator, or
        /// nothing when there is no limit.
        /// </summary>
        internal sealed class SelectLimitPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal SelectLimitPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                var limit = node.limitExpr;
                if (limit is null) { return stringBuilder.Zero(); }
                return stringBuilder.Combine(stringBuilder.Yield("LIMIT "), stringBuilder.Delay(new LimitNodePrinter(builder, options, sep, limit.Value)));
            }
        }

        /// <summary>
        /// Prints the optional SKIP part and always continues with SelectLimitPrinter, so SKIP
        /// precedes LIMIT.
        /// </summary>
        internal sealed class SelectSkipLimitPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal SelectSkipLimitPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                var skip = node.skipExpr;
                var skipPart = skip is null
                    ? stringBuilder.Zero()
                    : stringBuilder.Combine(stringBuilder.Yield("SKIP "), stringBuilder.Delay(new SkipNodePrinter(builder, options, sep, skip.Value)));
                return stringBuilder.Combine(skipPart, stringBuilder.Delay(new SelectLimitPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Prints ORDER BY only for a non-empty item list, then continues with SKIP and LIMIT.
        /// </summary>
        internal sealed class SelectOrderPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal SelectOrderPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                var orderPart = node.orderByItems.IsEmpty
                    ? stringBuilder.Zero()
                    : stringBuilder.Combine(stringBuilder.Yield("ORDER BY "), stringBuilder.Delay(new SelectOrderByListPrinter(node, builder, options, sep)));
                return stringBuilder.Combine(orderPart, stringBuilder.Delay(new SelectSkipLimitPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Prints the optional FROM part, with its source wrapped in parentheses, then continues
        /// with ORDER BY.
        /// </summary>
        internal sealed class SelectFromPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal SelectFromPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                var from = node.fromExpr;
                // With no source the chain goes straight to ORDER BY. With one, the text reads
                // FROM (source) followed by the separator.
                var fromPart = from is null
                    ? stringBuilder.Zero()
                    : stringBuilder.Combine(stringBuilder.Yield("FROM "), stringBuilder.Delay(new SubQueryOpenPrinter(builder, options, sep, from.Value)));
                return stringBuilder.Combine(fromPart, stringBuilder.Delay(new SelectOrderPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Prints the return items separated by commas, then the separator, then the FROM part.
        /// </summary>
        internal sealed class SelectReturnPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;
            public char sep;

            internal SelectReturnPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options, char sep)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
                this.sep = sep;
            }

            public override SB Invoke(Unit unitVar)
            {
                _ = printSeperatedList<ReturnItem>(',', builder, options, node.returnItemList);
                return stringBuilder.Combine(stringBuilder.Yield(sep), stringBuilder.Delay(new SelectFromPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Picks the separator for the rest of the SELECT chain and prints the optional DISTINCT
        /// keyword before the return items.
        /// </summary>
        internal sealed class SelectBodyPrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal SelectBodyPrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                // When options is None, a fresh PrintOptions built from true and
                // SelectValueFormatter stands in. Only the separator is taken from it, and the
                // later printers still receive the original options.
                var resolvedOptions = Microsoft.FSharp.Core.Operators.DefaultArg(options, new PrintOptions(true, new SelectValueFormatter()));
                // With PrettyPrint set, each sub-clause ends with a newline, otherwise with a
                // space. SELECT n FROM (q) LIMIT 5 thus puts FROM and LIMIT on their own lines
                // when pretty printing.
                var sep = resolvedOptions.PrettyPrint ? '\n' : ' ';
                var distinct = node.distinctFlag ? stringBuilder.Yield(" DISTINCT ") : stringBuilder.Zero();
                return stringBuilder.Combine(distinct, stringBuilder.Delay(new SelectReturnPrinter(node, builder, options, sep)));
            }
        }

        /// <summary>
        /// Head of the SELECT printer. It yields "SELECT " and then delegates to SelectBodyPrinter
        /// for DISTINCT, items, FROM, ORDER BY, SKIP and LIMIT in that fixed order.
        /// </summary>
        internal sealed class SelectClausePrinter : FSharpFunc<Unit, SB>
        {
            public SelectClause node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal SelectClausePrinter(SelectClause node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield("SELECT "), stringBuilder.Delay(new SelectBodyPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Yields the ')' that ends a sub-query.
        /// </summary>
        internal sealed class ClosingParenPrinter : FSharpFunc<Unit, SB>
        {
            internal ClosingParenPrinter()
            {
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Yield(')');
            }
        }

        /// <summary>
        /// Prints the sub-query alias, or '_' when none is set, and then the closing parenthesis.
        /// </summary>
        internal sealed class SubQueryAliasPrinter : FSharpFunc<Unit, SB>
        {
            public SubQuery node;

            internal SubQueryAliasPrinter(SubQuery node)
            {
                this.node = node;
            }

            public override SB Invoke(Unit unitVar)
            {
                var alias = node.aliasVariable;
                // The alias name is yielded raw, without the %A quoting that VariableNamePrinter
                // applies, so alias t prints as t.
                var aliasPart = alias is null ? stringBuilder.Yield('_') : stringBuilder.Yield(alias.Value.item);
                return stringBuilder.Combine(aliasPart, stringBuilder.Delay(new ClosingParenPrinter()));
            }
        }

        /// <summary>
        /// Prints the inner query into builder, then yields " as " and continues with the alias.
        /// </summary>
        internal sealed class SubQueryAsPrinter : FSharpFunc<Unit, SB>
        {
            public SubQuery node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal SubQueryAsPrinter(SubQuery node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                ((AstNode)node.innerQuery).Print(builder, options);
                return stringBuilder.Combine(stringBuilder.Yield(" as "), stringBuilder.Delay(new SubQueryAliasPrinter(node)));
            }
        }

        /// <summary>
        /// Head of the sub-query printer. An inner query q aliased to t reads (q as t), and one
        /// with no alias reads (q as _).
        /// </summary>
        internal sealed class SubQueryPrinter : FSharpFunc<Unit, SB>
        {
            public SubQuery node;
            public StringBuilder builder;
            public FSharpOption<PrintOptions> options;

            internal SubQueryPrinter(SubQuery node, StringBuilder builder, FSharpOption<PrintOptions> options)
            {
                this.node = node;
                this.builder = builder;
                this.options = options;
            }

            public override SB Invoke(Unit unitVar)
            {
                return stringBuilder.Combine(stringBuilder.Yield('('), stringBuilder.Delay(new SubQueryAsPrinter(node, builder, options)));
            }
        }

        /// <summary>
        /// Turns any sequence of assignments into an F# list through Seq.toList, keeping the
        /// sequence's order.
        /// </summary>
        internal sealed class ToListConverter<TSource> : FSharpFunc<TSource, FSharpList<AssignmentStmt>> where TSource : IEnumerable<AssignmentStmt>
        {
            internal ToListConverter()
            {
            }

            public override FSharpList<AssignmentStmt> Invoke(TSource source)
            {
                return SeqModule.ToList<AssignmentStmt>(source);
            }
        }

        /// <summary>
        /// Lifts a sequence-to-list mapping over an option with Option.map. None stays None and
        /// Some of a sequence becomes Some of the mapped list.
        /// </summary>
        internal sealed class OptionListMapper<TSource> : FSharpFunc<FSharpOption<TSource>, FSharpOption<FSharpList<AssignmentStmt>>> where TSource : IEnumerable<AssignmentStmt>
        {
            public FSharpFunc<TSource, FSharpList<AssignmentStmt>> mapping;

            internal OptionListMapper(FSharpFunc<TSource, FSharpList<AssignmentStmt>> mapping)
            {
                this.mapping = mapping;
            }

            public override FSharpOption<FSharpList<AssignmentStmt>> Invoke(FSharpOption<TSource> option)
            {
                return OptionModule.Map(mapping, option);
            }
        }

        /// <summary>
        /// Supplies an empty assignment list. It is a thunk so Option.defaultWith calls it only
        /// when a value is missing.
        /// </summary>
        internal sealed class EmptyListProvider : FSharpFunc<Unit, FSharpList<AssignmentStmt>>
        {
            internal EmptyListProvider()
            {
            }

            public override FSharpList<AssignmentStmt> Invoke(Unit unitVar)
            {
                return FSharpList<AssignmentStmt>.Empty;
            }
        }

        /// <summary>
        /// Unwraps an optional assignment list with Option.defaultWith. The default thunk runs only
        /// for None.
        /// </summary>
        internal sealed class OptionListDefaultProvider : FSharpFunc<FSharpOption<FSharpList<AssignmentStmt>>, FSharpList<AssignmentStmt>>
        {
            public FSharpFunc<Unit, FSharpList<AssignmentStmt>> defThunk;

            internal OptionListDefaultProvider(FSharpFunc<Unit, FSharpList<AssignmentStmt>> defThunk)
            {
                this.defThunk = defThunk;
            }

            public override FSharpList<AssignmentStmt> Invoke(FSharpOption<FSharpList<AssignmentStmt>> option)
            {
                return OptionModule.DefaultWith(defThunk, option);
            }
        }

        /// <summary>
        /// Chains an option-to-list-option step with a default step. Built from OptionListMapper
        /// over ToListConverter and OptionListDefaultProvider over EmptyListProvider, it turns Some
        /// of a and b into the list a, b and None into an empty list.
        /// </summary>
        internal sealed class OptionListComposer<TSource> : FSharpFunc<FSharpOption<TSource>, FSharpList<AssignmentStmt>> where TSource : IEnumerable<AssignmentStmt>
        {
            public FSharpFunc<FSharpOption<TSource>, FSharpOption<FSharpList<AssignmentStmt>>> toListOption;
            public FSharpFunc<FSharpOption<FSharpList<AssignmentStmt>>, FSharpList<AssignmentStmt>> defaultToEmpty;

            internal OptionListComposer(FSharpFunc<FSharpOption<TSource>, FSharpOption<FSharpList<AssignmentStmt>>> toListOption, FSharpFunc<FSharpOption<FSharpList<AssignmentStmt>>, FSharpList<AssignmentStmt>> defaultToEmpty)
            {
                this.toListOption = toListOption;
                this.defaultToEmpty = defaultToEmpty;
            }

            public override FSharpList<AssignmentStmt> Invoke(FSharpOption<TSource> x)
            {
                // The mapping runs first and the default second. Swapping them would not
                // type-check, since the default step expects an option of a list.
                return defaultToEmpty.Invoke(toListOption.Invoke(x));
            }
        }
    }
}
