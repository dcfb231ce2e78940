/*
 * Builds the text printers that turn graph query results into tables and cells, using TypeShape to
 * recover generic types that are only known at run time. CreateTablePrinter chooses the columns
 * for an element type, and a per-row closure maps a column index and a boxed row to that cell's
 * text. Property printers read a value by reflection and then dispatch on the property's declared
 * type to pick a typed printer. SourceCollectionPrinter registers each source with a table printer
 * in a shared ConditionalWeakTable on first sight and prints the table on later visits.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using FSharp.Data.AgensGraph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TypeShape;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

namespace AgensGraphHelpers
{
    /// <summary>
    /// Reflection property arrays and printer factories used by Printer; it has no state apart from
    /// the static arrays.
    /// </summary>
    internal static class PrinterBuilder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PropertyInfo[] EntityProperties = typeof (Entity).GetProperties();

        /// <summary>
        /// Vertex columns are the entity properties held by Printer followed by Vertex's own public
        /// properties, in that order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PropertyInfo[] VertexProperties = ArrayModule.Append<PropertyInfo>(Printer.entityProperties, typeof (Vertex).GetProperties());

        /// <summary>
        /// Edge columns are built the same way as vertex columns: Printer's entity properties
        /// first, then Edge's own public properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PropertyInfo[] EdgeProperties = ArrayModule.Append<PropertyInfo>(Printer.entityProperties, typeof (Edge).GetProperties());

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PropertyInfo[] EventProperties = typeof (Event).GetProperties();

        /// <summary>
        /// Pairs the property name, which becomes the column header, with a printer that reads that
        /// property from a T row.
        /// </summary>
        internal static Tuple<string, FSharpFunc<T, string>> CreateFieldPrinter<T>(TypeGenerationContext ctx, PropertyInfo prop)
        {
            return new Tuple<string, FSharpFunc<T, string>>(prop.Name, new PropertyFieldPrinter<T>(ctx, prop));
        }

        /// <summary>
        /// The returned printer takes the owning object, not the property value, and reads the
        /// property itself on each call.
        /// </summary>
        internal static FSharpFunc<object, string> CreatePropertyValuePrinter(TypeGenerationContext ctx, PropertyInfo pinfo)
        {
            return new PropertyValuePrinter(ctx, pinfo);
        }

        /// <summary>
        /// Tries three layouts in order: F# record fields, graph entity properties, then one column
        /// holding the whole value. Column names and cell printers come from the same array, so
        /// column i is always printed by printer i.
        /// </summary>
        internal static TablePrinter CreateTablePrinter<T>(TablePrinterFormat format, TypeGenerationContext ctx, TypeShapeBase shape, Unit unitVar)
        {
            FSharpOption<IShapeFSharpRecord> recordShape = TypeShape.Shape.AsFSharpRecord(shape);
            if (recordShape != null)
            {
                // A record shape whose runtime type is not ShapeFSharpRecord<T> leaves r null, and
                // the method falls through to the graph and single-value cases.
                var r = recordShape.Value as ShapeFSharpRecord<T>;
                if (r != null)
                {
                    var fieldPrinters = Array.ConvertAll(r.Fields, field => Printer.mkFieldPrinter<T>(ctx, field));
                    var columns = Array.ConvertAll(fieldPrinters, printer => printer.Item1);
                    return new TablePrinter(ListModule.OfArray<string>(columns), format, false, null, new FieldPrinterClosure<T>(fieldPrinters));
                }
            }

            // Only the property array of the returned pair is used; the Type item is ignored here.
            FSharpOption<Tuple<Type, PropertyInfo[]>> graphProperties = Printer.TryGetGraphProperties(shape);
            if (graphProperties != null)
            {
                var props = graphProperties.Value.Item2;
                var propertyPrinters = Array.ConvertAll(props, prop => CreateFieldPrinter<T>(ctx, prop));
                var columns = Array.ConvertAll(propertyPrinters, printer => printer.Item1);
                return new TablePrinter(ListModule.OfArray<string>(columns), format, false, null, new PropertyPrinterClosure<T>(propertyPrinters));
            }

            // This fallback builds its printer with a fresh TypeGenerationContext rather than the
            // ctx passed in.
            FSharpFunc<T, string> valuePrinter = Printer.mkPrinterCached<T>(new TypeGenerationContext());
            // A single header named after T's short type name, for example "Int32" when T is int.
            var header = FSharpList<string>.Cons(((MemberInfo) typeof (T)).Name, FSharpList<string>.Empty);
            return new TablePrinter(header, format, false, null, new SingleValuePrinter<T>(valuePrinter));
        }

        [Serializable]
        internal sealed class ElementPrinterClosure<T> : OptimizedClosures.FSharpFunc<int, object, string>
        {
            public Tuple<string, FSharpFunc<T, string>>[] elemPrinters;

            [DebuggerNonUserCode]
            internal ElementPrinterClosure(Tuple<string, FSharpFunc<T, string>>[] elemPrinters)
            {
                this.elemPrinters = elemPrinters;
            }

            /// <summary>
            /// Unboxes the row to T and applies the printer at column i; an i outside the array
            /// throws IndexOutOfRangeException.
            /// </summary>
            public override string Invoke(int i, object v)
            {
                T t = UnboxGeneric<T>(v);
                Tuple<string, FSharpFunc<T, string>> tuple = this.elemPrinters[i];
                return tuple.Item2.Invoke(t);
            }
        }

        [Serializable]
        internal sealed class ItemNameFormatter<T> : OptimizedClosures.FSharpFunc<int, Tuple<string, FSharpFunc<T, string>>, string>
        {
            [DebuggerNonUserCode]
            internal ItemNameFormatter()
            {
            }

            /// <summary>
            /// The printer argument is ignored and only the index is formatted, so i = 2 yields
            /// "Item2".
            /// </summary>
            public override string Invoke(int i, Tuple<string, FSharpFunc<T, string>> elemPrinter)
            {
                // The printf format is rebuilt on every call.
                FSharpFunc<int, string> printf = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("Item%i"));
                return printf.Invoke(i);
            }
        }

        /// <summary>
        /// Cell selector for record rows: i indexes the field printers in the same order as the
        /// column list.
        /// </summary>
        [Serializable]
        internal sealed class FieldPrinterClosure<T> : OptimizedClosures.FSharpFunc<int, object, string>
        {
            public Tuple<string, FSharpFunc<T, string>>[] fieldPrinters;

            [DebuggerNonUserCode]
            internal FieldPrinterClosure(Tuple<string, FSharpFunc<T, string>>[] fieldPrinters)
            {
                this.fieldPrinters = fieldPrinters;
            }

            public override string Invoke(int i, object v)
            {
                T t = UnboxGeneric<T>(v);
                Tuple<string, FSharpFunc<T, string>> tuple = this.fieldPrinters[i];
                return tuple.Item2.Invoke(t);
            }
        }

        /// <summary>
        /// Cell selector for graph entity rows; it works exactly like FieldPrinterClosure but over
        /// property printers.
        /// </summary>
        [Serializable]
        internal sealed class PropertyPrinterClosure<T> : OptimizedClosures.FSharpFunc<int, object, string>
        {
            public Tuple<string, FSharpFunc<T, string>>[] fieldPrinters;

            [DebuggerNonUserCode]
            internal PropertyPrinterClosure(Tuple<string, FSharpFunc<T, string>>[] fieldPrinters)
            {
                this.fieldPrinters = fieldPrinters;
            }

            public override string Invoke(int i, object v)
            {
                T t = UnboxGeneric<T>(v);
                Tuple<string, FSharpFunc<T, string>> tuple = this.fieldPrinters[i];
                return tuple.Item2.Invoke(t);
            }
        }

        /// <summary>
        /// Cell selector for the one-column layout, so the column index is ignored.
        /// </summary>
        [Serializable]
        internal sealed class SingleValuePrinter<T> : OptimizedClosures.FSharpFunc<int, object, string>
        {
            public FSharpFunc<T, string> valuePrinter;

            [DebuggerNonUserCode]
            internal SingleValuePrinter(FSharpFunc<T, string> valuePrinter)
            {
                this.valuePrinter = valuePrinter;
            }

            public override string Invoke(int i, object v)
            {
                return this.valuePrinter.Invoke(UnboxGeneric<T>(v));
            }
        }

        /// <summary>
        /// Visited with R bound to the property's declared type, which lets a typed printer be
        /// built for a value that reflection only returns as object.
        /// </summary>
        [Serializable]
        internal sealed class PropertyValueVisitor : ITypeShapeVisitor<string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TypeGenerationContext ctx;

            public PropertyInfo pinfo;

            public object o;

            [DebuggerNonUserCode]
            internal PropertyValueVisitor(TypeGenerationContext ctx, PropertyInfo pinfo, object o)
            {
                this.ctx = ctx;
                this.pinfo = pinfo;
                this.o = o;
            }

            string ITypeShapeVisitor<string>.Visit<R>()
            {
                var ctx = this.ctx;
                // GetValue is called on the owning object, and the boxed result is cast to the
                // declared type R.
                R value = UnboxGeneric<R>(pinfo.GetValue(o));
                // The printer is rebuilt from ctx on every visit; nothing is cached here.
                var printer = Printer.mkPrinter<R>(ctx);
                return printer.Invoke(value);
            }
        }

        [Serializable]
        internal sealed class PropertyValuePrinter : FSharpFunc<object, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TypeGenerationContext ctx;

            public PropertyInfo pinfo;

            [DebuggerNonUserCode]
            internal PropertyValuePrinter(TypeGenerationContext ctx, PropertyInfo pinfo)
            {
                this.ctx = ctx;
                this.pinfo = pinfo;
            }

            public override string Invoke(object o)
            {
                // The shape is resolved from the declared PropertyType, not from the runtime type
                // of the value, so a property typed as object is printed as object.
                return TypeShapeImpl.resolveTypeShape(pinfo.PropertyType).Accept<string>(new PropertyValueVisitor(ctx, pinfo, o));
            }
        }

        /// <summary>
        /// Adapts an object printer to a typed one by boxing the T argument before passing it on.
        /// </summary>
        [Serializable]
        internal sealed class ObjectAdapterPrinter<T> : FSharpFunc<T, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, string> valuePrinter;

            [DebuggerNonUserCode]
            internal ObjectAdapterPrinter(FSharpFunc<object, string> valuePrinter)
            {
                this.valuePrinter = valuePrinter;
            }

            public override string Invoke(T value)
            {
                return this.valuePrinter.Invoke(value);
            }
        }

        [Serializable]
        internal sealed class PropertyPrinterFactory<T> : FSharpFunc<PropertyInfo, FSharpFunc<T, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TypeGenerationContext ctx;

            [DebuggerNonUserCode]
            internal PropertyPrinterFactory(TypeGenerationContext ctx)
            {
                this.ctx = ctx;
            }

            /// <summary>
            /// Wraps a PropertyValuePrinter for prop so it can be applied to T rows.
            /// </summary>
            public override FSharpFunc<T, string> Invoke(PropertyInfo prop)
            {
                var valuePrinter = CreatePropertyValuePrinter(ctx, prop);
                return new ObjectAdapterPrinter<T>(valuePrinter);
            }
        }

        [Serializable]
        internal sealed class PropertyFieldPrinter<T> : FSharpFunc<T, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TypeGenerationContext ctx;

            public PropertyInfo prop;

            [DebuggerNonUserCode]
            internal PropertyFieldPrinter(TypeGenerationContext ctx, PropertyInfo prop)
            {
                this.ctx = ctx;
                this.prop = prop;
            }

            public override string Invoke(T o)
            {
                // Each call builds a new factory and printer chain, then applies it to o, so the
                // property is reflected and its type shape resolved again for every cell.
                return FSharpFunc<PropertyInfo, T>.InvokeFast<string>(new PropertyPrinterFactory<T>(ctx), prop, o);
            }
        }

        /// <summary>
        /// Visited with T bound to the source's element type; o is the boxed Source&lt;T&gt;.
        /// </summary>
        [Serializable]
        internal sealed class SourceCollectionVisitor : ISourceCollectionVisitor<object>
        {
            public TablePrinterFormat format;

            public FSharpOption<bool> enableCount;

            public FSharpOption<int> maxRows;

            public ConditionalWeakTable<Source, TablePrinter> table;

            public object o;

            [DebuggerNonUserCode]
            internal SourceCollectionVisitor(TablePrinterFormat format, FSharpOption<bool> enableCount, FSharpOption<int> maxRows, ConditionalWeakTable<Source, TablePrinter> table, object o)
            {
                this.format = format;
                this.enableCount = enableCount;
                this.maxRows = maxRows;
                this.table = table;
                this.o = o;
            }

            /// <summary>
            /// Returns either a printed table or the source itself, depending on whether the source
            /// already has a printer in table.
            /// </summary>
            object ISourceCollectionVisitor<object>.Visit<T>()
            {
                Source<T> source = UnboxGeneric<Source<T>>(this.o);
                TablePrinter tablePrinter = null;
                if (table.TryGetValue(source, out tablePrinter))
                {
                    // A source seen before is printed as a table, prefixed with a newline so it
                    // starts on a fresh line.
                    return new TablePrintedValue(string.Concat("\n", tablePrinter.Print<T>(source)));
                }

                // Default columns and the cell selector come from the element type's layout.
                TablePrinter forColumns = TablePrinter.GetForColumns<T>(format);
                FSharpList<string> columns = forColumns.Columns;
                // Only graph query sources can supply column names taken from their query text.
                GraphQuerySource graphQuerySource = (object) source as GraphQuerySource;
                if (graphQuerySource != null)
                {
                    FSharpOption<FSharpList<string>> queryColumnNames = Printer.tryGetQueryColumnNames(graphQuerySource.Configuration.Query);
                    // Query names replace the defaults only when the counts match; with defaults
                    // of length 2, query names ["a","b"] are used, but three query names are
                    // ignored.
                    if (queryColumnNames != null && queryColumnNames.Value.Length == forColumns.Columns.Length)
                    {
                        columns = queryColumnNames.Value;
                    }
                }

                // An unset enableCount means no count is shown; an unset maxRows is passed on
                // unchanged.
                bool countEnabled = Microsoft.FSharp.Core.Operators.DefaultArg<bool>(enableCount, false);
                var sourcePrinter = new TablePrinter(columns, forColumns.Format, countEnabled, maxRows, forColumns.ColumnSelector);
                // The weak table keys on the source instance, so its entry goes away once the
                // source is no longer referenced.
                table.Add(source, sourcePrinter);
                // Registration returns the source unchanged, so the first visit prints nothing and
                // the table is printed on a later one.
                return source;
            }
        }

        [Serializable]
        internal sealed class SourceCollectionPrinter : FSharpFunc<object, object>
        {
            public TablePrinterFormat format;

            public FSharpOption<bool> enableCount;

            public FSharpOption<int> maxRows;

            public ConditionalWeakTable<Source, TablePrinter> table;

            [DebuggerNonUserCode]
            internal SourceCollectionPrinter(TablePrinterFormat format, FSharpOption<bool> enableCount, FSharpOption<int> maxRows, ConditionalWeakTable<Source, TablePrinter> table)
            {
                this.format = format;
                this.enableCount = enableCount;
                this.maxRows = maxRows;
                this.table = table;
            }

            /// <summary>
            /// o must not be null, because its runtime type is read first.
            /// </summary>
            public override object Invoke(object o)
            {
                TypeShapeBase shape = TypeShapeImpl.resolveTypeShape(o.GetType());
                FSharpOption<IShapeSourceCollection> sourceCollection = FSharp.Data.AgensGraph.Shape.TryGetSourceCollectionShape(shape);
                if (sourceCollection != null)
                {
                    IShapeSourceCollection collection = sourceCollection.Value;
                    return collection.Accept<object>(new SourceCollectionVisitor(format, enableCount, maxRows, table, o));
                }
                // Values that are not source collections yield null.
                return null;
            }
        }
    }
}
