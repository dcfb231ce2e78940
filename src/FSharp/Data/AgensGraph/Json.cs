/*
 * Models JSON as a closed tagged union, with one nested subclass per case, each carrying a Tag
 * number, and moves values to and from text. ToString writes through Serialize and WriteString,
 * either indented or compact. JsonParser reads text with System.Text.Json and turns each element
 * into the same cases, picking the narrowest numeric case that holds a number. Equality, hashing
 * and ordering all check the tag first and then compare the boxed payload from ItemObject with F#
 * generic comparison, so the cases behave like F# union values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph.Json
{
    /// <summary>
    /// ToString indents only for None; any other value gives compact text.
    /// </summary>
    public enum JsonSaveOptions
    {
        None = 0,
        DisableFormatting = 1
    }

    /// <summary>
    /// The JSON document model of vertex, edge and event properties and of jsonb parameters. The
    /// tags are fixed by the converters, which test them directly (String 0, Record 3, Array 4,
    /// Null 8). Integers keep their size: Int when they fit 32 bits, Long when they fit 64 bits.
    /// </summary>
    [Serializable]
    public abstract class JsonValue : IEquatable<JsonValue>, IStructuralEquatable, IComparable<JsonValue>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// These numbers are part of the contract. Converters test them, and CompareTo orders
        /// values of different cases by them, so renumbering changes both.
        /// </summary>
        public static class Tags
        {
            public const int String = 0;
            public const int Number = 1;
            public const int Float = 2;
            public const int Record = 3;
            public const int Array = 4;
            public const int Boolean = 5;
            public const int Int = 6;
            public const int Long = 7;
            public const int Null = 8;
        }

        /// <summary>
        /// Internal, so only the nested cases can derive and the set of cases stays closed.
        /// </summary>
        internal JsonValue() { }

        public abstract int Tag { get; }

        [Serializable]
        public sealed class String : JsonValue
        {
            internal readonly string item;
            internal String(string item) { this.item = item; }
            public string Item => item;
            public override int Tag => Tags.String;
        }

        [Serializable]
        public sealed class Number : JsonValue
        {
            internal readonly decimal item;
            internal Number(decimal item) { this.item = item; }
            public decimal Item => item;
            public override int Tag => Tags.Number;
        }

        [Serializable]
        public sealed class Float : JsonValue
        {
            internal readonly double item;
            internal Float(double item) { this.item = item; }
            public double Item => item;
            public override int Tag => Tags.Float;
        }

        [Serializable]
        public sealed class Record : JsonValue
        {
            /// <summary>
            /// Pairs are kept in the order given and names are never merged, so duplicate names are
            /// written and compared as they stand.
            /// </summary>
            internal readonly Tuple<string, JsonValue>[] _properties;
            internal Record(Tuple<string, JsonValue>[] properties) { _properties = properties; }
            public Tuple<string, JsonValue>[] properties => _properties;
            public override int Tag => Tags.Record;
        }

        [Serializable]
        public sealed class Array : JsonValue
        {
            internal readonly JsonValue[] _elements;
            internal Array(JsonValue[] elements) { _elements = elements; }
            public JsonValue[] elements => _elements;
            public override int Tag => Tags.Array;
        }

        [Serializable]
        public sealed class Boolean : JsonValue
        {
            internal readonly bool item;
            internal Boolean(bool item) { this.item = item; }
            public bool Item => item;
            public override int Tag => Tags.Boolean;
        }

        [Serializable]
        public sealed class Int : JsonValue
        {
            internal readonly int item;
            internal Int(int item) { this.item = item; }
            public int Item => item;
            public override int Tag => Tags.Int;
        }

        [Serializable]
        public sealed class Long : JsonValue
        {
            internal readonly long item;
            internal Long(long item) { this.item = item; }
            public long Item => item;
            public override int Tag => Tags.Long;
        }

        [Serializable]
        internal sealed class _Null : JsonValue
        {
            public override int Tag => Tags.Null;
        }

        /// <summary>
        /// One shared instance backs Null. IsNull, the serializer and equality all go by Tag or a
        /// null payload, so another _Null instance would behave the same.
        /// </summary>
        internal static readonly JsonValue _unique_Null = new _Null();

        /// <summary>
        /// Each New call builds a fresh object; only Null is shared.
        /// </summary>
        public static JsonValue NewString(string item) => new String(item);
        public static JsonValue NewNumber(decimal item) => new Number(item);
        public static JsonValue NewFloat(double item) => new Float(item);
        public static JsonValue NewRecord(Tuple<string, JsonValue>[] properties) => new Record(properties);
        public static JsonValue NewArray(JsonValue[] elements) => new Array(elements);
        public static JsonValue NewBoolean(bool item) => new Boolean(item);
        public static JsonValue NewInt(int item) => new Int(item);
        public static JsonValue NewLong(long item) => new Long(item);
        public static JsonValue Null => _unique_Null;

        public bool IsString => Tag == Tags.String;
        public bool IsNumber => Tag == Tags.Number;
        public bool IsFloat => Tag == Tags.Float;
        public bool IsRecord => Tag == Tags.Record;
        public bool IsArray => Tag == Tags.Array;
        public bool IsBoolean => Tag == Tags.Boolean;
        public bool IsInt => Tag == Tags.Int;
        public bool IsLong => Tag == Tags.Long;
        public bool IsNull => Tag == Tags.Null;

        /// <summary>
        /// DisableFormatting gives the compact text that jsonb parameters and sequence writes
        /// carry; None indents nested values by two spaces.
        /// </summary>
        public string ToString(JsonSaveOptions saveOptions)
        {
            var builder = new StringBuilder();
            // Indentation is on only for None, and nesting starts at level 0.
            Serialize(builder, this, saveOptions == JsonSaveOptions.None, 0);
            return builder.ToString();
        }

        public override string ToString() => ToString(JsonSaveOptions.None);

        static void Serialize(StringBuilder b, JsonValue value, bool indent, int level)
        {
            // Does nothing in compact mode. Indented, a record with one pair a = 1 becomes {, a
            // newline, two spaces, "a": 1, a newline and }; compact, it is {"a":1}.
            void NewLine(int l)
            {
                if (indent) b.Append('\n').Append(' ', 2 * l);
            }
            switch (value)
            {
                case String s: WriteString(b, s.item); break;
                // Invariant culture keeps a period as the decimal point, and a decimal keeps its
                // scale, so 1.50 prints as 1.50 rather than 1.5.
                case Number n: b.Append(n.item.ToString(CultureInfo.InvariantCulture)); break;
                case Float f:
                    // JSON has no NaN or infinity, so these are written as null. "R" prints a
                    // double that parses back to the same value.
                    b.Append(double.IsNaN(f.item) || double.IsInfinity(f.item) ? "null" : f.item.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case Boolean x: b.Append(x.item ? "true" : "false"); break;
                case Int i: b.Append(i.item.ToString(CultureInfo.InvariantCulture)); break;
                case Long l: b.Append(l.item.ToString(CultureInfo.InvariantCulture)); break;
                case Record r:
                    b.Append('{');
                    for (int i = 0; i < r._properties.Length; i++)
                    {
                        // The comma goes before the line break, so in indented text every element
                        // line but the last ends with a comma.
                        if (i > 0) b.Append(',');
                        NewLine(level + 1);
                        WriteString(b, r._properties[i].Item1);
                        b.Append(indent ? ": " : ":");
                        Serialize(b, r._properties[i].Item2, indent, level + 1);
                    }
                    // An empty record gets no line break and prints as {} at any level.
                    if (r._properties.Length > 0) NewLine(level);
                    b.Append('}');
                    break;
                case Array a:
                    b.Append('[');
                    for (int i = 0; i < a._elements.Length; i++)
                    {
                        if (i > 0) b.Append(',');
                        NewLine(level + 1);
                        Serialize(b, a._elements[i], indent, level + 1);
                    }
                    if (a._elements.Length > 0) NewLine(level);
                    b.Append(']');
                    break;
                // Null lands here.
                default: b.Append("null"); break;
            }
        }

        static void WriteString(StringBuilder b, string s)
        {
            b.Append('"');
            // A null string is written as "".
            foreach (char c in s ?? "")
            {
                switch (c)
                {
                    case '"': b.Append("\\\""); break;
                    case '\\': b.Append("\\\\"); break;
                    case '\n': b.Append("\\n"); break;
                    case '\r': b.Append("\\r"); break;
                    case '\t': b.Append("\\t"); break;
                    case '\b': b.Append("\\b"); break;
                    case '\f': b.Append("\\f"); break;
                    default:
                        if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
                        else b.Append(c);
                        break;
                }
            }
            b.Append('"');
        }

        /// <summary>
        /// Gives the payload to F# generic equality, hashing and comparison. Record and Array give
        /// their arrays, which those functions treat structurally, and Null gives null, so two
        /// Nulls are equal.
        /// </summary>
        object ItemObject()
        {
            switch (this)
            {
                case String s: return s.item;
                case Number n: return n.item;
                case Float f: return f.item;
                case Record r: return r._properties;
                case Array a: return a._elements;
                case Boolean x: return x.item;
                case Int i: return i.item;
                case Long l: return l.item;
                default: return null;
            }
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as JsonValue;
            // The tag is checked first, so Int 1, Long 1 and Number 1 are three unequal values
            // even though all three print as 1.
            return other != null && Tag == other.Tag
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ItemObject(), other.ItemObject());
        }

        /// <summary>
        /// The ER comparer treats NaN as equal to itself, so a Float NaN equals itself under this
        /// overload.
        /// </summary>
        public bool Equals(JsonValue other) => Equals(other, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj as JsonValue);

        /// <summary>
        /// The tag times 31 plus the payload hash, so equal payloads in different cases usually
        /// hash apart.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
            => Tag * 31 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ItemObject());

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public int CompareTo(object obj, IComparer comp)
        {
            // The cast throws for an argument that is not a JsonValue; a null argument makes this
            // value sort after it.
            var other = (JsonValue)obj;
            if (other == null) return 1;
            // Different cases order by tag number alone: any String sorts before any Int, and Null
            // sorts last.
            if (Tag != other.Tag) return Tag.CompareTo(other.Tag);
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ItemObject(), other.ItemObject());
        }

        public int CompareTo(JsonValue other) => CompareTo(other, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class JsonValueModule
    {
        /// <summary>
        /// Each read returns a new empty record, so callers never share its array.
        /// </summary>
        public static JsonValue EmptyRecord => JsonValue.NewRecord(new Tuple<string, JsonValue>[0]);

        /// <summary>
        /// Reads JSON text into a JsonValue. Integers become Int or Long by size, other numbers
        /// Number when a decimal holds them and Float otherwise. Invalid text throws.
        /// </summary>
        public sealed class JsonParser
        {
            internal readonly string jsonText;

            public JsonParser(string jsonText, FSharpOption<CultureInfo> culture, bool tolerateErrors)
            {
                this.jsonText = jsonText;
            }

            public JsonValue Parse()
            {
                // The document is disposed on leaving. Convert has already copied every string and
                // number out of it, so the result does not depend on it.
                using (var document = System.Text.Json.JsonDocument.Parse(jsonText))
                {
                    return Convert(document.RootElement);
                }
            }

            static JsonValue Convert(System.Text.Json.JsonElement e)
            {
                switch (e.ValueKind)
                {
                    case System.Text.Json.JsonValueKind.Object:
                        var properties = new System.Collections.Generic.List<Tuple<string, JsonValue>>();
                        // Properties are collected in the order they appear in the text.
                        foreach (var p in e.EnumerateObject()) properties.Add(Tuple.Create(p.Name, Convert(p.Value)));
                        return JsonValue.NewRecord(properties.ToArray());
                    case System.Text.Json.JsonValueKind.Array:
                        var elements = new System.Collections.Generic.List<JsonValue>();
                        foreach (var x in e.EnumerateArray()) elements.Add(Convert(x));
                        return JsonValue.NewArray(elements.ToArray());
                    case System.Text.Json.JsonValueKind.String: return JsonValue.NewString(e.GetString());
                    case System.Text.Json.JsonValueKind.True: return JsonValue.NewBoolean(true);
                    case System.Text.Json.JsonValueKind.False: return JsonValue.NewBoolean(false);
                    case System.Text.Json.JsonValueKind.Number:
                        // Tried from narrowest to widest. 42 gives Int; 3000000000 gives Long; 1.5
                        // gives Number; and 1e30, which is past the decimal range, gives Float.
                        if (e.TryGetInt32(out int i)) return JsonValue.NewInt(i);
                        if (e.TryGetInt64(out long l)) return JsonValue.NewLong(l);
                        if (e.TryGetDecimal(out decimal d)) return JsonValue.NewNumber(d);
                        return JsonValue.NewFloat(e.GetDouble());
                    default: return JsonValue.Null;
                }
            }
        }
    }
}
