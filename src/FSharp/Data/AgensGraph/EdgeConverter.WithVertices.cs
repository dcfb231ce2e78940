/*
 * Converts AgensGraph edge values to and from Edge<VS, Edge, VE>, an edge typed by its start
 * vertex, its own payload and its end vertex. Reads go through TypeHelpers.mkTypedEdge3 with the
 * converter supplied for the payload type. The only outgoing form is a raw edge from
 * TypeHelpers.mkRawEdge, since Write and ToJson always throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonValue = FSharp.Data.AgensGraph.Json.JsonValue;


namespace FSharp.Data.AgensGraph
{
  [Serializable]
  public class EdgeConverter<VS, Edge, VE> : TypeConverter<FSharp.Data.AgensGraph.Edge<VS, Edge, VE>> where VS : Vertex where VE : Vertex
  {
    /// <summary>
    /// Converter for the Edge type parameter, passed to mkTypedEdge3 on every read.
    /// </summary>
    internal TypeConverter<Edge> typeConverter;

    public EdgeConverter(TypeConverter<Edge> typeConverter) {
      this.typeConverter = typeConverter;
    }

    public override string DatabaseTypeName 
        { get { return "edge"; } }
    public override FSharp.Data.AgensGraph.Edge<VS, Edge, VE> Read(object value, TypeConverterConfiguration config) {
      return TypeHelpers.mkTypedEdge3<VS, Edge, VE>(value, config, this.typeConverter);
    }
    public override string Write(FSharp.Data.AgensGraph.Edge<VS, Edge, VE> value, TypeConverterConfiguration config) {
      throw new InvalidOperationException("Vertices have no textual repersentation");
    }
    public override JsonValue ToJson(FSharp.Data.AgensGraph.Edge<VS, Edge, VE> value, TypeConverterConfiguration config) {
      throw new InvalidOperationException("Vertices have no json repersentation");
    }
    public override object ToDbValue(FSharp.Data.AgensGraph.Edge<VS, Edge, VE> value, TypeConverterConfiguration config) {
      return TypeHelpers.mkRawEdge<FSharp.Data.AgensGraph.Edge<VS, Edge, VE>>(value);
    }
    /// <summary>
    /// Copies the sequence into an array once, then converts each edge with mkRawEdge, keeping
    /// order and length; no edges gives an empty RawEdge array.
    /// </summary>
    public override IEnumerable ToDbValueArray(IEnumerable<FSharp.Data.AgensGraph.Edge<VS, Edge, VE>> values, TypeConverterConfiguration config) {
      FSharp.Data.AgensGraph.Edge<VS, Edge, VE>[] array = Enumerable.ToArray(values);
      if (array == null)
      {
        throw new global::System.ArgumentNullException("array");
      }
      TypeHandling.RawEdge[] array2 = new TypeHandling.RawEdge[array.Length];
      int i = 0;
      while (i < array2.Length)
      {
        array2[i] = TypeHelpers.mkRawEdge<FSharp.Data.AgensGraph.Edge<VS, Edge, VE>>(array[i]);
        i++;
      }
      return array2;
    }
  }
}
