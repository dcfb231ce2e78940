/*
 * Turns values read through Npgsql into graph entities and result rows. Vertices and edges arrive
 * either as raw records or as JSON records. The TryParse functions reduce them to id, tid and
 * properties. The mk functions then look up the label's registration in the configured graph and
 * either build typed or untyped entity objects or hand the value to a registered type's converter.
 * Paths wrap lazily converted vertex and edge sequences. RowsImpl drains a data reader when it is
 * constructed: a column-reader sequence picks one reader per visible column, and a row sequence
 * fills a shared buffer and converts each row before the read mode checks or trims the count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Npgsql;
using NpgsqlTypes;
using FSharp.Data.AgensGraph.Json;
using static FSharp.Data.AgensGraph.DbValuePatterns;
using static FSharp.Data.AgensGraph.TypeHandling;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen]
    internal static partial class TypeHelpers
    {
        /// <summary>
        /// Lower-cases only the first character and keeps the rest unchanged, for example
        /// "UserName" becomes "userName". char.ToLower uses the current culture. An empty string
        /// throws at name[0] before any formatting happens.
        /// </summary>
        internal static string lowerCaseFirstLetter(string name)
        {
            char firstLetter = char.ToLower(name[0]);
            // The "%c%s" format is applied one argument at a time through
            // CharToStringFunctionAdapter: first the lowered character, then the remaining
            // substring. The result is therefore the two concatenated with nothing between them.
            FSharpFunc<char, FSharpFunc<string, string>> format =
                PrintfModule.PrintFormatToStringThen<FSharpFunc<char, FSharpFunc<string, string>>>(
                new PrintfFormat<FSharpFunc<char, FSharpFunc<string, string>>, Unit, string, string, Tuple<char, string>>("%c%s"));
            return FSharpFunc<char, string>.InvokeFast<string>(new CharToStringFunctionAdapter(format), firstLetter, name.Substring(1));
        }
        /// <summary>
        /// Converts with Convert.ChangeType under the invariant culture and then unboxes to b, so
        /// the string "1.5" becomes the double 1.5 whatever the machine's locale. Values that are
        /// not IConvertible, or that cannot be converted to b, throw from Convert.ChangeType.
        /// </summary>
        internal static b changeType<a, b>(a t)
        {
            return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<b>(
                Convert.ChangeType(t, typeof(b), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Applies the configured read mode to rows that have already been fully read, choosing by
        /// the mode's union tag. Tags 1 and 2 allow at most one row, tags 3 and 4 keep only the
        /// first row, and any other tag passes the array through. Where a missing row is allowed
        /// (tags 2 and 4), the converter must report IsOptional, and its Read of null supplies the
        /// single value.
        /// </summary>
        internal static IEnumerable<T> validateReadBehaviourResults<T>(
            TypeConverterConfiguration config,
            TypeConverter<T> converter,
            T[] results)
        {
            var readMode = config.readMode;
            switch (readMode.Tag)
            {
                // Tag 1: the single row is returned only when there is exactly one. Zero rows and
                // several rows both reach the InvalidOperationException.
                case 1:
                    if (results.Length == 1) return SeqModule.Take(1, results);
                    throw new InvalidOperationException("Sequence contains multiple elements");
                // Tag 2: one row is returned as it is, and several rows throw. Zero rows yield one
                // value read from null by an optional converter. Zero rows with a non-optional
                // converter throw TypeConverterException.
                case 2:
                    if (results.Length == 1) return SeqModule.OfArray(results);
                    if (results.Length > 1) throw new InvalidOperationException("Sequence contains multiple elements");
                    // The cast to the non-generic TypeConverter exposes IsOptional. The null
                    // handed to Read takes the place of the absent row.
                    if (results.Length == 0 && ((TypeConverter)converter).IsOptional) return SeqModule.Singleton(converter.Read(null, config));
                    throw new TypeConverterException("Expected optional type converter");
                // Tag 3: keeps the first row of any non-empty result, so three rows give a
                // one-element sequence. An empty result throws InvalidOperationException.
                case 3:
                    if (results.Length > 0) return SeqModule.Take(1, results);
                    throw new InvalidOperationException("Sequence contains no elements");
                // Tag 4: behaves like tag 3 for non-empty results. An empty result falls back to
                // the optional converter reading null instead of throwing. If the converter is not
                // optional, TypeConverterException is thrown.
                case 4:
                    if (results.Length > 0) return SeqModule.Take(1, results);
                    if (((TypeConverter)converter).IsOptional) return SeqModule.Singleton(converter.Read(null, config));
                    throw new TypeConverterException("Expected optional type converter");
                // Any other tag returns every row unchanged, including an empty array.
                default:
                    return results;
            }

        }
        /// <summary>
        /// Counts the columns whose names do not start with "__hidden__"; for example, columns "a",
        /// "b" and "__hidden__x" give 2. Callers use the count as a positional bound and read
        /// columns 0 to count-1. The count therefore matches the columns actually read only when
        /// every hidden column comes after all visible ones.
        /// </summary>
        internal static int getVisibleDataReaderFieldCount(NpgsqlDataReader reader)
        {
            int fieldCount = 0;
            int y = reader.FieldCount - 1;
            int i = 0;
            // When FieldCount is zero, y is -1 and the guard skips the loop, returning 0.
            // Otherwise i runs from 0 through FieldCount-1 inclusive.
            if (y >= i) do
            {
                if (!reader.GetName(i).StartsWith("__hidden__")) fieldCount = fieldCount + 1;
                else { }
                i = i + 1;
            } while (i != y + 1);
            return fieldCount;
        }
        /// <summary>
        /// Returns the value of the first property whose name equals key under ordinal,
        /// case-sensitive comparison, provided value matches as a JSON record. A non-record, a
        /// value that is not JSON, or an absent key all give None (null). With duplicate keys the
        /// earliest one wins, because TryPick stops at the first Some that PropertyLookup returns.
        /// </summary>
        internal static FSharpOption<JsonValue> FindProperty(string key, JsonValue value)
        {
            var recordOption =
                DbValue.MatchJsonValue(value);
            // A null option is F# None, so the match result is tested before .Value is read.
            if (recordOption != null && recordOption.Value.IsRecord)
            {
                JsonValue.Record record = (JsonValue.Record)recordOption.Value;
                Tuple<string, JsonValue>[] properties = record.properties;
                FSharpFunc<Tuple<string, JsonValue>, FSharpOption<JsonValue>> lookup =
                    new PropertyLookup(key);
                return Microsoft.FSharp.Collections.ArrayModule.TryPick(lookup, properties);
            }
            return null;
        }
        /// <summary>
        /// Parses a JSON string "label.id" into a GraphId, so "3.15" gives label 3 and id 15. Any
        /// non-string JSON value gives None. A string without a dot, or with non-numeric parts,
        /// throws instead of returning None.
        /// </summary>
        internal static FSharpOption<GraphId> ParseGraphId(JsonValue id)
        {
            if (id.IsString)
            {
                JsonValue.String str = (JsonValue.String)id;
                string item = str.Item;
                // Only the first two dot-separated parts are read, so "3.15.7" parses as label 3
                // and id 15.
                string[] source = item.Split(new char[] { '.' });
                string labelText = source[0];
                // The label is parsed as a 32-bit unsigned number and then narrowed with checked.
                // A label above 65535 therefore throws OverflowException rather than wrapping
                // around.
                ushort label = checked((ushort)LanguagePrimitives.ParseUInt32(labelText));
                return FSharpOption<GraphId>.Some(
                    GraphId.NewGraphId(label, LanguagePrimitives.ParseUInt64(source[1])));
            }
            return null;
        }
        /// <summary>
        /// Parses a JSON string of the form "(block,offset)" into a Tid, so "(12,4)" gives block 12
        /// and offset 4. The parentheses are trimmed only from the outer ends. Non-string JSON
        /// gives None. An offset above 65535 throws OverflowException at the checked narrowing.
        /// </summary>
        internal static FSharpOption<Tid> ParseTid(JsonValue id)
        {
            if (id.IsString)
            {
                JsonValue.String str = (JsonValue.String)id;
                string item = str.Item;
                string[] source = item.Split(',');
                string blockText = source[0].TrimStart(new char[] { '(' });
                string offsetText = source[1].TrimEnd(new char[] { ')' });
                return FSharpOption<Tid>.Some(
                    Tid.NewTid(LanguagePrimitives.ParseUInt32(blockText), checked((ushort)LanguagePrimitives.ParseUInt32(offsetText))));
            }
            return null;
        }
        /// <summary>
        /// Copies block number and offset from Npgsql's tid value into the library's Tid.
        /// </summary>
        internal static Tid fromNpgsqlTid(NpgsqlTid id)
        {
            return Tid.NewTid(id.BlockNumber, id.OffsetNumber);
        }
        /// <summary>
        /// Accepts a vertex in either of two shapes and returns (id, tid, properties). A raw vertex
        /// record is tried first, and its properties text is parsed into JSON. Otherwise the value
        /// must be a JSON record with "id", "tid" and "properties" keys. A missing key, or an id or
        /// tid that is not a JSON string, gives None. The properties value is returned as found,
        /// without checking that it is a record.
        /// </summary>
        internal static FSharpOption<Tuple<GraphId, Tid, JsonValue>> TryParseVertex(object value)
        {
            var parseRawVertex =
                DbValue.MatchRawVertex(value);
            if (parseRawVertex != null)
            {
                RawVertex rawVertex = parseRawVertex.Value;
                GraphId item = rawVertex.id;
                NpgsqlTid rawTid = rawVertex.tid;
                Tid second = Tid.NewTid(rawTid.BlockNumber, rawTid.OffsetNumber);
                string doc = rawVertex.properties;
                FSharpOption<CultureInfo> cultureInfo = null;
                // The properties document is parsed here, eagerly, once per call, with no culture
                // supplied.
                var parse = new JsonValueModule.JsonParser(doc, cultureInfo, false).Parse();
                return FSharpOption<Tuple<GraphId, Tid, JsonValue>>.Some(
                    new Tuple<GraphId, Tid, JsonValue>(item, second, parse));
            }
            var object_ =
                DbValue.MatchJsonValue(value);
            if (object_ != null)
            {
                // The keys are checked in the order id, tid, properties, and the first failure
                // falls out to the None at the end.
                var id = FindProperty("id", object_.Value);
                if (id != null)
                {
                    var parseGraphId =
                        ParseGraphId(id.Value);
                    if (parseGraphId != null)
                    {
                        var tid = FindProperty("tid", object_.Value);
                        if (tid != null)
                        {
                            var parseTid =
                                ParseTid(tid.Value);
                            if (parseTid != null)
                            {
                                var properties = FindProperty("properties", object_.Value);
                                if (properties != null)
                                {
                                    Tid second = parseTid.Value;
                                    JsonValue third = properties.Value;
                                    GraphId item = parseGraphId.Value;
                                    return FSharpOption<Tuple<GraphId, Tid, JsonValue>>.Some(
                                        new Tuple<GraphId, Tid, JsonValue>(item, second, third));
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Parses an edge from JSON only. A single record must hold id, tid, properties, start and
        /// end; id, start and end must be "label.id" strings and tid a "(block,offset)" string. The
        /// unit argument is not read. The result is ordered (id, tid, properties, start, end), and
        /// callers reorder it.
        /// </summary>
        internal static FSharpOption<Tuple<GraphId, Tid, JsonValue, GraphId, GraphId>> TryParseEdgeWithEnds(
            object value, Unit unitVar)
        {
            var edgeRecord =
                DbValue.MatchJsonValue(value);
            if (edgeRecord != null)
            {
                var id = FindProperty("id", edgeRecord.Value);
                if (id != null)
                {
                    var id_ = ParseGraphId(id.Value);
                    if (id_ != null)
                    {
                        var tid = FindProperty("tid", edgeRecord.Value);
                        if (tid != null)
                        {
                            var tid_ = ParseTid(tid.Value);
                            if (tid_ != null)
                            {
                                var properties = FindProperty("properties", edgeRecord.Value);
                                if (properties != null)
                                {
                                    var start = FindProperty("start", edgeRecord.Value);
                                    if (start != null)
                                    {
                                        var start_ = ParseGraphId(start.Value);
                                        if (start_ != null)
                                        {
                                            var endObj = FindProperty("end", edgeRecord.Value);
                                            if (endObj != null)
                                            {
                                                var end_ = ParseGraphId(endObj.Value);
                                                if (end_ != null)
                                                {
                                                    Tid second = tid_.Value;
                                                    GraphId fourth = start_.Value;
                                                    JsonValue sixth = properties.Value;
                                                    GraphId item = id_.Value;
                                                    GraphId eight = end_.Value;
                                                    return
                                                        FSharpOption<Tuple<GraphId, Tid, JsonValue, GraphId, GraphId>>
                                                            .Some(
                                                                new Tuple<GraphId, Tid, JsonValue, GraphId, GraphId>(
                                                                    item, second, sixth, fourth, eight));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Tries the raw edge record first, taking the start and end ids from it directly and
        /// parsing its properties text into JSON. Otherwise it falls back to TryParseEdgeWithEnds
        /// for JSON input. Both paths produce the same tuple order.
        /// </summary>
        internal static FSharpOption<Tuple<GraphId, Tid, JsonValue, GraphId, GraphId>> TryParseEdge(
            object value)
        {
            var parseRawEdge =
                DbValue.MatchRawEdge(value);
            if (parseRawEdge != null)
            {
                RawEdge rawEdge = parseRawEdge.Value;
                GraphId item = rawEdge.id;
                NpgsqlTid rawTid = rawEdge.tid;
                Tid second = Tid.NewTid(rawTid.BlockNumber, rawTid.OffsetNumber);
                string doc = rawEdge.properties;
                FSharpOption<CultureInfo> cultureInfo = null;
                var doc_ = new JsonValueModule.JsonParser(doc, cultureInfo, false).Parse();
                return
                    FSharpOption<Tuple<GraphId, Tid, JsonValue, GraphId, GraphId>>.Some(
                        new Tuple<GraphId, Tid, JsonValue, GraphId, GraphId>(
                            item, second, doc_, rawEdge.start, rawEdge.end));
            }
            return TryParseEdgeWithEnds(value, null);
        }
        /// <summary>
        /// Gives the label name shown on an entity. A label-and-type registration yields the name
        /// from its second item, and a label-only registration yields its own name. Any other case,
        /// including the Unknown registration, yields "unknown".
        /// </summary>
        internal static string formatGraphLabel<a>(
            GraphLabelRegistration<a> registration)
        {
            if (registration is GraphLabelRegistration<a>.LabelAndTypeConfiguration labelAndType)
                return labelAndType.Item2.Name;
            if (registration is GraphLabelRegistration<a>.LabelOnly labelOnly)
                return labelOnly.Item.Name;
            return "unknown";
        }
        /// <summary>
        /// Looks up the registration for a label number in the configured graph. When the
        /// configuration has no graph (graphOption is None), the Map yields None and the default
        /// Unknown is returned. Without a graph, every vertex therefore displays as "unknown".
        /// </summary>
        internal static GraphLabelRegistration<VertexConfiguration> getVertexRegistration(
            ushort label, TypeConverterConfiguration config)
        {
            Microsoft.FSharp.Core.FSharpFunc<Graph, GraphLabelRegistration<VertexConfiguration>>  lookup =
                new VertexRegistrationLookup(label);
            return Microsoft.FSharp.Core.OptionModule.DefaultValue(
                GraphLabelRegistration<VertexConfiguration>.Unknown,
                Microsoft.FSharp.Core.OptionModule.Map(lookup, config.graphOption));
        }
        /// <summary>
        /// Edge counterpart of getVertexRegistration, with the same Unknown fallback when the
        /// configuration has no graph.
        /// </summary>
        internal static GraphLabelRegistration<EdgeConfiguration> getEdgeRegistration(
            ushort label, TypeConverterConfiguration config)
        {
            Microsoft.FSharp.Core.FSharpFunc<Graph, GraphLabelRegistration<EdgeConfiguration>>lookup =
                new EdgeRegistrationLookup(label);
            return Microsoft.FSharp.Core.OptionModule.DefaultValue(
                GraphLabelRegistration<EdgeConfiguration>.Unknown,
                Microsoft.FSharp.Core.OptionModule.Map(lookup, config.graphOption));
        }
        /// <summary>
        /// Builds a Vertex&lt;T&gt; from a raw or JSON vertex. The label number is the first
        /// component (Item1) of the parsed GraphId, and only its display name is kept. Properties
        /// are not converted here: VertexImpl&lt;T&gt; converts them with typeConverter on first
        /// access. Conversion errors therefore appear at the first read of the typed properties,
        /// not at this call.
        /// </summary>
        internal static Vertex<T> mkTypedVertex<T>(
            object value, TypeConverterConfiguration config, TypeConverter<T> typeConverter)
        {
            var parseVertexOption = TryParseVertex(value);
            Tuple<GraphId, Tid, JsonValue, string> parseVertex;
            if (parseVertexOption != null)
            {
                parseVertex = new Tuple<GraphId, Tid, JsonValue, string>(
                    parseVertexOption.Value.Item1, parseVertexOption.Value.Item2, parseVertexOption.Value.Item3,
                    formatGraphLabel(getVertexRegistration(parseVertexOption.Value.Item1.Item1, config)));
            }
            else
            {
                // Input matching neither vertex shape throws TypeConverterException. The message
                // shows the value through %A and the tuple type's Name, which for a generic tuple
                // is its CLR name such as "Tuple`4".
                FSharpFunc<object, FSharpFunc<string, string>> format =
                    Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen
                        <FSharpFunc<object, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string,
                            Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
                string message = FSharpFunc<object, string>.InvokeFast<string>(new ObjectFormatAdapter(format), value,
                    typeof(Tuple<GraphId, Tid, JsonValue, string>).Name);
                throw new TypeConverterException(message);
            }
            return new VertexImpl<T>(parseVertex.Item1, parseVertex.Item2, parseVertex.Item3, parseVertex.Item4, typeConverter,
                config);
        }
        /// <summary>
        /// Builds an untyped Vertex. If the label is registered with a type whose Type is generic,
        /// the whole value goes to that type's converter from the type manager and the result is
        /// unboxed to Vertex. The registered type then decides the concrete entity. Every other
        /// case yields a plain VertexImpl carrying the registration's display name.
        /// </summary>
        internal static Vertex mkUntypedVertex(object value, TypeConverterConfiguration config,
            TypeManager typeManager)
        {
            var parseVertexOption = TryParseVertex(value);
            Tuple<GraphId, Tid, JsonValue, GraphLabelRegistration<VertexConfiguration>> parseVertex;
            if (parseVertexOption != null)
            {
                parseVertex = new Tuple<GraphId, Tid, JsonValue, GraphLabelRegistration<VertexConfiguration>>(
                    parseVertexOption.Value.Item1, parseVertexOption.Value.Item2, parseVertexOption.Value.Item3,
                    getVertexRegistration(parseVertexOption.Value.Item1.Item1, config));
            }
            else
            {
                FSharpFunc<object, FSharpFunc<string, string>> format =
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string,
                            Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
                string message = FSharpFunc<object, string>.InvokeFast<string>(new VertexErrorFormatter(format), value,
                    typeof(Tuple<GraphId, Tid, JsonValue, GraphLabelRegistration<VertexConfiguration>>).Name);
                throw new TypeConverterException(message);
            }
            Tid second = parseVertex.Item2;
            GraphLabelRegistration<VertexConfiguration> registration = parseVertex.Item4;
            JsonValue third = parseVertex.Item3;
            GraphId id = parseVertex.Item1;
            if (registration.IsLabelAndTypeConfiguration)
            {
                GraphLabelRegistration<VertexConfiguration>.LabelAndTypeConfiguration labelAndType =
                    (GraphLabelRegistration<VertexConfiguration>.LabelAndTypeConfiguration)registration;
                var registration_1 = labelAndType.Item1;
                // Only a generic registered Type triggers delegation. A label-and-type
                // registration with a non-generic Type still ends in the plain VertexImpl below.
                if (((RootConfiguration)registration_1).Type.IsGenericType)
                {
                    var registration_ = labelAndType.Item1;
                    TypeConverter typeConverter = typeManager.GetConverterUntyped(((RootConfiguration)registration_).Type);
                    // UnboxGeneric casts the converter's result, so a result that is not a Vertex
                    // throws InvalidCastException here.
                    return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Vertex>(
                        typeConverter.ReadUntyped(value, config));
                }
            }
            // The plain vertex keeps properties as raw JSON, so no converter runs for it.
            return new VertexImpl(id, second, third, formatGraphLabel(registration));
        }
        /// <summary>
        /// Builds an Edge&lt;T&gt;. If the label is registered with a generic type having exactly
        /// three type arguments, the value goes to that type's converter and the result is unboxed
        /// to Edge&lt;T&gt;. Otherwise an EdgeImpl&lt;T&gt; is built, and its properties are
        /// converted lazily with the type manager's converter for T.
        /// </summary>
        internal static Edge<T> mkTypedEdge1<T>(
            object value, TypeConverterConfiguration config, TypeManager typeManager)
        {
            var parseEdgeOption = TryParseEdge(value);
            Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, GraphLabelRegistration<EdgeConfiguration>> parseEdge;
            if (parseEdgeOption != null)
            {
                // TryParseEdge returns (id, tid, properties, start, end). This tuple is reordered
                // to (id, tid, start, end, properties, registration), so Item3 and Item4 are the
                // end ids and Item5 is the JSON.
                parseEdge = new Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, GraphLabelRegistration<EdgeConfiguration>>(
                    parseEdgeOption.Value.Item1, parseEdgeOption.Value.Item2,
                    parseEdgeOption.Value.Item4, parseEdgeOption.Value.Item5, 
                    parseEdgeOption.Value.Item3, 
                    getEdgeRegistration(parseEdgeOption.Value.Item1.Item1, config));
            }
            else
            {
                FSharpFunc<object, FSharpFunc<string, string>> format =
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string,
                            Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
                string message = FSharpFunc<object, string>.InvokeFast<string>(new EdgeErrorFormatter(format), value,
                    typeof(Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, GraphLabelRegistration<EdgeConfiguration>>).Name);
                throw new TypeConverterException(message);
            }
            Tid second = parseEdge.Item2;
            GraphId startId = parseEdge.Item3;
            GraphLabelRegistration<EdgeConfiguration> registration = parseEdge.Item6;
            JsonValue third = parseEdge.Item5;
            GraphId id = parseEdge.Item1;
            GraphId endId = parseEdge.Item4;
            if (registration.IsLabelAndTypeConfiguration)
            {
                GraphLabelRegistration<EdgeConfiguration>.LabelAndTypeConfiguration labelAndType =
                    (GraphLabelRegistration<EdgeConfiguration>.LabelAndTypeConfiguration)registration;
                var registration_1 = labelAndType.Item1;
                // A generic type with any other number of type arguments, or a non-generic type,
                // falls through to EdgeImpl<T>.
                bool hasGenericTypeArguments;
                if (((RootConfiguration)registration_1).Type.IsGenericType)
                    hasGenericTypeArguments = ((RootConfiguration)registration_1).Type.GenericTypeArguments.Length == 3;
                else hasGenericTypeArguments = false;
                if (hasGenericTypeArguments)
                {
                    var label = labelAndType.Item2;
                    var registration_ = labelAndType.Item1;
                    TypeConverter typeConverter = typeManager.GetConverterUntyped(((RootConfiguration)registration_).Type);
                    return
                        LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Edge<T>>(
                            typeConverter.ReadUntyped(value, config));
                }
            }
            {
                string label = formatGraphLabel(registration);
                // The converter for T is requested from the type manager on every call, and only
                // after delegation has been ruled out.
                TypeConverter<T> converter = typeManager.GetConverter<T>();
                return new EdgeImpl<T>(id, second, third, startId, endId, label,
                    converter, config);
            }
        }
        /// <summary>
        /// Builds a typed Edge&lt;VS, T, VE&gt; without any delegation. The label is kept only as a
        /// display name, and typeConverter is applied lazily to the properties through the
        /// EdgeImpl&lt;T&gt; base. VS and VE appear only in the result type; nothing here reads or
        /// checks the start and end vertices.
        /// </summary>
        internal static Edge<VS, T, VE> mkTypedEdge3<VS, T, VE>(
            object value, TypeConverterConfiguration config, TypeConverter<T> typeConverter)
            where VS : Vertex where VE : Vertex
        {
            var parseEdgeOption = TryParseEdge(value);
            Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, string> parseEdge;
            if (parseEdgeOption != null)
            {
                parseEdge = new Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, string>(
                    parseEdgeOption.Value.Item1, parseEdgeOption.Value.Item2, 
                    parseEdgeOption.Value.Item4, parseEdgeOption.Value.Item5,
                    parseEdgeOption.Value.Item3, 
                    formatGraphLabel(getEdgeRegistration(parseEdgeOption.Value.Item1.Item1, config)));
            }
            else
            {
                FSharpFunc<object, FSharpFunc<string, string>> format =
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string,
                            Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
                string message = FSharpFunc<object, string>.InvokeFast<string>(new EdgeTypedErrorFormatter(format), value,
                    typeof(Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, string>).Name);
                throw new TypeConverterException(message);
            }
            Tid second = parseEdge.Item2;
            GraphId startId = parseEdge.Item3;
            JsonValue third = parseEdge.Item5;
            string label = parseEdge.Item6;
            GraphId id = parseEdge.Item1;
            GraphId endId = parseEdge.Item4;
            return new EdgeImpl<VS, T, VE>(id, second, third, startId, endId, label,
                typeConverter, config);
        }
        /// <summary>
        /// Builds an untyped Edge. Any registered type whose Type is generic is delegated to its
        /// converter, without the three-argument check that mkTypedEdge1 makes. Otherwise a plain
        /// EdgeImpl keeps the raw JSON properties.
        /// </summary>
        internal static Edge mkUntypedEdge(object value, TypeConverterConfiguration config, TypeManager typeManager)
        {
            var parseEdgeOption = TryParseEdge(value);
            Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, GraphLabelRegistration<EdgeConfiguration>> parseEdge;
            if (parseEdgeOption != null)
            {
                parseEdge = new Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, GraphLabelRegistration<EdgeConfiguration>>(
                    parseEdgeOption.Value.Item1, parseEdgeOption.Value.Item2,
                    parseEdgeOption.Value.Item4, parseEdgeOption.Value.Item5,
                    parseEdgeOption.Value.Item3, 
                    getEdgeRegistration(parseEdgeOption.Value.Item1.Item1, config));
            }
            else
            {
                FSharpFunc<object, FSharpFunc<string, string>> format =
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string,
                            Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
                string message = FSharpFunc<object, string>.InvokeFast<string>(new UntypedEdgeErrorFormatter(format), value,
                    typeof(Tuple<GraphId, Tid, GraphId, GraphId, JsonValue, GraphLabelRegistration<EdgeConfiguration>>).Name);
                throw new TypeConverterException(message);
            }
            var second = parseEdge.Item2;
            var startId = parseEdge.Item3;
            var registration = parseEdge.Item6;
            var id = parseEdge.Item1;
            var json = parseEdge.Item5;
            var endId = parseEdge.Item4;
            // Delegation here depends only on IsGenericType.
            if (registration.IsLabelAndTypeConfiguration)
            {
                var labelAndType = (GraphLabelRegistration<EdgeConfiguration>.LabelAndTypeConfiguration)registration;
                var registration_1 = labelAndType.Item1;
                if (((RootConfiguration)registration_1).Type.IsGenericType)
                {
                    var registration_ = labelAndType.Item1;
                    TypeConverter typeConverter = typeManager.GetConverterUntyped(((RootConfiguration)registration_).Type);
                    return
                        LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Edge>(
                            typeConverter.ReadUntyped(value, config));
                }
            }
            {
                // The fallback edge carries the registration's display name, or "unknown" when the
                // label has no registration.
                string label = formatGraphLabel(registration);
                return new EdgeImpl(id, second, json, startId, endId, label);
            }
        }
        /// <summary>
        /// Builds a Path from either a raw path record or a JSON record holding "vertices" and
        /// "edges" arrays. Both converters are fetched before any matching, even for input that
        /// later fails. Elements are mapped lazily with Seq.map, so each vertex and edge is
        /// converted when the path is enumerated, again on every enumeration. A bad element throws
        /// only at that point.
        /// </summary>
        internal static Path mkPath<a>(a value, TypeManager typeManager, TypeConverterConfiguration config)
        {
            TypeConverter<Vertex> vertexConverter = typeManager.GetConverter<Vertex>();
            TypeConverter<Edge> edgeConverter = typeManager.GetConverter<Edge>();
            var parsePath = DbValue.MatchRawPath(value);
            if (parsePath != null)
            {
                RawPath rawPath = parsePath.Value;
                var rawVertices = rawPath.vertices;
                // The raw branch hands raw vertex and edge records to the converters, while the
                // JSON branch below hands them JsonValue elements. The Vertex and Edge converters
                // must therefore accept both input forms.
                IEnumerable<Vertex> vertices = SeqModule.Map<RawVertex, Vertex>(new VertexRawReader(config, vertexConverter), rawVertices);
                var rawEdges = rawPath.edges;
                IEnumerable<Edge> edges = SeqModule.Map<RawEdge, Edge>(new EdgeRawReader(config, edgeConverter), rawEdges);
                // PathImpl takes edges first and vertices second; swapping the arguments would
                // swap what Edges and Vertices return.
                return new PathImpl(edges, vertices);
            }
            var object_ = DbValue.MatchJsonValue(value);
            if (object_ != null)
            {
                var edges = FindProperty("edges", object_.Value);
                // Both properties must exist and both must be JSON arrays. Anything else falls
                // through to the error below.
                if (edges != null && edges.Value.IsArray)
                {
                    JsonValue.Array edgesArray = (JsonValue.Array)edges.Value;
                    var verticesProperty = FindProperty("vertices", object_.Value);
                    if (verticesProperty != null && verticesProperty.Value.IsArray)
                    {
                        JsonValue.Array verticesArray = (JsonValue.Array)verticesProperty.Value;
                        var vertexElements = verticesArray.elements;
                        var edgeElements = edgesArray.elements;
                        IEnumerable<Vertex> vertices = SeqModule.Map<JsonValue, Vertex>(
                            new VertexJsonReader(config, vertexConverter), vertexElements);
                        IEnumerable<Edge> edges_ = SeqModule.Map<JsonValue, Edge>(
                            new EdgeJsonReader(config, edgeConverter), edgeElements);
                        return new PathImpl(edges_, vertices);
                    }
                }
            }
            // A value that matched neither path shape ends here with a TypeConverterException
            // naming the type "Path".
            object x = value;
            FSharpFunc<object, FSharpFunc<string, string>> format =
                PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(
                new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<object, string>>("Cannot convert DbValue %A to type '%s'"));
            string message = FSharpFunc<object, string>.InvokeFast<string>(new PathErrorFormatter(format), x, typeof(Path).Name);
            throw new TypeConverterException(message);
        }




        /// <summary>
        /// Serializes vertex or edge properties for writing. A JSON record becomes compact text
        /// with formatting disabled, and JSON null becomes "{}". Any other JSON value, such as an
        /// array, string or number, throws InvalidOperationException.
        /// </summary>
        internal static string ensureRecord(JsonValue value)
        {
            if (value.IsRecord) return value.ToString(JsonSaveOptions.DisableFormatting);
            if (value.IsNull) return "{}";
            throw new System.InvalidOperationException("Vertex and Edge properties must be a json records");
        }


        /// <summary>
        /// Builds the raw form written back for a vertex from its id and properties text; the tid
        /// is not set here.
        /// </summary>
        internal static RawVertex mkRawVertex<a>(a value) where a : Vertex
        {
            return new RawVertex {
                id = value.Id,
                properties = ensureRecord(value.Properties)
            };
        }
        /// <summary>
        /// Builds the raw edge form from id, start, end and properties text; the tid is not set
        /// here.
        /// </summary>
        internal static RawEdge mkRawEdge<a>(a value) where a : Edge
        {
            return new RawEdge {
                id = value.Id,
                start = value.Start,
                end = value.End,
                properties = ensureRecord(value.Properties)
            };
        } 
        /// <summary>
        /// Recognizes positive infinity sent as text. Returns Some(()) when the value is a JSON
        /// string or a plain string exactly equal to "Infinity" under ordinal, case-sensitive
        /// comparison, and None (null) otherwise. Both branches end with the same plain-string
        /// test, so the JSON match adds only the JSON-string case.
        /// </summary>
        internal static FSharpOption<Unit> IsPositiveInfinityValue<a>(a x)
        {
            var object_ = DbValue.MatchJsonValue(x);
            if (object_ != null)
            {
                if (object_.Value.IsString)
                {
                    JsonValue.String str = (JsonValue.String)object_.Value;
                    string item = str.Item;
                    // FSharpOption<Unit>.Some(null) is Some(()), a non-null option, so callers can
                    // test the result against null to tell a match from None.
                    if (string.Equals("Infinity", item)) return FSharpOption<Unit>.Some(null);
                }
                var string_ = DbValue.MatchString(x);
                if (string_ != null)
                {
                    if (string.Equals(string_.Value, "Infinity")) return FSharpOption<Unit>.Some(null);
                }
            }
            else
            {
                var string_ = DbValue.MatchString(x);
                if (string_ != null)
                {
                    if (string.Equals(string_.Value, "Infinity")) return FSharpOption<Unit>.Some(null);
                }
            }
            return null;
        }
        /// <summary>
        /// Follows the same pattern as IsPositiveInfinityValue with the exact text "-Infinity";
        /// "-infinity" or "Infinity" give None.
        /// </summary>
        internal static FSharpOption<Unit> IsNegativeInfinityValue<a>(a x)
        {
            var object_ = DbValue.MatchJsonValue(x);
            if (object_ != null)
            {
                if (object_.Value.IsString)
                {
                    JsonValue.String str = (JsonValue.String)object_.Value;
                    string item = str.Item;
                    if (string.Equals("-Infinity", item)) return FSharpOption<Unit>.Some(null);
                }
                var string_ = DbValue.MatchString(x);
                if (string_ != null)
                {
                    if (string.Equals(string_.Value, "-Infinity")) return FSharpOption<Unit>.Some(null);
                }
            }
            else
            {
                var string_ = DbValue.MatchString(x);
                if (string_ != null)
                {
                    if (string.Equals(string_.Value, "-Infinity")) return FSharpOption<Unit>.Some(null);
                }
            }
            return null;
        }
        /// <summary>
        /// Follows the same pattern for the exact text "NaN", so "nan" or "NAN" give None.
        /// </summary>
        internal static FSharpOption<Unit> IsNaNValue<a>(a x)
        {
            var object_ = DbValue.MatchJsonValue(x);
            if (object_ != null)
            {
                if (object_.Value.IsString)
                {
                    JsonValue.String str = (JsonValue.String)object_.Value;
                    string item = str.Item;
                    if (string.Equals("NaN", item)) return FSharpOption<Unit>.Some(null);
                }
                var string_ = DbValue.MatchString(x);
                if (string_ != null)
                {
                    if (string.Equals(string_.Value, "NaN")) return FSharpOption<Unit>.Some(null);
                }
            }
            else
            {
                var string_ = DbValue.MatchString(x);
                if (string_ != null)
                {
                    if (string.Equals(string_.Value, "NaN")) return FSharpOption<Unit>.Some(null);
                }
            }
            return null;
        }

        /// <summary>
        /// Final stage of the curried "%c%s" call: passes the remaining string to the partly
        /// applied format and returns the finished text.
        /// </summary>
        internal sealed class StringFunctionAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal StringFunctionAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string rest)
            {
                return this.format.Invoke(rest);
            }
        }
        /// <summary>
        /// First stage of the "%c%s" call made by lowerCaseFirstLetter. It applies the character
        /// and wraps what remains in StringFunctionAdapter, which takes the string.
        /// </summary>
        internal sealed class CharToStringFunctionAdapter : FSharpFunc<char, FSharpFunc<string, string>>
        {
            public FSharpFunc<char, FSharpFunc<string, string>> format;
            internal CharToStringFunctionAdapter(FSharpFunc<char, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(char first)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(first);
                return new StringFunctionAdapter(remaining);
            }
        }

        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class VertexImpl<[EqualityConditionalOn] [ComparisonConditionalOn] T> : IComparable, Entity, Vertex<T>
        {
            /// <summary>
            /// Vertex whose properties exist both as raw JSON (Entity.Properties) and as a lazily
            /// converted T (Entity&lt;T&gt;.Properties). Equality, hashing and ordering all use the
            /// converted T, so the first call to any of them runs the converter.
            /// </summary>
            internal Tid tid;
            internal JsonValue properties;
            internal string label;
            internal GraphId id;
            /// <summary>
            /// new Lazy&lt;T&gt;(func) uses the thread-safe default mode, so concurrent first reads
            /// run the conversion only once.
            /// </summary>
            internal Lazy<T> attr;
            internal VertexImpl(GraphId id, Tid tid, JsonValue properties, string label, TypeConverter<T> typeConverter, TypeConverterConfiguration config)
            {
                this.id = id;
                this.tid = tid;
                this.properties = properties;
                this.label = label;
                // Converted on first access and cached from then on.
                this.attr = new Lazy<T>(() => typeConverter.Read(properties, config));
            }
            /// <summary>
            /// StructuredFormatDisplay("{Display}") names this property, so %A printing of the
            /// vertex shows the same text as ToString.
            /// </summary>
            internal string Display => ToString();
            GraphId Entity.Id => id;
            Tid Entity.Tid => tid;
            JsonValue Entity.Properties => properties;
            /// <summary>
            /// Returns the converted value. In its default mode, Lazy caches a converter exception
            /// and rethrows it on every later access.
            /// </summary>
            T Entity<T>.Properties => attr.Value;
            public override string ToString()
            {
                // Renders the label, then the id in brackets through %O (its ToString), then the
                // compact properties JSON, with no separators between them.
                string propertiesText = properties.ToString(JsonSaveOptions.DisableFormatting);
                FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>> format =
                    PrintfModule.PrintFormatToStringThen<
                        FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>>>(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>>, Unit,
                            string, string, Tuple<string, GraphId, string>>("%s[%O]%s"));
                return FSharpFunc<string, GraphId>.InvokeFast<string, string>(new LabelFormatterAdapter(format), label, id, propertiesText);
            }
            /// <summary>
            /// Equal only to another Vertex&lt;T&gt; whose Id is equal and whose converted
            /// properties are equal under F# structural equality. Tid and label play no part. Every
            /// other object compares unequal.
            /// </summary>
            public override bool Equals(object other)
            {
                if (other is Vertex<T> y)
                {
                    Vertex<T> item = y;
                    Vertex<T> self = this;
                    GraphId id = item.Id;
                    GraphId graphId = self.Id;
                    if (id.Equals((object)graphId, LanguagePrimitives.GenericEqualityComparer))
                    {
                        T properties = item.Properties;
                        T t_ = self.Properties;
                        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(properties, t_);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Same scheme as the edge hash: hash(Id) ^ (hash(Properties) * 397), which converts
            /// the properties.
            /// </summary>
            public override int GetHashCode()
            {
                Vertex<T> self = this;
                return self.Id.GetHashCode() ^ LanguagePrimitives.HashCompare.GenericHashIntrinsic(self.Properties) * 397;
            }

            /// <summary>
            /// Orders by Id first and compares the converted properties only when the ids tie. Both
            /// sides' properties are read before the id comparison, so both are converted even when
            /// the ids already differ. A non-Vertex&lt;T&gt; argument throws
            /// InvalidOperationException.
            /// </summary>
            int IComparable.CompareTo(object other)
            {
                if (other is Vertex<T> y)
                {
                    Vertex<T> item = y;
                    Vertex<T> self = this;
                    GraphId id = self.Id;
                    T properties = self.Properties;
                    GraphId graphId = item.Id;
                    T t_ = item.Properties;
                    int comparison = id.CompareTo((object)graphId, LanguagePrimitives.GenericComparer);
                    if (comparison != 0)
                        return comparison;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer,
                        properties, t_);
                }
                throw new InvalidOperationException("cannot compare objects of different types");
            }
        }
        /// <summary>
        /// Last stage of "%s[%O]%s" for VertexImpl&lt;T&gt;: takes the properties text and returns
        /// the finished string.
        /// </summary>
        internal sealed class TextFunctionAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal TextFunctionAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string properties)
            {
                return this.format.Invoke(properties);
            }
        }
        /// <summary>
        /// Middle stage: applies the GraphId to %O and returns TextFunctionAdapter for the trailing
        /// %s.
        /// </summary>
        internal sealed class GraphIdTextFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<string, string>>
        {
            public FSharpFunc<GraphId, FSharpFunc<string, string>> format;
            internal GraphIdTextFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(GraphId id)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(id);
                return new TextFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// First stage used by VertexImpl&lt;T&gt;.ToString: applies the label for the leading %s
        /// and chains to GraphIdTextFunctionAdapter. InvokeFast supplies label, id and properties
        /// text in that order.
        /// </summary>
        internal sealed class LabelFormatterAdapter : FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>>
        {
            public FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>> format;
            internal LabelFormatterAdapter(FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<string, string>> Invoke(string label)
            {
                FSharpFunc<GraphId, FSharpFunc<string, string>> remaining = this.format.Invoke(label);
                return new GraphIdTextFunctionAdapter(remaining);
            }
        }
        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class VertexImpl : IComparable, Vertex
        {
            /// <summary>
            /// Untyped vertex that holds its properties only as JSON. Equality, hashing and
            /// ordering use the JSON value itself, so no conversion ever runs.
            /// </summary>
            internal Tid tid;
            internal JsonValue properties;
            internal string label;
            internal GraphId id;
            internal VertexImpl(GraphId id, Tid tid, JsonValue properties, string label)
            {
                this.id = id;
                this.tid = tid;
                this.properties = properties;
                this.label = label;
            }
            internal string Display => ToString();
            GraphId Entity.Id => id;
            Tid Entity.Tid => tid;
            JsonValue Entity.Properties => properties;
            public override string ToString()
            {
                string propertiesText = properties.ToString(JsonSaveOptions.DisableFormatting);
                FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>> format =
                    PrintfModule.PrintFormatToStringThen<
                        FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>>>(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>>, Unit, string,
                            string, Tuple<string, GraphId, string>>("%s[%O]%s"));
                return FSharpFunc<string, GraphId>.InvokeFast<string, string>(new LabelFormatterStarter(format), label, id, propertiesText);
            }
            /// <summary>
            /// Equal when the other object is a Vertex with an equal Id and structurally equal JSON
            /// properties; tid and label are ignored.
            /// </summary>
            public override bool Equals(object other)
            {
                if (other is Vertex y)
                {
                    Vertex item = y;
                    Vertex self = this;
                    GraphId id = item.Id;
                    GraphId graphId = self.Id;
                    if (id.Equals((object)graphId, LanguagePrimitives.GenericEqualityComparer))
                    {
                        JsonValue properties = item.Properties;
                        JsonValue jsonValue = self.Properties;
                        return properties.Equals((object)jsonValue, LanguagePrimitives.GenericEqualityComparer);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Combines the id hash with 397 times the JSON hash. GenericEqualityERComparer treats
            /// NaN as equal to NaN, so floats inside the JSON hash consistently.
            /// </summary>
            public override int GetHashCode()
            {
                Vertex self = this;
                GraphId id = self.Id;
                return id.GetHashCode() ^
                       self.Properties.GetHashCode(LanguagePrimitives.GenericEqualityERComparer) * 397;
            }
            /// <summary>
            /// Orders by Id first, then by the JSON values through GenericComparer. A non-Vertex
            /// argument throws InvalidOperationException.
            /// </summary>
            int IComparable.CompareTo(object other)
            {
                if (other is Vertex y)
                {
                    Vertex item = y;
                    Vertex self = this;
                    GraphId id = self.Id;
                    JsonValue properties = self.Properties;
                    GraphId graphId = item.Id;
                    JsonValue jsonValue = item.Properties;
                    int comparison = id.CompareTo((object)graphId, LanguagePrimitives.GenericComparer);
                    if (comparison != 0)
                        return comparison;
                    return properties.CompareTo((object)jsonValue, LanguagePrimitives.GenericComparer);
                }
                throw new InvalidOperationException("cannot compare objects of different types");
            }
        }
        /// <summary>
        /// Last stage of the untyped vertex's "%s[%O]%s" call: takes the properties text.
        /// </summary>
        internal sealed class TailFunctionAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal TailFunctionAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string properties)
            {
                return this.format.Invoke(properties);
            }
        }
        /// <summary>
        /// Middle stage: applies the id and returns TailFunctionAdapter for the properties text.
        /// </summary>
        internal sealed class IdTailFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<string, string>>
        {
            public FSharpFunc<GraphId, FSharpFunc<string, string>> format;
            internal IdTailFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(GraphId id)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(id);
                return new TailFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// First stage used by the untyped VertexImpl.ToString: applies the label and chains to
        /// IdTailFunctionAdapter.
        /// </summary>
        internal sealed class LabelFormatterStarter : FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>>
        {
            public FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>> format;
            internal LabelFormatterStarter(FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<string, string>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<string, string>> Invoke(string label)
            {
                FSharpFunc<GraphId, FSharpFunc<string, string>> remaining = this.format.Invoke(label);
                return new IdTailFunctionAdapter(remaining);
            }
        }
        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class EdgeImpl<[EqualityConditionalOn] [ComparisonConditionalOn] T> : IComparable, Entity, Edge<T>
        {
            /// <summary>
            /// Typed edge using the same lazy scheme as VertexImpl&lt;T&gt;, plus start and end
            /// ids. Equality, hashing and ordering use only Id and the converted T. Two edges with
            /// the same id and properties but different ends, tid or label are therefore equal.
            /// </summary>
            internal Tid tid;
            internal GraphId startId;
            internal JsonValue properties;
            internal string label;
            internal GraphId id;
            internal GraphId endId;
            internal Lazy<T> attr;
            internal EdgeImpl(GraphId id, Tid tid, JsonValue properties, GraphId startId, GraphId endId, string label, TypeConverter<T> typeConverter, TypeConverterConfiguration config)
            {
                this.id = id;
                this.tid = tid;
                this.properties = properties;
                this.startId = startId;
                this.endId = endId;
                this.label = label;
                // The LazyEdgePropertiesReader reads this.properties when the Lazy first runs, not
                // the constructor argument. The first read of the typed properties performs the
                // conversion, and later reads reuse it.
                this.attr = LazyExtensions.Create(new LazyEdgePropertiesReader<T> { @this = this, converter = typeConverter, config = config });
            }
            /// <summary>
            /// Renders label, [id], [start,end] and the compact properties JSON, for example label
            /// "Knows" followed by "[id][start,end]{...}", with each id shown by its ToString.
            /// </summary>
            public override string ToString()
            {
                string value = properties.ToString(JsonSaveOptions.DisableFormatting);
                FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>> format =
                    PrintfModule.PrintFormatToStringThen(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>>, Unit,
                            string, string, Tuple<string, GraphId, GraphId, GraphId, string>>("%s[%O][%O,%O]%s"));
                return FSharpFunc<string, GraphId>.InvokeFast<GraphId, GraphId, string, string>(
                    new EdgeFormatStarter(format), label, id, startId, endId, value);
            }
            internal string Display => ToString();
            /// <summary>
            /// Equal only to another Edge&lt;T&gt; with an equal Id and structurally equal
            /// converted properties; any other object compares unequal.
            /// </summary>
            public override bool Equals(object other)
            {
                if (other is Edge<T> y)
                {
                    Edge<T> item = y;
                    Edge<T> self = this;
                    GraphId id = item.Id;
                    GraphId graphId = self.Id;
                    if (id.Equals((object)graphId, LanguagePrimitives.GenericEqualityComparer))
                    {
                        T properties = item.Properties;
                        T t_ = self.Properties;
                        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(properties, t_);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// The converted properties are hashed, so hashing forces the conversion; * binds
            /// tighter than ^.
            /// </summary>
            public override int GetHashCode()
            {
                Edge<T> self = this;
                int idHash = self.Id.GetHashCode();
                T properties = self.Properties;
                int propertiesHash = LanguagePrimitives.HashCompare.GenericHashIntrinsic(properties);
                return idHash ^ propertiesHash * 397;
            }
            GraphId Edge.Start => startId;
            GraphId Edge.End => endId;
            T Entity<T>.Properties => attr.Value;
            GraphId Entity.Id => id;
            Tid Entity.Tid => tid;
            JsonValue Entity.Properties => properties;
            /// <summary>
            /// Orders by Id, then by converted properties. Both sides are converted before the ids
            /// are compared. A non-Edge&lt;T&gt; argument throws InvalidOperationException.
            /// </summary>
            int IComparable.CompareTo(object other)
            {
                if (other is Edge<T> y)
                {
                    Edge<T> item = y;
                    Edge<T> self = this;
                    GraphId id = self.Id;
                    T properties = self.Properties;
                    GraphId graphId = item.Id;
                    T t_ = item.Properties;
                    int comparison = id.CompareTo((object)graphId, LanguagePrimitives.GenericComparer);
                    if (comparison != 0)
                        return comparison;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                        LanguagePrimitives.GenericComparer, properties, t_);
                }
                throw new InvalidOperationException("cannot compare objects of different types");
            }
        }
        /// <summary>
        /// Deferred converter call for EdgeImpl&lt;T&gt;. It holds the edge, converter and
        /// configuration until the Lazy runs it, then converts the edge's raw JSON.
        /// </summary>
        internal sealed class LazyEdgePropertiesReader<T> : FSharpFunc<Unit, T>
        {
            public TypeHelpers.EdgeImpl<T> @this;
            public TypeConverter<T> converter;
            public TypeConverterConfiguration config;
            public override T Invoke(Unit unitVar) =>
                converter.Read(this.@this.properties, config);
        }
        /// <summary>
        /// An edge whose start and end vertices are typed; it is an EdgeImpl&lt;T&gt; in every other
        /// respect.
        /// </summary>
        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class EdgeImpl<VS, T, VE> : EdgeImpl<T>, Edge<VS, T, VE> where VS : Vertex where VE : Vertex
        {
            internal EdgeImpl(GraphId id, Tid tid, JsonValue properties, GraphId startId, GraphId endId, string label, TypeConverter<T> typeConverter, TypeConverterConfiguration config)
                : base(id, tid, properties, startId, endId, label, typeConverter, config)
            {
            }
        }
        /// <summary>
        /// Last stage of the edge "%s[%O][%O,%O]%s" call: takes the properties text and returns the
        /// finished string.
        /// </summary>
        internal sealed class ValueFunctionAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal ValueFunctionAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string properties)
            {
                return this.format.Invoke(properties);
            }
        }
        /// <summary>
        /// Applies the end id and returns ValueFunctionAdapter for the properties text.
        /// </summary>
        internal sealed class GraphIdValueFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<string, string>>
        {
            public FSharpFunc<GraphId, FSharpFunc<string, string>> format;
            internal GraphIdValueFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(GraphId endId)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(endId);
                return new ValueFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// Applies the start id and returns GraphIdValueFunctionAdapter for the end id.
        /// </summary>
        internal sealed class GraphIdPairFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>
        {
            public FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> format;
            internal GraphIdPairFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<string, string>> Invoke(GraphId startId)
            {
                FSharpFunc<GraphId, FSharpFunc<string, string>> remaining = this.format.Invoke(startId);
                return new GraphIdValueFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// Applies the edge id and returns GraphIdPairFunctionAdapter for the start id.
        /// </summary>
        internal sealed class GraphIdTripleFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>
        {
            public FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>> format;
            internal GraphIdTripleFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> Invoke(GraphId id)
            {
                FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> remaining = this.format.Invoke(id);
                return new GraphIdPairFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// First stage used by EdgeImpl&lt;T&gt;.ToString. InvokeFast supplies label, id, start,
        /// end and properties text in that order, and each stage returns a wrapper that takes the
        /// next argument.
        /// </summary>
        internal sealed class EdgeFormatStarter : FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>>
        {
            public FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>> format;
            internal EdgeFormatStarter(FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>
                Invoke(string label)
            {
                FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>> remaining = this.format.Invoke(label);
                return new GraphIdTripleFunctionAdapter(remaining);
            }
        }
        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class EdgeImpl : IComparable, Edge
        {
            /// <summary>
            /// Untyped edge that holds its properties only as JSON. Equality, hashing and ordering
            /// use Id and the JSON value; start, end, tid and label are ignored.
            /// </summary>
            internal Tid tid;
            internal GraphId startId;
            internal JsonValue properties;
            internal string label;
            internal GraphId id;
            internal GraphId endId;
            internal EdgeImpl(GraphId id, Tid tid, JsonValue properties, GraphId startId, GraphId endId, string label)
            {
                this.id = id;
                this.tid = tid;
                this.properties = properties;
                this.startId = startId;
                this.endId = endId;
                this.label = label;
            }
            public override string ToString()
            {
                string value = properties.ToString(JsonSaveOptions.DisableFormatting);
                FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>> format =
                    PrintfModule.PrintFormatToStringThen(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>>, Unit,
                            string, string, Tuple<string, GraphId, GraphId, GraphId, string>>("%s[%O][%O,%O]%s"));
                return FSharpFunc<string, GraphId>.InvokeFast<GraphId, GraphId, string, string>(
                    new EdgeLabelFormatStarter(format), label, id, startId, endId, value);
            }
            internal string Display => ToString();
            /// <summary>
            /// Equal when the other object is an Edge with an equal Id and structurally equal JSON
            /// properties.
            /// </summary>
            public override bool Equals(object other)
            {
                if (other is Edge y)
                {
                    Edge item = y;
                    Edge self = this;
                    GraphId id = item.Id;
                    GraphId graphId = self.Id;
                    if (id.Equals((object)graphId, LanguagePrimitives.GenericEqualityComparer))
                    {
                        JsonValue properties = item.Properties;
                        JsonValue jsonValue = self.Properties;
                        return properties.Equals((object)jsonValue, LanguagePrimitives.GenericEqualityComparer);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Uses the same id-xor-397 scheme as the other entities, with the ER comparer for the
            /// JSON hash.
            /// </summary>
            public override int GetHashCode()
            {
                Edge self = this;
                return self.Id.GetHashCode() ^
                       self.Properties.GetHashCode(LanguagePrimitives.GenericEqualityERComparer) * 397;
            }
            GraphId Entity.Id => id;
            Tid Entity.Tid => tid;
            GraphId Edge.Start => startId;
            GraphId Edge.End => endId;
            JsonValue Entity.Properties => properties;
            /// <summary>
            /// Orders by Id, then by JSON through GenericComparer. A non-Edge argument throws
            /// InvalidOperationException.
            /// </summary>
            int IComparable.CompareTo(object other)
            {
                if (other is Edge y)
                {
                    Edge item = y;
                    Edge self = this;
                    GraphId id = self.Id;
                    JsonValue properties = self.Properties;
                    GraphId graphId = item.Id;
                    JsonValue jsonValue = item.Properties;
                    int comparison = id.CompareTo((object)graphId, LanguagePrimitives.GenericComparer);
                    if (comparison != 0)
                        return comparison;
                    return properties.CompareTo((object)jsonValue, LanguagePrimitives.GenericComparer);
                }
                throw new InvalidOperationException("cannot compare objects of different types");
            }
        }
        /// <summary>
        /// Last stage of the untyped edge's format call: takes the properties text.
        /// </summary>
        internal sealed class EdgeTextFunctionAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal EdgeTextFunctionAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string properties)
            {
                return this.format.Invoke(properties);
            }
        }
        /// <summary>
        /// Applies the end id and returns EdgeTextFunctionAdapter.
        /// </summary>
        internal sealed class EdgeIdFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<string, string>>
        {
            public FSharpFunc<GraphId, FSharpFunc<string, string>> format;
            internal EdgeIdFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(GraphId endId)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(endId);
                return new EdgeTextFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// Applies the start id and returns EdgeIdFunctionAdapter.
        /// </summary>
        internal sealed class EdgeIdPairFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>
        {
            public FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> format;
            internal EdgeIdPairFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<string, string>> Invoke(GraphId startId)
            {
                FSharpFunc<GraphId, FSharpFunc<string, string>> remaining = this.format.Invoke(startId);
                return new EdgeIdFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// Applies the edge id and returns EdgeIdPairFunctionAdapter.
        /// </summary>
        internal sealed class EdgeIdTripleFunctionAdapter : FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>
        {
            public FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>> format;
            internal EdgeIdTripleFunctionAdapter(FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> Invoke(GraphId id)
            {
                FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>> remaining = this.format.Invoke(id);
                return new EdgeIdPairFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// First stage used by the untyped EdgeImpl.ToString: applies the label and chains to
        /// EdgeIdTripleFunctionAdapter.
        /// </summary>
        internal sealed class EdgeLabelFormatStarter : FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>>
        {
            public FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>> format;
            internal EdgeLabelFormatStarter(FSharpFunc<string, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>>
                Invoke(string label)
            {
                FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<GraphId, FSharpFunc<string, string>>>> remaining = this.format.Invoke(label);
                return new EdgeIdTripleFunctionAdapter(remaining);
            }
        }
        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial class PathImpl : IComparable, IEnumerable, IEnumerable<Entity>, Path
        {
            /// <summary>
            /// Path over lazily converted edge and vertex sequences. path is an interleaved
            /// vertex-edge view used for enumeration and ToString. Edges and Vertices build new F#
            /// lists on every access. Equality, hashing and ordering go through those lists, so
            /// each of them reruns the element conversions.
            /// </summary>
            internal IEnumerable<Entity> path;
            internal IEnumerable<Edge> edges;
            internal IEnumerable<Vertex> vertices;
            internal PathImpl(IEnumerable<Edge> edges, IEnumerable<Vertex> vertices)
            {
                this.edges = edges;
                this.vertices = vertices;
                // Starting at pc 0 with null enumerators puts the sequence in its initial state.
                // When the path is enumerated again, GetFreshEnumerator supplies a new state
                // machine, so repeated enumeration works.
                this.path = new PathEntityEnumerator(this, null, null, 0, null);
            }
            /// <summary>
            /// Formats each entity in interleaved order with %A, joins them with commas and wraps
            /// the result in brackets, for example "[v0,e0,v1]" for a two-vertex path.
            /// </summary>
            public override string ToString()
            {
                IEnumerable<Entity> entitys = path;
                FSharpFunc<Entity, string> format =
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<Entity, string>>(
                        new PrintfFormat<FSharpFunc<Entity, string>, Unit, string, string, Entity>("%A"));
                IEnumerable<string> entityTexts = SeqModule.Map(new PathEntityFormatter(format), entitys);
                return PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("[%s]"))
                    .Invoke(String.Join<string>(",", entityTexts));
            }
            internal string Display => ToString();


            /// <summary>
            /// Equal when the other object is a Path whose edge lists are equal and whose vertex
            /// lists are equal, element by element in order. Vertices are compared only when the
            /// edges match.
            /// </summary>
            public override bool Equals(object other)
            {
                if (other is Path y)
                {
                    Path item = y;
                    Path self = this;
                    FSharpList<Edge> edges = self.Edges;
                    FSharpList<Edge> edges_1 = item.Edges;
                    if (edges.Equals((object)edges_1, LanguagePrimitives.GenericEqualityComparer))
                    {
                        FSharpList<Vertex> vertices = self.Vertices;
                        FSharpList<Vertex> vertices_1 = item.Vertices;
                        return vertices.Equals((object)vertices_1, LanguagePrimitives.GenericEqualityComparer);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Both lists are materialized, and thus converted, for every hash computation.
            /// </summary>
            public override int GetHashCode()
            {
                return LanguagePrimitives.HashCompare.GenericHashIntrinsic(((Path)this).Edges) ^
                       LanguagePrimitives.HashCompare.GenericHashIntrinsic(((Path)this).Vertices) * 397;
            }

            /// <summary>
            /// Each access copies the lazily mapped sequence into a new F# list, running the
            /// conversions again.
            /// </summary>
            FSharpList<Edge> Path.Edges => SeqModule.ToList(edges);
            FSharpList<Vertex> Path.Vertices => SeqModule.ToList(vertices);

            IEnumerator<Entity> IEnumerable<Entity>.GetEnumerator() => path.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => path.GetEnumerator();


            /// <summary>
            /// Orders by the edge lists first, then by the vertex lists. A non-Path argument throws
            /// InvalidOperationException.
            /// </summary>
            int IComparable.CompareTo(object other)
            {
                if (other is Path y)
                {
                    Path item = y;
                    Path self = this;
                    FSharpList<Edge> edges = self.Edges;
                    FSharpList<Vertex> vertices = self.Vertices;
                    FSharpList<Edge> edges_1 = item.Edges;
                    FSharpList<Vertex> vertices_1 = item.Vertices;
                    int comparison = edges.CompareTo((object)edges_1, LanguagePrimitives.GenericComparer);
                    if (comparison != 0)
                        return comparison;
                    return vertices.CompareTo((object)vertices_1, LanguagePrimitives.GenericComparer);
                }
                throw new InvalidOperationException("cannot compare objects of different types");
            }
        }

        internal sealed partial class PathEntityEnumerator : GeneratedSequenceBase<Entity>
        {
            /// <summary>
            /// State machine that yields a path's entities, starting with a vertex and alternating
            /// with edges. pc values: 0 not started; 1 only the edge enumerator open; 2 both open
            /// before the first vertex; 3 after the first vertex; 4 after an edge; 5 after a later
            /// vertex; 6 finished.
            /// </summary>
            public TypeHelpers.PathImpl @this;
            public IEnumerator<Edge> edgeEnumerator;
            public IEnumerator<Vertex> vertexEnumerator;
            public int pc;
            public Entity current;
            public PathEntityEnumerator(TypeHelpers.PathImpl @this, IEnumerator<Edge> edgeEnumerator, IEnumerator<Vertex> vertexEnumerator, int pc, Entity current)
            {
                this.@this = @this;
                this.edgeEnumerator = edgeEnumerator;
                this.vertexEnumerator = vertexEnumerator;
                this.pc = pc;
                this.current = current;
            }
            /// <summary>
            /// Vertices v0, v1, v2 with edges e0, e1 yield v0 (pc 3), e0 (pc 4), v1 (pc 5), e1 (pc
            /// 4), v2 (pc 5). The next call finds no edge and the sequence finishes. If the
            /// vertices run out first, the remaining edges are still yielded one after another.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<Entity> next)
            {
                int state = this.pc;
                if (state == 6)
                {
                    this.current = null;
                    return 0;
                }
                if (state == 0)
                {
                    // The edge enumerator is opened first, and pc is set to 1 before the vertex
                    // enumerator is opened. If opening the vertices throws, Close sees pc 1 and
                    // still disposes the edges.
                    edgeEnumerator = this.@this.edges.GetEnumerator();
                    this.pc = 1;
                    vertexEnumerator = this.@this.vertices.GetEnumerator();
                    this.pc = 2;
                    // If the vertex sequence is empty, control falls through with the local state
                    // still 0 and goes straight to the edge step, so a path without vertices
                    // yields only its edges.
                    if (vertexEnumerator.MoveNext())
                    {
                        this.pc = 3;
                        this.current = vertexEnumerator.Current;
                        return 1;
                    }
                }
                else if (state == 4)
                {
                    if (vertexEnumerator.MoveNext())
                    {
                        this.pc = 5;
                        this.current = vertexEnumerator.Current;
                        return 1;
                    }
                }
                if (state != 1)
                {
                    // Reached after a vertex (states 3 and 5) or after a failed vertex step
                    // (states 0 and 4); tries to yield the next edge.
                    if (state != 2 && edgeEnumerator.MoveNext())
                    {
                        this.pc = 4;
                        this.current = edgeEnumerator.Current;
                        return 1;
                    }
                    // With no edge left, the vertex enumerator is disposed first, then the edge
                    // enumerator below, matching Close's order.
                    this.pc = 1;
                    LanguagePrimitives.IntrinsicFunctions.Dispose(vertexEnumerator);
                    vertexEnumerator = null;
                }
                this.pc = 6;
                LanguagePrimitives.IntrinsicFunctions.Dispose(edgeEnumerator);
                edgeEnumerator = null;
                this.pc = 6;
                this.current = null;
                return 0;
            }
            /// <summary>
            /// Disposes whichever enumerators the state says are open, vertices before edges. pc
            /// moves on before each Dispose, so a throwing Dispose is not retried and the loop
            /// continues to the next one. The last exception caught, unwrapped from
            /// RuntimeWrappedException, is rethrown once every stage has been handled.
            /// </summary>
            public override void Close()
            {
                System.Exception b = null;
                while (this.pc != 6)
                {
                    try
                    {
                        if (this.pc >= 2 && this.pc <= 5)
                        {
                            this.pc = 1;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(this.vertexEnumerator);
                        }
                        if (this.pc == 1)
                        {
                            this.pc = 6;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(this.edgeEnumerator);
                        }
                        this.pc = 6;
                        this.current = null;
                    }
                    catch (System.Exception _)
                    {
                        var exn = _ is System.Runtime.CompilerServices.RuntimeWrappedException ?
                                    (System.Exception)(((System.Runtime.CompilerServices.RuntimeWrappedException)_).WrappedException)
                                                                                            : _;
                        System.Exception e = exn;
                        b = e;
                    }
                }
                if ((object)b != null)
                {
                    throw b;
                }
            }
            /// <summary>
            /// True only between starting and finishing, which tells the base class that Close has
            /// enumerators to release.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 0:
                        case 6:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public override Entity LastGenerated => this.current;
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<Entity> GetFreshEnumerator()
            {
                // Returns a new enumerator over the same PathImpl, starting in state 0.
                return new TypeHelpers.PathEntityEnumerator(this.@this, null, null, 0, null);
            }
        }
        /// <summary>
        /// Applies the "%A" format to one entity for PathImpl.ToString.
        /// </summary>
        internal sealed class PathEntityFormatter : FSharpFunc<Entity, string>
        {
            public FSharpFunc<Entity, string> format;
            internal PathEntityFormatter(FSharpFunc<Entity, string> format)
            {
                this.format = format;
            }
            public override string Invoke(Entity entity)
            {
                return this.format.Invoke(entity);
            }
        }
        /// <summary>
        /// Result rows held in memory. Enumeration reads only from the stored sequence, so it never
        /// touches the reader again, and every enumeration returns the same converted values.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class RowsImpl<T> : Rows<T>, IEnumerable, IEnumerable<T>
        {
            internal IEnumerable<T> results;
            /// <summary>
            /// Reads every remaining row of the reader now, so the rows outlive it. Only the
            /// visible columns are read, a one-column row is read as its value, and the read mode
            /// of the configuration is applied to the rows.
            /// </summary>
            internal RowsImpl(NpgsqlDataReader reader, TypeConverter<T> typeConverter, TypeConverterConfiguration config)
            {
                // Columns are taken by position 0 to count-1, so the readers cover the first
                // actualFieldCount columns whatever their names.
                int actualFieldCount = getVisibleDataReaderFieldCount(reader);
                // Column readers are chosen once per result set, from column names and database
                // type names, and then reused for every row.
                FSharpFunc<Unit, Tuple<string, object>>[] fields = SeqModule.ToArray(new ColumnReaderEnumerator(reader, actualFieldCount, null, 0, null));
                // The wrapper reduces single-column rows to their value. For a one-column row
                // [("n", 5)], the inner converter therefore receives 5 instead of the array.
                TypeConverter<T> valueReader = new TypeConverterWrapper<T> { typeConverter = typeConverter };
                // A single row buffer of actualFieldCount entries is allocated here and
                // overwritten for each row. Converters receive the same array instance every time
                // and must copy anything they keep.
                T[] rows = SeqModule.ToArray(new RowEnumerator<T>(reader, config, actualFieldCount, fields, valueReader, new Tuple<string, object>[actualFieldCount], null, 0, default(T)));
                // The read mode sees the fully materialized array, so checks such as "exactly one"
                // run after every row has been read. The wrapper supplies IsOptional and
                // Read(null) for empty results.
                this.results = validateReadBehaviourResults(config, valueReader, rows);
            }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() => results.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)results).GetEnumerator();
        }
        /// <summary>
        /// Column reader for jsonb columns; it captures the reader, the column index and the column
        /// name used as the row key.
        /// </summary>
        internal sealed class JsonColumnReader : FSharpFunc<Unit, Tuple<string, object>>
        {
            public NpgsqlDataReader reader;
            public int columnIndex;
            public string fieldName;
            internal JsonColumnReader(NpgsqlDataReader reader, int columnIndex, string fieldName)
            {
                this.reader = reader;
                this.columnIndex = columnIndex;
                this.fieldName = fieldName;
            }
            /// <summary>
            /// Reads the column as text and parses it on every invocation, which is once per row.
            /// A SQL NULL is returned as DBNull.Value without parsing.
            /// </summary>
            public override Tuple<string, object> Invoke(Unit unitVar)
            {
                // GetString cannot read a SQL NULL, so the null check runs first.
                if (reader.IsDBNull(columnIndex))
                    return new Tuple<string, object>(fieldName, DBNull.Value);
                JsonValue json;
                string doc = reader.GetString(columnIndex);
                FSharpOption<CultureInfo> cultureInfo = null;
                json = new JsonValueModule.JsonParser(doc, cultureInfo, false).Parse();
                return new Tuple<string, object>(fieldName, json);
            }
        }
        /// <summary>
        /// Reads any non-jsonb column with GetValue, which by ADO.NET convention returns
        /// DBNull.Value for SQL NULL and the provider's CLR value otherwise.
        /// </summary>
        internal sealed class ValueColumnReader : FSharpFunc<Unit, Tuple<string, object>>
        {
            public NpgsqlDataReader reader;
            public int columnIndex;
            public string fieldName;
            internal ValueColumnReader(NpgsqlDataReader reader, int columnIndex, string fieldName)
            {
                this.reader = reader;
                this.columnIndex = columnIndex;
                this.fieldName = fieldName;
            }
            public override Tuple<string, object> Invoke(Unit unitVar)
            {
                return new Tuple<string, object>(fieldName,
                    this.reader.GetValue(this.columnIndex));
            }
        }
        /// <summary>
        /// Sequence of one reader function per column 0 to actualFieldCount-1. pc values: 0 not
        /// started, 1 range just created, 2 after a yield, 3 finished. A column whose database type
        /// name is exactly "jsonb" gets a JsonColumnReader. Every other type, "json" included, gets
        /// a ValueColumnReader.
        /// </summary>
        internal sealed class ColumnReaderEnumerator : GeneratedSequenceBase<FSharpFunc<Unit, Tuple<string, object>>>
        {
            public NpgsqlDataReader reader;
            public int actualFieldCount;
            public IEnumerator<int> @enum;
            public int pc;
            public FSharpFunc<Unit, Tuple<string, object>> current;
            public ColumnReaderEnumerator(NpgsqlDataReader reader, int actualFieldCount, IEnumerator<int> @enum, int pc, FSharpFunc<Unit, Tuple<string, object>> current)
            {
                this.reader = reader;
                this.actualFieldCount = actualFieldCount;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<FSharpFunc<Unit, Tuple<string, object>>> next)
            {
                // A finished sequence keeps reporting the end.
                if (this.pc == 3)
                {
                    this.current = null;
                    return 0;
                }
                if (this.pc != 1)
                {
                    if (this.pc != 2)
                    {
                        // RangeInt32(0, 1, count-1) covers 0 to count-1. With a count of 0 the
                        // range is empty and the sequence ends immediately.
                        @enum = Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, (actualFieldCount - 1)).GetEnumerator();
                        pc = 1;
                    }
                    if (@enum.MoveNext())
                    {
                        int i = @enum.Current;
                        string name = this.reader.GetName(i);
                        this.pc = 2;
                        TypeHelpers.ColumnReaderEnumerator @this = this;
                        string type = this.reader.GetDataTypeName(i);
                        FSharpFunc<Unit, Tuple<string, object>> item;
                        // String.Equals makes an exact ordinal comparison against the name
                        // reported by GetDataTypeName.
                        if (String.Equals(type, "jsonb"))
                        {
                            item = new TypeHelpers.JsonColumnReader(this.reader, i, name);
                        }
                        else
                            item = new TypeHelpers.ValueColumnReader(this.reader, i, name);
                        @this.current = item;
                        return 1;
                    }
                }
                this.pc = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                @enum = null;
                this.pc = 3;
                this.current = null;
                return 0;
            }
            /// <summary>
            /// Disposes the range enumerator if the sequence had started, then marks the sequence
            /// finished. The last exception caught during disposal is rethrown after the loop.
            /// </summary>
            public override void Close()
            {
                System.Exception b = null;
                while (this.pc != 3)
                {
                    try
                    {
                        if (this.pc != 0)
                        {
                            this.pc = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                        }
                        this.pc = 3;
                        this.current = null;
                    }
                    catch (System.Exception _)
                    {
                        var exn = _ is System.Runtime.CompilerServices.RuntimeWrappedException ?
                                    (System.Exception)(((System.Runtime.CompilerServices.RuntimeWrappedException)_).WrappedException)
                                                                                            : _;
                        System.Exception e = exn;
                        b = e;
                    }
                }
                if ((object)b != null)
                {
                    throw b;
                }
            }
            /// <summary>
            /// True whenever the sequence has started but not finished.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public override FSharpFunc<Unit, Tuple<string, object>> LastGenerated => this.current;
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<FSharpFunc<Unit, Tuple<string, object>>> GetFreshEnumerator()
            {
                return new TypeHelpers.ColumnReaderEnumerator(this.reader, this.actualFieldCount, null, 0, null);
            }
        }
        /// <summary>
        /// Function object that passes a CLR type to ParameterMapping.typeMapper and returns its
        /// string result.
        /// </summary>
        internal sealed class TypeMapperFunction : FSharpFunc<Type, string>
        {
            internal TypeMapperFunction()
            {
            }
            public override string Invoke(Type clrType)
            {
                return ParameterMapping.typeMapper(clrType);
            }
        }
        /// <summary>
        /// Converter that delegates every member to the wrapped converter except Read, which treats
        /// single-column rows specially.
        /// </summary>
        internal sealed class TypeConverterWrapper<T> : TypeConverter<T>
        {
            public TypeConverter<T> typeConverter;
            public override Type Type => ((TypeConverter)typeConverter).Type;
            public override string DatabaseTypeName => ((TypeConverter)typeConverter).DatabaseTypeName;
            public override bool IsOptional => ((TypeConverter)typeConverter).IsOptional;
            public override string Write(T value, TypeConverterConfiguration config)
            { return typeConverter.Write(value, config); }
            public override JsonValue ToJson(T value, TypeConverterConfiguration config)
            { return typeConverter.ToJson(value, config); }
            public override object ToDbValue(T value, TypeConverterConfiguration config)
            { return typeConverter.ToDbValue(value, config); }
            public override IEnumerable ToDbValueArray(IEnumerable<T> values, TypeConverterConfiguration config)
            { return typeConverter.ToDbValueArray(values, config); }
            /// <summary>
            /// A row array of length one is reduced to its only value, and the column name is
            /// dropped. Longer arrays, empty or null arrays and non-row values all go unchanged to
            /// the wrapped converter. For example, [("id", 7)] becomes inner Read(7), while
            /// [("a",1),("b",2)] is passed to the inner converter as the whole array.
            /// </summary>
            public override T Read(object value, TypeConverterConfiguration config)
            {
                FSharpOption<Tuple<string, object>[]> hasPropertyOption = DbValue.MatchTupleArray(value);
                if (hasPropertyOption != null && hasPropertyOption.Value != null && hasPropertyOption.Value.Length == 1)
                {
                    object v = hasPropertyOption.Value[0].Item2;
                    string key = hasPropertyOption.Value[0].Item1;
                    return typeConverter.Read(v, config);
                }

                return typeConverter.Read(value, config);
            }
        }
        /// <summary>
        /// Two-argument function returning the column reader at an index. RowEnumerator calls it
        /// through InvokeFast with a third unit argument, which is applied to the returned reader.
        /// The net effect is fields[i] invoked for the current row, giving its (name, value) pair.
        /// </summary>
        internal sealed class FieldSelector : OptimizedClosures.FSharpFunc<FSharpFunc<Unit, Tuple<string, object>>[], int, FSharpFunc<Unit, Tuple<string, object>>>
        {
            internal FieldSelector()
            {
            }
            public override FSharpFunc<Unit, Tuple<string, object>> Invoke(FSharpFunc<Unit, Tuple<string, object>>[] source, int index)
            {
                return source[index];
            }
        }
        /// <summary>
        /// Yields one converted value per database row: it advances the reader, fills the shared
        /// row buffer column by column and converts it with valueReader. pc values: 0 start, 1
        /// filling a row, 2 after a yield, 3 finished.
        /// </summary>
        internal sealed class RowEnumerator<T> : GeneratedSequenceBase<T>
        {
            public NpgsqlDataReader reader;
            public TypeConverterConfiguration config;
            public int actualFieldCount;
            public FSharpFunc<Unit, Tuple<string, object>>[] fields;
            public TypeConverter<T> valueReader;
            public Tuple<string, object>[] row;
            public IEnumerator<int> @enum;
            public int pc;
            public T current;
            public RowEnumerator(NpgsqlDataReader reader, TypeConverterConfiguration config, int actualFieldCount, FSharpFunc<Unit, Tuple<string, object>>[] fields, TypeConverter<T> valueReader, Tuple<string, object>[] row, IEnumerator<int> @enum, int pc, T current)
            {
                this.reader = reader;
                this.config = config;
                this.actualFieldCount = actualFieldCount;
                this.fields = fields;
                this.valueReader = valueReader;
                this.row = row;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<T> next)
            {
                if (this.pc == 3)
                {
                    this.current = default(T);
                    return 0;
                }
                if (this.pc != 1)
                {
                    // Advances the shared reader. Once Read reports no more rows, the sequence
                    // ends.
                    if (!reader.Read())
                    {
                        pc = 3;
                        this.current = default(T);
                        return 0;
                    }
                    // Column readers run in order 0 to count-1, so jsonb parsing and GetValue
                    // happen in column order within each row.
                    @enum = Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, (actualFieldCount - 1)).GetEnumerator();
                    pc = 1;
                    while (@enum.MoveNext())
                    {
                        int i = @enum.Current;
                        this.row[i] = FSharpFunc<FSharpFunc<Unit, Tuple<string, object>>[], int>.InvokeFast<Unit, Tuple<string, object>>(new TypeHelpers.FieldSelector(), this.fields, i, null);
                    }
                }
                // The range enumerator is disposed before conversion. pc then becomes 2, so the
                // next call reads the next row instead of finishing.
                this.pc = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                @enum = null;
                this.pc = 2;
                // Conversion happens during enumeration. A converter exception stops it, and
                // through ToArray in RowsImpl it aborts construction of the rows.
                this.current = valueReader.Read(this.row, config);
                return 1;
            }

            public override void Close()
            {
                Exception b = null;
                while (this.pc != 3)
                {
                    try
                    {
                        if (this.pc == 1)
                        {
                            this.pc = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
                        }
                        this.pc = 3;
                        this.current = default(T);
                    }
                    catch (System.Exception _)
                    {
                        var exn = _ is System.Runtime.CompilerServices.RuntimeWrappedException ?
                                    (System.Exception)(((System.Runtime.CompilerServices.RuntimeWrappedException)_).WrappedException)
                                                                                            : _;
                        System.Exception e = exn;
                        b = e;
                    }
                }
                if ((object)b != null)
                {
                    throw b;
                }
            }

            /// <summary>
            /// True only while a row is being filled (pc 1), the only state that holds an open
            /// range enumerator.
            /// </summary>
            public override bool CheckClose => this.pc == 1;

            [System.Diagnostics.DebuggerNonUserCode]
            public override T LastGenerated => this.current;

            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<T> GetFreshEnumerator()
            {
                // A fresh enumerator reuses the same reader and row buffer, so it continues from
                // the reader's current position rather than from the first row.
                return new TypeHelpers.RowEnumerator<T>(reader, config, actualFieldCount, fields, valueReader, row, null, 0, default(T));
            }
        }

        /// <summary>
        /// Event built from a raw event record. RawData and Metadata are JSON text parsed anew on
        /// every access, and nothing is cached.
        /// </summary>
        [StructuredFormatDisplay("{Display}")]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class EventImpl : Event
        {
            internal RawEvent rawEvent;
            internal EventImpl(RawEvent rawEvent)
            {
                this.rawEvent = rawEvent;
            }
            internal JsonValue RawData
            {
                get
                {
                    string doc = rawEvent.data;
                    FSharpOption<CultureInfo> cultureInfo = null;
                    JsonValue rawData =
                        new JsonValueModule.JsonParser(doc, cultureInfo, false).Parse();
                    return rawData;
                }
            }
            /// <summary>
            /// Guid.Parse runs on every access and throws FormatException for text that is not a
            /// GUID.
            /// </summary>
            Guid Event.Id => Guid.Parse(rawEvent.id);
            string Event.StreamName => rawEvent.streamName;
            string Event.Type => rawEvent.type;
            long Event.Position => rawEvent.position;
            long Event.GlobalPosition => rawEvent.globalPosition;
            JsonValue Event.Metadata
            {
                get
                {
                    string doc = rawEvent.metadata;
                    FSharpOption<CultureInfo> cultureInfo = null;
                    JsonValue metadata =
                        new JsonValueModule.JsonParser(doc, cultureInfo, false).Parse();
                    return metadata;
                }
            }
            DateTime Event.Time => rawEvent.time;
        }
        /// <summary>
        /// An event whose data is converted to T on every access.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class EventImpl<T> : EventImpl, Event<T>
        {
            internal TypeConverter<T> typeConverter;
            internal TypeConverterConfiguration config;
            internal EventImpl(RawEvent rawEvent, TypeConverter<T> typeConverter, TypeConverterConfiguration config) : base(rawEvent)
            {
                this.typeConverter = typeConverter;
                this.config = config;
            }
            T Event<T>.Data => typeConverter.Read(RawData, config);
        }
        /// <summary>
        /// In-memory Source over a fixed sequence. Every execute form returns the same items and
        /// never reads the connection argument or the cancellation token. Store throws
        /// InvalidOperationException because there is no store behind this source.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class LocalSource<T> : IEnumerable, IEnumerable<T>, Source<T>
        {
            internal IEnumerable<T> items;
            internal LocalSource(IEnumerable<T> items)
            {
                this.items = items;
            }
            Store Source.Store => throw new InvalidOperationException("Local source not associated with store");
            IEnumerable<T> Source<T>.Execute(FSharpOption<Connection> connection) => items;
            FSharpAsync<IEnumerable<T>> Source<T>.AsyncExecute(FSharpOption<Connection> connection)
            {
                // Delay postpones building the async until it is started. It then completes
                // synchronously with the items.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new LocalSourceAsyncStarter<T>(this));
            }
            Task<IEnumerable<T>> Source<T>.ExecuteAsync(FSharpOption<Connection> connection,
                FSharpOption<CancellationToken> cancellationToken) =>
                Task.FromResult(items);
            /// <summary>
            /// Enumerating the source is the same as Execute without a connection.
            /// </summary>
            IEnumerator<T> IEnumerable<T>.GetEnumerator() =>
                ((Source<T>)this).Execute(null).GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<T>)this).GetEnumerator();
        }
        /// <summary>
        /// Completes an async computation by passing the stored sequence to the success
        /// continuation.
        /// </summary>
        internal sealed class AsyncSequenceReturn<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
        {
            public IEnumerable<T> value;
            internal AsyncSequenceReturn(IEnumerable<T> value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
        }
        /// <summary>
        /// Body of the delayed async in LocalSource.AsyncExecute; reads source.items when the
        /// computation starts.
        /// </summary>
        internal sealed class LocalSourceAsyncStarter<T> : FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>>
        {
            public TypeHelpers.LocalSource<T> source;
            internal LocalSourceAsyncStarter(TypeHelpers.LocalSource<T> source)
            {
                this.source = source;
            }
            public override FSharpAsync<IEnumerable<T>> Invoke(Unit unitVar)
            {
                IEnumerable<T> items = source.items;
                return AsyncPrimitives.MakeAsync(new AsyncSequenceReturn<T>(items));
            }
        }
        /// <summary>
        /// Predicate used by FindProperty's TryPick. It returns the value of a (name, value) pair
        /// whose name equals key under ordinal, case-sensitive comparison, and None otherwise.
        /// </summary>
        internal sealed class PropertyLookup : FSharpFunc<Tuple<string, JsonValue>, FSharpOption<JsonValue>>
        {
            public string key;
            internal PropertyLookup(string key)
            {
                this.key = key;
            }
            public override FSharpOption<JsonValue> Invoke(Tuple<string, JsonValue> tupledArg)
            {
                string str = tupledArg.Item1;
                JsonValue value = tupledArg.Item2;
                if (string.Equals(this.key, str))
                    return FSharpOption<JsonValue>.Some(value);
                return null;
            }
        }
        internal sealed partial class VertexRegistrationLookup : FSharpFunc<Graph, GraphLabelRegistration<VertexConfiguration>>
        {
            /// <summary>
            /// Captures the label number so Option.map in getVertexRegistration can ask the graph
            /// for that label's vertex registration.
            /// </summary>
            public ushort label;
            internal VertexRegistrationLookup(ushort label)
            {
                this.label = label;
            }
            public override GraphLabelRegistration<VertexConfiguration> Invoke(Graph graph)
            {
                return graph.GetVertexRegistration(this.label);
            }
        }
        internal sealed partial class EdgeRegistrationLookup : FSharpFunc<Graph, GraphLabelRegistration<EdgeConfiguration>>
        {
            /// <summary>
            /// Edge counterpart of VertexRegistrationLookup, used by getEdgeRegistration.
            /// </summary>
            public ushort label;
            internal EdgeRegistrationLookup(ushort label)
            {
                this.label = label;
            }
            public override GraphLabelRegistration<EdgeConfiguration> Invoke(Graph graph)
            {
                return graph.GetEdgeRegistration(this.label);
            }
        }
        /// <summary>
        /// Last stage of the "Cannot convert DbValue %A to type '%s'" message used by
        /// mkTypedVertex: takes the type name.
        /// </summary>
        internal sealed class SuffixFunctionAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal SuffixFunctionAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string typeName)
            {
                return this.format.Invoke(typeName);
            }
        }
        /// <summary>
        /// First stage for mkTypedVertex's error message: applies the offending value to %A and
        /// returns SuffixFunctionAdapter for the type name.
        /// </summary>
        internal sealed class ObjectFormatAdapter : FSharpFunc<object, FSharpFunc<string, string>>
        {
            public FSharpFunc<object, FSharpFunc<string, string>> format;
            internal ObjectFormatAdapter(FSharpFunc<object, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(object value)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(value);
                return new SuffixFunctionAdapter(remaining);
            }
        }
        /// <summary>
        /// Last stage of mkUntypedVertex's error message: takes the type name.
        /// </summary>
        internal sealed class StringTailAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal StringTailAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string typeName)
            {
                return this.format.Invoke(typeName);
            }
        }
        /// <summary>
        /// First stage for mkUntypedVertex's error message: applies the value and chains to
        /// StringTailAdapter.
        /// </summary>
        internal sealed class VertexErrorFormatter : FSharpFunc<object, FSharpFunc<string, string>>
        {
            public FSharpFunc<object, FSharpFunc<string, string>> format;
            internal VertexErrorFormatter(FSharpFunc<object, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(object value)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(value);
                return new StringTailAdapter(remaining);
            }
        }
        /// <summary>
        /// Last stage of mkTypedEdge1's error message.
        /// </summary>
        internal sealed class EdgeLabelTailAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal EdgeLabelTailAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string typeName)
            {
                return this.format.Invoke(typeName);
            }
        }
        /// <summary>
        /// First stage for mkTypedEdge1's error message: applies the value and chains to
        /// EdgeLabelTailAdapter.
        /// </summary>
        internal sealed class EdgeErrorFormatter : FSharpFunc<object, FSharpFunc<string, string>>
        {
            public FSharpFunc<object, FSharpFunc<string, string>> format;
            internal EdgeErrorFormatter(FSharpFunc<object, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(object value)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(value);
                return new EdgeLabelTailAdapter(remaining);
            }
        }
        /// <summary>
        /// Last stage of mkTypedEdge3's error message.
        /// </summary>
        internal sealed class EdgeTailAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal EdgeTailAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string typeName)
            {
                return this.format.Invoke(typeName);
            }
        }
        /// <summary>
        /// First stage for mkTypedEdge3's error message: applies the value and chains to
        /// EdgeTailAdapter.
        /// </summary>
        internal sealed class EdgeTypedErrorFormatter : FSharpFunc<object, FSharpFunc<string, string>>
        {
            public FSharpFunc<object, FSharpFunc<string, string>> format;
            internal EdgeTypedErrorFormatter(FSharpFunc<object, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(object value)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(value);
                return new EdgeTailAdapter(remaining);
            }
        }
        /// <summary>
        /// Last stage of mkUntypedEdge's error message: takes the type name.
        /// </summary>
        internal sealed class PathTailAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal PathTailAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string typeName)
            {
                return this.format.Invoke(typeName);
            }
        }
        /// <summary>
        /// First stage for mkUntypedEdge's error message: applies the value and chains to
        /// PathTailAdapter.
        /// </summary>
        internal sealed class UntypedEdgeErrorFormatter : FSharpFunc<object, FSharpFunc<string, string>>
        {
            public FSharpFunc<object, FSharpFunc<string, string>> format;
            internal UntypedEdgeErrorFormatter(FSharpFunc<object, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(object value)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(value);
                return new PathTailAdapter(remaining);
            }
        }
        /// <summary>
        /// Converts one raw path vertex with the Vertex converter and the path's configuration.
        /// mkPath creates it once, and Seq.map invokes it for each element on every enumeration.
        /// </summary>
        internal sealed class VertexRawReader : FSharpFunc<RawVertex, Vertex>
        {
            public TypeConverterConfiguration config;
            public TypeConverter<Vertex> vertexConverter;
            internal VertexRawReader(TypeConverterConfiguration config, TypeConverter<Vertex> vertexConverter)
            {
                this.config = config;
                this.vertexConverter = vertexConverter;
            }
            public override Vertex Invoke(RawVertex v)
            {
                return this.vertexConverter.Read(v, config);
            }
        }
        /// <summary>
        /// Converts one raw path edge with the Edge converter. It runs lazily on each enumeration,
        /// like VertexRawReader.
        /// </summary>
        internal sealed class EdgeRawReader : FSharpFunc<RawEdge, Edge>
        {
            public TypeConverterConfiguration config;
            public TypeConverter<Edge> edgeConverter;
            internal EdgeRawReader(TypeConverterConfiguration config, TypeConverter<Edge> edgeConverter)
            {
                this.config = config;
                this.edgeConverter = edgeConverter;
            }
            public override Edge Invoke(RawEdge e)
            {
                return this.edgeConverter.Read(e, config);
            }
        }
        /// <summary>
        /// Converts one JSON vertex element from a path's "vertices" array with the Vertex
        /// converter.
        /// </summary>
        internal sealed class VertexJsonReader : FSharpFunc<JsonValue, Vertex>
        {
            public TypeConverterConfiguration config;
            public TypeConverter<Vertex> vertexConverter;
            internal VertexJsonReader(TypeConverterConfiguration config, TypeConverter<Vertex> vertexConverter)
            {
                this.config = config;
                this.vertexConverter = vertexConverter;
            }
            public override Vertex Invoke(JsonValue v)
            {
                return this.vertexConverter.Read(v, config);
            }
        }
        /// <summary>
        /// Converts one JSON edge element from a path's "edges" array with the Edge converter.
        /// </summary>
        internal sealed class EdgeJsonReader : FSharpFunc<JsonValue, Edge>
        {
            public TypeConverterConfiguration config;
            public TypeConverter<Edge> edgeConverter;
            internal EdgeJsonReader(TypeConverterConfiguration config, TypeConverter<Edge> edgeConverter)
            {
                this.config = config;
                this.edgeConverter = edgeConverter;
            }
            public override Edge Invoke(JsonValue e)
            {
                return this.edgeConverter.Read(e, config);
            }
        }
        /// <summary>
        /// Last stage of mkPath's error message: takes the type name "Path".
        /// </summary>
        internal sealed class PathTextAdapter : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> format;
            internal PathTextAdapter(FSharpFunc<string, string> format)
            {
                this.format = format;
            }
            public override string Invoke(string typeName)
            {
                return this.format.Invoke(typeName);
            }
        }
        /// <summary>
        /// First stage for mkPath's error message: applies the unmatched value to %A and chains to
        /// PathTextAdapter.
        /// </summary>
        internal sealed class PathErrorFormatter : FSharpFunc<object, FSharpFunc<string, string>>
        {
            public FSharpFunc<object, FSharpFunc<string, string>> format;
            internal PathErrorFormatter(FSharpFunc<object, FSharpFunc<string, string>> format)
            {
                this.format = format;
            }
            public override FSharpFunc<string, string> Invoke(object value)
            {
                FSharpFunc<string, string> remaining = this.format.Invoke(value);
                return new PathTextAdapter(remaining);
            }
        }
    }
}
