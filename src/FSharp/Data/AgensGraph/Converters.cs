/*
 * Converts values read from AgensGraph through Npgsql into F# types and back, for discriminated
 * unions, sequences, raw JSON and graph ids. Reading tries DbValue patterns in a fixed order, the
 * first match wins, and input that no reader accepts raises TypeConverterException. Unions are
 * read from a tuple array or a JSON record whose "type" entry names the case, or from a bare
 * string when the union is enum-like. The chosen case schema then builds the value from the whole
 * field map. Writing produces JsonValue trees, their compact text, or database parameter values.
 */
namespace FSharp.Data.AgensGraph
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using Json;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Reflection;
    using Npgsql;

    [Serializable]
    internal sealed partial class UnionSchema<T>
    {
        /// <summary>
        /// Filled by Create in the order FSharpType.GetUnionCases returns the cases. When
        /// isLikeMarker is set, getDescriminatorAndValues relies on index 0 being the only case.
        /// </summary>
        internal UnionCaseSchema<T>[] unionCaseSchemas;

        /// <summary>
        /// Includes non-public members, so GetUnionFields in ToJson can take apart unions whose
        /// representation is private.
        /// </summary>
        internal BindingFlags flags;

        internal bool isLikeEnum;

        /// <summary>
        /// Set only for a single case that passes the no-field check. Such a union is read without
        /// inspecting the input and written as an empty JSON record.
        /// </summary>
        internal bool isLikeMarker;

        internal UnionSchema(UnionCaseSchema<T>[] unionCaseSchemas)
        {
            this.unionCaseSchemas = unionCaseSchemas;
            this.flags = BindingFlags.Public | BindingFlags.NonPublic;
            // Cases without fields can be written as their names alone; a union of one such case
            // carries no information at all.
            this.isLikeEnum = ArrayModule.ForAll<UnionCaseSchema<T>>(new AgensGraphHelpers.DbValueReaders.CaseHasNoFields<T>(), unionCaseSchemas);
            // A union with zero cases gets isLikeEnum true, because ForAll over an empty array is
            // true. It gets isLikeMarker false, because its length is 0.
            this.isLikeMarker = this.isLikeEnum && unionCaseSchemas.Length == 1;
        }

        internal bool IsLikeMarker
        {
            get
            {
                return this.isLikeMarker;
            }
        }

        internal bool IsLikeEnum
        {
            get
            {
                return this.isLikeEnum;
            }
        }

        /// <summary>
        /// getDescriminatorAndValues picks the case and its field map. The case's getValues turns
        /// that map into constructor arguments using config, and ctor builds the object, which is
        /// then unboxed to T.
        /// </summary>
        internal T Make(object value, TypeConverterConfiguration config)
        {
            var FSharpOption = this.getDescriminatorAndValues<object>(value);

            string errorMessage;

            FSharpFunc<object, FSharpFunc<string, string>> callback;

            // None means the input matched no accepted shape, or was a bare string while the union
            // is not enum-like. An unknown case name throws inside findCase instead of reaching
            // this branch.
            if (FSharpOption == null)
            {
                callback = PrintfModule.PrintFormatToStringThen<FSharpFunc<object,FSharpFunc<string,string>>>(new PrintfFormat<FSharpFunc<object,FSharpFunc<string,string>>,Microsoft.FSharp.Core.Unit,string,string,Tuple<object, string>>(@"Cannot convert DbValue %A to type '%s'"));
                errorMessage = FSharpFunc<object,string>.InvokeFast<string>(callback, value, ((MemberInfo)typeof(T)).Name);
                throw new TypeConverterException(errorMessage);
            }

            var matchValue = FSharpOption;

            var recordValues = matchValue.Value.Item2;

            var surroundingCase = matchValue.Value.Item1;

            return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(surroundingCase.ctor.Invoke(surroundingCase.getValues(config, recordValues)));
        }

        /// <summary>
        /// Writes a union in one of three shapes: {} for a marker, a JSON string of the case name
        /// when enum-like, and otherwise a record built from the case's fields by
        /// UnionCaseJsonSequence.
        /// </summary>
        internal JsonValue ToJson(T value, TypeConverterConfiguration config)
        {
            if (this.isLikeMarker)
            {
                return JsonValueModule.EmptyRecord;
            }

            // Item1 is the UnionCaseInfo of the value's actual case. The field values in Item2 are
            // not read here.
            var value_5 = FSharpValue.GetUnionFields(value, typeof(T), FSharpOption<BindingFlags>.Some(this.flags));

            var unionCase = value_5.Item1;

            if (this.isLikeEnum)
            {
                return JsonValue.NewString(unionCase.Name);
            }

            // Array.Find throws KeyNotFoundException when CaseMatcher accepts none of the schemas.
            var unionCaseSchema = ArrayModule.Find<UnionCaseSchema<T>>(new AgensGraphHelpers.DbValueReaders.CaseMatcher<T>(unionCase), this.unionCaseSchemas);

            return JsonValue.NewRecord(SeqModule.ToArray<Tuple<string, JsonValue>>(new AgensGraphHelpers.DbValueReaders.UnionCaseJsonSequence<T>(value, config, unionCase, unionCaseSchema, null, 0, null)));
        }

        /// <summary>
        /// Builds one case schema per union case, public and non-public alike, through
        /// UnionCaseSchema.Create with the shared manager. Each result slot keeps the index of its
        /// case.
        /// </summary>
        internal static UnionSchema<T> Create<T0>(TypeManager manager)
        {
            var array = FSharpType.GetUnionCases(typeof(T), FSharpOption<BindingFlags>.Some(BindingFlags.NonPublic | BindingFlags.Public));

            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            var result = new UnionCaseSchema<T>[array.Length];

            for (var i = 0; i <= result.Length - 1; i++)
            {
                var unionCaseInfo = array[i];
                result[i] = UnionCaseSchema<T>.Create<object>(unionCaseInfo, manager);
            }

            return new UnionSchema<T>(result);
        }

        /// <summary>
        /// Returns the first case schema that CaseNameMatcher accepts for name. When none matches,
        /// the failwith-style format throws an exception whose message names both the discriminator
        /// and the full name of T.
        /// </summary>
        internal UnionCaseSchema<T> findCase(string name)
        {
            var FSharpOption = ArrayModule.TryFind<UnionCaseSchema<T>>(new AgensGraphHelpers.DbValueReaders.CaseNameMatcher<T>(name), this.unionCaseSchemas);

            if (FSharpOption == null)
            {
                var callback = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string,FSharpFunc<string,UnionCaseSchema<T>>>,UnionCaseSchema<T>>(new PrintfFormat<FSharpFunc<string,FSharpFunc<string,UnionCaseSchema<T>>>,Microsoft.FSharp.Core.Unit,string,UnionCaseSchema<T>,Tuple<string, string>>(@"Case descriminator '%s' does not match any case in '%s'"));
                return FSharpFunc<string,string>.InvokeFast<UnionCaseSchema<T>>(callback, name, typeof(T).FullName);
            }

            return FSharpOption.Value;
        }

        /// <summary>
        /// Reads the case name from the "type" entry. The value may be a DbValue string, or a JSON
        /// value with tag 0, which is read as JsonValue.String.
        /// </summary>
        internal string getDescriminator<a>(FSharpMap<string, a> @record)
        {
            var FSharpOption = MapModule.TryFind<string, a>("type", @record);

            if (FSharpOption != null)
            {
                var matchValue = FSharpOption;
                var FSharpOption_2 = DbValuePatterns.DbValue.MatchString((object)matchValue.Value);

                if (FSharpOption_2 != null)
                {
                    return FSharpOption_2.Value;
                }
                {
                    var FSharpOption_3 = DbValuePatterns.DbValue.MatchJsonValue((object)matchValue.Value);

                    if (FSharpOption_3 != null && FSharpOption_3.Value.Tag == 0)
                    {
                        return ((JsonValue.String)FSharpOption_3.Value).item;
                    }
                }
            }

            // Both failures end here. A missing "type" key gives the 'does not exist' message, and
            // a present key whose value is neither kind of string gives 'Unable to parse'.
            if (FSharpOption == null)
            {
                throw new TypeConverterException("Union descriminator field 'type' does not exist in map");
            }
            throw new TypeConverterException("Unable to parse Union descriminator value");

        }

        /// <summary>
        /// Tries the accepted input shapes in order: marker, tuple array, JSON record, then a bare
        /// DbValue or JSON string. Returns None when none fits.
        /// </summary>
        internal FSharpOption<Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>> getDescriminatorAndValues<b>(b @record)
        {
            // A marker union needs no discriminator. Any input, even one matching no shape, yields
            // its only case with an empty field map.
            if (this.isLikeMarker)
            {
                return Microsoft.FSharp.Core.FSharpOption<Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>>.Some(new Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>(this.unionCaseSchemas[0], MapModule.Empty<string, object>()));
            }

            var FSharpOption = DbValuePatterns.DbValue.MatchTupleArray((object)@record);

            if (FSharpOption != null)
            {
                var dict = FSharpOption.Value;

                // Map.ofArray keeps the last value for a repeated name, so duplicate columns
                // collapse to one entry. The "type" entry itself stays in the map handed to
                // getValues.
                Microsoft.FSharp.Collections.FSharpMap<string, object> FSharpMap = MapModule.OfArray<string, object>(dict);

                string descriminator_1 = this.getDescriminator<object>(FSharpMap);

                return Microsoft.FSharp.Core.FSharpOption<Tuple<UnionCaseSchema<T>, Microsoft.FSharp.Collections.FSharpMap<string, object>>>.Some(new Tuple<UnionCaseSchema<T>, Microsoft.FSharp.Collections.FSharpMap<string, object>>(this.findCase(descriminator_1), FSharpMap));
            }
            var FSharpOption_2 = DbValuePatterns.DbValue.MatchJsonValue((object)@record);

            // Tag 3 is read as JsonValue.Record, and its properties become the field map in the
            // same way as the tuple array above.
            if (FSharpOption_2 != null && FSharpOption_2.Value.Tag == 3)
            {
                var properties = ((JsonValue.Record)FSharpOption_2.Value)._properties;

                if (properties == null)
                {
                    throw new ArgumentNullException("array");
                }
                var array_3 = new Tuple<string, object>[properties.Length];

                for (var i = 0; i <= array_3.Length - 1; i++)
                {
                    var tuple = properties[i];
                    // MakeStringJsonPair turns each property into a name/object pair. JSON records
                    // therefore reach getDescriminator and getValues in the same FSharpMap<string,
                    // object> form as tuple arrays.
                    array_3[i] = AgensGraphHelpers.DbValueReaders.MakeStringJsonPair(tuple.Item1, tuple.Item2);
                }
                var FSharpMap_2 = MapModule.OfArray<string, object>(array_3);

                string descriminator_2 = this.getDescriminator<object>(FSharpMap_2);

                return Microsoft.FSharp.Core.FSharpOption<Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>>.Some(new Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>(this.findCase(descriminator_2), FSharpMap_2));
            }

            // A bare string can only be a case name. For a union that is not enum-like it falls
            // through to None, and Make then reports the value as unconvertible.
            var FSharpOption_3 = DbValuePatterns.DbValue.MatchString((object)@record);

            if (FSharpOption_3 != null)
            {
                if (this.isLikeEnum)
                {
                    var matchValue = FSharpOption_3;
                    return Microsoft.FSharp.Core.FSharpOption<Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>>.Some(new Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>(this.findCase(matchValue.Value), MapModule.Empty<string, object>()));
                }
            }
            else
            {
                // Reached only when the input is not a DbValue string, so a JSON string follows
                // the same enum-only rule.
                var FSharpOption_4 = DbValuePatterns.DbValue.MatchJsonValue((object)@record);

                if (FSharpOption_4 != null && FSharpOption_4.Value.Tag == 0)
                {
                    var str = (JsonValue.String)FSharpOption_4.Value;
                    if (this.isLikeEnum)
                    {
                        return Microsoft.FSharp.Core.FSharpOption<Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>>.Some(new Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>(this.findCase(str.item), MapModule.Empty<string, object>()));
                    }
                }
            }
            return FSharpOption<Tuple<UnionCaseSchema<T>, FSharpMap<string, object>>>.None;

        }
    }

    /// <summary>
    /// Reads database arrays, data readers and JSON arrays element by element with the element
    /// converter, then passes the resulting list to ctor to build E. Database null and JSON tag 8
    /// both return nullValue rather than an empty sequence.
    /// </summary>
    [Serializable]
    public class SequenceConverter<E, T> : TypeConverter<E> where E : IEnumerable<T>
    {
        internal TypeConverter<T> typeConverter;

        /// <summary>
        /// Returned unchanged for every null input, so all null reads give this same value.
        /// </summary>
        internal E nullValue;

        /// <summary>
        /// Builds E from the elements read, which arrive as an FSharpList&lt;T&gt;, or as a cast
        /// char sequence in the string case.
        /// </summary>
        internal FSharpFunc<IEnumerable<T>, E> ctor;

        public SequenceConverter(TypeConverter<T> typeConverter, FSharpFunc<IEnumerable<T>, E> ctor, E nullValue)
        {
            this.typeConverter = typeConverter;
            this.ctor = ctor;
            this.nullValue = nullValue;
        }

        public override string DatabaseTypeName
        {
            get
            {
                // The array of the element type, as Npgsql names it for a parameter: "graphid"
                // gives "graphid[]" (Npgsql 6 does not resolve the catalog's "_graphid").
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string,string>,Microsoft.FSharp.Core.Unit,string,string,string>(@"%s[]")).Invoke(this.typeConverter.DatabaseTypeName);
            }
        }

        /// <summary>
        /// Shapes are tried in this order: data reader, array, JSON array, DbValue null, JSON tag
        /// 8, then JSON string for char elements. Anything else throws with the name of E.
        /// </summary>
        public override E Read(object value, TypeConverterConfiguration config)
        {
            var matchValue = DbValuePatterns.DbValue.MatchDataReader(value);

            if (matchValue != null)
            {
                var reader = matchValue.Value;
                // fieldCount sizes both the column name array and the value buffer below.
                var fieldCount = TypeHelpers.getVisibleDataReaderFieldCount(reader);
                var fields = SeqModule.ToArray<Tuple<string, string>>(new AgensGraphHelpers.DbValueReaders.ColumnNameSequence(reader, fieldCount, null, 0, null));
                // Allocated once per Read and handed to the row enumerator, instead of being
                // created for each row.
                var fieldValues = ArrayModule.ZeroCreate<object>(fieldCount);
                // ToList drains the enumerator before ctor runs, so E is built from a complete
                // list and not from a lazy sequence over the open reader.
                FSharpList<T> result = SeqModule.ToList<T>(new AgensGraphHelpers.DbValueReaders.SequenceReaderConverter<T, E> { @this = this, config = config, reader = reader, fields = fields, values = fieldValues, pc = 0, current = default(T) });
                return this.ctor.Invoke(result);
            }

            var matchValue2 = DbValuePatterns.DbValue.MatchArray(value);

            if (matchValue2 != null)
            {
                var arr = matchValue2.Value;
                FSharpList<T> result_8 = SeqModule.ToList<T>(new AgensGraphHelpers.DbValueReaders.ObjectSequenceConverter<T, E> { @this = this, config = config, values = arr, @enum = null, pc = 0, current = default(T) });
                return this.ctor.Invoke(result_8);
            }

            var matchValue3 = DbValuePatterns.DbValue.MatchJsonValue(value);

            if (matchValue3 != null && matchValue3.Value.Tag == 4)
            {
                var elements = ((JsonValue.Array)matchValue3.Value)._elements;
                FSharpList<T> p = SeqModule.ToList<T>(new AgensGraphHelpers.DbValueReaders.JsonSequenceConverter<T, E> { @this = this, config = config, values = elements, @enum = null, pc = 0, current = default(T) });
                return this.ctor.Invoke(p);
            }

            var matchValue4 = DbValuePatterns.DbValue.MatchNull(value);

            if (matchValue4 != null)
            {
                return this.nullValue;
            }

            var FSharpOption_4 = DbValuePatterns.DbValue.MatchJsonValue(value);

            // Tag 8 is treated like DbValue null and gives nullValue.
            if (FSharpOption_4 != null && FSharpOption_4.Value.Tag == 8)
            {
                return this.nullValue;
            }

            var FSharpOption_5 = DbValuePatterns.DbValue.MatchJsonValue(value);

            // Applies only to char elements. A JSON string such as "ab" is split into 'a' and 'b'
            // and cast to T, so a string can fill a char sequence.
            if (FSharpOption_5 != null && FSharpOption_5.Value.Tag == 0 && typeof(T).Equals(typeof(char)))
            {
                var str = ((JsonValue.String)FSharpOption_5.Value).item;
                return this.ctor.Invoke(SeqModule.Cast<T>(str.ToCharArray()));
            }

            string errorMessage;
            var callback = PrintfModule.PrintFormatToStringThen<FSharpFunc<object,FSharpFunc<string,string>>>(new PrintfFormat<FSharpFunc<object,FSharpFunc<string,string>>,Microsoft.FSharp.Core.Unit,string,string,Tuple<object, string>>(@"Cannot convert DbValue %A to type '%s'"));
            errorMessage = FSharpFunc<object,string>.InvokeFast<string>(callback, value, ((MemberInfo)typeof(E)).Name);
            throw new TypeConverterException(errorMessage);
        }

        /// <summary>
        /// Compact JSON text of ToJson. For example, elements the element converter writes as the
        /// numbers 1 and 2 become [1,2].
        /// </summary>
        public override string Write(E value, TypeConverterConfiguration config)
           => ((TypeConverter<E>)this).ToJson(value, config).ToString(JsonSaveOptions.DisableFormatting);

        public override JsonValue ToJson(E value, TypeConverterConfiguration config)
        {
            // Seq.map keeps order, so the JSON array lists the elements in the order value
            // enumerates them.
            return JsonValue.NewArray(SeqModule.ToArray<JsonValue>(SeqModule.Map<T, JsonValue>(new AgensGraphHelpers.DbValueReaders.SequenceJsonWriter<T, E> { @this = this, config = config }, (IEnumerable<T>)value)));
        }

        public override object ToDbValue(E value, TypeConverterConfiguration config)
        {
            // Parameters go through the element converter's array form rather than the JSON text
            // that Write produces.
            return ((TypeConverter<T>)this.typeConverter).ToDbValueArray((IEnumerable<T>)value, config);

        }
    }

    /// <summary>
    /// Passes JsonValue through unchanged on read and write, maps database null to JsonValue.Null,
    /// and declares the parameter type as jsonb.
    /// </summary>
    [Serializable]
    public class JsonConverter : TypeConverter<JsonValue>
    {
        public override string DatabaseTypeName
        {
            get
            {
                return @"jsonb";
            }
        }

        public override JsonValue Read(object value, TypeConverterConfiguration config)
        {
            var matchValue = DbValuePatterns.DbValue.MatchJsonValue(value);

            // A value that is neither JSON nor null leaves this block and reaches the exception
            // below.
            if (matchValue == null)
            {
                {
                    var FSharpOption_1 = DbValuePatterns.DbValue.MatchNull(value);

                    if (FSharpOption_1 != null)
                    {
                        return JsonValue.Null;
                    }
                }
            }
            else
            {
                var value_1 = matchValue.Value;

                return value_1;
            }
            string errorMessage;
            var callback = PrintfModule.PrintFormatToStringThen<FSharpFunc<object,FSharpFunc<string,string>>>(new PrintfFormat<FSharpFunc<object,FSharpFunc<string,string>>,Microsoft.FSharp.Core.Unit,string,string,Tuple<object, string>>(@"Cannot convert DbValue %A to type '%s'"));
            errorMessage = FSharpFunc<object,string>.InvokeFast<string>(callback, value, ((MemberInfo)typeof(JsonValue)).Name);
            throw new TypeConverterException(errorMessage);
        }

        public override string Write(JsonValue value, TypeConverterConfiguration config)
        {
            return value.ToString(JsonSaveOptions.DisableFormatting);
        }

        public override JsonValue ToJson(JsonValue value, TypeConverterConfiguration config)
        {
            return value;
        }

        /// <summary>
        /// Sent as the same compact text that Write produces, not as a JsonValue object.
        /// </summary>
        public override object ToDbValue(JsonValue value, TypeConverterConfiguration config)
        {
            return value.ToString(JsonSaveOptions.DisableFormatting);

        }
    }

    /// <summary>
    /// Reads graph ids either as they are or by parsing a JSON value, and writes them in the text
    /// form given by the value's ToString.
    /// </summary>
    [Serializable]
    public class GraphIdConverter : TypeConverter<GraphId>
    {
        public override string DatabaseTypeName
        {
            get
            {
                return @"graphid";
            }
        }

        public override GraphId Read(object value, TypeConverterConfiguration config)
        {
            var matchValue = DbValuePatterns.DbValue.MatchGraphId(value);

            if (matchValue == null)
            {
                var matchValue_1 = DbValuePatterns.DbValue.MatchJsonValue(value);

                if (matchValue_1 != null)
                {
                    {
                        // A JSON value that ParseGraphId cannot handle returns None and falls
                        // through to the exception, the same as non-JSON input.
                        var FSharpOption_2 = TypeHelpers.ParseGraphId(matchValue_1.Value);

                        if (FSharpOption_2 != null)
                        {
                            return FSharpOption_2.Value;
                        }
                    }
                }
            }
            else
            {
                var value_1 = matchValue.Value;

                return value_1;
            }
            string errorMessage;
            var callback = PrintfModule.PrintFormatToStringThen<FSharpFunc<object,FSharpFunc<string,string>>>(new PrintfFormat<FSharpFunc<object,FSharpFunc<string,string>>,Microsoft.FSharp.Core.Unit,string,string,Tuple<object, string>>(@"Cannot convert DbValue %A to type '%s'"));
            errorMessage = FSharpFunc<object,string>.InvokeFast<string>(callback, value, ((MemberInfo)typeof(GraphId)).Name);
            throw new TypeConverterException(errorMessage);
        }

        /// <summary>
        /// %O formats through Object.ToString, so this text depends on how GraphId overrides
        /// ToString.
        /// </summary>
        public override string Write(GraphId value, TypeConverterConfiguration config)
            => PrintfModule.PrintFormatToStringThen<FSharpFunc<GraphId, string>>(new PrintfFormat<FSharpFunc<GraphId,string>,Microsoft.FSharp.Core.Unit,string,string,GraphId>(@"%O")).Invoke(value);

        public override JsonValue ToJson(GraphId value, TypeConverterConfiguration config)
        {
            // The same text that Write produces, wrapped as a JSON string.
            return JsonValue.NewString(PrintfModule.PrintFormatToStringThen<FSharpFunc<GraphId, string>>(new PrintfFormat<FSharpFunc<GraphId,string>,Microsoft.FSharp.Core.Unit,string,string,GraphId>(@"%O")).Invoke(value));
        }
    }
}
