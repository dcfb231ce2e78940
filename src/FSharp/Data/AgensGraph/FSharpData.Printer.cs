/*
 * Renders rows as fixed-width text tables, and builds a string printer for any .NET type that
 * writes values in an F#-literal-like form. For tables, data flows through prepareRows (count plus
 * optional truncation), then columnsLength (one width per column over the shown rows), then format
 * (one composite format string shared by every row). A row writer then fills that string for each
 * row through config.ColumnSelector; toMarkdownString and toAlternateString differ only in borders
 * and the count footer. For printers, mkPrinterCached consults the shared TypeGenerationContext
 * before mkPrinterAux picks a printer by testing the type's shape in a fixed order, and element,
 * field and case printers are fetched back through mkPrinterCached. The nested printers are small
 * FSharpFunc subclasses that hold their inner printers as fields, and TryGetGraphProperties maps
 * Vertex, Edge and Event types to property arrays from AgensGraphHelpers.PrinterBuilder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen]
    internal static partial class Printer
    {
        /// <summary>
        /// Produces one int per column by giving each (column index, column name) pair to
        /// ColumnLengthSelector, which holds the rows and the column selector. Seq.mapi is lazy, so
        /// every enumeration of the returned sequence calls the selector again for each column;
        /// format reads it once per table.
        /// </summary>
        internal static IEnumerable<int> columnsLength<a>(IEnumerable<a> rows, IEnumerable<string> columns, FSharpFunc<int, FSharpFunc<a, string>> columnSelector)
        {
            return Microsoft.FSharp.Collections.SeqModule.MapIndexed<string, int>(new ColumnLengthSelector<a>(rows, columnSelector), columns);
        }

        internal static string format(IEnumerable<int> columnLengths, FSharpOption<string> delimiter)
        {
            // With no delimiter the empty string is used, and the space added after the last
            // column below is then trimmed away again.
            string delim = Microsoft.FSharp.Core.Operators.DefaultArg(delimiter, "");
            // ColumnDividerFactory turns each (index, width) pair into one format piece, and the
            // pieces are joined left to right. Seq.reduce throws ArgumentException on an empty
            // sequence, so at least one column is required.
            string columnsFormat = Microsoft.FSharp.Collections.SeqModule.Reduce<string>(new StringConcatenator(), Microsoft.FSharp.Collections.SeqModule.MapIndexed<int, string>(new ColumnDividerFactory(delim), columnLengths));
            // A space and the delimiter close the last column, and then Trim removes whitespace at
            // both ends. Example: joined text "X" with delimiter "|" gives "X |"; with no
            // delimiter "X " trims to "X". Leading whitespace of the first piece is removed as
            // well.
            return (columnsFormat + " " + delim).Trim();
        }

        /// <summary>
        /// Returns (total row count, shown row count, rows to show). The total is needed for the
        /// count footer even when the shown rows are cut short by config.MaxRows.
        /// </summary>
        internal static Tuple<int, int, IEnumerable<a>> prepareRows<a>(IEnumerable<a> rows, FSharp.Data.AgensGraph.TablePrinter config)
        {
            // Seq.cache lets the count below, the width pass and the row pass share one evaluation
            // of the source instead of enumerating it again each time.
            IEnumerable<a> cachedRows = Microsoft.FSharp.Collections.SeqModule.Cache(rows);
            // Every source row is counted, even when only MaxRows of them will be shown, so the
            // whole source is enumerated here.
            int rowCount = Microsoft.FSharp.Collections.SeqModule.Length(cachedRows);
            FSharpOption<int> maxRows = config.MaxRows;
            if (maxRows != null)
            {
                int maxRowCount = maxRows.Value;
                // Truncation happens only when the source is strictly longer than the limit; a
                // limit equal to the count takes the untruncated path. Example: 25 rows with
                // MaxRows 10 gives (25, 10, first 10 rows), and 8 rows gives (8, 8, all rows).
                if (rowCount > maxRowCount)
                {
                    int shownCount = maxRows.Value;
                    return new Tuple<int, int, IEnumerable<a>>(rowCount, shownCount, Microsoft.FSharp.Collections.SeqModule.Truncate(shownCount, cachedRows));
                }
            }
            // Either there is no limit or it was not exceeded, so the total and shown counts are
            // equal and the cached rows are returned whole.
            return new Tuple<int, int, IEnumerable<a>>(rowCount, rowCount, cachedRows);
        }

        /// <summary>
        /// Fills the row format with one argument per column. CellValueSelector asks
        /// config.ColumnSelector for column i of this row, so the argument order follows
        /// config.Columns and must match the placeholders that format built from the same column
        /// list.
        /// </summary>
        internal static string FormatRow(FSharp.Data.AgensGraph.TablePrinter config, string format, string[] columnArray, object row)
        {
            return String.Format(format, Microsoft.FSharp.Collections.ArrayModule.MapIndexed<string, object>(new CellValueSelector(config, row), columnArray));
        }

        /// <summary>
        /// Writes a header line, a dash divider and one line per shown row; the total count from
        /// prepareRows is not printed. Widths are computed from the shown rows only, so rows cut
        /// off by MaxRows never widen a column.
        /// </summary>
        internal static string toMarkdownString(IEnumerable<object> rows, FSharpOption<string> delimiter, FSharp.Data.AgensGraph.TablePrinter config)
        {
            Tuple<int, int, IEnumerable<object>> prepared = prepareRows(rows, config);
            IEnumerable<object> shownRows = prepared.Item3;
            StringBuilder stringBuilder = new StringBuilder();
            IEnumerable<int> columnLengths = columnsLength(shownRows, config.Columns, config.ColumnSelector);
            string rowFormat = format(columnLengths, delimiter);
            string[] columnArray = Microsoft.FSharp.Collections.ArrayModule.OfSeq(config.Columns);
            // String.Format needs an object array, so the column names are cast to object and act
            // as the header row's arguments, laid out with the same widths as the data rows.
            object[] columnNames = Microsoft.FSharp.Collections.ArrayModule.OfSeq(Microsoft.FSharp.Collections.SeqModule.Cast<object>(config.Columns));
            string header = String.Format(rowFormat, columnNames);
            // Every character except '|' becomes '-', so the divider has the header's exact length
            // and keeps the separators in place. Example: "Id | Name |" becomes "---|------|".
            string divider = Regex.Replace(header, "[^|]", "-");
            stringBuilder.AppendLine(header);
            stringBuilder.AppendLine(divider);
            // MarkdownRowWriter appends each shown row as its own line, in source order, to the
            // same builder.
            Microsoft.FSharp.Collections.SeqModule.Iterate(new MarkdownRowWriter(config, stringBuilder, rowFormat, columnArray), shownRows);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Produces the same text as FormatRow for the same inputs; AlternateCellValueSelector
        /// looks cells up the same way, by column index through config.ColumnSelector.
        /// </summary>
        internal static string FormatAlternateRow(FSharp.Data.AgensGraph.TablePrinter config, string format, string[] columnArray, object row)
        {
            return String.Format(format, Microsoft.FSharp.Collections.ArrayModule.MapIndexed<string, object>(new AlternateCellValueSelector(config, row), columnArray));
        }

        /// <summary>
        /// Draws a boxed table whose border lines are the divider with '|' turned into '+', with an
        /// optional count footer that reports truncation.
        /// </summary>
        internal static string toAlternateString(IEnumerable<object> rows, FSharp.Data.AgensGraph.TablePrinter config)
        {
            Tuple<int, int, IEnumerable<object>> prepared = prepareRows(rows, config);
            int totalCount = prepared.Item1;
            int shownCount = prepared.Item2;
            IEnumerable<object> shownRows = prepared.Item3;
            StringBuilder stringBuilder = new StringBuilder();
            IEnumerable<int> columnLengths = columnsLength(shownRows, config.Columns, config.ColumnSelector);
            // The delimiter is fixed to "|" here because both the divider and the '+' border are
            // derived from the positions of '|' in the header.
            string rowFormat = format(columnLengths, FSharpOption<string>.Some("|"));
            string[] columnArray = Microsoft.FSharp.Collections.ArrayModule.OfSeq(config.Columns);
            object[] columnNames = Microsoft.FSharp.Collections.ArrayModule.OfSeq(Microsoft.FSharp.Collections.SeqModule.Cast<object>(config.Columns));
            string header = String.Format(rowFormat, columnNames);
            string divider = Regex.Replace(header, "[^|]", "-");
            // Separators become corner marks. Example: "---|------|" becomes "---+------+".
            string dividerPlus = divider.Replace("|", "+");
            // Output order is border, header, then a border and the row for each shown row, then a
            // closing border. The border under the header is therefore written by the first row,
            // and with no rows the table is border, header, border.
            stringBuilder.AppendLine(dividerPlus);
            stringBuilder.AppendLine(header);
            Microsoft.FSharp.Collections.SeqModule.Iterate(new AlternateRowWriter(config, stringBuilder, rowFormat, columnArray, dividerPlus), shownRows);
            stringBuilder.AppendLine(dividerPlus);
            // The footer begins with an empty line and is written with AppendFormat, so it ends
            // without a newline. Example: 25 rows with MaxRows 10 ends with " Count: 10 of 25",
            // and 8 rows ends with " Count: 8".
            if (config.ShowCount)
            {
                stringBuilder.AppendLine("");
                if (totalCount > shownCount)
                {
                    stringBuilder.AppendFormat(" Count: {0} of {1}", shownCount, totalCount);
                }
                else
                {
                    stringBuilder.AppendFormat(" Count: {0}", totalCount);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the printer for T from the shared generation context, building it only when the
        /// context reports it as not cached. CachedPrinterInvoker is registered as a delayed
        /// printer that reads the cache cell at call time, so a printer handed out before Commit
        /// prints correctly once the cell has been filled.
        /// </summary>
        internal static FSharpFunc<T, string> mkPrinterCached<T>(TypeShape_Utils.TypeGenerationContext ctx)
        {
            TypeShape_Utils.CachedResult<FSharpFunc<T, string>> cachedResult = ctx.InitOrGetCachedValue<FSharpFunc<T, string>>(new CachedPrinterInvoker<T>());
            // NotCached carries the cell that Commit fills. Otherwise the result is Cached and
            // already holds a printer, either the finished one or the cell-reading closure.
            if (cachedResult is TypeShape_Utils.CachedResult<FSharpFunc<T, string>>.NotCached)
            {
                TypeShape_Utils.CachedResult<FSharpFunc<T, string>>.NotCached notCached = (TypeShape_Utils.CachedResult<FSharpFunc<T, string>>.NotCached)cachedResult;
                // Built after the cache entry exists, so nested calls back into mkPrinterCached
                // for this same T, as a self-referencing type produces, find the entry instead of
                // starting over.
                FSharpFunc<T, string> result = mkPrinterAux<T>(ctx);
                return ctx.Commit(notCached.Item, result);
            }
            return ((TypeShape_Utils.CachedResult<FSharpFunc<T, string>>.Cached)cachedResult).value;
        }

        /// <summary>
        /// Pairs a member's label with a printer for the whole declaring value. The visitor
        /// recovers the member's own type, so the member's printer can be fetched through the
        /// cache. The same path serves tuple elements, record fields and union case fields.
        /// </summary>
        internal static Tuple<string, FSharpFunc<DeclaringType, string>> mkFieldPrinter<DeclaringType>(TypeShape_Utils.TypeGenerationContext ctx, IShapeMember<DeclaringType> field)
        {
            return field.Accept(new FieldPrinterVisitor<DeclaringType>(ctx));
        }

        /// <summary>
        /// Builds one (label, printer) pair for each case field, in the order of s.Fields, and
        /// wraps them in UnionCasePrinter, which chooses the layout by field count. A null Fields
        /// array raises ArgumentNullException with parameter name "array".
        /// </summary>
        internal static FSharpFunc<T, string> MakeUnionCasePrinter<T>(TypeShape_Utils.TypeGenerationContext ctx, ShapeFSharpUnionCase<T> s)
        {
            IShapeMember<T>[] caseFields = s.Fields;
            if (caseFields == null)
            {
                throw new ArgumentNullException("array");
            }
            Tuple<string, FSharpFunc<T, string>>[] fieldPrinters = new Tuple<string, FSharpFunc<T, string>>[caseFields.Length];
            for (int i = 0; i < fieldPrinters.Length; i++)
            {
                fieldPrinters[i] = mkFieldPrinter(ctx, caseFields[i]);
            }
            return new UnionCasePrinter<T>(s, fieldPrinters);
        }

        /// <summary>
        /// Tests T's shape in a fixed order and returns the printer for the first match, falling
        /// back to ToString. F# option and list are union types themselves, so they are tested
        /// before the general union case in order to print as Some/None and [a; b] rather than in
        /// case-name form.
        /// </summary>
        internal static FSharpFunc<T, string> mkPrinterAux<T>(TypeShape_Utils.TypeGenerationContext ctx)
        {
            TypeShapeBase shape = shapeof<T>();
            FSharpOption<Unit> unitOption = TypeShape.Shape.TryUnit(shape);
            if (unitOption != null)
            {
                // Wrap adapts a printer written for the concrete type to FSharpFunc<T, string>;
                // the shape test just made shows that T is that type.
                return Wrap<T, Unit>(new UnitPrinter());
            }
            FSharpOption<Unit> dateTimeOption = TypeShape.Shape.TryDateTime(shape);
            if (dateTimeOption != null)
            {
                return Wrap<T, DateTime>(new DateTimePrinter());
            }
            FSharpOption<Unit> dateTimeOffSetOption = TypeShape.Shape.TryDateTimeOffset(shape);
            if (dateTimeOffSetOption != null)
            {
                return Wrap<T, DateTimeOffset>(new DateTimeOffsetPrinter());
            }
            FSharpOption<IShapeFSharpOption> shapeFSharpOption = TypeShape.Shape.TryFSharpOption(shape);
            IShapeFSharpOption optionShape;
            if (shapeFSharpOption != null)
            {
                optionShape = shapeFSharpOption.Value;
                // The visitor is called back with the option's element type, which is only
                // available as a generic argument inside Visit.
                return optionShape.Accept(new FSharpOptionPrinterVisitor<T>(ctx));
            }
            FSharpOption<IShapeFSharpList> shapeFSharpList = TypeShape.Shape.TryFSharpList(shape);
            IShapeFSharpList listShape;
            if (shapeFSharpList != null)
            {
                listShape = shapeFSharpList.Value;
                return listShape.Accept(new FSharpListPrinterVisitor<T>(ctx));
            }
            FSharpOption<IShapeArray> shapeFSharpArray = TypeShape.Shape.TryArray(shape);
            IShapeArray arrayShape;
            if (shapeFSharpArray != null)
            {
                arrayShape = shapeFSharpArray.Value;
                // Only one-dimensional arrays get the [| ... |] form; arrays of higher rank skip
                // this branch and continue through the remaining tests.
                if (arrayShape.Rank == 1)
                {
                    arrayShape = shapeFSharpArray.Value;
                    return arrayShape.Accept(new ArrayPrinterVisitor<T>(ctx));
                }
            }
            FSharpOption<IShapeFSharpSet> shapeFSharpSet = TypeShape.Shape.TryFSharpSet(shape);
            IShapeFSharpSet setShape;
            if (shapeFSharpSet != null)
            {
                setShape = shapeFSharpSet.Value;
                return setShape.Accept(new SetPrinterVisitor<T>(ctx));
            }
            FSharpOption<IShapeTuple> shapeTuple = TypeShape.Shape.TryTuple(shape);
            ShapeTuple<T> tupleShape;
            Tuple<string, FSharpFunc<T, string>>[] fieldPrinters;
            IShapeMember<T>[] members;
            Tuple<string, FSharpFunc<T, string>>[] memberPrinters;
            int i;
            if (shapeTuple != null)
            {
                // The as-cast yields null when the shape is not typed for T, and in that case the
                // branch is skipped rather than throwing.
                tupleShape = shapeTuple.Value as ShapeTuple<T>;
                if (tupleShape != null)
                {
                    members = tupleShape.Elements;
                    if (members == null)
                    {
                        throw new ArgumentNullException("array");
                    }
                    // One printer per element, by position, so the printed tuple keeps the element
                    // order of tupleShape.Elements.
                    memberPrinters = new Tuple<string, FSharpFunc<T, string>>[members.Length];
                    for (i = 0; i < memberPrinters.Length; i++)
                    {
                        memberPrinters[i] = mkFieldPrinter(ctx, members[i]);
                    }
                    fieldPrinters = memberPrinters;
                    return new TuplePrinter<T>(fieldPrinters);
                }
            }
            FSharpOption<IShapeFSharpRecord> shapeFSharpRecord = TypeShape.Shape.TryFSharpRecord(shape);
            ShapeFSharpRecord<T> record;
            if (shapeFSharpRecord != null)
            {
                record = shapeFSharpRecord.Value as ShapeFSharpRecord<T>;
                if (record != null)
                {
                    members = record.Fields;
                    if (members == null)
                    {
                        throw new ArgumentNullException("array");
                    }
                    // One (label, printer) pair per field in the order record.Fields lists them;
                    // this is the order of the printed name = value pairs.
                    memberPrinters = new Tuple<string, FSharpFunc<T, string>>[members.Length];
                    for (i = 0; i < memberPrinters.Length; i++)
                    {
                        memberPrinters[i] = mkFieldPrinter(ctx, members[i]);
                    }
                    fieldPrinters = memberPrinters;
                    return new RecordPrinter<T>(fieldPrinters);
                }
            }
            FSharpOption<IShapeFSharpUnion> shapeFSharpUnion = TypeShape.Shape.TryFSharpUnion(shape);
            if (shapeFSharpUnion != null)
            {
                ShapeFSharpUnion<T> union = shapeFSharpUnion.Value as ShapeFSharpUnion<T>;
                if (union != null)
                {
                    FSharpFunc<T, string>[] unionPrinter;
                    ShapeFSharpUnionCase<T>[] unionCases = union.UnionCases;
                    if (unionCases == null)
                    {
                        throw new ArgumentNullException("array");
                    }
                    // casePrinters[i] is built from unionCases[i]. UnionPrinter later indexes this
                    // array by the value's tag, so each position must equal the tag of its case.
                    FSharpFunc<T, string>[] casePrinters = new FSharpFunc<T, string>[unionCases.Length];
                    for (i = 0; i < casePrinters.Length; i++)
                    {
                        casePrinters[i] = MakeUnionCasePrinter(ctx, unionCases[i]);
                    }
                    unionPrinter = casePrinters;
                    return new UnionPrinter<T>(union, unionPrinter);
                }
            }
            // Any type not matched above, including multi-dimensional arrays, is printed with the
            // value's own ToString.
            return new ToStringPrinter<T>();
        }

        /// <summary>
        /// Picks a result column heading for a ReturnItem. An explicit alias is used unless it
        /// starts with "ret_"; otherwise, or with no alias, the expression is rendered back to
        /// text. Example: alias "total" gives "total", while alias "ret_0" gives the expression's
        /// text.
        /// </summary>
        internal static string getColumnName(ReturnItem returnItem)
        {
            AstNode expression = returnItem._expression;
            FSharpOption<Variable> alias = returnItem._alias;
            if (alias != null)
            {
                if (!alias.Value.item.StartsWith("ret_"))
                {
                    string aliasName = alias.Value.item;
                    return aliasName;
                }
            }
            return AstExtensions.ToString(expression, null, null);
        }

        /// <summary>
        /// Reflected property list supplied by AgensGraphHelpers.PrinterBuilder. This accessor and
        /// the three below read it on every call and hold nothing themselves.
        /// </summary>
        internal static PropertyInfo[] entityProperties
        {
            get
            {
                return AgensGraphHelpers.PrinterBuilder.EntityProperties;
            }
        }

        internal static PropertyInfo[] vertexProperties
        {
            get
            {
                return AgensGraphHelpers.PrinterBuilder.VertexProperties;
            }
        }

        internal static PropertyInfo[] edgeProperties
        {
            get
            {
                return AgensGraphHelpers.PrinterBuilder.EdgeProperties;
            }
        }

        internal static PropertyInfo[] eventProperties
        {
            get
            {
                return AgensGraphHelpers.PrinterBuilder.EventProperties;
            }
        }

        /// <summary>
        /// Maps a shape to the graph base type it derives from, together with that type's reflected
        /// properties. Only reference types are considered, so value types return None. Vertex,
        /// Edge and Event are tested in that order and the first match wins. The tuple carries the
        /// base type rather than shape.Type, so a subclass of Vertex yields (typeof(Vertex),
        /// vertexProperties). Any other reference type also returns None.
        /// </summary>
        internal static FSharpOption<Tuple<Type, PropertyInfo[]>> TryGetGraphProperties(TypeShapeBase shape)
        {
            FSharpOption<Unit> unitOption = TypeShape.Shape.TryReferenceType(shape);
            if (unitOption != null)
            {
                if (typeof(Vertex).IsAssignableFrom(shape.Type))
                {
                    return FSharpOption<Tuple<Type, PropertyInfo[]>>.Some(new Tuple<Type, PropertyInfo[]>((Type)typeof(Vertex), vertexProperties));
                }
                if (typeof(Edge).IsAssignableFrom(shape.Type))
                {
                    return FSharpOption<Tuple<Type, PropertyInfo[]>>.Some(new Tuple<Type, PropertyInfo[]>((Type)typeof(Edge), edgeProperties));
                }
                if (typeof(Event).IsAssignableFrom(shape.Type))
                {
                    return FSharpOption<Tuple<Type, PropertyInfo[]>>.Some(new Tuple<Type, PropertyInfo[]>((Type)typeof(Event), eventProperties));
                }
                return null;
            }
            return null;
        }

        internal sealed class OptionalStringLength : FSharpFunc<string, FSharpOption<int>>
        {
            /// <summary>
            /// Returns None for a null string and Some length otherwise, so the empty string gives
            /// Some 0 rather than None.
            /// </summary>
            public override FSharpOption<int> Invoke(string x)
            {
                if (x != null)
                {
                    return FSharpOption<int>.Some(StringModule.Length(x));
                }
                return null;
            }
        }

        internal sealed partial class ColumnLengthSelector<a> : OptimizedClosures.FSharpFunc<int, string, int>
        {
            /// <summary>
            /// Rows captured for each column's width calculation; these are the shown rows that
            /// toMarkdownString and toAlternateString pass in.
            /// </summary>
            public IEnumerable<a> rows;

            /// <summary>
            /// Curried lookup from column index to row to cell text, the same config.ColumnSelector
            /// the row formatters use.
            /// </summary>
            public FSharpFunc<int, FSharpFunc<a, string>> columnSelector;

            internal ColumnLengthSelector(IEnumerable<a> rows, FSharpFunc<int, FSharpFunc<a, string>> columnSelector)
            {
                this.rows = rows;
                this.columnSelector = columnSelector;
            }
        }

        internal sealed class StringConcatenator : OptimizedClosures.FSharpFunc<string, string, string>
        {
            /// <summary>
            /// Reduction step used by format: appends the next per-column piece to the text
            /// accumulated so far, keeping column order.
            /// </summary>
            public override string Invoke(string s, string a)
            {
                return s + a;
            }
        }

        internal sealed partial class ColumnDividerFactory : OptimizedClosures.FSharpFunc<int, int, string>
        {
            /// <summary>
            /// Delimiter resolved by format, which is the empty string when none was given.
            /// </summary>
            public string delim;

            internal ColumnDividerFactory(string delim)
            {
                this.delim = delim;
            }
        }

        /// <summary>
        /// Per-row action for Seq.iter in toMarkdownString. It shares the caller's StringBuilder,
        /// so rows land in iteration order after the header and divider.
        /// </summary>
        internal sealed class MarkdownRowWriter : FSharpFunc<object, Unit>
        {
            public FSharp.Data.AgensGraph.TablePrinter config;

            public StringBuilder builder;

            public string format;

            public string[] columnArray;

            internal MarkdownRowWriter(FSharp.Data.AgensGraph.TablePrinter config, StringBuilder builder, string format, string[] columnArray)
            {
                this.config = config;
                this.builder = builder;
                this.format = format;
                this.columnArray = columnArray;
            }

            public override Unit Invoke(object x)
            {
                builder.AppendLine(FormatRow(config, format, columnArray, x));
                // Unit is represented as null, the value Seq.iter expects back.
                return null;
            }
        }

        internal sealed class CellValueSelector : OptimizedClosures.FSharpFunc<int, string, object>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharp.Data.AgensGraph.TablePrinter config;

            public object row;

            internal CellValueSelector(FSharp.Data.AgensGraph.TablePrinter config, object row)
            {
                this.config = config;
                this.row = row;
            }

            /// <summary>
            /// Callback for Array.mapi in FormatRow. The cell is chosen by the index i alone and is
            /// boxed as a String.Format argument; the column name x plays no part.
            /// </summary>
            public override object Invoke(int i, string x)
            {
                return FSharpFunc<int, object>.InvokeFast(config.ColumnSelector, i, row);
            }
        }

        /// <summary>
        /// Per-row action for toAlternateString that writes a border line before each row.
        /// </summary>
        internal sealed class AlternateRowWriter : FSharpFunc<object, Unit>
        {
            public FSharp.Data.AgensGraph.TablePrinter config;

            public StringBuilder builder;

            public string format;

            public string[] columnArray;

            public string dividerPlus;

            internal AlternateRowWriter(FSharp.Data.AgensGraph.TablePrinter config, StringBuilder builder, string format, string[] columnArray, string dividerPlus)
            {
                this.config = config;
                this.builder = builder;
                this.format = format;
                this.columnArray = columnArray;
                this.dividerPlus = dividerPlus;
            }

            public override Unit Invoke(object row)
            {
                // Writing the border first puts one border line between the header and the first
                // row and between consecutive rows; the closing border is left to the caller.
                builder.AppendLine(dividerPlus);
                builder.AppendLine(FormatAlternateRow(config, format, columnArray, row));
                return null;
            }
        }

        internal sealed class AlternateCellValueSelector : OptimizedClosures.FSharpFunc<int, string, object>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharp.Data.AgensGraph.TablePrinter config;

            public object row;

            internal AlternateCellValueSelector(FSharp.Data.AgensGraph.TablePrinter config, object row)
            {
                this.config = config;
                this.row = row;
            }

            /// <summary>
            /// Same lookup as CellValueSelector: the column index alone picks the cell through
            /// config.ColumnSelector.
            /// </summary>
            public override object Invoke(int i, string x)
            {
                return FSharpFunc<int, object>.InvokeFast(config.ColumnSelector, i, row);
            }
        }

        /// <summary>
        /// Cell lookup used by RowFormatter, working the same way as CellValueSelector.
        /// </summary>
        internal sealed class MarkdownCellValueSelector : OptimizedClosures.FSharpFunc<int, string, object>
        {
            public FSharp.Data.AgensGraph.TablePrinter config;

            public object row;

            internal MarkdownCellValueSelector(FSharp.Data.AgensGraph.TablePrinter config, object row)
            {
                this.config = config;
                this.row = row;
            }

            public override object Invoke(int i, string x)
            {
                return FSharpFunc<int, object>.InvokeFast(config.ColumnSelector, i, row);
            }
        }

        /// <summary>
        /// Formats one row to a string without appending it anywhere, using the same format string
        /// and column order as FormatRow.
        /// </summary>
        internal sealed class RowFormatter : FSharpFunc<object, string>
        {
            public FSharp.Data.AgensGraph.TablePrinter config;

            public string format;

            public string[] columnArray;

            internal RowFormatter(FSharp.Data.AgensGraph.TablePrinter config, string format, string[] columnArray)
            {
                this.config = config;
                this.format = format;
                this.columnArray = columnArray;
            }

            public override string Invoke(object row)
            {
                return String.Format(format, Microsoft.FSharp.Collections.ArrayModule.MapIndexed<string, object>(new MarkdownCellValueSelector(config, row), columnArray));
            }
        }

        /// <summary>
        /// Writes a divider line followed by an already formatted row, the same pairing
        /// AlternateRowWriter produces.
        /// </summary>
        internal sealed class DividerRowWriter : FSharpFunc<string, Unit>
        {
            public StringBuilder builder;

            public string divider;

            internal DividerRowWriter(StringBuilder builder, string divider)
            {
                this.builder = builder;
                this.divider = divider;
            }

            public override Unit Invoke(string row)
            {
                builder.AppendLine(divider);
                builder.AppendLine(row);
                return null;
            }
        }

        /// <summary>
        /// Delayed printer registered in the cache. It reads the cell every time it prints, so it
        /// uses whatever printer Commit has stored.
        /// </summary>
        internal sealed class CachedPrinterInvoker<T> : OptimizedClosures.FSharpFunc<TypeShape_Utils.Cell<FSharpFunc<T, string>>, T, string>
        {
            public override string Invoke(TypeShape_Utils.Cell<FSharpFunc<T, string>> c, T t)
            {
                return c.Value.Invoke(t);
            }
        }

        /// <summary>
        /// Prints one member of a DeclaringType value: Project reads the member's value, and fp
        /// prints it with the printer for the member's own type.
        /// </summary>
        internal sealed class FieldPrinter<DeclaringType, a> : FSharpFunc<DeclaringType, string>
        {
            public ShapeMember<DeclaringType, a> field;

            public FSharpFunc<a, string> fp;

            internal FieldPrinter(ShapeMember<DeclaringType, a> field, FSharpFunc<a, string> fp)
            {
                this.field = field;
                this.fp = fp;
            }

            public override string Invoke(DeclaringType x)
            {
                return fp.Invoke(field.Project(x));
            }
        }

        internal sealed partial class FieldPrinterVisitor<DeclaringType> : IMemberVisitor<DeclaringType, Tuple<string, FSharpFunc<DeclaringType, string>>>
        {
            /// <summary>
            /// Generation context shared with mkPrinterCached, so printers for member types are
            /// cached across the whole type being built.
            /// </summary>
            public TypeShape_Utils.TypeGenerationContext ctx;

            /// <summary>
            /// The visitor exposes the member's type as a, which lets the printer for that type be
            /// requested. The label is kept for record output; tuple and union printers ignore it.
            /// </summary>
            Tuple<string, FSharpFunc<DeclaringType, string>> IMemberVisitor<DeclaringType, Tuple<string, FSharpFunc<DeclaringType, string>>>.Visit<a>(ShapeMember<DeclaringType, a> field)
            {
                FSharpFunc<a, string> fp = mkPrinterCached<a>(ctx);
                return new Tuple<string, FSharpFunc<DeclaringType, string>>(field.Label, new FieldPrinter<DeclaringType, a>(field, fp));
            }
        }

        /// <summary>
        /// Prints unit as "()", the way F# writes it.
        /// </summary>
        internal sealed class UnitPrinter : FSharpFunc<Unit, string>
        {
            public override string Invoke(Unit unitVar)
            {
                return "()";
            }
        }

        /// <summary>
        /// Last stage of the curried DateTime printf chain: applies the millisecond and returns the
        /// finished string.
        /// </summary>
        internal sealed class PartialPrinter1 : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> InnerFunction;

            internal PartialPrinter1(FSharpFunc<int, string> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override string Invoke(int millisecond)
            {
                return InnerFunction.Invoke(millisecond);
            }
        }

        /// <summary>
        /// PartialPrinter2 through PartialPrinter7 each apply one integer (second, minute, hour,
        /// day, month, year respectively) and wrap the remaining function in the next lower stage,
        /// so PartialPrinter7 takes the year first and PartialPrinter1 produces the string.
        /// </summary>
        internal sealed class PartialPrinter2 : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> InnerFunction;

            internal PartialPrinter2(FSharpFunc<int, FSharpFunc<int, string>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, string> Invoke(int second)
            {
                FSharpFunc<int, string> result = InnerFunction.Invoke(second);
                return new PartialPrinter1(result);
            }
        }

        /// <summary>
        /// Applies the minute and hands the rest of the chain to PartialPrinter2.
        /// </summary>
        internal sealed class PartialPrinter3 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> InnerFunction;

            internal PartialPrinter3(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, string>> Invoke(int minute)
            {
                FSharpFunc<int, FSharpFunc<int, string>> result = InnerFunction.Invoke(minute);
                return new PartialPrinter2(result);
            }
        }

        /// <summary>
        /// Applies the hour and hands the rest of the chain to PartialPrinter3.
        /// </summary>
        internal sealed class PartialPrinter4 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> InnerFunction;

            internal PartialPrinter4(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> Invoke(int hour)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> result = InnerFunction.Invoke(hour);
                return new PartialPrinter3(result);
            }
        }

        /// <summary>
        /// Applies the day and hands the rest of the chain to PartialPrinter4.
        /// </summary>
        internal sealed class PartialPrinter5 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> InnerFunction;

            internal PartialPrinter5(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> Invoke(int day)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> result = InnerFunction.Invoke(day);
                return new PartialPrinter4(result);
            }
        }

        /// <summary>
        /// Applies the month and hands the rest of the chain to PartialPrinter5.
        /// </summary>
        internal sealed class PartialPrinter6 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> InnerFunction;

            internal PartialPrinter6(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> Invoke(int month)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> result = InnerFunction.Invoke(month);
                return new PartialPrinter5(result);
            }
        }

        /// <summary>
        /// Entry stage of the chain: applies the year and hands the rest to PartialPrinter6.
        /// </summary>
        internal sealed class PartialPrinter7 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> InnerFunction;

            internal PartialPrinter7(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> Invoke(int year)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> result = InnerFunction.Invoke(year);
                return new PartialPrinter6(result);
            }
        }

        /// <summary>
        /// Prints a DateTime as "DateTime (year, month, day, hour, minute, second, millisecond)".
        /// Ticks below one millisecond and the value's Kind are not written, so two values that
        /// differ only there print the same.
        /// </summary>
        internal sealed class DateTimePrinter : FSharpFunc<DateTime, string>
        {
            public override string Invoke(DateTime b)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> format = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>, Unit, string, string, Tuple<int, int, int, int, int, int, int>>("DateTime (%i, %i, %i, %i, %i, %i, %i)"));
                PartialPrinter7 printer = new PartialPrinter7(format);
                int year = b.Year;
                int month = b.Month;
                int day = b.Day;
                int hour = b.Hour;
                int minute = b.Minute;
                int second = b.Second;
                int millisecond = b.Millisecond;
                // The seven parts go in year-first order: the inner InvokeFast applies five of
                // them and the outer one applies second and millisecond, which reaches the end of
                // the PartialPrinter chain.
                return FSharpFunc<int, int>.InvokeFast<string>(FSharpFunc<int, int>.InvokeFast<int, int, int, FSharpFunc<int, FSharpFunc<int, string>>>(printer, year, month, day, hour, minute), second, millisecond);
            }
        }

        /// <summary>
        /// Last stage of the curried DateTimeOffset printf chain: applies the offset in minutes and
        /// returns the finished string.
        /// </summary>
        internal sealed class AltPartialPrinter1 : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> InnerFunction;

            internal AltPartialPrinter1(FSharpFunc<int, string> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override string Invoke(int offsetMinutes)
            {
                return InnerFunction.Invoke(offsetMinutes);
            }
        }

        /// <summary>
        /// AltPartialPrinter2 through AltPartialPrinter8 each apply one integer (millisecond,
        /// second, minute, hour, day, month, year) and wrap the rest in the next lower stage, so
        /// the year goes first and the offset minutes last.
        /// </summary>
        internal sealed class AltPartialPrinter2 : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> InnerFunction;

            internal AltPartialPrinter2(FSharpFunc<int, FSharpFunc<int, string>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, string> Invoke(int millisecond)
            {
                FSharpFunc<int, string> result = InnerFunction.Invoke(millisecond);
                return new AltPartialPrinter1(result);
            }
        }

        internal sealed class AltPartialPrinter3 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> InnerFunction;

            internal AltPartialPrinter3(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, string>> Invoke(int second)
            {
                FSharpFunc<int, FSharpFunc<int, string>> result = InnerFunction.Invoke(second);
                return new AltPartialPrinter2(result);
            }
        }

        /// <summary>
        /// Applies the minute and hands the rest of the chain to AltPartialPrinter3.
        /// </summary>
        internal sealed class AltPartialPrinter4 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> InnerFunction;

            internal AltPartialPrinter4(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> Invoke(int minute)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> result = InnerFunction.Invoke(minute);
                return new AltPartialPrinter3(result);
            }
        }

        internal sealed class AltPartialPrinter5 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> InnerFunction;

            internal AltPartialPrinter5(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> Invoke(int hour)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> result = InnerFunction.Invoke(hour);
                return new AltPartialPrinter4(result);
            }
        }

        /// <summary>
        /// Applies the day and hands the rest of the chain to AltPartialPrinter5.
        /// </summary>
        internal sealed class AltPartialPrinter6 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> InnerFunction;

            internal AltPartialPrinter6(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> Invoke(int day)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> result = InnerFunction.Invoke(day);
                return new AltPartialPrinter5(result);
            }
        }

        internal sealed class AltPartialPrinter7 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> InnerFunction;

            internal AltPartialPrinter7(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> Invoke(int month)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> result = InnerFunction.Invoke(month);
                return new AltPartialPrinter6(result);
            }
        }

        /// <summary>
        /// Entry stage of the eight-argument chain: applies the year and hands the rest to
        /// AltPartialPrinter7.
        /// </summary>
        internal sealed class AltPartialPrinter8 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> InnerFunction;

            internal AltPartialPrinter8(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> Invoke(int year)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> result = InnerFunction.Invoke(year);
                return new AltPartialPrinter7(result);
            }
        }

        /// <summary>
        /// Prints a DateTimeOffset as its seven date and time parts followed by the offset written
        /// as "TimeSpan.FromMinutes n.", with a literal period after the number.
        /// </summary>
        internal sealed class DateTimeOffsetPrinter : FSharpFunc<DateTimeOffset, string>
        {
            public override string Invoke(DateTimeOffset b)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> format = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>, Unit, string, string, Tuple<int, int, int, int, int, int, int, Tuple<int>>>("DateTimeOffset (%i, %i, %i, %i, %i, %i, %i, TimeSpan.FromMinutes %i.)"));
                AltPartialPrinter8 printer = new AltPartialPrinter8(format);
                int year = b.Year;
                int month = b.Month;
                int day = b.Day;
                int hour = b.Hour;
                int minute = b.Minute;
                int second = b.Second;
                int millisecond = b.Millisecond;
                TimeSpan offset = b.Offset;
                // The offset is cast to whole minutes, and any fraction is truncated toward zero.
                // Example: +05:30 gives 330 and -03:30 gives -210.
                int offsetMinutes = (int)offset.TotalMinutes;
                // Eight arguments are applied year first: five through the inner InvokeFast, then
                // second, millisecond and offset minutes through the outer one.
                return FSharpFunc<int, int>.InvokeFast<int, string>(FSharpFunc<int, int>.InvokeFast<int, int, int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>(printer, year, month, day, hour, minute), second, millisecond, offsetMinutes);
            }
        }

        internal sealed class OptionPrinter<a> : FSharpFunc<FSharpOption<a>, string>
        {
            public FSharpFunc<a, string> ElementPrinter;

            internal OptionPrinter(FSharpFunc<a, string> elementPrinter)
            {
                this.ElementPrinter = elementPrinter;
            }

            public override string Invoke(FSharpOption<a> option)
            {
                // F# represents None as null, so a null option prints "None". Some 3 with the int
                // element printer, which falls back to ToString, prints "Some (3)".
                if (option != null)
                {
                    a value = option.Value;
                    return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Some (%s)")).Invoke(ElementPrinter.Invoke(value));
                }
                return "None";
            }
        }

        internal sealed partial class FSharpOptionPrinterVisitor<T> : TypeShape.IFSharpOptionVisitor<FSharpFunc<T, string>>
        {
            public TypeShape_Utils.TypeGenerationContext ctx;

            /// <summary>
            /// Called with a bound to the option's element type. The element printer comes from the
            /// cache, and Wrap adapts the FSharpOption&lt;a&gt; printer back to T.
            /// </summary>
            FSharpFunc<T, string> TypeShape.IFSharpOptionVisitor<FSharpFunc<T, string>>.Visit<a>()
            {
                FSharpFunc<a, string> tp = mkPrinterCached<a>(ctx);
                return Wrap<T, FSharpOption<a>>(new OptionPrinter<a>(tp));
            }
        }

        internal sealed class ListPrinter<a> : FSharpFunc<FSharpList<a>, string>
        {
            public FSharpFunc<a, string> ElementPrinter;

            internal ListPrinter(FSharpFunc<a, string> elementPrinter)
            {
                this.ElementPrinter = elementPrinter;
            }

            /// <summary>
            /// Prints each element with the element printer and joins them with "; " inside
            /// brackets, as in "[1; 2; 3]"; an empty list gives "[]".
            /// </summary>
            public override string Invoke(FSharpList<a> ts)
            {
                string elements = string.Join("; ", Microsoft.FSharp.Collections.SeqModule.Map<a, string>(ElementPrinter, ts));
                return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("[%s]")).Invoke(elements);
            }
        }

        internal sealed partial class FSharpListPrinterVisitor<T> : TypeShape.IFSharpListVisitor<FSharpFunc<T, string>>
        {
            public TypeShape_Utils.TypeGenerationContext ctx;

            FSharpFunc<T, string> TypeShape.IFSharpListVisitor<FSharpFunc<T, string>>.Visit<a>()
            {
                // Same pattern as the option visitor: the element printer is fetched through the
                // cache, then wrapped for T.
                FSharpFunc<a, string> tp = mkPrinterCached<a>(ctx);
                return Wrap<T, FSharpList<a>>(new ListPrinter<a>(tp));
            }
        }

        internal sealed class ArrayPrinter<a> : FSharpFunc<a[], string>
        {
            public FSharpFunc<a, string> ElementPrinter;

            internal ArrayPrinter(FSharpFunc<a, string> elementPrinter)
            {
                this.ElementPrinter = elementPrinter;
            }

            /// <summary>
            /// Same join as lists, but inside "[|" and "|]", as in "[|1; 2|]"; an empty array gives
            /// "[||]".
            /// </summary>
            public override string Invoke(a[] ts)
            {
                string elements = string.Join("; ", Microsoft.FSharp.Collections.SeqModule.Map<a, string>(ElementPrinter, ts));
                return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("[|%s|]")).Invoke(elements);
            }
        }

        internal sealed partial class ArrayPrinterVisitor<T> : TypeShape.IArrayVisitor<FSharpFunc<T, string>>
        {
            public TypeShape_Utils.TypeGenerationContext ctx;

            /// <summary>
            /// Only reached for one-dimensional arrays, since mkPrinterAux checks the rank before
            /// calling Accept.
            /// </summary>
            FSharpFunc<T, string> TypeShape.IArrayVisitor<FSharpFunc<T, string>>.Visit<a>(int rank)
            {
                FSharpFunc<a, string> tp = mkPrinterCached<a>(ctx);
                return Wrap<T, a[]>(new ArrayPrinter<a>(tp));
            }
        }

        internal sealed class SetPrinter<a> : FSharpFunc<FSharpSet<a>, string>
        {
            public FSharpFunc<a, string> ElementPrinter;

            internal SetPrinter(FSharpFunc<a, string> elementPrinter)
            {
                this.ElementPrinter = elementPrinter;
            }

            /// <summary>
            /// Elements come out in the set's own enumeration order, which for an F# set is sorted,
            /// so the output is stable, as in "set [1; 2; 3]".
            /// </summary>
            public override string Invoke(FSharpSet<a> s)
            {
                string elements = string.Join("; ", Microsoft.FSharp.Collections.SeqModule.Map<a, string>(ElementPrinter, s));
                return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("set [%s]")).Invoke(elements);
            }
        }

        internal sealed partial class SetPrinterVisitor<T> : IFSharpSetVisitor<FSharpFunc<T, string>>
        {
            public TypeShape_Utils.TypeGenerationContext ctx;

            FSharpFunc<T, string> IFSharpSetVisitor<FSharpFunc<T, string>>.Visit<a>()
            {
                FSharpFunc<a, string> tp = mkPrinterCached<a>(ctx);
                return Wrap<T, FSharpSet<a>>(new SetPrinter<a>(tp));
            }
        }

        /// <summary>
        /// Applies one (label, printer) pair to the captured tuple value; the label is ignored
        /// because tuple output has no names.
        /// </summary>
        internal sealed class ElementPrinterInvoker<T> : FSharpFunc<Tuple<string, FSharpFunc<T, string>>, string>
        {
            public T Value;

            internal ElementPrinterInvoker(T value)
            {
                this.Value = value;
            }

            public override string Invoke(Tuple<string, FSharpFunc<T, string>> tupledArg)
            {
                return tupledArg.Item2.Invoke(Value);
            }
        }

        internal sealed class TuplePrinter<T> : FSharpFunc<T, string>
        {
            public Tuple<string, FSharpFunc<T, string>>[] elemPrinters;

            internal TuplePrinter(Tuple<string, FSharpFunc<T, string>>[] elemPrinters)
            {
                this.elemPrinters = elemPrinters;
            }

            /// <summary>
            /// Prints each element by position, joined with ", " in parentheses. A string element
            /// falls back to ToString, so (1, "abc") prints as "(1, abc)" without quotes.
            /// </summary>
            public override string Invoke(T t)
            {
                string elements = string.Join(", ", Microsoft.FSharp.Collections.SeqModule.Map<Tuple<string, FSharpFunc<T, string>>, string>(new ElementPrinterInvoker<T>(t), elemPrinters));
                return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("(%s)")).Invoke(elements);
            }
        }

        internal sealed class StringWrapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> InnerFunction;

            internal StringWrapper(FSharpFunc<string, string> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override string Invoke(string fieldValue)
            {
                return InnerFunction.Invoke(fieldValue);
            }
        }

        /// <summary>
        /// StringPartialFunction1 and StringWrapper split the two-argument "%s = %s" printf
        /// function into one call per argument: the field name first, then the field value.
        /// </summary>
        internal sealed class StringPartialFunction1 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;

            internal StringPartialFunction1(FSharpFunc<string, FSharpFunc<string, string>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<string, string> Invoke(string fieldName)
            {
                FSharpFunc<string, string> result = InnerFunction.Invoke(fieldName);
                return new StringWrapper(result);
            }
        }

        internal sealed class RecordFieldPrinter<T> : FSharpFunc<Tuple<string, FSharpFunc<T, string>>, string>
        {
            public T Record;

            internal RecordFieldPrinter(T record)
            {
                this.Record = record;
            }

            /// <summary>
            /// Renders one record field as "name = value" using the member label and that field's
            /// printer, as in "Id = 5".
            /// </summary>
            public override string Invoke(Tuple<string, FSharpFunc<T, string>> tupledArg)
            {
                string fieldName = tupledArg.Item1;
                FSharpFunc<T, string> fieldPrinter = tupledArg.Item2;
                string fieldValue = fieldPrinter.Invoke(Record);
                FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s = %s"));
                return FSharpFunc<string, string>.InvokeFast<string>(new StringPartialFunction1(format), fieldName, fieldValue);
            }
        }

        internal sealed class RecordPrinter<T> : FSharpFunc<T, string>
        {
            public Tuple<string, FSharpFunc<T, string>>[] fieldPrinters;

            internal RecordPrinter(Tuple<string, FSharpFunc<T, string>>[] fieldPrinters)
            {
                this.fieldPrinters = fieldPrinters;
            }

            /// <summary>
            /// Joins field texts with "; " inside braces with inner spaces, as in "{ Id = 5; Name =
            /// x }"; a record with no fields gives "{  }".
            /// </summary>
            public override string Invoke(T r)
            {
                string fields = string.Join("; ", Microsoft.FSharp.Collections.SeqModule.Map<Tuple<string, FSharpFunc<T, string>>, string>(new RecordFieldPrinter<T>(r), fieldPrinters));
                return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("{ %s }")).Invoke(fields);
            }
        }

        internal sealed class UnionPrinter<T> : FSharpFunc<T, string>
        {
            public ShapeFSharpUnion<T> shape;

            public FSharpFunc<T, string>[] casePrinters;

            internal UnionPrinter(ShapeFSharpUnion<T> shape, FSharpFunc<T, string>[] casePrinters)
            {
                this.shape = shape;
                this.casePrinters = casePrinters;
            }

            /// <summary>
            /// GetTag returns the case's tag, which is used directly as the index into casePrinters
            /// built in the same case order.
            /// </summary>
            public override string Invoke(T u)
            {
                return casePrinters[shape.GetTag(u)].Invoke(u);
            }
        }

        internal sealed class ToStringPrinter<T> : FSharpFunc<T, string>
        {
            /// <summary>
            /// Fallback printer: uses the value's own ToString, so numbers follow their default
            /// ToString form and strings print without quotes.
            /// </summary>
            public override string Invoke(T v)
            {
                T value = v;
                return value.ToString();
            }
        }

        internal sealed partial class ClosureHolder<T> : FSharpFunc<T, string>
        {
            /// <summary>
            /// Printer for T held by this closure.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<T, string> InnerFunction;

            internal ClosureHolder(FSharpFunc<T, string> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }
        }

        internal sealed class NestedStringWrapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> InnerFunction;

            internal NestedStringWrapper(FSharpFunc<string, string> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override string Invoke(string fieldText)
            {
                return InnerFunction.Invoke(fieldText);
            }
        }

        /// <summary>
        /// StringPartialFunction2 and NestedStringWrapper split the two-argument printf functions
        /// for union cases into one call per argument: the case name first, then the field text.
        /// </summary>
        internal sealed class StringPartialFunction2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;

            internal StringPartialFunction2(FSharpFunc<string, FSharpFunc<string, string>> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override FSharpFunc<string, string> Invoke(string caseName)
            {
                FSharpFunc<string, string> result = InnerFunction.Invoke(caseName);
                return new NestedStringWrapper(result);
            }
        }

        internal sealed class UnionFieldPrinter<T> : FSharpFunc<Tuple<string, FSharpFunc<T, string>>, string>
        {
            public T Union;

            internal UnionFieldPrinter(T union)
            {
                this.Union = union;
            }

            /// <summary>
            /// Applies one case field's printer to the captured union value; the label is not
            /// printed in union output.
            /// </summary>
            public override string Invoke(Tuple<string, FSharpFunc<T, string>> tupledArg)
            {
                return tupledArg.Item2.Invoke(Union);
            }
        }

        internal sealed class UnionCasePrinter<T> : FSharpFunc<T, string>
        {
            public ShapeFSharpUnionCase<T> UnionCase;

            public Tuple<string, FSharpFunc<T, string>>[] fieldPrinters;

            internal UnionCasePrinter(ShapeFSharpUnionCase<T> unionCase, Tuple<string, FSharpFunc<T, string>>[] fieldPrinters)
            {
                this.UnionCase = unionCase;
                this.fieldPrinters = fieldPrinters;
            }

            /// <summary>
            /// Chooses one of three layouts by field count. With no fields only the case name is
            /// printed (Empty); with one field it is name, space, value (Leaf 3); with more, the
            /// name is followed directly by comma-joined values in parentheses (Node(1, 2)). A null
            /// array counts as neither empty nor single and reaches the multi-field join.
            /// </summary>
            public override string Invoke(T u)
            {
                bool hasNoFields;
                if (fieldPrinters != null)
                {
                    hasNoFields = fieldPrinters.Length == 0;
                }
                else
                {
                    hasNoFields = false;
                }
                if (hasNoFields)
                {
                    return UnionCase.CaseInfo.Name;
                }
                bool hasOneField;
                if (fieldPrinters != null)
                {
                    hasOneField = fieldPrinters.Length == 1;
                }
                else
                {
                    hasOneField = false;
                }
                FSharpFunc<T, string> fieldPrinter;
                FSharpFunc<string, FSharpFunc<string, string>> constantString;
                if (hasOneField)
                {
                    fieldPrinter = fieldPrinters[0].Item2;
                    constantString = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s %s"));
                    return FSharpFunc<string, string>.InvokeFast<string>(new StringPartialFunction2(constantString), UnionCase.CaseInfo.Name, fieldPrinter.Invoke(u));
                }
                // Each field is printed in the order of the case's fields and the results are
                // joined with ", ".
                string fieldTexts = string.Join(", ", Microsoft.FSharp.Collections.SeqModule.Map<Tuple<string, FSharpFunc<T, string>>, string>(new UnionFieldPrinter<T>(u), fieldPrinters));
                constantString = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s(%s)"));
                string caseName = UnionCase.CaseInfo.Name;
                return constantString.Invoke(caseName).Invoke(fieldTexts);
            }
        }

        internal sealed partial class ReturnItemPrinter : FSharpFunc<ReturnItem, string>
        {
        }

    }
}
