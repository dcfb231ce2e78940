/*
 * Converts AgensGraph edge values to and from the untyped Edge class. Reads are built by
 * TypeHelpers.mkUntypedEdge using the stored type manager. Edges leave only as raw edges from
 * TypeHelpers.mkRawEdge, because Write and ToJson always throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using System.Linq;
using JsonValue = FSharp.Data.AgensGraph.Json.JsonValue;


namespace FSharp.Data.AgensGraph
{
  [Serializable]
  public class EdgeConverter : TypeConverter<Edge>
  {
    /// <summary>
    /// Passed to mkUntypedEdge on every read.
    /// </summary>
    internal TypeManager manager;

    public EdgeConverter(TypeManager manager) {
      this.manager = manager;
    }

    public override string DatabaseTypeName 
        { get { return "edge"; } }
    public override Edge Read(object value, TypeConverterConfiguration config) {
      return TypeHelpers.mkUntypedEdge(value, config, this.manager);
    }
    public override string Write(Edge value, TypeConverterConfiguration config) {
      throw new InvalidOperationException("Vertices have no textual repersentation");
    }
    public override JsonValue ToJson(Edge value, TypeConverterConfiguration config) {
      throw new InvalidOperationException("Vertices have no json repersentation");
    }
    public override object ToDbValue(Edge value, TypeConverterConfiguration config) {
      return TypeHelpers.mkRawEdge<Edge>(value);
    }
    /// <summary>
    /// Copies the sequence into an array once, then converts each edge with mkRawEdge, keeping
    /// order and length; no edges gives an empty RawEdge array.
    /// </summary>
    public override IEnumerable ToDbValueArray(IEnumerable<Edge> values, TypeConverterConfiguration config) {
      Edge[] array = Enumerable.ToArray(values);
      if (array == null)
      {
        throw new global::System.ArgumentNullException("array");
      }
      TypeHandling.RawEdge[] array2 = new TypeHandling.RawEdge[array.Length];
      int i = 0;
      while (i < array2.Length)
      {
        array2[i] = TypeHelpers.mkRawEdge<Edge>(array[i]);
        i++;
      }
      return array2;
    }
  }
}
