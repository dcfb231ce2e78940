/*
 * Converts composite values between AgensGraph database values and .NET types: F# records, tuples,
 * graph paths, TimeSpan, unit-like types and events. Each converter derives from TypeConverter<T>.
 * Read tries the database value shapes the type accepts in a fixed order, and throws
 * TypeConverterException naming the value and the target type when none fits; Write, ToJson and
 * ToDbValue go the other way. The record and tuple converters get one converter per field or item
 * from the TypeManager once, in their constructors, and reuse them on every call. The path and
 * event converters keep the manager instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using FSharp.Data.AgensGraph.Json;
using ErrorFormatter = Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, string>>;
using ErrorFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, System.Tuple<object, string>>;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// A field of a union case together with the converter for its type.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    internal sealed class FieldMetadata
    {
        internal TypeConverter converter;
        internal PropertyInfo fieldInfo;

        internal FieldMetadata(TypeConverter converter, PropertyInfo fieldInfo)
        {
            this.converter = converter;
            this.fieldInfo = fieldInfo;
        }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IUnionConverter
    {
        bool IsLikeEnum { get; }
        bool IsMarker { get; }
    }

    /// <summary>
    /// F# records. A record reads from a row or a JSON record, matching field names without regard
    /// to case; a missing field reads as null for an optional field and fails otherwise. It is
    /// written as a JSON record whose keys start with a lower-case letter, and sent as jsonb.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class RecordConverter<T> : TypeConverter<T>
    {
        /// <summary>
        /// Holds one entry per record field, in the order GetRecordFields returns them, which is
        /// the argument order the precomputed constructor expects; makeRecord and ToJson both index
        /// by that position.
        /// </summary>
        internal Tuple<PropertyInfo, TypeConverter>[] fields;
        internal FSharpFunc<object[], object> ctor;

        internal RecordConverter(TypeManager manager)
        {
            // The same flags go to both reflection calls, so the field list and the constructor
            // cover the same fields even when the record's representation is not public.
            FSharpOption<BindingFlags> flags = FSharpOption<BindingFlags>.Some(BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo[] properties = FSharpType.GetRecordFields(typeof(T), flags);
            this.fields = new Tuple<PropertyInfo, TypeConverter>[properties.Length];
            for (int i = 0; i < properties.Length; i++)
            {
                // Each field's converter is looked up once here by its declared property type, so
                // nested records, options or tuples are resolved when this converter is built
                // rather than on each read.
                this.fields[i] = new Tuple<PropertyInfo, TypeConverter>(properties[i], manager.GetConverterUntyped(properties[i].PropertyType));
            }
            this.ctor = FSharpValue.PreComputeRecordConstructor(typeof(T), flags);
        }

        public override T Read(object value, TypeConverterConfiguration config)
        {
            // A row, given as name/value pairs, is tried first; it becomes a map keyed by column
            // name before any field is read.
            FSharpOption<Tuple<string, object>[]> row = DbValuePatterns.DbValue.MatchTupleArray(value);
            if (row != null)
            {
                return this.makeRecord(config, new AgensGraphHelpers.DbValueReaders.MapFromPairs1().Invoke(row.Value));
            }
            FSharpOption<JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);
            // Only a JSON object is accepted; a JSON array, string or other JSON value falls
            // through to the error below.
            if (json != null && json.Value.IsRecord)
            {
                Tuple<string, JsonValue>[] properties = ((JsonValue.Record)json.Value)._properties;
                Tuple<string, object>[] pairs = new Tuple<string, object>[properties.Length];
                for (int i = 0; i < pairs.Length; i++)
                {
                    // Each JSON property becomes a name/value pair so that JSON input reaches
                    // makeRecord in the same map form as a row.
                    pairs[i] = AgensGraphHelpers.DbValueReaders.MakeFieldPair(properties[i].Item1, properties[i].Item2);
                }
                return this.makeRecord(config, new AgensGraphHelpers.DbValueReaders.MapFromPairs2().Invoke(pairs));
            }
            // The format takes the offending value first and the target type name second, giving
            // for example "Cannot convert DbValue ... to type 'Person'".
            ErrorFormatter formatter = PrintfModule.PrintFormatToStringThen<ErrorFormatter>(new ErrorFormat("Cannot convert DbValue %A to type '%s'"));
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform16(formatter), value, typeof(T).Name));
        }

        internal T makeRecord(TypeConverterConfiguration config, FSharpMap<string, object> recordFields)
        {
            // The keys present in the input are collected as an array so ReadRecordField can look
            // each declared field up among them.
            Tuple<string, object>[] pairs = MapModule.ToArray<string, object>(recordFields);
            string[] names = new string[pairs.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = pairs[i].Item1;
            }
            // One value is produced per declared record field, in constructor order, whatever
            // number of keys the input carries.
            object[] values = new object[this.fields.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = AgensGraphHelpers.DbValueReaders.ReadRecordField(config, recordFields, names, this.fields[i].Item1, this.fields[i].Item2);
            }
            // The constructor returns the record as object, so it is unboxed back to T.
            return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(this.ctor.Invoke(values));
        }

        public override JsonValue ToJson(T value, TypeConverterConfiguration config)
        {
            // Each field becomes one JSON property through its own converter, in declaration
            // order.
            Tuple<string, JsonValue>[] properties = new Tuple<string, JsonValue>[this.fields.Length];
            for (int i = 0; i < properties.Length; i++)
            {
                properties[i] = AgensGraphHelpers.DbValueReaders.MakePropertyJsonPair<T>(value, config, this.fields[i].Item1, this.fields[i].Item2);
            }
            return JsonValue.NewRecord(properties);
        }

        /// <summary>
        /// The database value is the JsonValue itself, the same object ToJson returns.
        /// </summary>
        public override object ToDbValue(T value, TypeConverterConfiguration config)
        {
            return this.ToJson(value, config);
        }
    }

    /// <summary>
    /// Tuples. A tuple reads from the values of a row, from a JSON array or from an array, item by
    /// item in order. It is written as a JSON array and sent as jsonb.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class TupleConverter<T> : TypeConverter<T>
    {
        /// <summary>
        /// Each entry pairs an item's position with the converter for that item's type, built by
        /// mapping over the tuple's element types in order.
        /// </summary>
        internal Tuple<int, TypeConverter>[] converters;

        internal TupleConverter(TypeManager manager)
        {
            this.converters = ArrayModule.MapIndexed<Type, Tuple<int, TypeConverter>>(new AgensGraphHelpers.DbValueReaders.TypeConverterLookup(manager), FSharpType.GetTupleElements(typeof(T)));
        }

        public override T Read(object value, TypeConverterConfiguration config)
        {
            object[] items;
            // All three shape tests run up front, but the first match in the order row, JSON
            // array, array decides. For a row such as (a, 1), (b, 2), the column names are dropped
            // and the items are 1 and 2.
            FSharpOption<Tuple<string, object>[]> row = DbValuePatterns.DbValue.MatchTupleArray(value);
            FSharpOption<JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);
            FSharpOption<Array> array = DbValuePatterns.DbValue.MatchArray(value);
            if (row != null)
            {
                items = new object[row.Value.Length];
                for (int i = 0; i < items.Length; i++) items[i] = row.Value[i].Item2;
            }
            else if (json != null && json.Value.IsArray)
            {
                // The JSON elements are used directly as the item array, which C# array covariance
                // allows for a JsonValue array.
                items = ((JsonValue.Array)json.Value)._elements;
            }
            else if (array != null)
            {
                items = new object[array.Value.Length];
                // CopyTo into an object array boxes the elements of a value-type array, so an int
                // array reads the same way as an object array.
                array.Value.CopyTo(items, 0);
            }
            else
            {
                ErrorFormatter formatter = PrintfModule.PrintFormatToStringThen<ErrorFormatter>(new ErrorFormat("Cannot convert DbValue %A to type '%s'"));
                throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform20(formatter), value, typeof(T).Name));
            }
            // Every item is converted by the converter at its position, then MakeTuple builds a
            // tuple of exactly type T from the results.
            return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(FSharpValue.MakeTuple(AgensGraphHelpers.DbValueReaders.ReadTupleItems<T>(this, value, config, items), typeof(T)));
        }

        public override JsonValue ToJson(T value, TypeConverterConfiguration config)
        {
            // GetTupleFields returns the items in element order, matching the positions stored in
            // converters.
            object[] items = FSharpValue.GetTupleFields(value);
            JsonValue[] elements = new JsonValue[this.converters.Length];
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i] = AgensGraphHelpers.DbValueReaders.WriteTupleItemJson(config, items[i], this.converters[i]);
            }
            return JsonValue.NewArray(elements);
        }

        public override object ToDbValue(T value, TypeConverterConfiguration config)
        {
            return this.ToJson(value, config);
        }
    }

    /// <summary>
    /// Graph paths. Reading goes through the Vertex and Edge converters of the manager; a path has
    /// no text or JSON form.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PathConverter : TypeConverter<Path>
    {
        /// <summary>
        /// The manager is kept so that the Vertex and Edge converters are fetched at each call
        /// rather than fixed when this converter is built.
        /// </summary>
        internal TypeManager manager;

        public PathConverter(TypeManager manager)
        {
            this.manager = manager;
        }

        public override string DatabaseTypeName
        {
            get
            {
                return "graphpath";
            }
        }

        public override Path Read(object value, TypeConverterConfiguration config)
        {
            // Building the path needs the manager, because each vertex and edge in it is read
            // through its own converter.
            return TypeHelpers.mkPath<object>(value, this.manager, config);
        }

        public override string Write(Path value, TypeConverterConfiguration config)
        {
            throw new InvalidOperationException("Path does not have a textual repersentation");
        }

        public override JsonValue ToJson(Path value, TypeConverterConfiguration config)
        {
            throw new InvalidOperationException("Path does not have a textual repersentation");
        }

        public override object ToDbValue(Path value, TypeConverterConfiguration config)
        {
            // Each vertex and edge is converted with its type's converter. The results are then
            // cast to RawVertex and RawEdge, so those converters must yield raw values for the
            // cast to succeed; ToArray forces the lazy mapping here.
            IEnumerable<object> vertices = SeqModule.Map<Vertex, object>(new AgensGraphHelpers.DbValueReaders.VertexToDbValue(config, this.manager.GetConverter<Vertex>()), value.Vertices);
            IEnumerable<object> edges = SeqModule.Map<Edge, object>(new AgensGraphHelpers.DbValueReaders.EdgeToDbValue(config, this.manager.GetConverter<Edge>()), value.Edges);
            return new TypeHandling.RawPath
            {
                vertices = SeqModule.ToArray<TypeHandling.RawVertex>(SeqModule.Cast<TypeHandling.RawVertex>(vertices)),
                edges = SeqModule.ToArray<TypeHandling.RawEdge>(SeqModule.Cast<TypeHandling.RawEdge>(edges))
            };
        }
    }

    /// <summary>
    /// TimeSpan values, sent as interval. Text is read as PostgreSQL interval output (such as
    /// "1 day 02:00:00"), as .NET TimeSpan text or as an ISO 8601 duration; it is written as an
    /// ISO 8601 duration, which PostgreSQL reads as an interval.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class TimeSpanConverter : TypeConverter<TimeSpan>
    {
        /// <summary>
        /// The lookahead rejects empty or all-blank text. The trailing time part is optional and
        /// takes an optional sign plus hours, minutes and seconds, with a possible fraction, so "1
        /// day 02:00:00" gives days 1 and hours 2. The sign belongs to the time part alone.
        /// </summary>
        internal static readonly FSharpFunc<string, TimeSpan> parser = new AgensGraphHelpers.DbValueReaders.TimeSpanParser(new Regex(
            "^(?=\\s*\\S)\\s*" + AgensGraphHelpers.DbValueReaders.BuildNamedPartPattern("years", "years?")
            + "\\s*" + AgensGraphHelpers.DbValueReaders.BuildNamedPartPattern("months", "mons?")
            + "\\s*" + AgensGraphHelpers.DbValueReaders.BuildNamedPartPattern("days", "days?")
            + "\\s*((?<sign>[+-])?(?<hours>\\d+):(?<minutes>\\d+):(?<seconds>\\d+(\\.\\d+)?))?\\s*$"));

        public override TimeSpan Read(object value, TypeConverterConfiguration config)
        {
            // A value already of type TimeSpan is returned unchanged, without parsing.
            FSharpOption<TimeSpan> timeSpan = DbValuePatterns.DbValue.MatchTimeSpan(value);
            if (timeSpan != null)
            {
                return timeSpan.Value;
            }
            FSharpOption<string> text = DbValuePatterns.DbValue.MatchString(value);
            if (text != null)
            {
                return parser.Invoke(text.Value);
            }
            FSharpOption<JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);
            // A JSON string is parsed like plain text; any other JSON value is an error.
            if (json != null && json.Value is JsonValue.String jsonString)
            {
                return parser.Invoke(jsonString.Item);
            }
            ErrorFormatter formatter = PrintfModule.PrintFormatToStringThen<ErrorFormatter>(new ErrorFormat("Cannot convert DbValue %A to type '%s'"));
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform30(formatter), value, typeof(TimeSpan).Name));
        }

        public override string Write(TimeSpan value, TypeConverterConfiguration config)
        {
            // XmlConvert gives an ISO 8601 duration, for example one day and two hours becomes
            // "P1DT2H".
            return XmlConvert.ToString(value);
        }

        public override JsonValue ToJson(TimeSpan value, TypeConverterConfiguration config)
        {
            return JsonValue.NewString(XmlConvert.ToString(value));
        }
    }

    /// <summary>
    /// The unit type: every value reads as create(), and is written as null.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class UnitTypeConverter<T> : TypeConverter<T>
    {
        internal FSharpFunc<Unit, T> create;

        public UnitTypeConverter(FSharpFunc<Unit, T> create)
        {
            this.create = create;
        }

        public override T Read(object value, TypeConverterConfiguration config)
        {
            // The incoming value is ignored. create is invoked with null, which is how F#
            // represents the unit value.
            return this.create.Invoke(null);
        }

        public override string Write(T value, TypeConverterConfiguration config)
        {
            // Text form is the SQL literal NULL.
            return "NULL";
        }

        public override JsonValue ToJson(T value, TypeConverterConfiguration config)
        {
            return JsonValue.Null;
        }

        public override object ToDbValue(T value, TypeConverterConfiguration config)
        {
            // As a parameter the value is sent as DBNull.
            return DBNull.Value;
        }
    }

    /// <summary>
    /// Events whose data stays JSON; see EventConverter&lt;T&gt; for typed data.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class EventConverter : TypeConverter<Event>
    {
        internal TypeManager manager;

        public EventConverter(TypeManager manager)
        {
            this.manager = manager;
        }

        public override string DatabaseTypeName
        {
            get
            {
                return "event";
            }
        }

        public override Event Read(object value, TypeConverterConfiguration config)
        {
            // Only a raw event is accepted; it is wrapped as-is in an EventImpl, so its data stays
            // JSON.
            FSharpOption<TypeHandling.RawEvent> rawEvent = DbValuePatterns.DbValue.MatchRawEvent(value);
            if (rawEvent != null)
            {
                return new TypeHelpers.EventImpl(rawEvent.Value);
            }
            ErrorFormatter formatter = PrintfModule.PrintFormatToStringThen<ErrorFormatter>(new ErrorFormat("Cannot convert DbValue %A to type '%s'"));
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform34(formatter), value, typeof(Event).Name));
        }

        public override string Write(Event value, TypeConverterConfiguration config)
        {
            // The text form is whatever the event's ToString returns, and ToJson wraps that same
            // text as a JSON string.
            return value.ToString();
        }

        public override JsonValue ToJson(Event value, TypeConverterConfiguration config)
        {
            return JsonValue.NewString(value.ToString());
        }

        public override object ToDbValue(Event value, TypeConverterConfiguration config)
        {
            // The event object itself is handed on as the database value.
            return value;
        }
    }
}
