/*
 * Converts database and JSON values into CLR numbers, chars and time spans, and holds the small
 * function objects and lazy sequences that converter types use to map records, tuples, unions and
 * result sets to and from rows and JSON. The numeric and char readers try a fixed list of
 * DbValuePatterns matchers in order, take the first that fits, and raise TypeConverterException
 * with a message from one shared format string when none fits. The record, constructor-parameter,
 * tuple and union-field readers look a value up by name or index and fall back to the converter's
 * reading of DBNull.Value when that converter is optional. The sequence classes are iterator state
 * machines driven by an integer pc field, producing rows from an NpgsqlDataReader, array or
 * JSON-array elements, union fields or column names one at a time as they are requested. Interval
 * text becomes a TimeSpan through a regex match read by ReadTimeSpanMatch, with TimeSpan.TryParse
 * and XmlConvert as fallbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using FSharp.Data.AgensGraph;
using FSharp.Data.AgensGraph.Json;
using static FSharp.Data.AgensGraph.TypeHandling;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Reflection;
using Npgsql;
using NpgsqlTypes;
using ErrorFormatter = Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, string>>;
using ErrorFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, System.Tuple<object, string>>;

namespace AgensGraphHelpers {

  internal static partial class DbValueReaders {
    /// <summary>
    /// Maps CLR types to the SQL type names used for them, including graph types (edge, vertex,
    /// graphpath, graphid, event) and the text-search types. Unsigned types map to a wider signed
    /// SQL type: byte to smallint, ushort to integer, uint to bigint, ulong to numeric. The table
    /// is built once from a list of 24 pairs when the class is initialized, is hidden from debugger
    /// variable views, and has no entry for any type not listed here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly IDictionary<Type, string> SqlTypeNames = ExtraTopLevelOperators.CreateDictionary<Type, string>(ListModule.OfArray(new Tuple<Type, string>[] {
      Tuple.Create(typeof(byte), "smallint"),
      Tuple.Create(typeof(int), "integer"),
      Tuple.Create(typeof(short), "smallint"),
      Tuple.Create(typeof(long), "bigint"),
      Tuple.Create(typeof(uint), "bigint"),
      Tuple.Create(typeof(ushort), "integer"),
      Tuple.Create(typeof(decimal), "numeric"),
      Tuple.Create(typeof(ulong), "numeric"),
      Tuple.Create(typeof(double), "double precision"),
      Tuple.Create(typeof(float), "real"),
      Tuple.Create(typeof(string), "text"),
      Tuple.Create(typeof(DateTime), "timestamp"),
      Tuple.Create(typeof(TimeSpan), "interval"),
      Tuple.Create(typeof(JsonValue), "jsonb"),
      Tuple.Create(typeof(char), "char"),
      Tuple.Create(typeof(bool), "boolean"),
      Tuple.Create(typeof(RawEdge), "edge"),
      Tuple.Create(typeof(RawVertex), "vertex"),
      Tuple.Create(typeof(RawPath), "graphpath"),
      Tuple.Create(typeof(GraphId), "graphid"),
      Tuple.Create(typeof(Guid), "guid"),
      Tuple.Create(typeof(RawEvent), "event"),
      Tuple.Create(typeof(NpgsqlTsQuery), "tsquery"),
      Tuple.Create(typeof(NpgsqlTsVector), "tsvector")}));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int ConversionCount;

    /// <summary>
    /// Builds a fresh curried formatter from the format string on each call: applying it to a value
    /// and then to a type name yields the message, with %A printing the value in F# structured form
    /// and %s inserting the name. Every failure path in this class calls it and wraps the result in
    /// one of the numbered ObjectTransform classes before InvokeFast supplies both arguments.
    /// </summary>
    private static ErrorFormatter CreateErrorFormat() {
      return PrintfModule.PrintFormatToStringThen<ErrorFormatter>(new ErrorFormat("Cannot convert DbValue %A to type '%s'"));
    }

    /// <summary>
    /// Reads an int by trying matchers in a fixed order: int, long, byte, float, double, decimal,
    /// then null. The first matcher that returns Some decides the result, so a value two matchers
    /// could accept is read by the earlier one. Null yields 0 rather than an exception, any value
    /// no matcher accepts raises TypeConverterException, and the Unit argument is not read.
    /// </summary>
    internal static int ReadInt32(object value, Unit unitVar) {
      // Each Match call returns an F# option in which null is None, so a non-null result means the
      // pattern applied and its Value holds the extracted number.
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return int32Match.Value;
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      // A long is accepted only when it is at most int.MaxValue (2147483647); 3000000000, for
      // example, skips this branch and, unless a later matcher accepts it, ends in the exception
      // below.
      if (int64Match != null && int64Match.Value <= int.MaxValue) {
        return TypeHelpers.changeType<long, int>(int64Match.Value);
      }
      FSharpOption<byte> byteMatch = DbValuePatterns.DbValue.MatchByte(value);
      if (byteMatch != null) {
        return TypeHelpers.changeType<byte, int>(byteMatch.Value);
      }
      FSharpOption<float> singleMatch = DbValuePatterns.DbValue.MatchSingle(value);
      if (singleMatch != null) {
        return TypeHelpers.changeType<float, int>(singleMatch.Value);
      }
      FSharpOption<double> doubleMatch = DbValuePatterns.DbValue.MatchDouble(value);
      if (doubleMatch != null) {
        return TypeHelpers.changeType<double, int>(doubleMatch.Value);
      }
      FSharpOption<decimal> decimalMatch = DbValuePatterns.DbValue.MatchDecimal(value);
      if (decimalMatch != null) {
        return TypeHelpers.changeType<decimal, int>(decimalMatch.Value);
      }
      // Database null reads as 0, so for callers of this method a null column looks the same as a
      // stored zero.
      if (DbValuePatterns.DbValue.MatchNull(value) != null) {
        return 0;
      }
      // InvokeFast applies the formatter to the value and then to typeof(int).Name, which is
      // "Int32", so the message reads "Cannot convert DbValue <value> to type 'Int32'".
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform3(CreateErrorFormat()), value, typeof(int).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a short in the order ushort, JSON Int, int, long, byte, then null. Unlike ReadInt32 it
    /// looks inside JSON values and has no float, double or decimal test, so those kinds end in
    /// TypeConverterException unless one of the listed matchers accepts them.
    /// </summary>
    internal static short ReadInt16(object value, Unit unitVar) {
      // The ushort test comes first, so a value carried as ushort is turned into short by an
      // explicit C# cast rather than through changeType.
      FSharpOption<ushort> uint16Match = DbValuePatterns.DbValue.MatchUInt16(value);
      if (uint16Match != null) {
        return (short)uint16Match.Value;
      }
      // A JSON value counts here only when its case is Int; other JSON cases such as Long or
      // Number move on to the later tests.
      FSharpOption<JsonValue> jsonMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonMatch != null && jsonMatch.Value.IsInt) {
        return (short)((JsonValue.Int)jsonMatch.Value).Item;
      }
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return (short)int32Match.Value;
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      // As in ReadInt32, only longs no greater than int.MaxValue reach changeType; larger ones
      // fall through toward the exception.
      if (int64Match != null && int64Match.Value <= int.MaxValue) {
        return TypeHelpers.changeType<long, short>(int64Match.Value);
      }
      FSharpOption<byte> byteMatch = DbValuePatterns.DbValue.MatchByte(value);
      if (byteMatch != null) {
        return TypeHelpers.changeType<byte, short>(byteMatch.Value);
      }
      // Null reads as 0; the error message below names the type 'Int16'.
      if (DbValuePatterns.DbValue.MatchNull(value) != null) {
        return 0;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform4(CreateErrorFormat()), value, typeof(short).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a uint from a JSON Long, a long, a byte or null (as 0u), in that order. There is no
    /// int or JSON Int test, so such input is read only if one of these matchers also accepts it;
    /// otherwise TypeConverterException names the type 'UInt32'.
    /// </summary>
    internal static uint ReadUInt32(object value, Unit unitVar) {
      FSharpOption<JsonValue> jsonMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonMatch != null && jsonMatch.Value.IsLong) {
        return (uint)((JsonValue.Long)jsonMatch.Value).Item;
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      if (int64Match != null) {
        return (uint)int64Match.Value;
      }
      FSharpOption<byte> byteMatch = DbValuePatterns.DbValue.MatchByte(value);
      if (byteMatch != null) {
        return TypeHelpers.changeType<byte, uint>(byteMatch.Value);
      }
      if (DbValuePatterns.DbValue.MatchNull(value) != null) {
        return 0u;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform6(CreateErrorFormat()), value, typeof(uint).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a ushort trying JSON Int, int, JSON Long, long, byte and null in turn, with the plain
    /// int test placed between the two JSON tests. Each JSON test calls MatchJsonValue afresh. A
    /// byte widens to ushort implicitly, and null gives 0.
    /// </summary>
    internal static ushort ReadUInt16(object value, Unit unitVar) {
      FSharpOption<JsonValue> jsonMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonMatch != null && jsonMatch.Value.IsInt) {
        return (ushort)((JsonValue.Int)jsonMatch.Value).Item;
      }
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return (ushort)int32Match.Value;
      }
      FSharpOption<JsonValue> jsonLongMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonLongMatch != null && jsonLongMatch.Value.IsLong) {
        return (ushort)((JsonValue.Long)jsonLongMatch.Value).Item;
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      if (int64Match != null) {
        return (ushort)int64Match.Value;
      }
      FSharpOption<byte> byteMatch = DbValuePatterns.DbValue.MatchByte(value);
      if (byteMatch != null) {
        return byteMatch.Value;
      }
      if (DbValuePatterns.DbValue.MatchNull(value) != null) {
        return 0;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform7(CreateErrorFormat()), value, typeof(ushort).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a ulong in the order JSON Int, int, JSON Long, long, decimal, byte, null. Decimals go
    /// through changeType while the integer kinds use explicit C# casts; null gives 0ul and
    /// anything else raises TypeConverterException naming 'UInt64'.
    /// </summary>
    internal static ulong ReadUInt64(object value, Unit unitVar) {
      FSharpOption<JsonValue> jsonMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonMatch != null && jsonMatch.Value.IsInt) {
        return (ulong)((JsonValue.Int)jsonMatch.Value).Item;
      }
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return (ulong)int32Match.Value;
      }
      FSharpOption<JsonValue> jsonLongMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonLongMatch != null && jsonLongMatch.Value.IsLong) {
        return (ulong)((JsonValue.Long)jsonLongMatch.Value).Item;
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      if (int64Match != null) {
        return (ulong)int64Match.Value;
      }
      FSharpOption<decimal> decimalMatch = DbValuePatterns.DbValue.MatchDecimal(value);
      if (decimalMatch != null) {
        return TypeHelpers.changeType<decimal, ulong>(decimalMatch.Value);
      }
      // The byte is cast to uint and then widens implicitly to ulong, so 200 becomes 200ul.
      FSharpOption<byte> byteMatch = DbValuePatterns.DbValue.MatchByte(value);
      if (byteMatch != null) {
        return (uint)byteMatch.Value;
      }
      if (DbValuePatterns.DbValue.MatchNull(value) != null) {
        return 0ul;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform8(CreateErrorFormat()), value, typeof(ulong).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a decimal in the order JSON Long, JSON Int, int, long, JSON Number, with the integer
    /// kinds converted through changeType. There is no null test, so a null value ends in
    /// TypeConverterException naming 'Decimal' unless one of these matchers accepts it.
    /// </summary>
    internal static decimal ReadDecimal(object value, Unit unitVar) {
      FSharpOption<JsonValue> jsonLongMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonLongMatch != null && jsonLongMatch.Value.IsLong) {
        return TypeHelpers.changeType<long, decimal>(((JsonValue.Long)jsonLongMatch.Value).Item);
      }
      FSharpOption<JsonValue> jsonIntMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonIntMatch != null && jsonIntMatch.Value.IsInt) {
        return TypeHelpers.changeType<int, decimal>(((JsonValue.Int)jsonIntMatch.Value).Item);
      }
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return TypeHelpers.changeType<int, decimal>(int32Match.Value);
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      if (int64Match != null) {
        return TypeHelpers.changeType<long, decimal>(int64Match.Value);
      }
      // The JSON Number case already carries a decimal and is returned as is; it is tested last,
      // so a JSON Long or Int is converted through changeType before this branch is reached.
      FSharpOption<JsonValue> jsonNumberMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonNumberMatch != null && jsonNumberMatch.Value.IsNumber) {
        return ((JsonValue.Number)jsonNumberMatch.Value).Item;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform12(CreateErrorFormat()), value, typeof(decimal).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a float in the order JSON Number, decimal, int, JSON Int, long, then the three special
    /// values. Decimal sources, JSON or plain, go through changeType, as do the integer kinds.
    /// </summary>
    internal static float ReadSingle(object value, Unit unitVar) {
      FSharpOption<JsonValue> jsonMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonMatch != null && jsonMatch.Value.IsNumber) {
        return TypeHelpers.changeType<decimal, float>(((JsonValue.Number)jsonMatch.Value).Item);
      }
      FSharpOption<decimal> decimalMatch = DbValuePatterns.DbValue.MatchDecimal(value);
      if (decimalMatch != null) {
        return TypeHelpers.changeType<decimal, float>(decimalMatch.Value);
      }
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return TypeHelpers.changeType<int, float>(int32Match.Value);
      }
      FSharpOption<JsonValue> jsonIntMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonIntMatch != null && jsonIntMatch.Value.IsInt) {
        return TypeHelpers.changeType<int, float>(((JsonValue.Int)jsonIntMatch.Value).Item);
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      if (int64Match != null) {
        return TypeHelpers.changeType<long, float>(int64Match.Value);
      }
      // The infinity and NaN helpers also return options, with non-null meaning the value is that
      // special value. They run after the numeric tests, so a value a numeric matcher accepts
      // never reaches them; with no null test, null raises TypeConverterException naming 'Single'
      // unless a helper or matcher accepts it.
      if (TypeHelpers.IsPositiveInfinityValue<object>(value) != null) {
        return float.PositiveInfinity;
      }
      if (TypeHelpers.IsNegativeInfinityValue<object>(value) != null) {
        return float.NegativeInfinity;
      }
      if (TypeHelpers.IsNaNValue<object>(value) != null) {
        return float.NaN;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform13(CreateErrorFormat()), value, typeof(float).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Same order as ReadSingle, with a JSON Long and a float after the Int64 test.
    /// </summary>
    internal static double ReadDouble(object value, Unit unitVar) {
      // ReadDouble fetches the JSON match once and reuses it for the Number, Int and Long cases,
      // whereas the other readers call MatchJsonValue again for each JSON case.
      FSharpOption<JsonValue> jsonMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonMatch != null && jsonMatch.Value.IsNumber) {
        return TypeHelpers.changeType<decimal, double>(((JsonValue.Number)jsonMatch.Value).Item);
      }
      FSharpOption<decimal> decimalMatch = DbValuePatterns.DbValue.MatchDecimal(value);
      if (decimalMatch != null) {
        return TypeHelpers.changeType<decimal, double>(decimalMatch.Value);
      }
      FSharpOption<int> int32Match = DbValuePatterns.DbValue.MatchInt(value);
      if (int32Match != null) {
        return TypeHelpers.changeType<int, double>(int32Match.Value);
      }
      if (jsonMatch != null && jsonMatch.Value.IsInt) {
        return TypeHelpers.changeType<int, double>(((JsonValue.Int)jsonMatch.Value).Item);
      }
      FSharpOption<long> int64Match = DbValuePatterns.DbValue.MatchLong(value);
      if (int64Match != null) {
        return TypeHelpers.changeType<long, double>(int64Match.Value);
      }
      if (jsonMatch != null && jsonMatch.Value.IsLong) {
        return TypeHelpers.changeType<long, double>(((JsonValue.Long)jsonMatch.Value).Item);
      }
      FSharpOption<float> singleMatch = DbValuePatterns.DbValue.MatchSingle(value);
      if (singleMatch != null) {
        return TypeHelpers.changeType<float, double>(singleMatch.Value);
      }
      // Special values come last, mapped to their double counterparts, and as in ReadSingle there
      // is no branch for null.
      if (TypeHelpers.IsPositiveInfinityValue<object>(value) != null) {
        return double.PositiveInfinity;
      }
      if (TypeHelpers.IsNegativeInfinityValue<object>(value) != null) {
        return double.NegativeInfinity;
      }
      if (TypeHelpers.IsNaNValue<object>(value) != null) {
        return double.NaN;
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform11(CreateErrorFormat()), value, typeof(double).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Reads a char from a JSON Long no greater than 255, a JSON String, a plain string, a char or
    /// a byte, in that order. Strings go through char.Parse, which throws FormatException unless
    /// the string has exactly one character, so "ab" or "" fails there rather than reaching
    /// TypeConverterException.
    /// </summary>
    internal static char ReadChar(object value, Unit unitVar) {
      FSharpOption<JsonValue> jsonLongMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonLongMatch != null && jsonLongMatch.Value.IsLong) {
        JsonValue.Long longValue = (JsonValue.Long)jsonLongMatch.Value;
        // A JSON Long above 255, e.g. 300, does not return here and moves on to the later tests.
        if (longValue.Item <= 255L) {
          return TypeHelpers.changeType<long, char>(longValue.Item);
        }
      }
      FSharpOption<JsonValue> jsonStringMatch = DbValuePatterns.DbValue.MatchJsonValue(value);
      if (jsonStringMatch != null && jsonStringMatch.Value.IsString) {
        return char.Parse(((JsonValue.String)jsonStringMatch.Value).Item);
      }
      FSharpOption<string> stringMatch = DbValuePatterns.DbValue.MatchString(value);
      if (stringMatch != null) {
        return char.Parse(stringMatch.Value);
      }
      FSharpOption<char> charMatch = DbValuePatterns.DbValue.MatchChar(value);
      if (charMatch != null) {
        return charMatch.Value;
      }
      FSharpOption<byte> byteMatch = DbValuePatterns.DbValue.MatchByte(value);
      if (byteMatch != null) {
        return TypeHelpers.changeType<byte, char>(byteMatch.Value);
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform15(CreateErrorFormat()), value, typeof(char).Name);
      throw new TypeConverterException(err);
    }

    /// <summary>
    /// Pairs a name, first letter lowered by TypeHelpers.lowerCaseFirstLetter, with a JSON value
    /// boxed as object, the same Tuple&lt;string, object&gt; shape that ReadCtorParameter and
    /// ReadFieldValue search. MakeObjectPair and MakeStringJsonPair build the same tuple but keep
    /// the name unchanged.
    /// </summary>
    internal static Tuple<string, object> MakeFieldPair(string name, JsonValue json) {
      return new Tuple<string, object>(TypeHelpers.lowerCaseFirstLetter(name), (object)json);
    }

    /// <summary>
    /// Reads one property of value by reflection, converts it to JSON with the property's converter
    /// under config, and keys it by the property name with its first letter lowered.
    /// PropertyJsonPairer does the same after checking CanRead; here the property must have a
    /// getter, since GetValue on one without a getter throws.
    /// </summary>
    internal static Tuple<string, JsonValue> MakePropertyJsonPair<T>(T value, TypeConverterConfiguration config, PropertyInfo property, TypeConverter converter) {
      object propertyValue = property.GetValue((object)value);
      JsonValue json = converter.ToJsonUntyped(propertyValue, config);
      return new Tuple<string, JsonValue>(TypeHelpers.lowerCaseFirstLetter(property.Name), json);
    }

    /// <summary>
    /// Supplies one record field value: finds the property's name among names, comparing ordinally
    /// and ignoring case, and reads the map entry stored under the spelling found. A property with
    /// no matching name is read from DBNull.Value when its converter is optional, and otherwise
    /// raises TypeConverterException.
    /// </summary>
    internal static object ReadRecordField(TypeConverterConfiguration config, FSharpMap<string, object> recordFields, string[] names, PropertyInfo property, TypeConverter converter) {
      MemberInfo member = property;
      FSharpOption<string> nameMatch = SeqModule.TryFind<string>(new MemberNameMatcher(member), names);
      // An optional converter turns a missing name into whatever it reads from DBNull.Value, so an
      // absent column does not fail for optional members.
      if (nameMatch == null) {
        if (converter.IsOptional) {
          return converter.ReadUntyped(DBNull.Value, config);
        }
        string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform17(CreateErrorFormat()), nameMatch, typeof(object).Name);
        throw new TypeConverterException(err);
      }
      // The key is the spelling found in names, e.g. "firstname" for a property FirstName, so the
      // map must be keyed by those same spellings; the FSharpMap indexer throws
      // KeyNotFoundException for a key it lacks.
      return converter.ReadUntyped(recordFields[nameMatch.Value], config);
    }

    internal static Tuple<string, object> MakeObjectPair(string name, JsonValue json) {
      return new Tuple<string, object>(name, (object)json);
    }

    /// <summary>
    /// Same lookup-and-fallback rule as ReadRecordField, but for a constructor parameter: the
    /// owning PocoConverter's tryResolverParameter picks the matching pair from the row, and the
    /// pair's second item is read with the parameter's converter.
    /// </summary>
    internal static object ReadCtorParameter<T>(PocoConverter<T> @this, TypeConverterConfiguration config, Tuple<string, object>[] recordFields, ParameterInfo parameter, TypeConverter converter) {
      FSharpOption<Tuple<string, object>> fieldMatch = @this.tryResolverParameter(parameter.Name, recordFields);
      if (fieldMatch == null) {
        if (converter.IsOptional) {
          return converter.ReadUntyped(DBNull.Value, config);
        }
        string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform19(CreateErrorFormat()), fieldMatch, typeof(object).Name);
        throw new TypeConverterException(err);
      }
      return converter.ReadUntyped(fieldMatch.Value.Item2, config);
    }

    /// <summary>
    /// Reads the tuple element at index from items. When items is shorter, e.g. two items and index
    /// 2, an optional converter reads DBNull.Value in its place and any other converter raises
    /// TypeConverterException, whose message shows the whole tuple value rather than the missing
    /// element.
    /// </summary>
    internal static object ReadTupleItem(object value, TypeConverterConfiguration config, object[] items, int index, TypeConverter converter) {
      if (items.Length > index) {
        return converter.ReadUntyped(items[index], config);
      }
      if (converter.IsOptional) {
        return converter.ReadUntyped(DBNull.Value, config);
      }
      string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform21(CreateErrorFormat()), value, typeof(object).Name);
      throw new TypeConverterException(err);
    }

    internal static object[] ReadTupleItems<T>(TupleConverter<T> @this, object value, TypeConverterConfiguration config, object[] items) {
      Tuple<int, TypeConverter>[] converters = @this.converters;
      // A null converters array is reported as ArgumentNullException with parameter name "array"
      // before anything is read.
      if (converters == null) {
        throw new ArgumentNullException("array");
      }
      object[] result = new object[converters.Length];
      for (int i = 0; i < result.Length; i++) {
        Tuple<int, TypeConverter> entry = converters[i];
        result[i] = ReadTupleItem(value, config, items, entry.Item1, entry.Item2);
      }
      return result;
    }

    /// <summary>
    /// Writes one tuple element to JSON with the converter in the pair; the stored index is not
    /// used, so the caller decides which element goes with which converter.
    /// </summary>
    internal static JsonValue WriteTupleItemJson(TypeConverterConfiguration config, object item, Tuple<int, TypeConverter> converter) {
      return converter.Item2.ToJsonUntyped(item, config);
    }

    /// <summary>
    /// Reads a union field by name: FieldValueFinder returns the value of a pair whose name equals
    /// the field's name under invariant culture ignoring case, and TryPick stops at the first such
    /// pair, so with duplicate names the earlier pair wins. A missing field follows the
    /// optional-converter fallback used by the other readers.
    /// </summary>
    internal static object ReadFieldValue(TypeConverterConfiguration config, Tuple<string, object>[] pairs, FieldMetadata field) {
      FSharpOption<object> valueMatch = SeqModule.TryPick<Tuple<string, object>, object>(new FieldValueFinder(field), pairs);
      if (valueMatch == null) {
        if (field.converter.IsOptional) {
          return field.converter.ReadUntyped(DBNull.Value, config);
        }
        string err = FSharpFunc<object, string>.InvokeFast<string>(new ObjectTransform22(CreateErrorFormat()), valueMatch, typeof(object).Name);
        throw new TypeConverterException(err);
      }
      return field.converter.ReadUntyped(valueMatch.Value, config);
    }

    internal static Tuple<string, object> MakeStringJsonPair(string name, JsonValue json) {
      return new Tuple<string, object>(name, (object)json);
    }

    /// <summary>
    /// Returns a curried function for ArrayModule.MapIndexed that pairs the value at position i
    /// with the first item of fields[i], dropping the second item. fields needs at least as many
    /// entries as there are values to map, or IndexOutOfRangeException is thrown.
    /// </summary>
    internal static FSharpFunc<int, FSharpFunc<TValue, Tuple<string, TValue>>> IndexedFieldPairs<TValue>(Tuple<string, string>[] fields) {
      return new IndexedFieldPairer<TValue>(fields);
    }

    /// <summary>
    /// Builds one optional regex piece that captures a signed integer in a group named name,
    /// followed by whitespace and part. For name "days" and part "day" the result is
    /// ((?&lt;days&gt;([+-]?\d+))\s+day)?, which matches "-3 day" with "-3" in the days group, or
    /// matches nothing; part is inserted unescaped, so any regex metacharacters in it keep their
    /// meaning.
    /// </summary>
    internal static string BuildNamedPartPattern(string name, string part) {
      FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("((?<%s>([+-]?\\d+))\\s+%s)?"));
      return FSharpFunc<string, string>.InvokeFast<string>(new StringPairFormatter(format), name, part);
    }

    /// <summary>
    /// Builds a TimeSpan from a match of the interval pattern: a year counts 365 days and a month
    /// 30 days, and the sign of the time part applies to the time part only. Missing parts are 0.
    /// </summary>
    internal static TimeSpan ReadTimeSpanMatch(Match match, Unit unitVar) {
      // IntervalPartReader reads a named group as an int, giving 0 when that group did not take
      // part in the match.
      FSharpFunc<string, int> part = new IntervalPartReader(match);
      // Seconds may be fractional and are parsed as a double with the invariant culture, so "6.5"
      // means six and a half seconds whatever the current culture.
      TimeSpan time = new TimeSpan(part.Invoke("hours"), part.Invoke("minutes"), 0)
        + TimeSpan.FromSeconds(match.Groups["seconds"].Success ? double.Parse(match.Groups["seconds"].Value, System.Globalization.CultureInfo.InvariantCulture) : 0.0);
      if (match.Groups["sign"].Value == "-") {
        time = time.Negate();
      }
      // Worked example: years 1, months 2, days 3, hours 4, minutes 5, seconds 6.5 and sign "-"
      // give a time part of 04:05:06.5, negated; the day part is 365 + 60 + 3 = 428 days, and the
      // sum is 427 days 19:54:53.5.
      return TimeSpan.FromDays(part.Invoke("years") * 365 + part.Invoke("months") * 30 + part.Invoke("days")) + time;
    }

    /// <summary>
    /// A function object that closes over one Match; ReadTimeSpanMatch invokes it once per part
    /// name.
    /// </summary>
    internal sealed class IntervalPartReader : FSharpFunc<string, int> {
      public Match match;
      internal IntervalPartReader(Match match) { this.match = match; }
      public override int Invoke(string name) {
        Group group = match.Groups[name];
        // A name the pattern lacks behaves like an unmatched group with Success false, so it also
        // reads as 0; matched text is parsed with the invariant culture, and int.Parse throws
        // OverflowException for digits beyond int range.
        return group.Success ? int.Parse(group.Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
      }
    }

    /// <summary>
    /// StringTransformN and ObjectTransformN come in numbered pairs with the same bodies:
    /// ObjectTransform applies its inner formatter to the value and wraps the resulting
    /// string-to-string function in the matching StringTransform, which passes the type name on
    /// unchanged. The pair lets InvokeFast apply the value and the type name as two separate
    /// arguments.
    /// </summary>
    internal sealed class StringTransform1 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform1(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform1 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform1(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform1(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// TypeNameMapperN classes are stateless function objects that forward a CLR type to
    /// ParameterMapping.typeMapper; all the numbered copies behave alike.
    /// </summary>
    internal sealed class TypeNameMapper1 : FSharpFunc<Type, string> {
      internal TypeNameMapper1() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform2 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform2(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform2 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform2(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform2(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper2 : FSharpFunc<Type, string> {
      internal TypeNameMapper2() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform3 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform3(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadInt32 formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform3 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform3(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform3(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper3 : FSharpFunc<Type, string> {
      internal TypeNameMapper3() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform4 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform4(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadInt16 formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform4 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform4(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform4(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper4 : FSharpFunc<Type, string> {
      internal TypeNameMapper4() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform5 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform5(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform5 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform5(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform5(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper5 : FSharpFunc<Type, string> {
      internal TypeNameMapper5() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform6 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform6(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadUInt32 formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform6 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform6(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform6(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper6 : FSharpFunc<Type, string> {
      internal TypeNameMapper6() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform7 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform7(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadUInt16 formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform7 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform7(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform7(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper7 : FSharpFunc<Type, string> {
      internal TypeNameMapper7() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform8 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform8(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadUInt64 formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform8 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform8(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform8(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper8 : FSharpFunc<Type, string> {
      internal TypeNameMapper8() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform9 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform9(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform9 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform9(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform9(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper9 : FSharpFunc<Type, string> {
      internal TypeNameMapper9() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform10 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform10(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform10 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform10(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform10(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper10 : FSharpFunc<Type, string> {
      internal TypeNameMapper10() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform11 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform11(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadDouble formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform11 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform11(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform11(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper11 : FSharpFunc<Type, string> {
      internal TypeNameMapper11() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform12 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform12(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadDecimal formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform12 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform12(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform12(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper12 : FSharpFunc<Type, string> {
      internal TypeNameMapper12() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform13 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform13(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadSingle formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform13 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform13(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform13(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper13 : FSharpFunc<Type, string> {
      internal TypeNameMapper13() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform14 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform14(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform14 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform14(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform14(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper14 : FSharpFunc<Type, string> {
      internal TypeNameMapper14() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform15 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform15(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadChar formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform15 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform15(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform15(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper15 : FSharpFunc<Type, string> {
      internal TypeNameMapper15() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    /// <summary>
    /// Applies the option converter's inner typeConverter to a present value, writing it as a
    /// string under the captured config. There is no constructor, so both fields are set by an
    /// object initializer and must be set before Invoke runs.
    /// </summary>
    internal sealed class OptionWriter<T> : FSharpFunc<T, string> {
      public OptionConverter<T> @this;
      public TypeConverterConfiguration config;
      public override string Invoke(T value) {
        return this.@this.typeConverter.Write(value, config);
      }
    }

    /// <summary>
    /// Same pattern as OptionWriter, producing the inner value's JSON.
    /// </summary>
    internal sealed class OptionJsonWriter<T> : FSharpFunc<T, JsonValue> {
      public OptionConverter<T> @this;
      public TypeConverterConfiguration config;
      public override JsonValue Invoke(T value) {
        return this.@this.typeConverter.ToJson(value, config);
      }
    }

    /// <summary>
    /// Same pattern as OptionWriter, producing the inner value's database value.
    /// </summary>
    internal sealed class OptionDbWriter<T> : FSharpFunc<T, object> {
      public OptionConverter<T> @this;
      public TypeConverterConfiguration config;
      public override object Invoke(T value) {
        return this.@this.typeConverter.ToDbValue(value, config);
      }
    }

    internal sealed class TypeNameMapper16 : FSharpFunc<Type, string> {
      internal TypeNameMapper16() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper17 : FSharpFunc<Type, string> {
      internal TypeNameMapper17() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper18 : FSharpFunc<Type, string> {
      internal TypeNameMapper18() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper19 : FSharpFunc<Type, string> {
      internal TypeNameMapper19() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper20 : FSharpFunc<Type, string> {
      internal TypeNameMapper20() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper21 : FSharpFunc<Type, string> {
      internal TypeNameMapper21() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    /// <summary>
    /// MapFromPairs1 and MapFromPairs2 build an F# map from name/value pairs; when a name repeats,
    /// the later pair replaces the earlier one, and keys compare ordinally, so "Id" and "id" stay
    /// distinct keys.
    /// </summary>
    internal sealed class MapFromPairs1 : FSharpFunc<Tuple<string, object>[], FSharpMap<string, object>> {
      internal MapFromPairs1() { }
      public override FSharpMap<string, object> Invoke(Tuple<string, object>[] elements) {
        return MapModule.OfArray<string, object>(elements);
      }
    }

    internal sealed class MapFromPairs2 : FSharpFunc<Tuple<string, object>[], FSharpMap<string, object>> {
      internal MapFromPairs2() { }
      public override FSharpMap<string, object> Invoke(Tuple<string, object>[] elements) {
        return MapModule.OfArray<string, object>(elements);
      }
    }

    internal sealed class StringTransform16 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform16(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform16 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform16(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform16(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// Predicate for SeqModule.TryFind in ReadRecordField: true when the member's name equals the
    /// candidate under ordinal comparison ignoring case.
    /// </summary>
    internal sealed class MemberNameMatcher : FSharpFunc<string, bool> {
      public MemberInfo info;
      internal MemberNameMatcher(MemberInfo info) { this.info = info; }
      public override bool Invoke(string name) {
        return info.Name.Equals(name, StringComparison.OrdinalIgnoreCase);
      }
    }

    internal sealed class StringTransform17 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform17(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadRecordField formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform17 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform17(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform17(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper22 : FSharpFunc<Type, string> {
      internal TypeNameMapper22() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    /// <summary>
    /// Selects the properties to assign after construction: those with a setter whose name
    /// ctorParamExists does not report as a constructor parameter. Read-only properties are always
    /// rejected, whatever their names.
    /// </summary>
    internal sealed class PropertyWritableFilter<T> : FSharpFunc<Tuple<PropertyInfo, TypeConverter>, bool> {
      public PocoConverter<T> @this;
      public override bool Invoke(Tuple<PropertyInfo, TypeConverter> pair) {
        PropertyInfo property = pair.Item1;
        if (property.CanWrite) {
          return !this.@this.ctorParamExists(property.Name);
        }
        return false;
      }
    }

    internal sealed class StringTransform18 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform18(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform18 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform18(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform18(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// Chooser-style function: for a readable property it returns Some of the lowered-first-letter
    /// name and the property's JSON; for a property without a getter it returns null, which is
    /// None, so that property is left out.
    /// </summary>
    internal sealed class PropertyJsonPairer<T> : FSharpFunc<Tuple<PropertyInfo, TypeConverter>, FSharpOption<Tuple<string, JsonValue>>> {
      public T value;
      public TypeConverterConfiguration config;
      internal PropertyJsonPairer(T value, TypeConverterConfiguration config) {
        this.value = value;
        this.config = config;
      }
      public override FSharpOption<Tuple<string, JsonValue>> Invoke(Tuple<PropertyInfo, TypeConverter> pair) {
        PropertyInfo property = pair.Item1;
        TypeConverter converter = pair.Item2;
        if (property.CanRead) {
          object propertyValue = property.GetValue((object)value);
          JsonValue json = converter.ToJsonUntyped(propertyValue, config);
          string name = TypeHelpers.lowerCaseFirstLetter(property.Name);
          return FSharpOption<Tuple<string, JsonValue>>.Some(new Tuple<string, JsonValue>(name, json));
        }
        return null;
      }
    }

    /// <summary>
    /// ShapeArityGetter and ShapeIsPublicGetter project a shape constructor's Arity and IsPublic so
    /// they can be passed where a function value is needed.
    /// </summary>
    internal sealed class ShapeArityGetter : FSharpFunc<IShapeConstructor, int> {
      internal ShapeArityGetter() { }
      public override int Invoke(IShapeConstructor shape) { return shape.Arity; }
    }

    internal sealed class ShapeIsPublicGetter : FSharpFunc<IShapeConstructor, bool> {
      internal ShapeIsPublicGetter() { }
      public override bool Invoke(IShapeConstructor shape) { return shape.IsPublic; }
    }

    /// <summary>
    /// Compares a pair's name to target under invariant culture ignoring case; target must not be
    /// null, since Equals is called on it.
    /// </summary>
    internal sealed class TagNameMatcher : FSharpFunc<Tuple<string, object>, bool> {
      public string target;
      internal TagNameMatcher(string target) { this.target = target; }
      public override bool Invoke(Tuple<string, object> pair) {
        return target.Equals(pair.Item1, StringComparison.InvariantCultureIgnoreCase);
      }
    }

    /// <summary>
    /// Matches a constructor parameter by name, ignoring case under the invariant culture, which
    /// can differ for some non-ASCII letters from the ordinal ignore-case rule used by
    /// MemberNameMatcher and CaseNameMatcher.
    /// </summary>
    internal sealed class ParameterNameMatcher : FSharpFunc<Tuple<ParameterInfo, TypeConverter>, bool> {
      public string name;
      internal ParameterNameMatcher(string name) { this.name = name; }
      public override bool Invoke(Tuple<ParameterInfo, TypeConverter> pair) {
        ParameterInfo parameter = pair.Item1;
        return parameter.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
      }
    }

    internal sealed class StringTransform19 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform19(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadCtorParameter formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform19 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform19(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform19(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper23 : FSharpFunc<Type, string> {
      internal TypeNameMapper23() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeConverterLookup : OptimizedClosures.FSharpFunc<int, Type, Tuple<int, TypeConverter>> {
      public TypeManager manager;
      internal TypeConverterLookup(TypeManager manager) { this.manager = manager; }
      public override Tuple<int, TypeConverter> Invoke(int i, Type typ) {
        return new Tuple<int, TypeConverter>(i, manager.GetConverterUntyped(typ));
      }
    }

    internal sealed class StringTransform20 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform20(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform20 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform20(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform20(Inner.Invoke(arg)); }
    }

    internal sealed class StringTransform21 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform21(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadTupleItem formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform21 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform21(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform21(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// Lazy sequence of FieldMetadata, one per field of a union case, each carrying the converter
    /// manager gives for the field's property type. pc tracks progress: 0 not started, 1 enumerator
    /// obtained, 2 an item was produced, 3 finished. Fields and converters are fetched only as the
    /// sequence is enumerated.
    /// </summary>
    internal sealed class FieldMetadataSequence : GeneratedSequenceBase<FieldMetadata> {
      public UnionCaseInfo caseInfo;
      public TypeManager manager;
      public IEnumerator<PropertyInfo> @enum;
      public int pc;
      public FieldMetadata current;

      public FieldMetadataSequence(UnionCaseInfo caseInfo, TypeManager manager, IEnumerator<PropertyInfo> @enum, int pc, FieldMetadata current) {
        this.caseInfo = caseInfo;
        this.manager = manager;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<FieldMetadata> next) {
        // iterating is decided before pc changes, so a first call (pc 0) both opens the enumerator
        // and tries the first item.
        bool iterating = pc == 0 || pc == 2;
        if (pc == 0) {
          // GetFields is called on each fresh enumeration, not when the sequence object is
          // created.
          @enum = ((IEnumerable<PropertyInfo>)caseInfo.GetFields()).GetEnumerator();
          pc = 1;
        }
        if (iterating && @enum.MoveNext()) {
          PropertyInfo property = @enum.Current;
          pc = 2;
          current = new FieldMetadata(manager.GetConverterUntyped(property.PropertyType), property);
          // Returning 1 hands current to the caller as the next item; returning 0 below signals
          // the end.
          return 1;
        }
        // On exhaustion the enumerator is disposed once and cleared; later calls find pc 3 and
        // skip the disposal.
        if (pc != 3) {
          pc = 3;
          @enum?.Dispose();
          @enum = null;
        }
        current = null;
        return 0;
      }

      /// <summary>
      /// Ends an enumeration early: disposes the field enumerator if one is open and moves to state
      /// 3. pc is set to 3 before Dispose, so a throwing Dispose is not retried; the loop ends and
      /// the saved exception is rethrown afterward.
      /// </summary>
      public override void Close() {
        Exception error = null;
        while (pc != 3) {
          try {
            if (pc == 1 || pc == 2) {
              pc = 3;
              @enum?.Dispose();
            }
            pc = 3;
            current = null;
          } catch (Exception e) {
            error = e;
          }
        }
        if (error != null) {
          throw error;
        }
      }

      /// <summary>
      /// True only in states 1 and 2, when an enumerator is open and Close has something to
      /// release.
      /// </summary>
      public override bool CheckClose {
        get { return pc != 0 && pc != 3; }
      }

      public override FieldMetadata LastGenerated {
        get { return current; }
      }

      /// <summary>
      /// Each new enumeration starts from state 0 with the same case and manager, so repeated
      /// enumeration reads the fields again.
      /// </summary>
      public override IEnumerator<FieldMetadata> GetFreshEnumerator() {
        return new FieldMetadataSequence(caseInfo, manager, null, 0, null);
      }
    }

    /// <summary>
    /// Picker for ReadFieldValue: returns Some of the pair's value when its name equals the field's
    /// name under invariant culture ignoring case, and null (None) otherwise.
    /// </summary>
    internal sealed class FieldValueFinder : FSharpFunc<Tuple<string, object>, FSharpOption<object>> {
      public FieldMetadata field;
      internal FieldValueFinder(FieldMetadata field) { this.field = field; }
      public override FSharpOption<object> Invoke(Tuple<string, object> pair) {
        string name = pair.Item1;
        object value = pair.Item2;
        if (field.fieldInfo.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
          return FSharpOption<object>.Some(value);
        }
        return null;
      }
    }

    internal sealed class StringTransform22 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform22(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// ReadFieldValue formats its failure message through this pair.
    /// </summary>
    internal sealed class ObjectTransform22 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform22(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform22(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// True for a union case schema that lists no fields.
    /// </summary>
    internal sealed class CaseHasNoFields<T> : FSharpFunc<UnionCaseSchema<T>, bool> {
      internal CaseHasNoFields() { }
      public override bool Invoke(UnionCaseSchema<T> caseSchema) {
        return caseSchema.fields.Length == 0;
      }
    }

    internal sealed class StringTransform23 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform23(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform23 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform23(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform23(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// Finds the schema for a given union case using F# generic equality on UnionCaseInfo.
    /// </summary>
    internal sealed class CaseMatcher<T> : FSharpFunc<UnionCaseSchema<T>, bool> {
      public UnionCaseInfo @case;
      internal CaseMatcher(UnionCaseInfo @case) { this.@case = @case; }
      public override bool Invoke(UnionCaseSchema<T> schema) {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<UnionCaseInfo>(schema.caseInfo, @case);
      }
    }

    /// <summary>
    /// Lazy sequence of the JSON name/value pairs for one union value: one pair per field of the
    /// case, in schema order and with first letters lowered, followed by a final ("type", case
    /// name) pair. States: 0 start, 1 enumerator open, 2 field produced, 3 type pair produced, 4
    /// done. A case with no fields yields only the type pair.
    /// </summary>
    internal sealed class UnionCaseJsonSequence<T> : GeneratedSequenceBase<Tuple<string, JsonValue>> {
      public T value;
      public TypeConverterConfiguration config;
      public UnionCaseInfo @case;
      public UnionCaseSchema<T> caseSchema;
      public IEnumerator<FieldMetadata> @enum;
      public int pc;
      public Tuple<string, JsonValue> current;

      public UnionCaseJsonSequence(T value, TypeConverterConfiguration config, UnionCaseInfo @case, UnionCaseSchema<T> caseSchema, IEnumerator<FieldMetadata> @enum, int pc, Tuple<string, JsonValue> current) {
        this.value = value;
        this.config = config;
        this.@case = @case;
        this.caseSchema = caseSchema;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<Tuple<string, JsonValue>> next) {
        if (pc == 0 || pc == 2) {
          if (pc == 0) {
            @enum = ((IEnumerable<FieldMetadata>)caseSchema.fields).GetEnumerator();
            pc = 1;
          }
          if (@enum.MoveNext()) {
            FieldMetadata field = @enum.Current;
            string name = TypeHelpers.lowerCaseFirstLetter(field.fieldInfo.Name);
            // Each field value is read from value by reflection through its FieldMetadata's
            // fieldInfo and converted with that field's own converter under config.
            object fieldValue = field.fieldInfo.GetValue((object)value);
            JsonValue json = field.converter.ToJsonUntyped(fieldValue, config);
            pc = 2;
            current = new Tuple<string, JsonValue>(name, json);
            return 1;
          }
        }
        if (pc == 1 || pc == 2) {
          // pc is set to 4 before Dispose so that, if Dispose throws, the sequence is already
          // marked done and neither the type pair nor a second disposal follows.
          pc = 4;
          @enum?.Dispose();
          @enum = null;
          pc = 3;
          // The type pair comes after the fields: a case Circle with one field Radius yields the
          // radius pair, then ("type", "Circle").
          current = new Tuple<string, JsonValue>("type", JsonValue.NewString(@case.Name));
          return 1;
        }
        pc = 4;
        current = null;
        return 0;
      }

      /// <summary>
      /// Moves to state 4, disposing the field enumerator only in states 1 and 2; as in
      /// FieldMetadataSequence, a throwing Dispose is recorded and rethrown after the loop.
      /// </summary>
      public override void Close() {
        Exception error = null;
        while (pc != 4) {
          try {
            if (pc == 1 || pc == 2) {
              pc = 4;
              @enum?.Dispose();
            }
            pc = 4;
            current = null;
          } catch (Exception e) {
            error = e;
          }
        }
        if (error != null) {
          throw error;
        }
      }

      /// <summary>
      /// True only in states 1 and 2; in state 3 the enumerator was already disposed before the
      /// type pair was produced, so nothing is left to release.
      /// </summary>
      public override bool CheckClose {
        get { return pc == 1 || pc == 2; }
      }

      public override Tuple<string, JsonValue> LastGenerated {
        get { return current; }
      }

      /// <summary>
      /// A fresh enumeration replays from state 0 over the same value, reading its fields again.
      /// </summary>
      public override IEnumerator<Tuple<string, JsonValue>> GetFreshEnumerator() {
        return new UnionCaseJsonSequence<T>(value, config, @case, caseSchema, null, 0, null);
      }
    }

    /// <summary>
    /// Finds a case schema by case name under ordinal comparison ignoring case, so "circle" finds
    /// Circle.
    /// </summary>
    internal sealed class CaseNameMatcher<T> : FSharpFunc<UnionCaseSchema<T>, bool> {
      public string name;
      internal CaseNameMatcher(string name) { this.name = name; }
      public override bool Invoke(UnionCaseSchema<T> caseSchema) {
        return caseSchema.caseInfo.Name.Equals(name, StringComparison.OrdinalIgnoreCase);
      }
    }

    /// <summary>
    /// CaseLookup and CaseLookupCurried forward a curried two-string lookup, wrapping the partial
    /// result so both arguments can be applied in turn.
    /// </summary>
    internal sealed class CaseLookup<T> : FSharpFunc<string, UnionCaseSchema<T>> {
      public FSharpFunc<string, UnionCaseSchema<T>> Inner;
      internal CaseLookup(FSharpFunc<string, UnionCaseSchema<T>> inner) { this.Inner = inner; }
      public override UnionCaseSchema<T> Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class CaseLookupCurried<T> : FSharpFunc<string, FSharpFunc<string, UnionCaseSchema<T>>> {
      public FSharpFunc<string, FSharpFunc<string, UnionCaseSchema<T>>> Inner;
      internal CaseLookupCurried(FSharpFunc<string, FSharpFunc<string, UnionCaseSchema<T>>> inner) { this.Inner = inner; }
      public override FSharpFunc<string, UnionCaseSchema<T>> Invoke(string arg) { return new CaseLookup<T>(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper24 : FSharpFunc<Type, string> {
      internal TypeNameMapper24() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper25 : FSharpFunc<Type, string> {
      internal TypeNameMapper25() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    /// <summary>
    /// Lazy sequence of (column name, database type name) pairs for ordinals 0 to actualFieldCount
    /// − 1 of reader. With actualFieldCount 3 it yields ordinals 0, 1, 2; with 0 the range 0..−1 is
    /// empty and nothing is yielded. States follow FieldMetadataSequence: 0, 1, 2, 3.
    /// </summary>
    internal sealed class ColumnNameSequence : GeneratedSequenceBase<Tuple<string, string>> {
      public NpgsqlDataReader reader;
      public int actualFieldCount;
      public IEnumerator<int> @enum;
      public int pc;
      public Tuple<string, string> current;

      public ColumnNameSequence(NpgsqlDataReader reader, int actualFieldCount, IEnumerator<int> @enum, int pc, Tuple<string, string> current) {
        this.reader = reader;
        this.actualFieldCount = actualFieldCount;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<Tuple<string, string>> next) {
        bool iterating = pc == 0 || pc == 2;
        if (pc == 0) {
          @enum = Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, actualFieldCount - 1).GetEnumerator();
          pc = 1;
        }
        if (iterating && @enum.MoveNext()) {
          int ordinal = @enum.Current;
          pc = 2;
          // Names and type names are read from the reader only when each item is requested, so the
          // reader must still be open while the sequence is enumerated.
          current = new Tuple<string, string>(reader.GetName(ordinal), reader.GetDataTypeName(ordinal));
          return 1;
        }
        if (pc != 3) {
          pc = 3;
          @enum?.Dispose();
          @enum = null;
        }
        current = null;
        return 0;
      }

      public override void Close() {
        Exception error = null;
        while (pc != 3) {
          try {
            if (pc == 1 || pc == 2) {
              pc = 3;
              @enum?.Dispose();
            }
            pc = 3;
            current = null;
          } catch (Exception e) {
            error = e;
          }
        }
        if (error != null) {
          throw error;
        }
      }

      public override bool CheckClose {
        get { return pc != 0 && pc != 3; }
      }

      public override Tuple<string, string> LastGenerated {
        get { return current; }
      }

      /// <summary>
      /// Each fresh enumeration queries the same reader again from ordinal 0.
      /// </summary>
      public override IEnumerator<Tuple<string, string>> GetFreshEnumerator() {
        return new ColumnNameSequence(reader, actualFieldCount, null, 0, null);
      }
    }

    /// <summary>
    /// Lazy sequence that reads one row per step from reader and converts it to T. pc 0 and 1 mean
    /// rows may remain and 2 means the reader reported no more rows. Fields are set by an object
    /// initializer, and values is a buffer reused for every row.
    /// </summary>
    internal sealed class SequenceReaderConverter<T, E> : GeneratedSequenceBase<T> where E : IEnumerable<T> {
      public SequenceConverter<E, T> @this;
      public TypeConverterConfiguration config;
      public NpgsqlDataReader reader;
      public Tuple<string, string>[] fields;
      public object[] values;
      public int pc;
      public T current;

      public override int GenerateNext(ref IEnumerable<T> next) {
        // Outside state 2 each step advances the reader; once Read returns false the state stays 2
        // and Read is not called again.
        if (pc != 2) {
          if (reader.Read()) {
            // GetValues fills values from the current row, overwriting the previous row's
            // contents, so values needs one slot per column.
            reader.GetValues(values);
            // Each column value is paired by position with its name from fields, giving a
            // Tuple<string, object>[] row; the data type name in fields is dropped.
            Tuple<string, object>[] row = ArrayModule.MapIndexed<object, Tuple<string, object>>(IndexedFieldPairs<object>(fields), values);
            pc = 1;
            // The whole row array, boxed as object, goes to the element converter, which builds T
            // from the name/value pairs.
            current = this.@this.typeConverter.Read((object)row, config);
            return 1;
          }
          pc = 2;
        }
        current = default(T);
        return 0;
      }

      /// <summary>
      /// Close only marks the sequence finished; it neither disposes nor closes the reader.
      /// </summary>
      public override void Close() {
        pc = 2;
      }

      /// <summary>
      /// Always false, as this sequence holds no enumerator to release.
      /// </summary>
      public override bool CheckClose {
        get { return false; }
      }

      public override T LastGenerated {
        get { return current; }
      }

      /// <summary>
      /// A fresh enumerator shares the same reader and buffer, so it continues from the reader's
      /// current position rather than from the first row; rows already read are not seen again.
      /// </summary>
      public override IEnumerator<T> GetFreshEnumerator() {
        return new SequenceReaderConverter<T, E> { @this = this.@this, config = this.config, reader = this.reader, fields = this.fields, values = this.values, pc = 0, current = default(T) };
      }
    }

    /// <summary>
    /// EnumeratorSource, EnumeratorMoveNext and EnumeratorCurrent are the three functions given to
    /// EnumerateFromFunctions: one gets an enumerator from the non-generic Array, one advances it,
    /// one reads its current element as object.
    /// </summary>
    internal sealed class EnumeratorSource : FSharpFunc<Unit, IEnumerator> {
      public Array values;
      internal EnumeratorSource(Array values) { this.values = values; }
      public override IEnumerator Invoke(Unit unitVar) { return values.GetEnumerator(); }
    }

    internal sealed class EnumeratorMoveNext : FSharpFunc<IEnumerator, bool> {
      internal EnumeratorMoveNext() { }
      public override bool Invoke(IEnumerator enumerator) { return enumerator.MoveNext(); }
    }

    internal sealed class EnumeratorCurrent : FSharpFunc<IEnumerator, object> {
      internal EnumeratorCurrent() { }
      public override object Invoke(IEnumerator enumerator) { return enumerator.Current; }
    }

    /// <summary>
    /// Lazy sequence that converts each element of a non-generic Array to T with the element
    /// converter. States are 0 not started, 1 enumerator open, 2 element produced, 3 finished;
    /// Close and CheckClose follow the same rules as FieldMetadataSequence.
    /// </summary>
    internal sealed class ObjectSequenceConverter<T, E> : GeneratedSequenceBase<T> where E : IEnumerable<T> {
      public SequenceConverter<E, T> @this;
      public TypeConverterConfiguration config;
      public Array values;
      public IEnumerator<object> @enum;
      public int pc;
      public T current;

      public override int GenerateNext(ref IEnumerable<T> next) {
        bool iterating = pc == 0 || pc == 2;
        if (pc == 0) {
          // The Array is adapted to IEnumerable<object> through the three function objects, so
          // elements of any array element type arrive boxed.
          @enum = RuntimeHelpers.EnumerateFromFunctions<IEnumerator, object>(new EnumeratorSource(values), new EnumeratorMoveNext(), new EnumeratorCurrent()).GetEnumerator();
          pc = 1;
        }
        if (iterating && @enum.MoveNext()) {
          object item = @enum.Current;
          pc = 2;
          current = this.@this.typeConverter.Read(item, config);
          return 1;
        }
        if (pc != 3) {
          pc = 3;
          @enum?.Dispose();
          @enum = null;
        }
        current = default(T);
        return 0;
      }

      public override void Close() {
        Exception error = null;
        while (pc != 3) {
          try {
            if (pc == 1 || pc == 2) {
              pc = 3;
              @enum?.Dispose();
            }
            pc = 3;
            current = default(T);
          } catch (Exception e) {
            error = e;
          }
        }
        if (error != null) {
          throw error;
        }
      }

      public override bool CheckClose {
        get { return pc != 0 && pc != 3; }
      }

      public override T LastGenerated {
        get { return current; }
      }

      public override IEnumerator<T> GetFreshEnumerator() {
        return new ObjectSequenceConverter<T, E> { @this = this.@this, config = this.config, values = this.values, @enum = null, pc = 0, current = default(T) };
      }
    }

    /// <summary>
    /// Same pattern as ObjectSequenceConverter over a JsonValue[]: each JSON element is boxed and
    /// read as T by the element converter, with the same four states and the same Close rules.
    /// </summary>
    internal sealed class JsonSequenceConverter<T, E> : GeneratedSequenceBase<T> where E : IEnumerable<T> {
      public SequenceConverter<E, T> @this;
      public TypeConverterConfiguration config;
      public JsonValue[] values;
      public IEnumerator<JsonValue> @enum;
      public int pc;
      public T current;

      public override int GenerateNext(ref IEnumerable<T> next) {
        bool iterating = pc == 0 || pc == 2;
        if (pc == 0) {
          @enum = ((IEnumerable<JsonValue>)values).GetEnumerator();
          pc = 1;
        }
        if (iterating && @enum.MoveNext()) {
          JsonValue item = @enum.Current;
          pc = 2;
          current = this.@this.typeConverter.Read((object)item, config);
          return 1;
        }
        if (pc != 3) {
          pc = 3;
          @enum?.Dispose();
          @enum = null;
        }
        current = default(T);
        return 0;
      }

      public override void Close() {
        Exception error = null;
        while (pc != 3) {
          try {
            if (pc == 1 || pc == 2) {
              pc = 3;
              @enum?.Dispose();
            }
            pc = 3;
            current = default(T);
          } catch (Exception e) {
            error = e;
          }
        }
        if (error != null) {
          throw error;
        }
      }

      public override bool CheckClose {
        get { return pc != 0 && pc != 3; }
      }

      public override T LastGenerated {
        get { return current; }
      }

      /// <summary>
      /// The array itself is kept rather than an enumerator, so each fresh enumeration restarts at
      /// the first element.
      /// </summary>
      public override IEnumerator<T> GetFreshEnumerator() {
        return new JsonSequenceConverter<T, E> { @this = this.@this, config = this.config, values = this.values, @enum = null, pc = 0, current = default(T) };
      }
    }

    internal sealed class StringTransform24 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform24(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform24 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform24(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform24(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// Two-argument form of the pairing function from IndexedFieldPairs; as an OptimizedClosures
    /// function, MapIndexed can call it with index and value in one step.
    /// </summary>
    internal sealed class IndexedFieldPairer<TValue> : OptimizedClosures.FSharpFunc<int, TValue, Tuple<string, TValue>> {
      public Tuple<string, string>[] fields;
      internal IndexedFieldPairer(Tuple<string, string>[] fields) { this.fields = fields; }
      public override Tuple<string, TValue> Invoke(int index, TValue value) {
        // Only the first item of the field entry, the column name, is kept; an index past the end
        // of fields throws IndexOutOfRangeException.
        Tuple<string, string> field = fields[index];
        return new Tuple<string, TValue>(field.Item1, value);
      }
    }

    /// <summary>
    /// Writes one sequence element to JSON with the element converter and captured config; both
    /// fields are set by an object initializer.
    /// </summary>
    internal sealed class SequenceJsonWriter<T, E> : FSharpFunc<T, JsonValue> where E : IEnumerable<T> {
      public SequenceConverter<E, T> @this;
      public TypeConverterConfiguration config;
      public override JsonValue Invoke(T v) {
        return this.@this.typeConverter.ToJson(v, config);
      }
    }

    internal sealed class TypeNameMapper26 : FSharpFunc<Type, string> {
      internal TypeNameMapper26() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform25 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform25(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform25 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform25(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform25(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper27 : FSharpFunc<Type, string> {
      internal TypeNameMapper27() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform26 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform26(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform26 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform26(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform26(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper28 : FSharpFunc<Type, string> {
      internal TypeNameMapper28() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform27 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform27(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform27 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform27(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform27(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper29 : FSharpFunc<Type, string> {
      internal TypeNameMapper29() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform28 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform28(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform28 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform28(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform28(Inner.Invoke(arg)); }
    }

    /// <summary>
    /// UShortStringTransform and UIntUShortTransform forward a curried function from uint and then
    /// ushort to string, wrapping the partial result as the other numbered transforms do.
    /// </summary>
    internal sealed class UShortStringTransform1 : FSharpFunc<ushort, string> {
      public FSharpFunc<ushort, string> Inner;
      internal UShortStringTransform1(FSharpFunc<ushort, string> inner) { this.Inner = inner; }
      public override string Invoke(ushort arg) { return Inner.Invoke(arg); }
    }

    internal sealed class UIntUShortTransform1 : FSharpFunc<uint, FSharpFunc<ushort, string>> {
      public FSharpFunc<uint, FSharpFunc<ushort, string>> Inner;
      internal UIntUShortTransform1(FSharpFunc<uint, FSharpFunc<ushort, string>> inner) { this.Inner = inner; }
      public override FSharpFunc<ushort, string> Invoke(uint arg) { return new UShortStringTransform1(Inner.Invoke(arg)); }
    }

    internal sealed class UShortStringTransform2 : FSharpFunc<ushort, string> {
      public FSharpFunc<ushort, string> Inner;
      internal UShortStringTransform2(FSharpFunc<ushort, string> inner) { this.Inner = inner; }
      public override string Invoke(ushort arg) { return Inner.Invoke(arg); }
    }

    internal sealed class UIntUShortTransform2 : FSharpFunc<uint, FSharpFunc<ushort, string>> {
      public FSharpFunc<uint, FSharpFunc<ushort, string>> Inner;
      internal UIntUShortTransform2(FSharpFunc<uint, FSharpFunc<ushort, string>> inner) { this.Inner = inner; }
      public override FSharpFunc<ushort, string> Invoke(uint arg) { return new UShortStringTransform2(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper30 : FSharpFunc<Type, string> {
      internal TypeNameMapper30() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    /// <summary>
    /// EdgeToDbValue and VertexToDbValue close over a converter and config and turn one graph
    /// element into its database value.
    /// </summary>
    internal sealed class EdgeToDbValue : FSharpFunc<Edge, object> {
      public TypeConverterConfiguration config;
      public TypeConverter<Edge> edgeConverter;
      internal EdgeToDbValue(TypeConverterConfiguration config, TypeConverter<Edge> edgeConverter) {
        this.config = config;
        this.edgeConverter = edgeConverter;
      }
      public override object Invoke(Edge edge) {
        return edgeConverter.ToDbValue(edge, config);
      }
    }

    internal sealed class VertexToDbValue : FSharpFunc<Vertex, object> {
      public TypeConverterConfiguration config;
      public TypeConverter<Vertex> vertexConverter;
      internal VertexToDbValue(TypeConverterConfiguration config, TypeConverter<Vertex> vertexConverter) {
        this.config = config;
        this.vertexConverter = vertexConverter;
      }
      public override object Invoke(Vertex vertex) {
        return vertexConverter.ToDbValue(vertex, config);
      }
    }

    internal sealed class TypeNameMapper31 : FSharpFunc<Type, string> {
      internal TypeNameMapper31() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform29 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform29(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform29 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform29(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform29(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper32 : FSharpFunc<Type, string> {
      internal TypeNameMapper32() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class TypeNameMapper33 : FSharpFunc<Type, string> {
      internal TypeNameMapper33() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    /// <summary>
    /// Parses interval text into a TimeSpan by trying three readers in order: the captured regex,
    /// read by ReadTimeSpanMatch, then TimeSpan.TryParse, then XmlConvert.ToTimeSpan for ISO 8601
    /// durations such as "P1DT2H". A successful regex match wins even if a later reader would read
    /// the text differently.
    /// </summary>
    internal sealed class TimeSpanParser : FSharpFunc<string, TimeSpan> {
      public Regex regex;
      internal TimeSpanParser(Regex regex) { this.regex = regex; }
      public override TimeSpan Invoke(string value) {
        Match match = regex.Match(value);
        if (match.Success) {
          // null stands for the Unit argument, which ReadTimeSpanMatch does not read.
          return ReadTimeSpanMatch(match, null);
        }
        TimeSpan parsed = default(TimeSpan);
        // TryParse gets no format provider, so it uses the current culture; "1.02:03:04" reads as
        // 1 day, 2 hours, 3 minutes and 4 seconds.
        if (TimeSpan.TryParse(value, out parsed)) {
          return parsed;
        }
        // XmlConvert throws FormatException when the text is not a valid duration, so text none of
        // the three readers accepts surfaces as that exception rather than as
        // TypeConverterException.
        return XmlConvert.ToTimeSpan(value);
      }
    }

    internal sealed class StringTransform30 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform30(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// Curried forwarder used by BuildNamedPartPattern: applies the first string, then wraps the
    /// remaining one-string function in StringTransform30 for the second.
    /// </summary>
    internal sealed class StringPairFormatter : FSharpFunc<string, FSharpFunc<string, string>> {
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;
      internal StringPairFormatter(FSharpFunc<string, FSharpFunc<string, string>> inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(string arg) { return new StringTransform30(Inner.Invoke(arg)); }
    }

    internal sealed class StringTransform31 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform31(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    /// <summary>
    /// The remaining numbered pairs follow the same forwarding pattern as the earlier ones; they
    /// differ only in which StringTransform they create.
    /// </summary>
    internal sealed class ObjectTransform30 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform30(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform31(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper34 : FSharpFunc<Type, string> {
      internal TypeNameMapper34() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform32 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform32(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform31 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform31(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform32(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper35 : FSharpFunc<Type, string> {
      internal TypeNameMapper35() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform33 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform33(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform32 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform32(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform33(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper36 : FSharpFunc<Type, string> {
      internal TypeNameMapper36() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform34 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform34(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform33 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform33(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform34(Inner.Invoke(arg)); }
    }

    internal sealed class TypeNameMapper37 : FSharpFunc<Type, string> {
      internal TypeNameMapper37() { }
      public override string Invoke(Type clrType) { return ParameterMapping.typeMapper(clrType); }
    }

    internal sealed class StringTransform35 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform35(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform34 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform34(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform35(Inner.Invoke(arg)); }
    }

    internal sealed class StringTransform36 : FSharpFunc<string, string> {
      public FSharpFunc<string, string> Inner;
      internal StringTransform36(FSharpFunc<string, string> inner) { this.Inner = inner; }
      public override string Invoke(string arg) { return Inner.Invoke(arg); }
    }

    internal sealed class ObjectTransform35 : ErrorFormatter {
      public ErrorFormatter Inner;
      internal ObjectTransform35(ErrorFormatter inner) { this.Inner = inner; }
      public override FSharpFunc<string, string> Invoke(object arg) { return new StringTransform36(Inner.Invoke(arg)); }
    }
  }
}
