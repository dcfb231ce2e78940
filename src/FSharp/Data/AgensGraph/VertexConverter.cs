/*
 * Two converters for graph vertices: a generic one that builds Vertex<T> with a converter for T,
 * and an untyped one that builds Vertex with a TypeManager. Both read through TypeHelpers builders
 * and report the database type name vertex. For driver parameters, both turn vertices into
 * TypeHandling.RawVertex, singly or as arrays. Write and ToJson always throw
 * InvalidOperationException, so vertices can reach the database only as parameters, never inlined
 * as SQL text or JSON.
 */
using System;
using System.Collections.Generic;

namespace FSharp.Data.AgensGraph
{
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;

  [Serializable]
  public class VertexConverter<T> : TypeConverter<Vertex<T>>
  {
    /// <summary>
    /// This is the element converter that is handed to mkTypedVertex on each Read.
    /// </summary>
    internal TypeConverter<T> typeConverter;

    public VertexConverter(TypeConverter<T> typeConverter)
    {
      this.typeConverter = typeConverter;
    }

    public override string DatabaseTypeName { get { return "vertex"; } }

    public override Vertex<T> Read(object value, TypeConverterConfiguration config) => TypeHelpers.mkTypedVertex<T>(value, config, typeConverter);
    public override string Write(Vertex<T> value, TypeConverterConfiguration config) => throw new InvalidOperationException("Vertices have no textual repersentation");
    public override Json.JsonValue ToJson(Vertex<T> value, TypeConverterConfiguration config) => throw new InvalidOperationException("Vertices have no json repersentation");
    /// <summary>
    /// mkRawVertex converts a single vertex, the same call that ToDbValueArray applies to each
    /// element.
    /// </summary>
    public override object ToDbValue(Vertex<T> value, TypeConverterConfiguration config) => TypeHelpers.mkRawVertex<Vertex<T>>(value);
    public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<Vertex<T>> values, TypeConverterConfiguration config)
    {
      var array = SeqModule.ToArray(values);
      // A typed RawVertex[] is returned rather than object[], so every slot holds a raw vertex.
      var result = new TypeHandling.RawVertex[array.Length];
      for (int i = 0; i < result.Length; i++) result[i] = TypeHelpers.mkRawVertex<Vertex<T>>(array[i]);
      return result;
    }
  }

  [Serializable]
  public class VertexConverter : TypeConverter<Vertex>
  {
    /// <summary>
    /// This is the type manager that is passed to mkUntypedVertex on each Read, in place of an
    /// element converter.
    /// </summary>
    internal TypeManager manager;

    public VertexConverter(TypeManager manager)
    {
      this.manager = manager;
    }

    public override string DatabaseTypeName { get { return "vertex"; } }

    public override Vertex Read(object value, TypeConverterConfiguration config) => TypeHelpers.mkUntypedVertex(value, config, manager);
    public override string Write(Vertex value, TypeConverterConfiguration config) => throw new InvalidOperationException("Vertices have no textual repersentation");
    public override Json.JsonValue ToJson(Vertex value, TypeConverterConfiguration config) => throw new InvalidOperationException("Vertices have no json repersentation");
    public override object ToDbValue(Vertex value, TypeConverterConfiguration config) => TypeHelpers.mkRawVertex<Vertex>(value);
    public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<Vertex> values, TypeConverterConfiguration config)
    {
      var array = SeqModule.ToArray(values);
      // This mirrors the generic converter: a RawVertex[] of the same length as the input, filled
      // in order.
      var result = new TypeHandling.RawVertex[array.Length];
      for (int i = 0; i < result.Length; i++) result[i] = TypeHelpers.mkRawVertex<Vertex>(array[i]);
      return result;
    }
  }
}
