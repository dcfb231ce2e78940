/*
 * Converts AgensGraph edge values to and from Edge<T>. Reads are built by TypeHelpers.mkTypedEdge1
 * with the stored type manager. Edges leave only as raw edges from TypeHelpers.mkRawEdge, because
 * Write and ToJson always throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonValue = FSharp.Data.AgensGraph.Json.JsonValue;

namespace FSharp.Data.AgensGraph
{
  [Serializable]
  public class EdgeConverter<T> : TypeConverter<Edge<T>>
  {
    /// <summary>
    /// Passed to mkTypedEdge1 on every read.
    /// </summary>
    internal TypeManager manager;

    public EdgeConverter(TypeManager manager) {
      this.manager = manager;
    }

    public override string DatabaseTypeName 
        { get { return "edge"; } }
    public override Edge<T> Read(object value, TypeConverterConfiguration config) {
      return TypeHelpers.mkTypedEdge1<T>(value, config, this.manager);
    }
    public override string Write(Edge<T> value, TypeConverterConfiguration config) {
      throw new InvalidOperationException("Vertices have no textual repersentation");
    }
    public override JsonValue ToJson(Edge<T> value, TypeConverterConfiguration config) {
      throw new InvalidOperationException("Vertices have no json repersentation");
    }
    public override object ToDbValue(Edge<T> value, TypeConverterConfiguration config) {
      return TypeHelpers.mkRawEdge<Edge<T>>(value);
    }
    /// <summary>
    /// Copies the sequence into an array once, then maps each edge through mkRawEdge into a RawEdge
    /// array of the same length and order; an empty sequence yields an empty array.
    /// </summary>
    public override IEnumerable ToDbValueArray(IEnumerable<Edge<T>> values, TypeConverterConfiguration config) {
      Edge<T>[] array = Enumerable.ToArray(values);
      if (array == null)
      {
        throw new global::System.ArgumentNullException("array");
      }
      TypeHandling.RawEdge[] array2 = new TypeHandling.RawEdge[array.Length];
      int i = 0;
      while (i < array2.Length)
      {
        array2[i] = TypeHelpers.mkRawEdge<Edge<T>>(array[i]);
        i++;
      }
      return array2;
    }
  }
}
