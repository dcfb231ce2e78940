/*
 * Converters between .NET primitive types and the values a database reader returns, written as SQL
 * text, as JSON, and as driver parameters. Each Read tries DbValuePatterns matchers in a fixed
 * order, JSON forms first in several of them, then native forms of the same or a narrower width.
 * When nothing matches, it either falls back to a DbValueReaders helper or throws
 * TypeConverterException. The unsigned converters override ToDbValue and ToDbValueArray to widen
 * values: uint to long, ushort to int and ulong to decimal, each wide enough for the full range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FSharp.Data.AgensGraph
{
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;

  [Serializable]
  public class Int64Converter : TypeConverter<long>
  {
    public override long Read(object value, TypeConverterConfiguration config)
    {
      // The order is JSON Long, native long, JSON Int, native int, then byte, so the widest forms
      // win first; for example, a JSON Int 5 reaches the third branch and returns 5L.
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (json != null && json.Value.IsLong)
        return ((Json.JsonValue.Long)json.Value).Item;
      var longValue = DbValuePatterns.DbValue.MatchLong(value);
      if (longValue != null)
        return longValue.Value;
      if (json != null && json.Value.IsInt)
        return TypeHelpers.changeType<int, long>(((Json.JsonValue.Int)json.Value).Item);
      var intValue = DbValuePatterns.DbValue.MatchInt(value);
      if (intValue != null)
        return TypeHelpers.changeType<int, long>(intValue.Value);
      var byteValue = DbValuePatterns.DbValue.MatchByte(value);
      if (byteValue != null)
        return TypeHelpers.changeType<byte, long>(byteValue.Value);
      // A database null reads as 0 instead of failing, so only an option wrapper can tell null
      // apart from zero.
      if (DbValuePatterns.DbValue.MatchNull(value) != null)
        return 0L;
      throw new TypeConverterException(string.Format("Cannot convert DbValue {0} to type '{1}'", value, typeof(long).Name));
    }

    /// <summary>
    /// Invariant culture keeps the digits free of group separators or other marks from the current
    /// thread culture.
    /// </summary>
    public override string Write(long value, TypeConverterConfiguration config) => value.ToString(CultureInfo.InvariantCulture);
    public override Json.JsonValue ToJson(long value, TypeConverterConfiguration config) => Json.JsonValue.NewLong(value);
  }

  [Serializable]
  public class UIntConverter : TypeConverter<uint>
  {
    public override uint Read(object value, TypeConverterConfiguration config)
    {
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      // JSON Int and native int values are cast straight to uint; any other form is left to
      // ReadUInt32.
      if (json != null && json.Value.IsInt)
        return (uint)((Json.JsonValue.Int)json.Value).Item;
      var intValue = DbValuePatterns.DbValue.MatchInt(value);
      if (intValue != null)
        return (uint)intValue.Value;
      return AgensGraphHelpers.DbValueReaders.ReadUInt32(value, null);
    }

    public override string Write(uint value, TypeConverterConfiguration config) => value.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// A Long is used because uint values above int.MaxValue, such as 4000000000, would not fit a
    /// JSON Int.
    /// </summary>
    public override Json.JsonValue ToJson(uint value, TypeConverterConfiguration config) => Json.JsonValue.NewLong((long)value);
    public override object ToDbValue(uint value, TypeConverterConfiguration config) => (long)value;
    public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<uint> values, TypeConverterConfiguration config)
    {
      var ints = SeqModule.ToArray(values);
      var longs = new long[ints.Length];
      // Each element widens implicitly, and a typed long[] is returned rather than object[].
      for (int i = 0; i < longs.Length; i++) longs[i] = ints[i];
      return longs;
    }
  }

  [Serializable]
  public class UInt16Converter : TypeConverter<ushort>
  {
    public override ushort Read(object value, TypeConverterConfiguration config)
    {
      // The order is native ushort, then short cast to ushort, then the ReadUInt16 fallback for
      // any other form.
      var ushortValue = DbValuePatterns.DbValue.MatchUInt16(value);
      if (ushortValue != null)
        return ushortValue.Value;
      var shortValue = DbValuePatterns.DbValue.MatchInt16(value);
      if (shortValue != null)
        return (ushort)shortValue.Value;
      return AgensGraphHelpers.DbValueReaders.ReadUInt16(value, null);
    }

    public override string Write(ushort value, TypeConverterConfiguration config) => value.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// Every ushort, up to 65535, fits an Int, so no Long is needed here.
    /// </summary>
    public override Json.JsonValue ToJson(ushort value, TypeConverterConfiguration config) => Json.JsonValue.NewInt((int)value);
    public override object ToDbValue(ushort value, TypeConverterConfiguration config) => (int)value;
    public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<ushort> values, TypeConverterConfiguration config)
    {
      var ints = SeqModule.ToArray(values);
      // This is an int[] despite the name, and int holds every ushort value.
      var longs = new int[ints.Length];
      for (int i = 0; i < longs.Length; i++) longs[i] = ints[i];
      return longs;
    }
  }

  /// <summary>
  /// Outgoing values are widened to decimal, since the driver writes numeric from decimal but not
  /// from ulong.
  /// </summary>
  [Serializable]
  public class UInt64Converter : TypeConverter<ulong>
  {
    public override ulong Read(object value, TypeConverterConfiguration config)
    {
      // The order is native ulong, ushort, then short cast to ulong, with ReadUInt64 for every
      // other form.
      var ulongValue = DbValuePatterns.DbValue.MatchUInt64(value);
      if (ulongValue != null)
        return ulongValue.Value;
      var ushortValue = DbValuePatterns.DbValue.MatchUInt16(value);
      if (ushortValue != null)
        return ushortValue.Value;
      var shortValue = DbValuePatterns.DbValue.MatchInt16(value);
      if (shortValue != null)
        return (ulong)shortValue.Value;
      return AgensGraphHelpers.DbValueReaders.ReadUInt64(value, null);
    }

    public override string Write(ulong value, TypeConverterConfiguration config) => value.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// A Long while the value fits one, so that Read takes it back; a Number above that.
    /// </summary>
    public override Json.JsonValue ToJson(ulong value, TypeConverterConfiguration config) =>
      value <= long.MaxValue ? Json.JsonValue.NewLong((long)value) : Json.JsonValue.NewNumber(value);
    /// <summary>
    /// Decimal represents every ulong exactly, including 18446744073709551615, so no digits are
    /// lost.
    /// </summary>
    public override object ToDbValue(ulong value, TypeConverterConfiguration config) => (decimal)value;
    public override System.Collections.IEnumerable ToDbValueArray(IEnumerable<ulong> values, TypeConverterConfiguration config)
    {
      var ulongs = SeqModule.ToArray(values);
      var decimals = new decimal[ulongs.Length];
      // Each element widens implicitly, and a decimal[] is returned so the whole array takes the
      // same route as single values.
      for (int i = 0; i < decimals.Length; i++) decimals[i] = ulongs[i];
      return decimals;
    }
  }

  [Serializable]
  public class StringConverter : TypeConverter<string>
  {
    /// <summary>
    /// Text and JSON strings read as themselves, and both null forms as null. Any other value,
    /// including other JSON kinds, raises TypeConverterException.
    /// </summary>
    public override string Read(object value, TypeConverterConfiguration config)
    {
      var text = DbValuePatterns.DbValue.MatchString(value);
      if (text != null)
        return text.Value;
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (json != null && json.Value.IsString)
        return ((Json.JsonValue.String)json.Value).Item;
      if (DbValuePatterns.DbValue.MatchNull(value) != null || (json != null && json.Value.IsNull))
        return null;
      // The message is built with an F# printf format, where the value is printed with %A and the
      // type name with %s.
      throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform9(PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string, Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"))), value, typeof(string).Name));
    }

    /// <summary>
    /// Embedded single quotes are doubled before wrapping, so it's becomes 'it''s'.
    /// </summary>
    public override string Write(string value, TypeConverterConfiguration config) => "'" + value?.Replace("'", "''") + "'";
    public override Json.JsonValue ToJson(string value, TypeConverterConfiguration config) => Json.JsonValue.NewString(value);
    // Null string values are converted to DbNull
    public override object ToDbValue(string value, TypeConverterConfiguration config)
    {
      if (value != null) return value;
      return DBNull.Value;
    }
  }

  [Serializable]
  public class BoolConverter : TypeConverter<bool>
  {
    public override bool Read(object value, TypeConverterConfiguration config)
    {
      // A JSON boolean is checked before a native bool, and no null form is accepted, so a
      // database null throws.
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (json != null && json.Value.IsBoolean)
        return ((Json.JsonValue.Boolean)json.Value).Item;
      var boolValue = DbValuePatterns.DbValue.MatchBool(value);
      if (boolValue != null)
        return boolValue.Value;
      throw new TypeConverterException(string.Format("Cannot convert DbValue {0} to type '{1}'", value, typeof(bool).Name));
    }

    /// <summary>
    /// Lowercase literals are written here, unlike bool.ToString, which gives True and False.
    /// </summary>
    public override string Write(bool value, TypeConverterConfiguration config) => value ? "true" : "false";
    public override Json.JsonValue ToJson(bool value, TypeConverterConfiguration config) => Json.JsonValue.NewBoolean(value);
  }

  [Serializable]
  public class DoubleConverter : TypeConverter<double>
  {
    public override double Read(object value, TypeConverterConfiguration config)
    {
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      // JSON Float comes before native double; other forms go to ReadDouble.
      if (json != null && json.Value.IsFloat)
        return ((Json.JsonValue.Float)json.Value).Item;
      var doubleValue = DbValuePatterns.DbValue.MatchDouble(value);
      if (doubleValue != null)
        return doubleValue.Value;
      return AgensGraphHelpers.DbValueReaders.ReadDouble(value, null);
    }

    /// <summary>
    /// F6 writes fixed-point with six decimals, so 1.23456789 becomes 1.234568 and 1e-7 becomes
    /// 0.000000.
    /// </summary>
    public override string Write(double value, TypeConverterConfiguration config) => value.ToString("F6", CultureInfo.InvariantCulture);
    public override Json.JsonValue ToJson(double value, TypeConverterConfiguration config) => Json.JsonValue.NewFloat(value);
  }

  [Serializable]
  public class DecimalConverter : TypeConverter<decimal>
  {
    public override decimal Read(object value, TypeConverterConfiguration config)
    {
      // Native decimal is checked before JSON Number here, the reverse of the order in most
      // converters above.
      var decimalValue = DbValuePatterns.DbValue.MatchDecimal(value);
      if (decimalValue != null)
        return decimalValue.Value;
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (json != null && json.Value.IsNumber)
        return ((Json.JsonValue.Number)json.Value).Item;
      return AgensGraphHelpers.DbValueReaders.ReadDecimal(value, null);
    }

    public override string Write(decimal value, TypeConverterConfiguration config) => value.ToString(CultureInfo.InvariantCulture);
    public override Json.JsonValue ToJson(decimal value, TypeConverterConfiguration config) => Json.JsonValue.NewNumber(value);
  }

  [Serializable]
  public class SingleConverter : TypeConverter<float>
  {
    public override float Read(object value, TypeConverterConfiguration config)
    {
      // Native float is tried first; a JSON Float or a native double is then narrowed through
      // changeType.
      var singleValue = DbValuePatterns.DbValue.MatchSingle(value);
      if (singleValue != null)
        return singleValue.Value;
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (json != null && json.Value.IsFloat)
        return TypeHelpers.changeType<double, float>(((Json.JsonValue.Float)json.Value).Item);
      var doubleValue = DbValuePatterns.DbValue.MatchDouble(value);
      if (doubleValue != null)
        return TypeHelpers.changeType<double, float>(doubleValue.Value);
      return AgensGraphHelpers.DbValueReaders.ReadSingle(value, null);
    }

    /// <summary>
    /// Same F6 fixed-point text as DoubleConverter.
    /// </summary>
    public override string Write(float value, TypeConverterConfiguration config) => value.ToString("F6", CultureInfo.InvariantCulture);
    public override Json.JsonValue ToJson(float value, TypeConverterConfiguration config) => Json.JsonValue.NewFloat(value);
  }

  [Serializable]
  public class ByteConverter : TypeConverter<byte>
  {
    public override byte Read(object value, TypeConverterConfiguration config)
    {
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      // JSON Int and Long are accepted only up to byte.MaxValue; a larger value, such as 300,
      // skips both branches and goes on to the native byte match and then the exception.
      if (json != null && json.Value.IsInt)
      {
        var i = ((Json.JsonValue.Int)json.Value).Item;
        if (i <= byte.MaxValue) return TypeHelpers.changeType<int, byte>(i);
      }
      if (json != null && json.Value.IsLong)
      {
        var i = ((Json.JsonValue.Long)json.Value).Item;
        if (i <= byte.MaxValue) return (byte)i;
      }
      var byteValue = DbValuePatterns.DbValue.MatchByte(value);
      if (byteValue != null)
        return byteValue.Value;
      throw new TypeConverterException(string.Format("Cannot convert DbValue {0} to type '{1}'", value, typeof(byte).Name));
    }

    public override string Write(byte value, TypeConverterConfiguration config) => value.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// An Int is written, which the JSON Int branch of Read accepts back.
    /// </summary>
    public override Json.JsonValue ToJson(byte value, TypeConverterConfiguration config) => Json.JsonValue.NewInt((int)value);
  }

  [Serializable]
  public class CharConverter : TypeConverter<char>
  {
    public override char Read(object value, TypeConverterConfiguration config)
    {
      var json = DbValuePatterns.DbValue.MatchJsonValue(value);
      // A JSON Int up to 255 becomes the character with that code, so 65 reads as 'A'; other forms
      // go to ReadChar.
      if (json != null && json.Value.IsInt)
      {
        var i = ((Json.JsonValue.Int)json.Value).Item;
        if (i <= 255) return TypeHelpers.changeType<int, char>(i);
      }
      return AgensGraphHelpers.DbValueReaders.ReadChar(value, null);
    }

    /// <summary>
    /// The bare character is written with no quoting, unlike StringConverter.Write.
    /// </summary>
    public override string Write(char value, TypeConverterConfiguration config) => value.ToString();
    public override Json.JsonValue ToJson(char value, TypeConverterConfiguration config) => Json.JsonValue.NewString(value.ToString());
  }
}
