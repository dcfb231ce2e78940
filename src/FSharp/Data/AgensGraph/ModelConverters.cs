using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// A type converter for the tid (tuple id) type
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class TidConverter : FSharp.Data.AgensGraph.TypeConverter<FSharp.Data.AgensGraph.Tid>
    {

        /// <summary>
        /// The database type's name
        /// </summary>
        public override string DatabaseTypeName
        {
            get
            {
                return "tid";
            }
        }

        /// <summary>
        /// Converts a value to type Tid
        /// </summary>
        /// <param name="value">
        /// The DbValue to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override FSharp.Data.AgensGraph.Tid Read(object value, TypeConverterConfiguration config)
        {
            FSharpOption<NpgsqlTypes.NpgsqlTid> npgsqlTid = DbValuePatterns.DbValue.MatchTid(value);
            if (npgsqlTid != null)
            {
                NpgsqlTypes.NpgsqlTid tid = npgsqlTid.Value;
                return FSharp.Data.AgensGraph.Tid.NewTid(tid.BlockNumber, tid.OffsetNumber);
            }

            FSharpOption<Json.JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);
            if (json != null)
            {
                // A JSON value that ParseTid rejects falls through to the same exception as a
                // value of any other shape.
                FSharpOption<FSharp.Data.AgensGraph.Tid> parsed = TypeHelpers.ParseTid(json.Value);
                if (parsed != null)
                {
                    return parsed.Value;
                }
            }

            // %A prints the DbValue in F# structural form; for a Tid the message ends "to type
            // 'Tid'".
            var format = new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string>("Cannot convert DbValue %A to type '%s'");
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), value, typeof(FSharp.Data.AgensGraph.Tid).Name));
        }

        /// <summary>
        /// Write the value a s string, for usage in SQL commands
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override string Write(FSharp.Data.AgensGraph.Tid value, TypeConverterConfiguration config)
        {
            // Item1 is the block number and Item2 the offset, matching the order used in Read; for
            // example, block 12 and offset 3 give "(12, 3)".
            return string.Format("({0}, {1})", value.Item1, value.Item2);
        }

        /// <summary>
        /// Converts the value to a JsonValue
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override Json.JsonValue ToJson(FSharp.Data.AgensGraph.Tid value, TypeConverterConfiguration config)
        {
            // This is the same "(block, offset)" text as Write, wrapped in a JSON string.
            return Json.JsonValue.NewString(string.Format("({0}, {1})", value.Item1, value.Item2));
        }
    }


    /// <summary>
    /// A type converter for the LabelKind type
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class GraphLabelKindConverter : FSharp.Data.AgensGraph.TypeConverter<FSharp.Data.AgensGraph.LabelKind>
    {

        /// <summary>
        /// Converts a value to type LabelKind
        /// </summary>
        /// <param name="value">
        /// The DbValue to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override FSharp.Data.AgensGraph.LabelKind Read(object value, TypeConverterConfiguration config)
        {
            // Both matches are taken up front so one condition can test the native char form and
            // the JSON string form together.
            FSharpOption<char> charValue = DbValuePatterns.DbValue.MatchChar(value);
            FSharpOption<Json.JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);

            // Matching is exact and case-sensitive: only 'e' or "e" give an edge label, so "E" or
            // "edge" falls through to the exception.
            if ((charValue != null && charValue.Value == 'e')
                || (json != null && json.Value is Json.JsonValue.String edgeString && string.Equals(edgeString.Item, "e")))
            {
                return FSharp.Data.AgensGraph.LabelKind.ELabel;
            }

            if ((charValue != null && charValue.Value == 'v')
                || (json != null && json.Value is Json.JsonValue.String vertexString && string.Equals(vertexString.Item, "v")))
            {
                return FSharp.Data.AgensGraph.LabelKind.VLabel;
            }

            var format = new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string>("Cannot convert DbValue %A to type '%s'");
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), value, typeof(FSharp.Data.AgensGraph.LabelKind).Name));
        }

        /// <summary>
        /// Write the value a s string, for usage in SQL commands
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override string Write(FSharp.Data.AgensGraph.LabelKind value, TypeConverterConfiguration config)
        {
            // LabelKind can only be read; writing it as SQL text or as JSON always throws.
            throw new InvalidOperationException("LabelKind does not have a textual repersentation");
        }

        /// <summary>
        /// Converts the value to a JsonValue
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override Json.JsonValue ToJson(FSharp.Data.AgensGraph.LabelKind value, TypeConverterConfiguration config)
        {
            throw new InvalidOperationException("LabelKind does not have a textual repersentation");
        }
    }


    /// <summary>
    /// A type converter for the GUID type
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class GuidConverter : FSharp.Data.AgensGraph.TypeConverter<Guid>
    {

        /// <summary>
        /// The database type's name
        /// </summary>
        public override string DatabaseTypeName
        {
            get
            {
                return "uuid";
            }
        }

        /// <summary>
        /// Converts a value to type GUID
        /// </summary>
        /// <param name="value">
        /// The DbValue to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override Guid Read(object value, TypeConverterConfiguration config)
        {
            FSharpOption<Guid> guid = DbValuePatterns.DbValue.MatchGuid(value);
            if (guid != null)
            {
                return guid.Value;
            }

            FSharpOption<string> text = DbValuePatterns.DbValue.MatchString(value);
            if (text != null)
            {
                // Guid.Parse throws its own exception on malformed text; only values that match
                // none of the three shapes reach the TypeConverterException below.
                return Guid.Parse(text.Value);
            }

            FSharpOption<Json.JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);
            if (json != null && json.Value is Json.JsonValue.String jsonString)
            {
                return Guid.Parse(jsonString.Item);
            }

            var format = new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string>("Cannot convert DbValue %A to type '%s'");
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), value, typeof(Guid).Name));
        }

        /// <summary>
        /// Converts the value to a string, for usage in SQL commands
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override string Write(Guid value, TypeConverterConfiguration config)
        {
            // The value is wrapped in single quotes as a SQL literal; Guid.ToString() gives the
            // hyphenated form, e.g. '0f8fad5b-d9cb-469f-a165-70867728950e'.
            return string.Format("'{0}'", value.ToString());
        }

        /// <summary>
        /// Converts the value to a JsonValue
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override Json.JsonValue ToJson(Guid value, TypeConverterConfiguration config)
        {
            return Json.JsonValue.NewString(value.ToString());
        }

        /// <summary>
        /// Converts the value to a DbValue, usually specified type (but not required) for the specific type converter (e.g, string, number, guid, etc)
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override object ToDbValue(Guid value, TypeConverterConfiguration config)
        {
            // The Guid is returned unchanged so it reaches the database as a Guid rather than as
            // text.
            return value;
        }
    }


    /// <summary>
    /// A type converter for the event type
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class EventConverter<T> : FSharp.Data.AgensGraph.TypeConverter<FSharp.Data.AgensGraph.Event<T>>
    {

        /// <summary>
        /// Converter for the event payload type; Read hands it and the config to EventImpl, so it
        /// has to be set before any event is read.
        /// </summary>
        internal FSharp.Data.AgensGraph.TypeConverter<T> typeConverter;

        public EventConverter(FSharp.Data.AgensGraph.TypeConverter<T> typeConverter)
        {
            this.typeConverter = typeConverter;
        }

        /// <summary>
        /// The database type's name
        /// </summary>
        public override string DatabaseTypeName
        {
            get
            {
                return "event";
            }
        }

        /// <summary>
        /// Converts a value to type Event`1
        /// </summary>
        /// <param name="value">
        /// The DbValue to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override FSharp.Data.AgensGraph.Event<T> Read(object value, TypeConverterConfiguration config)
        {
            // Only the raw event shape is accepted; JSON or text input goes straight to the
            // exception.
            FSharpOption<TypeHandling.RawEvent> rawEvent = DbValuePatterns.DbValue.MatchRawEvent(value);
            if (rawEvent != null)
            {
                return new TypeHelpers.EventImpl<T>(rawEvent.Value, typeConverter, config);
            }

            var format = new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string>("Cannot convert DbValue %A to type '%s'");
            // For this generic type, Type.Name yields "Event`1", so the message does not show the
            // payload type.
            throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), value, typeof(FSharp.Data.AgensGraph.Event<T>).Name));
        }

        /// <summary>
        /// Write the value a s string, for usage in SQL commands
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override string Write(FSharp.Data.AgensGraph.Event<T> value, TypeConverterConfiguration config)
        {
            return value.ToString();
        }

        /// <summary>
        /// Converts the value to a JsonValue
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override Json.JsonValue ToJson(FSharp.Data.AgensGraph.Event<T> value, TypeConverterConfiguration config)
        {
            return Json.JsonValue.NewString(value.ToString());
        }

        /// <summary>
        /// Converts the value to a DbValue, usually specified type (but not required) for the specific type converter (e.g, string, number, guid, etc)
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override object ToDbValue(FSharp.Data.AgensGraph.Event<T> value, TypeConverterConfiguration config)
        {
            // The event object itself is returned, not its string form.
            return value;
        }
    }


    /// <summary>
    /// A type converter for the Type type
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class TypeTypeConverter : FSharp.Data.AgensGraph.TypeConverter<System.Type>
    {

        /// <summary>
        /// The database type's name
        /// </summary>
        public override string DatabaseTypeName
        {
            get
            {
                return "text";
            }
        }

        /// <summary>
        /// Converts a value to type Type
        /// </summary>
        /// <param name="value">
        /// The DbValue to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override System.Type Read(object value, TypeConverterConfiguration config)
        {
            // The format is built once because both failure paths below use it.
            var format = new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string>("Cannot convert DbValue %A to type '%s'");

            // Plain text is tried before a JSON string; any other shape fails without a lookup.
            string typeName;
            FSharpOption<string> text = DbValuePatterns.DbValue.MatchString(value);
            if (text != null)
            {
                typeName = text.Value;
            }
            else
            {
                FSharpOption<Json.JsonValue> json = DbValuePatterns.DbValue.MatchJsonValue(value);
                if (json != null && json.Value is Json.JsonValue.String jsonString)
                {
                    typeName = jsonString.Item;
                }
                else
                {
                    throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), value, typeof(System.Type).Name));
                }
            }

            try
            {
                // Names are resolved with throwIfNotFound and ignoreCase both true, so a miss
                // throws rather than returning null, and a name differing only in letter case
                // still matches.
                return System.Type.GetType(typeName, true, true);
            }
            catch (Exception)
            {
                throw new TypeConverterException(FSharpFunc<object, string>.InvokeFast(ExtraTopLevelOperators.PrintFormatToString(format), (object)typeName, typeof(System.Type).Name));
            }
        }

        /// <summary>
        /// Write the value a s string, for usage in SQL commands
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override string Write(System.Type value, TypeConverterConfiguration config)
        {
            // Write, ToJson and ToDbValue all emit the assembly-qualified name, so a stored value
            // reads back only if Read can resolve that same name.
            return value.AssemblyQualifiedName;
        }

        /// <summary>
        /// Converts the value to a JsonValue
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override Json.JsonValue ToJson(System.Type value, TypeConverterConfiguration config)
        {
            return Json.JsonValue.NewString(value.AssemblyQualifiedName);
        }

        /// <summary>
        /// Converts the value to a DbValue, usually specified type (but not required) for the specific type converter (e.g, string, number, guid, etc)
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <param name="config">
        /// Configuration data for the converter
        /// </param>
        public override object ToDbValue(System.Type value, TypeConverterConfiguration config)
        {
            return value.AssemblyQualifiedName;
        }
    }
}
namespace FSharp.Data.AgensGraph
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// Execution request returned as a result of calling `AsRequest` on `Cypher`
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    internal class GraphCommandExecutor
    {

        /// <summary>
        /// These fields are read by the query closures at run time, since each entry point passes
        /// this executor to them rather than copying the values.
        /// </summary>
        internal string text;

        internal IEnumerable<FSharp.Data.AgensGraph.Parameter> parameters;

        internal FSharp.Data.AgensGraph.Graph graph;

        internal string graphPathQuery;

        internal FSharp.Data.AgensGraph.TypeConverterConfiguration config;

        /// <summary>
        /// Runs text on the graph: graph_path is set to the graph first, and the rows are read
        /// with the given configuration, or the graph's.
        /// </summary>
        internal GraphCommandExecutor(FSharp.Data.AgensGraph.Graph graph, string text, IEnumerable<FSharp.Data.AgensGraph.Parameter> parameters, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration> config)
        {
            this.graph = graph;
            this.text = text;
            this.parameters = parameters;
            graphPathQuery = "set graph_path=" + GraphImpl.quoteIdentifier(graph.Name) + ";";
            this.config = Microsoft.FSharp.Core.Operators.DefaultArg(config, graph.ConverterConfiguration);
        }

        internal IEnumerable<T> Execute<T>([OptionalArgument] FSharpOption<FSharp.Data.AgensGraph.Connection> connection)
        {
            // When connection is None, the store of graph is used in its place; the given
            // connection is passed through otherwise.
            return ConnectionExtensions.WithConnection<IEnumerable<T>>(new global::AgensGraphHelpers.QueryClosures.RowsQueryFunc<T>(this), graph.Store, connection);
        }

        /// <summary>
        /// Executed the query asynchronously, returning an `IEnumerable`, either using a new connection to the database, when `connection` isn't specified, or using the given `connection`
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpAsync<IEnumerable<T>> AsyncExecute<T>([OptionalArgument] FSharpOption<FSharp.Data.AgensGraph.Connection> connection)
        {
            // This follows the same connection rule as Execute, but the work is returned as an F#
            // Async.
            return ConnectionExtensions.WithConnectionAsync<IEnumerable<T>>(new global::AgensGraphHelpers.QueryClosures.DelayedQueryAsync<T>(this), graph.Store, connection);
        }

        /// <summary>
        /// Executed the query asynchronously, returning a `Task` of `IEnumerable`, either using a new connection to the database, when `connection` isn't specified, or using the given `connection`
        /// </summary>
        internal System.Threading.Tasks.Task<IEnumerable<T>> ExecuteAsync<T>([OptionalArgument] FSharpOption<FSharp.Data.AgensGraph.Connection> connection, [OptionalArgument] FSharpOption<System.Threading.CancellationToken> cancellationToken)
        {
            // The cancellation token goes both to the query closure and to the connection helper,
            // so one token covers both the query and obtaining the connection.
            return ConnectionExtensions.WithConnectionTask<IEnumerable<T>>(new global::AgensGraphHelpers.QueryClosures.RunRowsTask<T>(this, cancellationToken), graph.Store, connection, cancellationToken);
        }
    }
}
