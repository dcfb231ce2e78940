/*
 * Converts raw database values into DateTime, int and short, and back into text and JSON. Each
 * Read tries a chain of DbValue matchers in a fixed order and takes the first that fits.
 * DateTimeConverter raises a TypeConverterException when none match, while the two integer
 * converters hand any unmatched value to the shared DbValueReaders. Write gives the text form, and
 * ToJson wraps a JSON value around it.
 */
using Microsoft.FSharp.Core;
using System;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    public class DateTimeConverter : TypeConverter<DateTime>
    {
        public override DateTime Read(object value, TypeConverterConfiguration config)
        {
            // Only a JSON value of string kind is taken here; a JSON value of any other kind goes
            // on to the later matchers.
            if (DbValuePatterns.DbValue.MatchJsonValue(value) is FSharpOption<Json.JsonValue> some && some.Value is Json.JsonValue.String s)
            {
                return DateTime.Parse(s.item);
            }
            else if (DbValuePatterns.DbValue.MatchString(value) is FSharpOption<string> str)
            {
                return DateTime.Parse(str.Value);
            }
            else if (DbValuePatterns.DbValue.MatchDateTime(value) is FSharpOption<DateTime> op)
            {
                return op.Value;
            }
            else if (DbValuePatterns.DbValue.MatchNull(value) is FSharpOption<Unit> isNull)
            {
                // A database null turns into default(DateTime), which is DateTime.MinValue, not
                // into an error.
                return default;
            }
            else
            {
                // Raise always throws, so this return never completes; the generic return type
                // only lets the call stand as the branch result.
                return TypeConverterException.Raise<DateTime>(value);
            }
        }

        public override string Write(DateTime value, TypeConverterConfiguration config)
        {
            // The "s" format yields yyyy-MM-ddTHH:mm:ss, so fractional seconds and any time zone
            // or Kind are dropped on output.
            return value.ToString("s");
        }

        public override Json.JsonValue ToJson(DateTime value, TypeConverterConfiguration config)
        {
            // Reusing Write keeps the JSON string the same as the text form, with the same loss of
            // precision.
            return Json.JsonValue.NewString(Write(value, config));
        }
    }

    [Serializable]
    public class IntConverter : TypeConverter<int>
    {
        public override int Read(object value, TypeConverterConfiguration config)
        {
            if (DbValuePatterns.DbValue.MatchJsonValue(value) is FSharpOption<Json.JsonValue> some)
            {
                // JSON values that are neither Int nor Number leave the switch and reach the
                // ReadInt32 fallback below.
                switch (some.Value)
                {
                    case Json.JsonValue.Int d:
                        return d.item;
                    case Json.JsonValue.Number n:
                        return TypeHelpers.changeType<decimal, int>(n.item);
                }
            }
            return AgensGraphHelpers.DbValueReaders.ReadInt32(value, null);
        }

        public override string Write(int value, TypeConverterConfiguration config)
        {
            // The F# "%i" format prints a plain signed decimal, for example -42 becomes "-42".
            return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("%i")).Invoke(value);
        }

        public override Json.JsonValue ToJson(int value, TypeConverterConfiguration config)
        {
            return Json.JsonValue.NewInt(value);
        }
    }

    [Serializable]
    public class Int16Converter : TypeConverter<short>
    {
        public override short Read(object value, TypeConverterConfiguration config)
        {
            // A value already typed as short is returned directly; anything else goes to
            // ReadInt16.
            if (DbValuePatterns.DbValue.MatchInt16(value) is FSharpOption<short> some)
            {
                return some.Value;
            }
            return AgensGraphHelpers.DbValueReaders.ReadInt16(value, null);
        }

        public override string Write(short value, TypeConverterConfiguration config)
        {
            return PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<short, string>, Unit, string, string, short>("%i")).Invoke(value);
        }

        public override Json.JsonValue ToJson(short value, TypeConverterConfiguration config)
        {
            return Json.JsonValue.NewInt(value);
        }
    }
}
