/*
 * Two converters for the TypeConverter<T> scheme. UnionConverter forwards reading and JSON output
 * to a UnionSchema, writes to the database the same JSON, and exposes the schema's enum-like and
 * marker flags through IUnionConverter. RowsConverter accepts only an NpgsqlDataReader and wraps
 * it in a RowsImpl that reads rows with the element converter. Rows have no text or JSON form, so
 * writing them throws.
 */
namespace FSharp.Data.AgensGraph
{
    using Microsoft.FSharp.Core;
    using Npgsql;
    using System;

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    internal class UnionConverter<T> : TypeConverter<T>, IUnionConverter
    {
        /// <summary>
        /// Does all the conversion work; every member of this class forwards to it.
        /// </summary>
        internal UnionSchema<T> schema;

        internal UnionConverter(UnionSchema<T> schema)
        {
            this.schema = schema;
        }

        public override T Read(object value, TypeConverterConfiguration config)
        {
            return this.schema.Make(value, config);
        }

        public override Json.JsonValue ToJson(T value, TypeConverterConfiguration config)
        {
            return this.schema.ToJson(value, config);
        }

        public override object ToDbValue(T value, TypeConverterConfiguration config)
        {
            // The database value is exactly the JsonValue that ToJson builds from the schema.
            return this.ToJson(value, config);
        }

        bool IUnionConverter.IsLikeEnum
        {
            get
            {
                return this.schema.isLikeEnum;
            }
        }

        bool IUnionConverter.IsMarker
        {
            get
            {
                return this.schema.isLikeMarker;
            }
        }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class RowsConverter<T> : TypeConverter<Rows<T>>
    {
        /// <summary>
        /// Element converter that RowsImpl uses to read each row.
        /// </summary>
        internal TypeConverter<T> typeConverter;

        public RowsConverter(TypeConverter<T> typeConverter)
        {
            this.typeConverter = typeConverter;
        }

        public override Rows<T> Read(object value, TypeConverterConfiguration config)
        {
            // Yields Some only when the value matches as an NpgsqlDataReader; otherwise the option
            // is null (None).
            FSharpOption<NpgsqlDataReader> option = DbValuePatterns.DbValue.MatchDataReader(value);
            NpgsqlDataReader reader;
            if (option != null)
            {
                reader = option.Value;
                // The reader is handed on, not read here; RowsImpl reads from it using the element
                // converter and config.
                return new TypeHelpers.RowsImpl<T>(reader, this.typeConverter, config);
            }
            PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string> format =
                new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string, Tuple<object, string>>("Cannot convert DbValue %A to type '%s'");
            FSharpFunc<object, FSharpFunc<string, string>> formatter =
                PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>(format);
            // Fills %A with the rejected value and %s with the Rows type name, such as "Rows`1".
            string message = FSharpFunc<object, string>.InvokeFast<string>(new AgensGraphHelpers.DbValueReaders.ObjectTransform25(formatter), value, typeof(Rows<T>).Name);
            throw new TypeConverterException(message);
        }

        public override string Write(Rows<T> value, TypeConverterConfiguration config)
        {
            // A Rows value can only be read from a reader, so there is no text to write.
            throw new InvalidOperationException("IRows`1 does not have a textual repersentation");
        }

        public override Json.JsonValue ToJson(Rows<T> value, TypeConverterConfiguration config)
        {
            throw new InvalidOperationException("IRows`1 does not have a textual repersentation");
        }
    }
}
