/*
 * Converts query parameters to and from a serializable surrogate form, and turns them into Npgsql
 * parameters. toSurrogateParameter looks at the declared type's shape. Option types go through
 * OptionValueVisitor, which maps the inner value with SurrogateValueConverter, and all other
 * values go straight to toSurrogateValue, which picks a union case by runtime type.
 * fromSurrogateParameter reverses this: a Some value becomes a typed Parameter chosen by tag, and
 * a None becomes a default value of the recorded CLR type via NoneParameterVisitor.
 * CreateNpgsqlParameter chooses between a jsonb parameter, an untyped array parameter and one
 * typed by the converter's database type name.
 */
using FSharp.Data.AgensGraph.Json;
using Microsoft.FSharp.Core;
using Npgsql;
using System;
using TypeShape;

namespace FSharp.Data.AgensGraph
{
    // module AgensGraph.ParameterExtensions
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ParameterExtensions
    {
        /// <summary>
        /// Maps a boxed value to the surrogate union case for its runtime type by testing each
        /// supported type in turn. Any other type reaches the exception below, and so does null,
        /// because null fails every `is` test. For example, a boxed int 5 gives Int 5, while a null
        /// string throws instead of giving String.
        /// </summary>
        internal static SurrogateParameterValue toSurrogateValue(object value)
        {
            if (value is bool) { return SurrogateParameterValue.NewBoolean((bool)value); }
            if (value is byte) { return SurrogateParameterValue.NewByte((byte)value); }
            if (value is char) { return SurrogateParameterValue.NewChar((char)value); }
            if (value is DateTime) { return SurrogateParameterValue.NewDateTime((DateTime)value); }
            if (value is decimal) { return SurrogateParameterValue.NewDecimal((decimal)value); }
            if (value is double) { return SurrogateParameterValue.NewDouble((double)value); }

            // The `is` test has already passed, so the `as` cast here is never null.
            if (value is GraphId)
            {
                var graphId = value as GraphId;
                return SurrogateParameterValue.NewGraphId(graphId);
            }

            if (value is Guid) { return SurrogateParameterValue.NewGuid((Guid)value); }
            if (value is int) { return SurrogateParameterValue.NewInt((int)value); }
            if (value is short) { return SurrogateParameterValue.NewInt16((short)value); }
            if (value is long) { return SurrogateParameterValue.NewInt64((long)value); }
            if (value is float) { return SurrogateParameterValue.NewSingle((float)value); }
            if (value is TimeSpan) { return SurrogateParameterValue.NewTimeSpan((TimeSpan)value); }
            if (value is uint) { return SurrogateParameterValue.NewUInt((uint)value); }
            if (value is ushort) { return SurrogateParameterValue.NewUInt16((ushort)value); }
            if (value is ulong) { return SurrogateParameterValue.NewUInt64((ulong)value); }

            if (value is JsonValue)
            {
                var jsonValue = value as JsonValue;
                return SurrogateParameterValue.NewJson(jsonValue);
            }

            if (value is string)
            {
                var str = value as string;
                return SurrogateParameterValue.NewString(str);
            }

            // fallback → エラー
            var format = new PrintfFormat<FSharpFunc<object, string>, Unit, string, string>("Unsupported surrogate value %A");
            // %A formats the value with F# structured printing, so the message shows the rejected
            // value.
            throw new TypeConverterException(ExtraTopLevelOperators.PrintFormatToString(format).Invoke(value));
        }

        /// <summary>
        /// Builds the surrogate from the declared parameterType rather than the runtime value. An
        /// option parameter is unwrapped, and its None gives a None surrogate value instead of an
        /// exception.
        /// </summary>
        internal static SurrogateParameter toSurrogateParameter(Parameter parameter)
        {
            var shape = TypeShapeImpl.resolveTypeShape(parameter.parameterType);

            // name
            string name = parameter.name;

            // value
            FSharpOption<SurrogateParameterValue> vOpt;

            // AsFSharpOption returns null when the shape is not an F# option, which selects the
            // plain branch below.
            var fsOpt = TypeShape.Shape.AsFSharpOption(shape);
            if (fsOpt != null)
            {
                // option<'T>
                var visitor = new OptionValueVisitor(parameter);

                // The visitor is called back with the option's element type, so the value can be
                // read through a typed cast.
                vOpt = fsOpt.Value.Accept(visitor);
            }
            else
            {
                // Non-option values are always wrapped in Some, so only option parameters can
                // produce a None surrogate value.
                vOpt = Microsoft.FSharp.Core.FSharpOption<SurrogateParameterValue>.Some(
                    toSurrogateValue(parameter.value)
                );
            }

            // coerceAsJson is an F# option, which is null when None, so an absent flag is stored
            // as false.
            return new SurrogateParameter(
                name,
                vOpt,
                parameter.parameterType,
                parameter.coerceAsJson != null ? parameter.coerceAsJson.Value : false
            );
        }


        internal static Parameter FromSurrogateParameter(SurrogateParameter surrogate, FSharpOption<SurrogateParameterValue> matchValue, Unit unitVar)
        {
            // Expects matchValue to be Some; reading Value on a null (None) option throws
            // NullReferenceException. fromSurrogateParameter checks for null before calling this.
            var x = matchValue.Value;
            // Each case is picked by the union tag, then the case object is cast to read its item
            // into a Parameter of the matching CLR type.
            switch (x.Tag)
            {
                case SurrogateParameterValue.Tags.Boolean:
                    var _boolean = (x as SurrogateParameterValue.Boolean).item;
                    return new Parameter<bool>(surrogate.parameterName, _boolean, null);

                case SurrogateParameterValue.Tags.Byte:
                    var _byte = (x as SurrogateParameterValue.Byte).item;
                    return new Parameter<byte>(surrogate.parameterName, _byte, null);

                case SurrogateParameterValue.Tags.Char:
                    var _char = (x as SurrogateParameterValue.Char).item;
                    return new Parameter<char>(surrogate.parameterName, _char, null);

                case SurrogateParameterValue.Tags.DateTime:
                    var _DateTime = (x as SurrogateParameterValue.DateTime).item;
                    return new Parameter<DateTime>(surrogate.parameterName, _DateTime, null);

                case SurrogateParameterValue.Tags.Decimal:
                    var _decimal = (x as SurrogateParameterValue.Decimal).item;
                    return new Parameter<decimal>(surrogate.parameterName, _decimal, null);

                case SurrogateParameterValue.Tags.Double:
                    var _double = (x as SurrogateParameterValue.Double).item;
                    return new Parameter<double>(surrogate.parameterName, _double, null);

                case SurrogateParameterValue.Tags.GraphId:
                    var graphId = (x as SurrogateParameterValue.GraphId).item;
                    return new Parameter<GraphId>(surrogate.parameterName, graphId, null);

                case SurrogateParameterValue.Tags.Guid:
                    var _guid = (x as SurrogateParameterValue.Guid).item;
                    return new Parameter<Guid>(surrogate.parameterName, _guid, null);

                case SurrogateParameterValue.Tags.Int:
                    var _int = (x as SurrogateParameterValue.Int).item;
                    return new Parameter<int>(surrogate.parameterName, _int, null);

                case SurrogateParameterValue.Tags.Int16:
                    var _int16 = (x as SurrogateParameterValue.Int16).item;
                    return new Parameter<short>(surrogate.parameterName, _int16, null);

                case SurrogateParameterValue.Tags.Int64:
                    var _int64 = (x as SurrogateParameterValue.Int64).item;
                    return new Parameter<long>(surrogate.parameterName, _int64, null);

                case SurrogateParameterValue.Tags.Single:
                    var forSingle = (x as SurrogateParameterValue.Single).item;
                    return new Parameter<float>(surrogate.parameterName, forSingle, null);

                case SurrogateParameterValue.Tags.TimeSpan:
                    var timeSpan = (x as SurrogateParameterValue.TimeSpan).item;
                    return new Parameter<TimeSpan>(surrogate.parameterName, timeSpan, null);

                case SurrogateParameterValue.Tags.UInt:
                    var _uint = (x as SurrogateParameterValue.UInt).item;
                    return new Parameter<uint>(surrogate.parameterName, _uint, null);

                case SurrogateParameterValue.Tags.UInt16:
                    var _uint16 = (x as SurrogateParameterValue.UInt16).item;
                    return new Parameter<ushort>(surrogate.parameterName, _uint16, null);

                case SurrogateParameterValue.Tags.UInt64:
                    var _uint64 = (x as SurrogateParameterValue.UInt64).item;
                    return new Parameter<ulong>(surrogate.parameterName, _uint64, null);

                case SurrogateParameterValue.Tags.String:
                    var str = (x as SurrogateParameterValue.String).item;
                    return new Parameter<string>(surrogate.parameterName, str, null);

                // Json is the only case not listed above, so it is read through the default
                // branch.
                default: //Json
                    var jsonValue = (x as SurrogateParameterValue.Json).item;
                    return new Parameter<JsonValue>(surrogate.parameterName, jsonValue, null);

            }//end switch
        }//end func

        /// <summary>
        /// Rebuilds a Parameter from its surrogate. A None value (only an option parameter has one)
        /// gives a Parameter of the surrogate's option type holding None.
        /// </summary>
        internal static Parameter fromSurrogateParameter(SurrogateParameter surrogate)
        {
            // An F# None is represented as null, so a null parameterValue is the None case.
            var matchValue = surrogate.parameterValue;
            if (matchValue != null)
            {
                return FromSurrogateParameter(surrogate, matchValue, null);
            }
            // clrType is the option type itself for an option parameter, so default(T) in the
            // visitor is null, which is None.
            return TypeShapeImpl.resolveTypeShape(surrogate.clrType).Accept(new NoneParameterVisitor(surrogate.parameterName));
        }

        /// <summary>
        /// Type-shape visitor that builds a Parameter&lt;T&gt; holding default(T) for whatever T
        /// the resolved shape supplies, named by the stored name field.
        /// </summary>
        [Serializable]
        internal sealed class NoneParameterVisitor : ITypeShapeVisitor<Parameter>
        {
            public string name;

            public NoneParameterVisitor(string name)
            {
                this.name = name;
            }

            Parameter ITypeShapeVisitor<Parameter>.Visit<T>()
            {
                return new Parameter<T>(name, default(T), null);
            }
        }

        // -------------------------------------------
        // COERCE AS JSON
        // -------------------------------------------
        internal static NpgsqlParameter CreateJsonbParameter(Parameter @this, JsonValue jsonValue)
        {
            // DisableFormatting writes the JSON compactly, without indentation or line breaks.
            var jsStr = jsonValue.ToString(JsonSaveOptions.DisableFormatting);

            // The JSON is passed as text, and DataTypeName jsonb makes PostgreSQL receive it as a
            // jsonb value rather than plain text.
            var pg = new NpgsqlParameter
            {
                ParameterName = @this.name,
                Value = jsStr,
                DataTypeName = "jsonb"
            };

            return pg;
        }

        // -------------------------------------------
        // main CreateNpgsqlParameter
        // -------------------------------------------
        internal static NpgsqlParameter CreateNpgsqlParameter(
            Parameter @this,
            TypeManager typeManager,
            TypeConverterConfiguration configuration
        )
        {
            // The converter is chosen by the declared parameter type and is used by every branch
            // below.
            var converter = typeManager.GetConverterUntyped(@this.parameterType);

            // coerce-as-json
            if (@this.coerceAsJson != null && @this.coerceAsJson.Value)
            {
                // The four checks here and below all send the converter's JSON output as jsonb;
                // they differ only in what triggers them. A per-parameter coerceAsJson of Some
                // true is tested first.
                return CreateJsonbParameter(@this, converter.ToJsonUntyped(@this.value, configuration));
            }

            // When the configuration enables JSON coercion, every parameter goes out as jsonb,
            // scalars included.
            if (configuration.coerceJsonEnabled)
            {
                return CreateJsonbParameter(@this, converter.ToJsonUntyped(@this.value, configuration));
            }

            // JsonValue parameters, and options of them below, are matched by exact declared type.
            if (@this.parameterType == typeof(JsonValue))
            {
                return CreateJsonbParameter(@this, converter.ToJsonUntyped(@this.value, configuration));
            }

            if (@this.parameterType == typeof(FSharpOption<JsonValue>))
            {
                return CreateJsonbParameter(@this, converter.ToJsonUntyped(@this.value, configuration));
            }


            // 通常経路
            var dbValue = converter.ToDbValueUntyped(@this.value, configuration);

            // MatchJsonValue yields a non-null option, that is Some, when the converted database
            // value is JSON, so such values also become jsonb.
            var pattern = DbValuePatterns.DbValue.MatchJsonValue(dbValue);
            if (pattern is FSharpOption<JsonValue> jsonPat)
            {
                return CreateJsonbParameter(@this, jsonPat.Value);
            }

            // else arrays / collection fallback
            if (@this.parameterType.IsArray)
            {
                // Array types get no DataTypeName, so Npgsql infers the database type from the
                // value itself.
                return new NpgsqlParameter
                {
                    ParameterName = @this.name,
                    Value = dbValue
                };
            }

            // All other values carry the converter's DatabaseTypeName, so Npgsql sends them as
            // that PostgreSQL type.
            var param = new NpgsqlParameter
            {
                ParameterName = @this.name,
                Value = dbValue,
                DataTypeName = converter.DatabaseTypeName
            };

            return param;
        }

        /// <summary>
        /// Wraps toSurrogateValue as an F# function so OptionModule.Map can apply it to the
        /// contents of an option&lt;T&gt;. Because T is boxed into the object parameter, the same
        /// type tests apply, including the exception for unsupported types.
        /// </summary>
        [Serializable]
        internal sealed class SurrogateValueConverter<T> : FSharpFunc<T, SurrogateParameterValue>
        {
            internal SurrogateValueConverter()
            {
            }

            public override SurrogateParameterValue Invoke(T value)
            {
                return toSurrogateValue(value);
            }
        }

        /// <summary>
        /// Option visitor given the element type T of an option parameter. It reads the typed
        /// option value and maps it to a surrogate value, giving None when the option is None.
        /// </summary>
        [Serializable]
        internal sealed class OptionValueVisitor : IFSharpOptionVisitor<FSharpOption<SurrogateParameterValue>>
        {
            public Parameter parameter;

            public OptionValueVisitor(Parameter parameter)
            {
                this.parameter = parameter;
            }

            FSharpOption<SurrogateParameterValue> IFSharpOptionVisitor<FSharpOption<SurrogateParameterValue>>.Visit<T>()
            {
                // This cast needs the parameter object to be a Parameter<FSharpOption<T>>; any
                // other concrete type throws InvalidCastException.
                var typedParameter = (Parameter<FSharpOption<T>>)(object)parameter;
                // Map applies the converter only to Some, so Some 3 of int becomes Some (Int 3)
                // and None stays None.
                return OptionModule.Map(new SurrogateValueConverter<T>(), typedParameter.value);
            }
        }
    }
}
