/*
 * Builds converters that map .NET and F# values to and from graph database values, and caches them
 * per thread. mkTypeConverterAux picks a converter for a type by testing it against special graph
 * types, then primitives, then structural shapes, in a fixed order. The visitor classes recover a
 * shape's generic arguments so that they can ask the manager for element or property converters,
 * which recurses back into mkTypeConverter. mkTypeConverter wraps construction in a thread-local
 * TypeGenerationContext so that each type is built once per context, and CachingTypeManager routes
 * both typed and untyped lookups through that path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TypeShape;
using TypeShape_Utils;


namespace FSharp.Data.AgensGraph {

  static partial class TypeMapper {


    /// <summary>
    /// Tests run top to bottom and the first match wins. Exact graph types come first, then
    /// primitives, then structural shapes. Option and list are tested before the general union
    /// case, and arrays and sets before the general enumerable case, so they get their dedicated
    /// converters even when a later test would also match. Poco is the catch-all, and any type left
    /// over throws.
    /// </summary>
    internal static TypeConverter mkTypeConverterAux<T>(TypeManager manager) {
      // The shape is built once and reused by every Shape.* test below; each test returns null
      // when the type does not have that shape.
      ITypeShapeHolder shape = new TypeShapeHolder<T>();
      if (typeof(T) == typeof(GraphId)) return new GraphIdConverter();
      if (typeof(T) == typeof(Tid)) return new TidConverter();
      if (typeof(T) == typeof(Json.JsonValue)) return new JsonConverter();
      if (typeof(T) == typeof(LabelKind)) return new GraphLabelKindConverter();
      if (typeof(T) == typeof(Path)) return new PathConverter(manager);
      if (typeof(T) == typeof(Type)) return new TypeTypeConverter();
      if (TypeShape.Shape.Double(shape) != null) return new DoubleConverter();
      if (TypeShape.Shape.Decimal(shape) != null) return new DecimalConverter();
      if (TypeShape.Shape.Single(shape) != null) return new SingleConverter();
      if (TypeShape.Shape.Bool(shape) != null) return new BoolConverter();
      if (TypeShape.Shape.Int16(shape) != null) return new Int16Converter();
      if (TypeShape.Shape.Int32(shape) != null) return new IntConverter();
      if (TypeShape.Shape.Int64(shape) != null) return new Int64Converter();
      if (TypeShape.Shape.UInt16(shape) != null) return new UInt16Converter();
      if (TypeShape.Shape.UInt32(shape) != null) return new UIntConverter();
      if (TypeShape.Shape.UInt64(shape) != null) return new UInt64Converter();
      if (TypeShape.Shape.String(shape) != null) return new StringConverter();
      if (TypeShape.Shape.Char(shape) != null) return new CharConverter();
      if (TypeShape.Shape.Byte(shape) != null) return new ByteConverter();
      if (TypeShape.Shape.DateTime(shape) != null) return new DateTimeConverter();
      if (TypeShape.Shape.TimeSpan(shape) != null) return new TimeSpanConverter();
      if (TypeShape.Shape.Guid(shape) != null) return new GuidConverter();
      // Records go through a visitor so the converter is created with the record type as a generic
      // argument rather than through reflection.
      if (TypeShape.Shape.FSharpRecord(shape) != null) return shape.Accept<TypeConverter>(new RecordConverterVisitor(manager));
      { var visit = TypeShape.Shape.FSharpOption(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new OptionConverterVisitor(manager)); }
      // A tuple is tested after option, which means an option of a tuple is still handled by the
      // option branch.
      if (TypeShape.Shape.Tuple(shape) != null) return shape.Accept<TypeConverter>(new TupleConverterVisitor(manager));
      { var visit = TypeShape.Shape.FSharpList(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new ListConverterVisitor(manager)); }
      // UnionConverterVisitor is given T as well as the visited type, so the schema can be created
      // with the original requested type.
      if (TypeShape.Shape.FSharpUnion(shape) != null) return shape.Accept<TypeConverter>(new UnionConverterVisitor<T>(manager));
      { var visitVertex1 = Shape.Vertex1(shape); if (visitVertex1 != null) return visitVertex1.Value.Accept<TypeConverter>(new VertexVisitor1Converter(manager)); }
      { var visit = Shape.Vertex(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new VertexConverterVisitor(manager)); }
      { var visit = Shape.Edge3(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new EdgeVisitor3Converter(manager)); }
      { var visitVertex1 = Shape.Edge1(shape); if (visitVertex1 != null) return visitVertex1.Value.Accept<TypeConverter>(new EdgeVisitor1Converter(manager)); }
      { var visit = Shape.Edge(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new EdgeConverterVisitor(manager)); }
      { var visitEvent1 = Shape.Event1(shape); if (visitEvent1 != null) return visitEvent1.Value.Accept<TypeConverter>(new EventVisitor1Converter(manager)); }
      { var visit = Shape.Event(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new EventConverterVisitor(manager)); }
      { var visit = Shape.Table(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new TableConverterVisitor(manager)); }
      { var visitArray = TypeShape.Shape.Array(shape); if (visitArray != null && visitArray.Value.Rank == 1) return visitArray.Value.Accept<TypeConverter>(new ArrayConverterVisitor(manager)); };
      { var visit = TypeShape.Shape.FSharpSet(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new SetConverterVisitor(manager)); }
      { var visit = TypeShape.Shape.Enumerable(shape); if (visit != null) return visit.Value.Accept<TypeConverter>(new EnumerableConverterVisitor(manager)); }
      // An F# unit value is represented as null, so UnitFunc returns null.
      if (TypeShape.Shape.Unit(shape) != null) return new UnitTypeConverter<Unit>(new UnitFunc());
      { var s = TypeShape.Shape.Poco(shape); if (s != null) return s.Value.Accept<TypeConverter>(new PocoConverterVisitor(manager, s.Value)); };
      // Reached only when no shape test matched, including the Poco fallback.
      throw new TypeConverterException(string.Format("Unsupported type {0}", typeof(T)));
    }


    /// <summary>
    /// The context is thread-local, so each thread keeps its own generation cache and in-progress
    /// state.
    /// </summary>
    internal static TypeConverter<T> mkTypeConverter<T>(TypeManager manager, ThreadLocal<TypeGenerationContext> context) {
      var f = new CellToConverterFunc<T>();
      // When T is still being generated higher up the call stack, the context can hand back the
      // value f builds around a cell: a CachedTypeConverter that forwards to the real converter
      // once it is committed. This is how recursive types resolve without endless recursion.
      var chx = context.Value.InitOrGetCachedValue<TypeConverter<T>>(f);
      // Not cached: this call owns construction of T and must commit the result under the same
      // token.
      if (chx.IsNotCached) {
        var i = chx as CachedResult<TypeConverter<T>>.NotCached;
        var token = i.item;
        // Building can call manager.GetConverter for nested types, and for T itself when T is
        // recursive; those calls get the cached value from the context.
        var conv = (TypeConverter<T>) mkTypeConverterAux<T>(manager);
        // Commit stores conv for later lookups and returns the value to use.
        return context.Value.Commit<TypeConverter<T>>(token, conv);
      }
      // Cached: either a finished converter or a cell-backed placeholder for a type still being
      // built.
      return (chx as CachedResult<TypeConverter<T>>.Cached)._value;
    }


    internal sealed partial class RecordConverterVisitor : ITypeShapeVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        return new RecordConverter<R>(manager);
      }
    }

    internal sealed partial class OptionConverterVisitor : IFSharpOptionVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter IFSharpOptionVisitor<TypeConverter>.Visit<R>() {
        TypeConverter<R> elementConverter = manager.GetConverter<R>();
        return new OptionConverter<R>(elementConverter);
      }
    }

    internal sealed partial class TupleConverterVisitor : ITypeShapeVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        return new TupleConverter<R>(manager);
      }
    }

    /// <summary>
    /// This is the builder that SequenceConverter uses to turn the decoded elements into an F#
    /// list.
    /// </summary>
    internal sealed class SeqToListFunc<R> : FSharpFunc<IEnumerable<R>, FSharpList<R>> {
      public override FSharpList<R> Invoke(IEnumerable<R> source) {
        return SeqModule.ToList<R>(source);
      }
    }

    internal sealed partial class ListConverterVisitor : IFSharpListVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter IFSharpListVisitor<TypeConverter>.Visit<R>() {
        TypeConverter<R> elementConverter = manager.GetConverter<R>();
        // The arguments are the element converter, the builder from a sequence of elements, and
        // the value used for an empty list.
        return new SequenceConverter<FSharpList<R>, R>(elementConverter, new SeqToListFunc<R>(), FSharpList<R>.Empty);
      }
    }

    internal sealed partial class UnionConverterVisitor<T> : ITypeShapeVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        // The schema is built with the manager so that case fields can resolve their own
        // converters.
        UnionSchema<R> schema = UnionSchema<R>.Create<T>(manager);
        return new UnionConverter<R>(schema);
      }
    }

    internal sealed partial class VertexVisitor1Converter : VertexVisitor1<TypeConverter> {
      public TypeManager manager;
      /// <summary>
      /// R is the vertex's properties type; only that converter is fetched here.
      /// </summary>
      TypeConverter VertexVisitor1<TypeConverter>.Visit<R>() {
        TypeConverter<R> propertiesConverter = manager.GetConverter<R>();
        return new VertexConverter<R>(propertiesConverter);
      }
    }

    internal sealed partial class VertexConverterVisitor : ITypeShapeVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        // A vertex with no properties type takes the manager directly.
        return new VertexConverter(manager);
      }
    }

    internal sealed partial class EdgeVisitor3Converter : EdgeVisitor3<TypeConverter> {
      public TypeManager manager;
      /// <summary>
      /// VS and VE are the start and end vertex types, but only the converter for the edge
      /// properties E is fetched here.
      /// </summary>
      TypeConverter EdgeVisitor3<TypeConverter>.Visit<VS, E, VE>() {
        TypeConverter<E> propertiesConverter = manager.GetConverter<E>();
        return new EdgeConverter<VS, E, VE>(propertiesConverter);
      }
    }

    internal sealed partial class EdgeVisitor1Converter : EdgeVisitor1<TypeConverter> {
      public TypeManager manager;
      TypeConverter EdgeVisitor1<TypeConverter>.Visit<R>() {
        // Unlike the Vertex1 and Event1 visitors, this one passes the manager rather than a
        // properties converter.
        return new EdgeConverter<R>(manager);
      }
    }

    internal sealed partial class EdgeConverterVisitor : ITypeShapeVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        return new EdgeConverter(manager);
      }
    }

    internal sealed partial class EventVisitor1Converter : IEventVisitor1<TypeConverter> {
      public TypeManager manager;
      TypeConverter IEventVisitor1<TypeConverter>.Visit<R>() {
        TypeConverter<R> propertiesConverter = manager.GetConverter<R>();
        return new EventConverter<R>(propertiesConverter);
      }
    }

    internal sealed partial class EventConverterVisitor : ITypeShapeVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        return new EventConverter(manager);
      }
    }

    internal sealed partial class TableConverterVisitor : ITableVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter ITableVisitor<TypeConverter>.Visit<R>() {
        // Each row of the table is read and written with the row type's converter.
        TypeConverter<R> rowConverter = manager.GetConverter<R>();
        return new TableConverter<R>(rowConverter);
      }
    }

    internal sealed class SeqToArrayFunc<R> : FSharpFunc<IEnumerable<R>, R[]> {
      public override R[] Invoke(IEnumerable<R> source) {
        return ArrayModule.OfSeq<R>(source);
      }
    }

    internal sealed partial class ArrayConverterVisitor : IArrayVisitor<TypeConverter> {
      public TypeManager manager;
      /// <summary>
      /// The rank argument is not used here; the caller only reaches this visitor for rank 1
      /// arrays.
      /// </summary>
      TypeConverter IArrayVisitor<TypeConverter>.Visit<R>(int rank) {
        TypeConverter<R> elementConverter = manager.GetConverter<R>();
        // An empty array, rather than null, is used for the empty case.
        return new SequenceConverter<R[], R>(elementConverter, new SeqToArrayFunc<R>(), new R[0]);
      }
    }

    internal sealed class SeqToSetFunc<R> : FSharpFunc<IEnumerable<R>, FSharpSet<R>> {
      public override FSharpSet<R> Invoke(IEnumerable<R> elements) {
        // An F# set orders its elements and drops duplicates, so decoded elements that compare
        // equal collapse to one entry.
        return new FSharpSet<R>(elements);
      }
    }

    internal sealed partial class SetConverterVisitor : IFSharpSetVisitor<TypeConverter> {
      public TypeManager manager;
      TypeConverter IFSharpSetVisitor<TypeConverter>.Visit<R>() {
        TypeConverter<R> elementConverter = manager.GetConverter<R>();
        return new SequenceConverter<FSharpSet<R>, R>(elementConverter, new SeqToSetFunc<R>(), SetModule.Empty<R>());
      }
    }

    internal sealed class SeqIdentityFunc<R> : FSharpFunc<IEnumerable<R>, IEnumerable<R>> {
      public override IEnumerable<R> Invoke(IEnumerable<R> x) {
        // The decoded sequence is returned as it is, with no copy into a concrete collection.
        return x;
      }
    }

    internal sealed partial class EnumerableConverterVisitor : IEnumerableVisitor<TypeConverter> {
      public TypeManager manager;
      /// <summary>
      /// E is the enumerable type itself; only the element type R is used to build the converter.
      /// </summary>
      TypeConverter IEnumerableVisitor<TypeConverter>.Visit<E, R>() {
        TypeConverter<R> elementConverter = manager.GetConverter<R>();
        return new SequenceConverter<IEnumerable<R>, R>(elementConverter, new SeqIdentityFunc<R>(), SeqModule.Empty<R>());
      }
    }

    internal sealed class UnitFunc : FSharpFunc<Unit, Unit> {
      public override Unit Invoke(Unit unit) {
        return null;
      }
    }

    internal sealed partial class PocoConverterVisitor : IPocoVisitor<TypeConverter> {
      public TypeManager manager;
      /// <summary>
      /// Holds the shape found by Shape.Poco; Create gets this field rather than the visitor's poco
      /// argument.
      /// </summary>
      public IShapePoco PocoShape;
      TypeConverter IPocoVisitor<TypeConverter>.Visit<Poco>(ShapePoco<Poco> poco) {
        return PocoConverter<Poco>.Create<Poco>(PocoShape, manager);
      }
    }

    internal sealed partial class CachedTypeConverter<T> : TypeConverter<T> {
      /// <summary>
      /// The cell is filled when the generation context commits the real converter. Every member
      /// below reads Cell.Value on each call, so it must not be used before that commit.
      /// </summary>
      public Cell<TypeConverter<T>> Cell;

      public override Type Type {
        get { return Cell.Value.Type; }
      }

      public override string DatabaseTypeName {
        get { return Cell.Value.DatabaseTypeName; }
      }

      public override bool IsOptional {
        get { return Cell.Value.IsOptional; }
      }

      public override string Write(T value, TypeConverterConfiguration config) {
        return Cell.Value.Write(value, config);
      }

      public override Json.JsonValue ToJson(T value, TypeConverterConfiguration config) {
        return Cell.Value.ToJson(value, config);
      }

      public override T Read(object value, TypeConverterConfiguration config) {
        return Cell.Value.Read(value, config);
      }

      public override object ReadUntyped(object value, TypeConverterConfiguration config) {
        return Cell.Value.ReadUntyped(value, config);
      }

      public override object ToDbValue(T value, TypeConverterConfiguration config) {
        return Cell.Value.ToDbValue(value, config);
      }
    }

    /// <summary>
    /// This is the factory given to InitOrGetCachedValue; it wraps a cell in a forwarding converter
    /// for use during recursive generation.
    /// </summary>
    internal sealed class CellToConverterFunc<T> : FSharpFunc<Cell<TypeConverter<T>>, TypeConverter<T>> {
      public override TypeConverter<T> Invoke(Cell<TypeConverter<T>> c) {
        return new CachedTypeConverter<T>(c);
      }
    }


    internal partial class TypeManagerImpl : TypeManager, IDisposable {
      /// <summary>
      /// Shared with CachingTypeManager and ManagerResolverVisitor, so every lookup uses the same
      /// per-thread generation context.
      /// </summary>
      internal ThreadLocal<TypeGenerationContext> context;
      /// <summary>
      /// The returned manager holds this instance, so converters it creates see this instance's
      /// context.
      /// </summary>
      internal TypeManager createManager() {
        var @this = this;
        return new CachingTypeManager(@this);
      }
    }

    internal sealed class GenerationContextFactory {
      public TypeCache cache;

      public GenerationContextFactory(TypeCache cache) {
        this.cache = cache;
      }

      /// <summary>
      /// Each call creates a fresh generation context from the shared cache.
      /// </summary>
      internal TypeGenerationContext Invoke() {
        return cache.CreateGenerationContext();
      }
    }

    internal sealed partial class ManagerResolverVisitor : ITypeShapeVisitor<TypeConverter> {
      /// <summary>
      /// Provides the thread-local context; manager is the instance passed down to the converters
      /// being built.
      /// </summary>
      public TypeManagerImpl impl;
      public TypeManager manager;
      TypeConverter ITypeShapeVisitor<TypeConverter>.Visit<R>() {
        // Once the runtime type is bound to R, untyped lookups go through the same cached typed
        // path as GetConverter.
        return mkTypeConverter<R>(manager, impl.context);
      }
    }

    internal sealed partial class CachingTypeManager : TypeManager, IDisposable {
      public TypeManagerImpl impl;

      public override TypeConverter<T> GetConverter<T>() {
        // Passes itself as the manager, so nested converters are also resolved through this
        // caching path.
        return mkTypeConverter<T>(this, impl.context);
      }

      public override TypeConverter GetConverterUntyped(Type typ) {
        // Turns a runtime Type into a shape, then visits it to call the generic mkTypeConverter.
        return TypeShape.TypeShapeImpl.resolveTypeShape(typ).Accept<TypeConverter>(new ManagerResolverVisitor(impl, this));
      }

      /// <summary>
      /// Nothing to release here; the context belongs to impl.
      /// </summary>
      void IDisposable.Dispose() {
      }
    }

  }
}
