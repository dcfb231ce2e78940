using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// Layout of a printed result table: Markdown (header, dash divider and one line per row,
    /// columns joined by the optional delimiter) or Alternate (a bordered grid with an optional
    /// count line).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class TablePrinterFormat
    {
        internal TablePrinterFormat()
        {
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static TablePrinterFormat NewMarkdown(FSharpOption<string> delimiter)
        {
            return new Markdown(delimiter);
        }

        public bool IsMarkdown { get { return this is Markdown; } }

        public static TablePrinterFormat Alternate { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Alternate; } }

        public bool IsAlternate { get { return this is _Alternate; } }

        public int Tag { get { return this is _Alternate ? 1 : 0; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TablePrinterFormat _unique_Alternate = new _Alternate();

        [Serializable]
        public class Markdown : TablePrinterFormat
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<string> delimiter;

            internal Markdown(FSharpOption<string> delimiter)
            {
                this.delimiter = delimiter;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public FSharpOption<string> Delimiter { get { return this.delimiter; } }
        }

        [Serializable]
        internal class _Alternate : TablePrinterFormat
        {
        }
    }

    /// <summary>
    /// Prints rows as a table. printer gives the text of column i for a row.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class TablePrinter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<string> columns;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly TablePrinterFormat format;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool showCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<int> maxRows;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<int, FSharpFunc<object, string>> printer;

        public TablePrinter(FSharpList<string> columns, TablePrinterFormat format, bool showCount, FSharpOption<int> maxRows, FSharpFunc<int, FSharpFunc<object, string>> printer)
        {
            this.columns = columns;
            this.format = format;
            this.showCount = showCount;
            this.maxRows = maxRows;
            this.printer = printer;
        }

        public FSharpList<string> Columns { get { return this.columns; } }

        public TablePrinterFormat Format { get { return this.format; } }

        public bool ShowCount { get { return this.showCount; } }

        public FSharpOption<int> MaxRows { get { return this.maxRows; } }

        public FSharpFunc<int, FSharpFunc<object, string>> ColumnSelector { get { return this.printer; } }

        public string Print<T>(IEnumerable<T> rows)
        {
            IEnumerable<object> boxed = SeqModule.Cast<object>(rows);
            TablePrinterFormat.Markdown markdown = this.format as TablePrinterFormat.Markdown;
            if (markdown != null)
            {
                return Printer.toMarkdownString(boxed, markdown.delimiter, this);
            }
            return Printer.toAlternateString(boxed, this);
        }

        /// <summary>
        /// The layout for rows of type T: record fields, graph properties, or one column named
        /// after the type.
        /// </summary>
        public static TablePrinter GetForColumns<T>(TablePrinterFormat format)
        {
            return AgensGraphHelpers.PrinterBuilder.CreateTablePrinter<T>(format, new TypeGenerationContext(), shapeof<T>(), null);
        }
    }

    /// <summary>
    /// A printed table, shown as its text.
    /// </summary>
    [Serializable]
    public sealed class TablePrintedValue
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string text;

        public TablePrintedValue(string text)
        {
            this.text = text;
        }

        public string Text { get { return this.text; } }

        public override string ToString()
        {
            return this.text;
        }
    }

    internal static partial class Printer
    {
        /// <summary>
        /// Retypes a printer built for U as one for T; the callers have checked that T is U.
        /// </summary>
        internal static FSharpFunc<T, string> Wrap<T, U>(FSharpFunc<U, string> printer)
        {
            return (FSharpFunc<T, string>)(object)printer;
        }

        internal static FSharpFunc<T, string> mkPrinter<T>(TypeShape_Utils.TypeGenerationContext ctx)
        {
            return mkPrinterCached<T>(ctx);
        }

        /// <summary>
        /// Column names of the RETURN that ends the query (after any WITH chain), or None when the
        /// node is not a query or has no final RETURN.
        /// </summary>
        internal static FSharpOption<FSharpList<string>> tryGetQueryColumnNames(AstNode query)
        {
            FSharpOption<Query> q = NodeModule.AsQuery(query);
            if (q == null)
            {
                return null;
            }
            FSharpOption<Projection> projection = NodeModule.FindFinalReturnProjection(q.Value);
            if (projection == null)
            {
                return null;
            }
            return FSharpOption<FSharpList<string>>.Some(ListModule.Map(new ReturnItemPrinter(), projection.Value._projections));
        }

        internal sealed partial class ReturnItemPrinter
        {
            public override string Invoke(ReturnItem returnItem)
            {
                return getColumnName(returnItem);
            }
        }

        internal sealed partial class ClosureHolder<T>
        {
            public override string Invoke(T x)
            {
                return InnerFunction.Invoke(x);
            }
        }

        /// <summary>
        /// Width of column i: the longest of its name and of its cells' texts. Null cells count as
        /// empty.
        /// </summary>
        internal sealed partial class ColumnLengthSelector<a>
        {
            public override int Invoke(int i, string column)
            {
                FSharpFunc<a, string> cell = columnSelector.Invoke(i);
                OptionalStringLength length = new OptionalStringLength();
                int width = column.Length;
                foreach (a row in rows)
                {
                    FSharpOption<int> cellLength = length.Invoke(cell.Invoke(row));
                    if (cellLength != null && cellLength.Value > width)
                    {
                        width = cellLength.Value;
                    }
                }
                return width;
            }
        }

        /// <summary>
        /// Format piece of column i, left-aligned to len: "{0,-len}" for the first column and
        /// " delim {i,-len}" for the others, so two columns give "{0,-2} | {1,-4}".
        /// </summary>
        internal sealed partial class ColumnDividerFactory
        {
            public override string Invoke(int i, int len)
            {
                string cell = "{" + i + ",-" + len + "}";
                return i == 0 ? cell : " " + delim + " " + cell;
            }
        }

        internal sealed partial class FieldPrinterVisitor<DeclaringType>
        {
            internal FieldPrinterVisitor(TypeShape_Utils.TypeGenerationContext ctx)
            {
                this.ctx = ctx;
            }
        }

        internal sealed partial class FSharpOptionPrinterVisitor<T>
        {
            internal FSharpOptionPrinterVisitor(TypeShape_Utils.TypeGenerationContext ctx)
            {
                this.ctx = ctx;
            }
        }

        internal sealed partial class FSharpListPrinterVisitor<T>
        {
            internal FSharpListPrinterVisitor(TypeShape_Utils.TypeGenerationContext ctx)
            {
                this.ctx = ctx;
            }
        }

        internal sealed partial class ArrayPrinterVisitor<T>
        {
            internal ArrayPrinterVisitor(TypeShape_Utils.TypeGenerationContext ctx)
            {
                this.ctx = ctx;
            }
        }

        internal sealed partial class SetPrinterVisitor<T>
        {
            internal SetPrinterVisitor(TypeShape_Utils.TypeGenerationContext ctx)
            {
                this.ctx = ctx;
            }
        }
    }
}
