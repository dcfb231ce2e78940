/*
 * Builds the converter that maps a .NET type to and from database values for the graph client,
 * choosing it from the type's TypeShape shape. mkTypeConverter is the cached entry point: it asks
 * the calling thread's generation context for a finished or in-progress converter, and only on a
 * miss does it call mkTypeConverterAux and commit the result. mkTypeConverterAux tests the type
 * against a fixed sequence of exact types, primitive shapes and composite shapes. For composite
 * shapes it hands a visitor the type arguments, and the visitors ask the manager for element
 * converters, which re-enters mkTypeConverter. TypeManagerImpl holds the per-thread context and
 * routes every request through a TypeManagerScope, while DeferredTypeConverter stands in for
 * converters that are still being built.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using TypeShape;

namespace FSharp.Data.AgensGraph
{
    internal static partial class TypeUtils
    {
        /// <summary>
        /// Tests run top to bottom and the first match wins, so their order is part of the
        /// contract. Exact library types come before primitive shapes. Specific composite shapes
        /// come before broader ones, such as records before POCOs, and F# lists, sets and source
        /// collections before plain enumerables. A type that matches nothing throws
        /// TypeConverterException, whose message prints the type with %A.
        /// </summary>
        internal static TypeConverter mkTypeConverterAux<T>(TypeManager manager)
        {
            // The shape is computed once up front and reused by every shape test below, even for
            // types that then return at one of the exact-type checks.
            TypeShapeBase shape = shapeof<T>();
            // Exact type checks run before any shape test, so these types get their dedicated
            // converters even if a later shape test would also match them.
            if (typeof(T) == typeof(GraphId)) return new GraphIdConverter();
            if (typeof(T) == typeof(Tid)) return new TidConverter();
            if (typeof(T) == typeof(Json.JsonValue)) return new JsonConverter();
            if (typeof(T) == typeof(LabelKind)) return new GraphLabelKindConverter();
            // PathConverter is the only exact-type converter here that receives the manager.
            if (typeof(T) == typeof(Path)) return new PathConverter(manager);
            if (typeof(T) == typeof(System.Type)) return new TypeTypeConverter();

            if (TypeShape.Shape.TryGetDoubleShape(shape) != null) return new DoubleConverter();
            if (TypeShape.Shape.TryGetDecimalShape(shape) != null) return new DecimalConverter();
            if (TypeShape.Shape.TryGetSingleShape(shape) != null) return new SingleConverter();
            if (TypeShape.Shape.TryGetBooleanShape(shape) != null) return new BoolConverter();
            if (TypeShape.Shape.TryGetInt16Shape(shape) != null) return new Int16Converter();
            if (TypeShape.Shape.TryGetInt32Shape(shape) != null) return new IntConverter();
            if (TypeShape.Shape.TryGetInt64Shape(shape) != null) return new Int64Converter();
            if (TypeShape.Shape.TryGetUInt16Shape(shape) != null) return new UInt16Converter();
            if (TypeShape.Shape.TryGetUInt32Shape(shape) != null) return new UIntConverter();
            if (TypeShape.Shape.TryGetUInt64Shape(shape) != null) return new UInt64Converter();
            if (TypeShape.Shape.TryGetStringShape(shape) != null) return new StringConverter();
            if (TypeShape.Shape.TryGetCharShape(shape) != null) return new CharConverter();
            if (TypeShape.Shape.TryGetByteShape(shape) != null) return new ByteConverter();
            if (TypeShape.Shape.TryGetDateTimeShape(shape) != null) return new DateTimeConverter();
            if (TypeShape.Shape.TryGetTimeSpanShape(shape) != null) return new TimeSpanConverter();
            if (TypeShape.Shape.TryGetGuidShape(shape) != null) return new GuidConverter();

            // RecordVisitor is accepted by the full shape, so its Visit type argument is T itself.
            if (TypeShape.Shape.TryGetFSharpRecordShape(shape) != null)
                return shape.Accept<TypeConverter>(new RecordVisitor(manager));

            // Options, lists and the later collection shapes are accepted by their specialised
            // shape objects, whose visitors receive the element or inner type rather than T.
            FSharpOption<IShapeFSharpOption> optionShape = TypeShape.Shape.TryGetFSharpOptionShape(shape);
            if (optionShape != null)
                return optionShape.Value.Accept<TypeConverter>(new OptionVisitor(manager));

            if (TypeShape.Shape.TryGetTupleShape(shape) != null)
                return shape.Accept<TypeConverter>(new TupleVisitor(manager));

            FSharpOption<IShapeFSharpList> listShape = TypeShape.Shape.TryGetFSharpListShape(shape);
            if (listShape != null)
                return listShape.Value.Accept<TypeConverter>(new ListVisitor(manager));

            // UnionVisitor is given T explicitly and also receives it through Accept on the full
            // shape.
            if (TypeShape.Shape.TryGetFSharpUnionShape(shape) != null)
                return shape.Accept<TypeConverter>(new UnionVisitor<T>(manager));

            // The generic vertex is checked before the plain vertex, and the three-argument edge
            // before the generic and plain edges, so a type matching more than one of these gets
            // the converter checked first.
            FSharpOption<IShapeVertex1> genericVertexShape = Shape.TryGetGenericVertexShape(shape);
            if (genericVertexShape != null)
                return genericVertexShape.Value.Accept<TypeConverter>(new VertexGenericVisitor(manager));

            FSharpOption<IShapeVertex> vertexShape = Shape.TryGetVertexShape(shape);
            if (vertexShape != null)
                return vertexShape.Value.Accept<TypeConverter>(new VertexPlainVisitor(manager));

            FSharpOption<IShapeEdge3> vertexEdgeShape = Shape.TryGetVertexEdgeShape(shape);
            if (vertexEdgeShape != null)
                return vertexEdgeShape.Value.Accept<TypeConverter>(new EdgeTripleVisitor(manager));

            FSharpOption<IShapeEdge1> genericEdgeShape = Shape.TryGetGenericEdgeShape(shape);
            if (genericEdgeShape != null)
                return genericEdgeShape.Value.Accept<TypeConverter>(new EdgeGenericVisitor(manager));

            FSharpOption<IShapeEdge> edgeShape = Shape.TryGetEdgeShape(shape);
            if (edgeShape != null)
                return edgeShape.Value.Accept<TypeConverter>(new EdgePlainVisitor(manager));

            FSharpOption<IShapeEvent1> genericEventShape = Shape.TryGetGenericEventShape(shape);
            if (genericEventShape != null)
                return genericEventShape.Value.Accept<TypeConverter>(new EventGenericVisitor(manager));

            FSharpOption<IShapeEvent> eventShape = Shape.TryGetEventShape(shape);
            if (eventShape != null)
                return eventShape.Value.Accept<TypeConverter>(new EventPlainVisitor(manager));

            // Rows are tested ahead of arrays and the general collection shapes.
            FSharpOption<IShapeRows> rowsShape = Shape.TryGetRowsShape(shape);
            if (rowsShape != null)
                return rowsShape.Value.Accept<TypeConverter>(new RowsVisitor(manager));

            // Only single-dimension arrays take this branch; arrays of any other rank skip it and
            // fall through to the remaining checks.
            FSharpOption<IShapeArray> arrayShape = TypeShape.Shape.TryGetArrayShape(shape);
            if (arrayShape != null && arrayShape.Value.Rank == 1)
                return arrayShape.Value.Accept<TypeConverter>(new ArrayVisitor(manager));

            FSharpOption<IShapeFSharpSet> setShape = TypeShape.Shape.TryGetFSharpSetShape(shape);
            if (setShape != null)
                return setShape.Value.Accept<TypeConverter>(new SetVisitor(manager));

            FSharpOption<IShapeSourceCollection> sourceShape = Shape.TryGetSourceCollectionShape(shape);
            if (sourceShape != null)
                return sourceShape.Value.Accept<TypeConverter>(new SourceCollectionVisitor(manager));

            // This is the broadest collection test, placed after lists, arrays, sets and source
            // collections so that those keep their own builders.
            FSharpOption<IShapeEnumerable> enumerableShape = TypeShape.Shape.TryGetEnumerableShape(shape);
            if (enumerableShape != null)
                return enumerableShape.Value.Accept<TypeConverter>(new EnumerableVisitor(manager));

            // Unit gets an identity converter; it is tested after the collection shapes and before
            // the POCO fallback.
            if (TypeShape.Shape.TryGetUnitShape(shape) != null)
                return new UnitTypeConverter<Unit>(new UnitIdentityFunc());

            // POCO is the last candidate; the visitor is also given the untyped shape, which is
            // what PocoConverter.Create receives.
            FSharpOption<IShapePoco> pocoShape = TypeShape.Shape.TryGetPocoShape(shape);
            if (pocoShape != null)
                return pocoShape.Value.Accept<TypeConverter>(new PocoVisitor(manager, pocoShape.Value));

            // The message comes from applying an F# format string with %A to typeof(T), so it
            // names the unsupported type.
            throw new TypeConverterException(
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<System.Type, string>>(
                    new PrintfFormat<FSharpFunc<System.Type, string>, Unit, string, string, System.Type>("Unsupported type %A"))
                .Invoke(typeof(T)));
        }

        /// <summary>
        /// Every manager request comes through here. The context belongs to the calling thread, so
        /// a second request for a T that is still being built on that thread gets back the
        /// placeholder made by DeferredConverterFactory instead of starting another build.
        /// </summary>
        internal static TypeConverter<T> mkTypeConverter<T>(TypeManager manager, ThreadLocal<TypeShape_Utils.TypeGenerationContext> context)
        {
            TypeShape_Utils.CachedResult<TypeConverter<T>> result =
                context.Value.InitOrGetCachedValue<TypeConverter<T>>(new DeferredConverterFactory<T>());
            // NotCached means this is the first request for T in the context, so this call must
            // build and commit; the Item it carries identifies the pending entry for Commit.
            if (result is TypeShape_Utils.CachedResult<TypeConverter<T>>.NotCached notCached)
            {
                // The untyped result is cast to TypeConverter<T>, which relies on
                // mkTypeConverterAux returning a converter for exactly T.
                TypeConverter<T> value = (TypeConverter<T>)mkTypeConverterAux<T>(manager);
                // Commit records the finished converter so later lookups, and any placeholders
                // handed out during the build, see it; without it the entry would stay pending.
                return context.Value.Commit<TypeConverter<T>>(notCached.Item, value);
            }
            // A Cached result may hold a committed converter or, during a recursive build, the
            // deferred placeholder.
            return ((TypeShape_Utils.CachedResult<TypeConverter<T>>.Cached)result).value;
        }

        /// <summary>
        /// Passes the manager on to RecordConverter, built for the record type R.
        /// </summary>
        internal sealed class RecordVisitor : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal RecordVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                return new RecordConverter<R>(manager);
            }
        }

        /// <summary>
        /// R is the option's inner type: for int option, the int converter is fetched through the
        /// manager and wrapped in OptionConverter.
        /// </summary>
        internal sealed class OptionVisitor : IFSharpOptionVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal OptionVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter IFSharpOptionVisitor<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new OptionConverter<R>(conv);
            }
        }

        /// <summary>
        /// Accepted by the full tuple shape, so R is the whole tuple type, not one of its elements.
        /// </summary>
        internal sealed class TupleVisitor : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal TupleVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                return new TupleConverter<R>(manager);
            }
        }

        /// <summary>
        /// Builder that SequenceConverter uses for F# lists; it materialises the incoming sequence
        /// in order.
        /// </summary>
        internal sealed class ToFSharpListFunc<R> : FSharpFunc<IEnumerable<R>, FSharpList<R>>
        {
            public override FSharpList<R> Invoke(IEnumerable<R> source)
            {
                return SeqModule.ToList<R>(source);
            }
        }

        internal sealed class ListVisitor : IFSharpListVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal ListVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            /// <summary>
            /// For an int list, R is int: elements use the int converter, ToFSharpListFunc builds
            /// the list, and the third argument is the empty list.
            /// </summary>
            TypeConverter IFSharpListVisitor<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new SequenceConverter<FSharpList<R>, R>(conv, new ToFSharpListFunc<R>(), FSharpList<R>.Empty);
            }
        }

        /// <summary>
        /// T and R name the same type here, because this visitor is accepted by the shape from
        /// shapeof&lt;T&gt;; the schema is created using both.
        /// </summary>
        internal sealed class UnionVisitor<T> : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal UnionVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                UnionSchema<R> schema = UnionSchema<R>.Create<T>(manager);
                return new UnionConverter<R>(schema);
            }
        }

        /// <summary>
        /// R is the vertex's type argument; its converter is fetched and wrapped in
        /// VertexConverter&lt;R&gt;.
        /// </summary>
        internal sealed class VertexGenericVisitor : VertexVisitor1<TypeConverter>
        {
            public TypeManager manager;

            internal VertexGenericVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter VertexVisitor1<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new VertexConverter<R>(conv);
            }
        }

        /// <summary>
        /// Ignores the visited type and builds the non-generic VertexConverter from the manager.
        /// </summary>
        internal sealed class VertexPlainVisitor : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal VertexPlainVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                return new VertexConverter(manager);
            }
        }

        /// <summary>
        /// Only the middle type argument E gets a converter; VS and VE are passed along only as
        /// type arguments.
        /// </summary>
        internal sealed class EdgeTripleVisitor : EdgeVisitor3<TypeConverter>
        {
            public TypeManager manager;

            internal EdgeTripleVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter EdgeVisitor3<TypeConverter>.Visit<VS, E, VE>()
            {
                TypeConverter<E> conv = manager.GetConverter<E>();
                return new EdgeConverter<VS, E, VE>(conv);
            }
        }

        /// <summary>
        /// Unlike the generic vertex and event visitors, this one passes the manager rather than a
        /// converter for R.
        /// </summary>
        internal sealed class EdgeGenericVisitor : EdgeVisitor1<TypeConverter>
        {
            public TypeManager manager;

            internal EdgeGenericVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter EdgeVisitor1<TypeConverter>.Visit<R>()
            {
                return new EdgeConverter<R>(manager);
            }
        }

        /// <summary>
        /// Ignores the visited type and builds the non-generic EdgeConverter from the manager.
        /// </summary>
        internal sealed class EdgePlainVisitor : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal EdgePlainVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                return new EdgeConverter(manager);
            }
        }

        /// <summary>
        /// R is the event's type argument; its converter is fetched and wrapped in
        /// EventConverter&lt;R&gt;.
        /// </summary>
        internal sealed class EventGenericVisitor : IEventVisitor1<TypeConverter>
        {
            public TypeManager manager;

            internal EventGenericVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter IEventVisitor1<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new EventConverter<R>(conv);
            }
        }

        /// <summary>
        /// Ignores the visited type and builds the non-generic EventConverter from the manager.
        /// </summary>
        internal sealed class EventPlainVisitor : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal EventPlainVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                return new EventConverter(manager);
            }
        }

        /// <summary>
        /// R is the row type; RowsConverter wraps the converter for that row type.
        /// </summary>
        internal sealed class RowsVisitor : IRowsVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal RowsVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter IRowsVisitor<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new RowsConverter<R>(conv);
            }
        }

        /// <summary>
        /// Builder for one-dimensional arrays; it copies the sequence into a new array in order.
        /// </summary>
        internal sealed class ToArrayFunc<R> : FSharpFunc<IEnumerable<R>, R[]>
        {
            public override R[] Invoke(IEnumerable<R> source)
            {
                return ArrayModule.OfSeq<R>(source);
            }
        }

        internal sealed class ArrayVisitor : IArrayVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal ArrayVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            /// <summary>
            /// rank is not read, because the caller only routes rank-1 arrays here; new R[0] is
            /// passed as the empty array.
            /// </summary>
            TypeConverter IArrayVisitor<TypeConverter>.Visit<R>(int rank)
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new SequenceConverter<R[], R>(conv, new ToArrayFunc<R>(), new R[0]);
            }
        }

        /// <summary>
        /// Builds an F# set, which orders elements by comparison and drops duplicates, so reading
        /// [3; 1; 3] gives set [1; 3].
        /// </summary>
        internal sealed class ToFSharpSetFunc<R> : FSharpFunc<IEnumerable<R>, FSharpSet<R>>
        {
            public override FSharpSet<R> Invoke(IEnumerable<R> elements)
            {
                return new FSharpSet<R>(elements);
            }
        }

        internal sealed class SetVisitor : IFSharpSetVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal SetVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter IFSharpSetVisitor<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                return new SequenceConverter<FSharpSet<R>, R>(conv, new ToFSharpSetFunc<R>(), SetModule.Empty<R>());
            }
        }

        /// <summary>
        /// Wraps the elements in TypeHelpers.LocalSource to produce a Source&lt;R&gt;.
        /// </summary>
        internal sealed class ToSourceFunc<R> : FSharpFunc<IEnumerable<R>, Source<R>>
        {
            public override Source<R> Invoke(IEnumerable<R> v)
            {
                return new TypeHelpers.LocalSource<R>(v);
            }
        }

        internal sealed class SourceCollectionVisitor : ISourceCollectionVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal SourceCollectionVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            TypeConverter ISourceCollectionVisitor<TypeConverter>.Visit<R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                // The empty value is a LocalSource over an empty F# list.
                return new SequenceConverter<Source<R>, R>(conv, new ToSourceFunc<R>(), new TypeHelpers.LocalSource<R>(FSharpList<R>.Empty));
            }
        }

        /// <summary>
        /// Used when the target type is exactly IEnumerable&lt;R&gt;, so the sequence is returned
        /// as-is without being copied.
        /// </summary>
        internal sealed class IdentitySeqFunc<R> : FSharpFunc<IEnumerable<R>, IEnumerable<R>>
        {
            public override IEnumerable<R> Invoke(IEnumerable<R> x)
            {
                return x;
            }
        }

        internal sealed class EnumerableVisitor : IEnumerableVisitor<TypeConverter>
        {
            public TypeManager manager;

            internal EnumerableVisitor(TypeManager manager)
            {
                this.manager = manager;
            }

            /// <summary>
            /// E is the visited collection type, and the converter is built for E.
            /// </summary>
            TypeConverter IEnumerableVisitor<TypeConverter>.Visit<E, R>()
            {
                TypeConverter<R> conv = manager.GetConverter<R>();
                // An exact IEnumerable<R> target gets the identity builder and Seq.empty; any
                // other collection type goes through ToCollectionFunc.
                if (typeof(E) == typeof(IEnumerable<R>))
                    return new SequenceConverter<IEnumerable<R>, R>(conv, new IdentitySeqFunc<R>(), SeqModule.Empty<R>());
                ToCollectionFunc<E, R> toCollection = new ToCollectionFunc<E, R>();
                // The empty value comes from running the builder on an empty array while the
                // converter is made. A collection type without a usable constructor therefore
                // fails when the converter is created, not at the first read.
                return new SequenceConverter<E, R>(conv, toCollection, toCollection.Invoke(new R[0]));
            }

            /// <summary>
            /// Materialises the sequence into an array. If E accepts an R[], such as
            /// IReadOnlyList&lt;R&gt;, the array is returned directly; otherwise E is built through
            /// Activator with the array as its single constructor argument. For List&lt;int&gt;
            /// this calls the constructor taking a sequence, and Activator throws if E has no
            /// constructor that accepts the array.
            /// </summary>
            private sealed class ToCollectionFunc<E, R> : FSharpFunc<IEnumerable<R>, E> where E : IEnumerable<R>
            {
                public override E Invoke(IEnumerable<R> source)
                {
                    R[] items = ArrayModule.OfSeq<R>(source);
                    if (typeof(E).IsAssignableFrom(typeof(R[])))
                        return (E)(object)items;
                    return (E)Activator.CreateInstance(typeof(E), new object[] { items });
                }
            }
        }

        /// <summary>
        /// Returns null, which is how F# represents the unit value at runtime.
        /// </summary>
        internal sealed class UnitIdentityFunc : FSharpFunc<Unit, Unit>
        {
            public override Unit Invoke(Unit value)
            {
                return null;
            }
        }

        internal sealed class PocoVisitor : IPocoVisitor<TypeConverter>
        {
            public TypeManager manager;
            public IShapePoco shape;

            internal PocoVisitor(TypeManager manager, IShapePoco shape)
            {
                this.manager = manager;
                this.shape = shape;
            }

            TypeConverter IPocoVisitor<TypeConverter>.Visit<Poco>(ShapePoco<Poco> shapePoco)
            {
                // The converter is created from the shape stored at construction plus the manager;
                // the typed shapePoco argument is not used.
                return PocoConverter<Poco>.Create<Poco>(shape, manager);
            }
        }

        /// <summary>
        /// Adapts ParameterMapping.typeMapper into an F# function value over System.Type.
        /// </summary>
        internal sealed class TypeNameMapperFunc : FSharpFunc<System.Type, string>
        {
            public override string Invoke(System.Type clrType)
            {
                return ParameterMapping.typeMapper(clrType);
            }
        }

        /// <summary>
        /// Placeholder converter handed out while the real converter for T is still being built.
        /// Every member reads cell.Value at call time rather than at construction. Converters that
        /// captured the placeholder during a recursive build therefore use the finished converter
        /// once Commit has filled the cell.
        /// </summary>
        internal sealed class DeferredTypeConverter<T> : TypeConverter<T>
        {
            public TypeShape_Utils.Cell<TypeConverter<T>> cell;

            internal DeferredTypeConverter(TypeShape_Utils.Cell<TypeConverter<T>> cell)
            {
                this.cell = cell;
            }

            public override System.Type Type
            {
                // The casts to the untyped TypeConverter base reach the members declared there,
                // while the typed members call cell.Value directly.
                get { return ((TypeConverter)cell.Value).Type; }
            }

            public override string DatabaseTypeName
            {
                get { return ((TypeConverter)cell.Value).DatabaseTypeName; }
            }

            public override bool IsOptional
            {
                get { return ((TypeConverter)cell.Value).IsOptional; }
            }

            public override string Write(T value, TypeConverterConfiguration config)
            {
                return cell.Value.Write(value, config);
            }

            public override Json.JsonValue ToJson(T value, TypeConverterConfiguration config)
            {
                return cell.Value.ToJson(value, config);
            }

            public override T Read(object value, TypeConverterConfiguration config)
            {
                return cell.Value.Read(value, config);
            }

            public override object ReadUntyped(object value, TypeConverterConfiguration config)
            {
                return ((TypeConverter)cell.Value).ReadUntyped(value, config);
            }

            public override object ToDbValue(T value, TypeConverterConfiguration config)
            {
                return cell.Value.ToDbValue(value, config);
            }

            public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<T> values, TypeConverterConfiguration config)
            {
                return cell.Value.ToDbValueArray(values, config);
            }
        }

        /// <summary>
        /// Given to InitOrGetCachedValue so the context can create a placeholder bound to the
        /// pending cell for T.
        /// </summary>
        internal sealed class DeferredConverterFactory<T> : FSharpFunc<TypeShape_Utils.Cell<TypeConverter<T>>, TypeConverter<T>>
        {
            public override TypeConverter<T> Invoke(TypeShape_Utils.Cell<TypeConverter<T>> cell)
            {
                return new DeferredTypeConverter<T>(cell);
            }
        }

        internal partial class TypeManagerImpl : TypeManager
        {
            /// <summary>
            /// One generation context per thread, each created from the shared cache on that
            /// thread's first access, so concurrent builds do not share in-progress state.
            /// </summary>
            internal ThreadLocal<TypeShape_Utils.TypeGenerationContext> context;

            internal TypeManagerImpl(TypeShape_Utils.TypeCache cache)
            {
                this.context = new ThreadLocal<TypeShape_Utils.TypeGenerationContext>(new GenerationContextFactory(cache).Invoke);
            }

            /// <summary>
            /// Each request goes through a fresh TypeManagerScope, which becomes the manager that
            /// nested visitors and converters call back into.
            /// </summary>
            TypeConverter<T> TypeManager.GetConverter<T>()
            {
                return createManager().GetConverter<T>();
            }

            TypeConverter TypeManager.GetConverterUntyped(System.Type typ)
            {
                return createManager().GetConverterUntyped(typ);
            }

            /// <summary>
            /// Disposing releases the per-thread contexts; after that, reading the ThreadLocal's
            /// Value throws ObjectDisposedException.
            /// </summary>
            void IDisposable.Dispose()
            {
                this.context.Dispose();
            }

            internal TypeManager createManager()
            {
                return new TypeManagerScope(this);
            }
        }

        /// <summary>
        /// Supplies the ThreadLocal value factory: each thread's first access calls Invoke, which
        /// asks the shared cache for a new generation context.
        /// </summary>
        internal sealed class GenerationContextFactory
        {
            public TypeShape_Utils.TypeCache cache;

            public GenerationContextFactory(TypeShape_Utils.TypeCache cache)
            {
                this.cache = cache;
            }

            internal TypeShape_Utils.TypeGenerationContext Invoke()
            {
                return cache.CreateGenerationContext();
            }
        }

        internal sealed class UntypedVisitor : ITypeShapeVisitor<TypeConverter>
        {
            public TypeManagerImpl impl;
            public TypeManager manager;

            internal UntypedVisitor(TypeManagerImpl impl, TypeManager manager)
            {
                this.impl = impl;
                this.manager = manager;
            }

            /// <summary>
            /// Bridges a runtime System.Type to the generic mkTypeConverter, because the resolved
            /// shape calls Visit&lt;R&gt; with R set to that type.
            /// </summary>
            TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>()
            {
                return mkTypeConverter<R>(manager, impl.context);
            }
        }

        /// <summary>
        /// Manager handed to converters during a build. Both of its lookups use impl's thread-local
        /// context, so nested requests share cached and in-progress entries with the outer request.
        /// </summary>
        internal sealed class TypeManagerScope : TypeManager, IDisposable
        {
            public TypeManagerImpl impl;

            internal TypeManagerScope(TypeManagerImpl impl)
            {
                this.impl = impl;
            }

            TypeConverter<T> TypeManager.GetConverter<T>()
            {
                return mkTypeConverter<T>(this, impl.context);
            }

            TypeConverter TypeManager.GetConverterUntyped(System.Type typ)
            {
                // For typeof(int), the resolved shape visits with R = int, which yields the same
                // cached converter that GetConverter<int> returns on this thread.
                return TypeShape.TypeShapeImpl.resolveTypeShape(typ).Accept<TypeConverter>(new UntypedVisitor(impl, this));
            }

            void IDisposable.Dispose()
            {
            }
        }
    }
}
