/*
 * Wraps an element converter so that F# option values map to and from the database. None, which F#
 * represents as null, becomes NULL text, JSON null or DBNull.Value. A database null or JSON null
 * reads back as None, and every other value goes through the wrapped converter and is wrapped in
 * Some.
 */
using System;
using System.Collections.Generic;

namespace FSharp.Data.AgensGraph
{
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;

  [Serializable]
  public class OptionConverter<T> : TypeConverter<FSharpOption<T>>
  {
    /// <summary>
    /// This is the inner converter that every non-null value is delegated to; DatabaseTypeName also
    /// comes from it, so an optional column has the same type name as its inner type.
    /// </summary>
    internal TypeConverter<T> typeConverter;

    public OptionConverter(TypeConverter<T> typeConverter)
    {
      this.typeConverter = typeConverter;
    }

    public override bool IsOptional { get { return true; } }
    public override string DatabaseTypeName { get { return typeConverter.DatabaseTypeName; } }

    public override FSharpOption<T> Read(object value, TypeConverterConfiguration config)
    {
      // Both null checks run before delegating, so the inner converter never sees a null. For
      // example, a database null reads as None here, whereas Int64Converter alone would turn it
      // into 0L.
      if (DbValuePatterns.DbValue.MatchNull(value) != null)
        return null;
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (json != null && json.Value.IsNull)
        return null;
      // The original value is passed on rather than the matched JSON, so the inner converter does
      // its own matching.
      return FSharpOption<T>.Some(typeConverter.Read(value, config));
    }

    public override string Write(FSharpOption<T> value, TypeConverterConfiguration config) =>
      value == null ? "NULL" : typeConverter.Write(value.Value, config);

    public override Json.JsonValue ToJson(FSharpOption<T> value, TypeConverterConfiguration config) =>
      value == null ? Json.JsonValue.Null : typeConverter.ToJson(value.Value, config);

    public override object ToDbValue(FSharpOption<T> value, TypeConverterConfiguration config) =>
      value == null ? DBNull.Value : typeConverter.ToDbValue(value.Value, config);

    public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<FSharpOption<T>> values, TypeConverterConfiguration config)
    {
      // Each element goes through ToDbValue, so None items become DBNull.Value inside an object
      // array next to the inner values.
      var array = SeqModule.ToArray(values);
      var result = new object[array.Length];
      for (int i = 0; i < result.Length; i++) result[i] = ToDbValue(array[i], config);
      return result;
    }
  }
}
