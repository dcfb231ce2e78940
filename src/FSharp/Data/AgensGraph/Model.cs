/*
 * Defines the values the graph and event store code pass around, written as classes that behave
 * like F# unions and records. These are ids, row positions, labels, entity and event views, read
 * modes, converter and store settings, and command parameters. Payload-free cases exist once each,
 * and the other types compare their fields in declaration order. A StoreConfiguration starts from
 * a TypeConverterConfiguration that converters consult for the graph, event store, read mode and
 * jsonb coercion. A Parameter carries its value both typed and boxed, and SurrogateParameterValue
 * holds a value in a serializable case form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    using FSharp.Data.AgensGraph.Json;

    /// <summary>
    /// The id of a vertex or edge: the id of its label and its id within the label. Prints as
    /// "label.local", the form ParseGraphId reads back.
    /// </summary>
    [Serializable]
    public sealed class GraphId : IEquatable<GraphId>, IStructuralEquatable, IComparable<GraphId>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The label's id, 16 bits wide.
        /// </summary>
        internal readonly ushort item1;
        /// <summary>
        /// The entity's id within its label, 64 bits wide.
        /// </summary>
        internal readonly ulong item2;

        internal GraphId(ushort item1, ulong item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        public static GraphId NewGraphId(ushort item1, ulong item2) => new GraphId(item1, item2);
        /// <summary>
        /// A single-case type, so the tag is always 0.
        /// </summary>
        public int Tag => 0;
        public ushort Item1 => item1;
        public ulong Item2 => item2;

        /// <summary>
        /// Example: label 3 with local id 42 prints as 3.42.
        /// </summary>
        public override string ToString() => item1 + "." + item2;
        /// <summary>
        /// Compares field by field; a null other is unequal.
        /// </summary>
        public bool Equals(GraphId other) => other != null && item1 == other.item1 && item2 == other.item2;
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as GraphId);
        public override bool Equals(object obj) => Equals(obj as GraphId);
        /// <summary>
        /// The comparer is ignored, so both hash overloads agree for equal ids.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(item1, item2);
        public override int GetHashCode() => HashCode.Combine(item1, item2);

        /// <summary>
        /// Compares the label first, then the local id, so 1.100 sorts before 2.5 even though 100
        /// is larger than 5.
        /// </summary>
        public int CompareTo(GraphId other)
        {
            if (other == null) return 1;
            int c = item1.CompareTo(other.item1);
            return c != 0 ? c : item2.CompareTo(other.item2);
        }

        /// <summary>
        /// Throws InvalidCastException for an argument that is not a GraphId; a null argument is
        /// cast through and makes this return 1.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((GraphId)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((GraphId)obj);
    }

    /// <summary>
    /// The physical row position of an entity: block number and offset.
    /// </summary>
    [Serializable]
    public sealed class Tid : IEquatable<Tid>, IStructuralEquatable, IComparable<Tid>, IComparable, IStructuralComparable
    {
        internal readonly uint item1;
        internal readonly ushort item2;

        internal Tid(uint item1, ushort item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        public static Tid NewTid(uint item1, ushort item2) => new Tid(item1, item2);
        public int Tag => 0;
        public uint Item1 => item1;
        public ushort Item2 => item2;

        /// <summary>
        /// Example: block 12 with offset 3 prints as (12, 3).
        /// </summary>
        public override string ToString() => "(" + item1 + ", " + item2 + ")";
        public bool Equals(Tid other) => other != null && item1 == other.item1 && item2 == other.item2;
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Tid);
        public override bool Equals(object obj) => Equals(obj as Tid);
        public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(item1, item2);
        public override int GetHashCode() => HashCode.Combine(item1, item2);

        /// <summary>
        /// Compares the block first, then the offset within it.
        /// </summary>
        public int CompareTo(Tid other)
        {
            if (other == null) return 1;
            int c = item1.CompareTo(other.item1);
            return c != 0 ? c : item2.CompareTo(other.item2);
        }

        public int CompareTo(object obj) => CompareTo((Tid)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((Tid)obj);
    }

    [Serializable]
    public sealed class LabelKind : IEquatable<LabelKind>, IStructuralEquatable, IComparable<LabelKind>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int VLabel = 0;
            public const int ELabel = 1;
        }

        /// <summary>
        /// The private constructor and the two static instances mean each kind exists once, so
        /// reference and value equality agree.
        /// </summary>
        readonly int tag;
        LabelKind(int tag) { this.tag = tag; }
        static readonly LabelKind _unique_VLabel = new LabelKind(Tags.VLabel);
        static readonly LabelKind _unique_ELabel = new LabelKind(Tags.ELabel);

        public static LabelKind VLabel => _unique_VLabel;
        public static LabelKind ELabel => _unique_ELabel;
        public int Tag => tag;
        public bool IsVLabel => tag == Tags.VLabel;
        public bool IsELabel => tag == Tags.ELabel;

        /// <summary>
        /// Any tag other than VLabel prints as ELabel.
        /// </summary>
        public override string ToString() => IsVLabel ? "VLabel" : "ELabel";
        public bool Equals(LabelKind other) => other != null && tag == other.tag;
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as LabelKind);
        public override bool Equals(object obj) => Equals(obj as LabelKind);
        public int GetHashCode(IEqualityComparer comp) => tag;
        public override int GetHashCode() => tag;
        /// <summary>
        /// VLabel sorts before ELabel by tag.
        /// </summary>
        public int CompareTo(LabelKind other) => other == null ? 1 : tag.CompareTo(other.tag);
        public int CompareTo(object obj) => CompareTo((LabelKind)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((LabelKind)obj);
    }

    /// <summary>
    /// A label of a graph as the label catalog lists it.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GraphLabel : IEquatable<GraphLabel>, IStructuralEquatable, IComparable<GraphLabel>, IComparable, IStructuralComparable
    {
        internal ushort id;
        internal string name;
        internal LabelKind kind;

        /// <summary>
        /// The id, name and kind are set once here; the class exposes no setters.
        /// </summary>
        public GraphLabel(ushort id, string name, LabelKind kind)
        {
            this.id = id;
            this.name = name;
            this.kind = kind;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public ushort Id => id;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Name => name;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public LabelKind Kind => kind;

        public override string ToString() => name;
        /// <summary>
        /// Names are compared ordinally with string.Equals, so case matters.
        /// </summary>
        public bool Equals(GraphLabel other) => other != null && id == other.id && string.Equals(name, other.name) && kind.Equals(other.kind);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as GraphLabel);
        public override bool Equals(object obj) => Equals(obj as GraphLabel);
        /// <summary>
        /// The kind enters the hash through its tag.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => HashCode.Combine(id, name, kind.Tag);
        public override int GetHashCode() => HashCode.Combine(id, name, kind.Tag);

        /// <summary>
        /// Orders by id, then ordinal name, then kind. For two labels with id 2 named "a" and "B",
        /// "B" sorts first because its character code is lower.
        /// </summary>
        public int CompareTo(GraphLabel other)
        {
            if (other == null) return 1;
            int c = id.CompareTo(other.id);
            if (c != 0) return c;
            c = string.CompareOrdinal(name, other.name);
            return c != 0 ? c : kind.CompareTo(other.kind);
        }

        public int CompareTo(object obj) => CompareTo((GraphLabel)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((GraphLabel)obj);
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Entity
    {
        GraphId Id { get; }
        Tid Tid { get; }
        /// <summary>
        /// The properties as untyped JSON; typed views come through Entity&lt;T&gt;.
        /// </summary>
        JsonValue Properties { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Entity<T> : Entity
    {
        /// <summary>
        /// Hides the untyped Properties, so an Entity&lt;T&gt; gives T here and still gives the
        /// JsonValue when reached as an Entity.
        /// </summary>
        new T Properties { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Vertex : Entity { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Vertex<T> : Vertex, Entity<T> { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Edge : Entity
    {
        /// <summary>
        /// Start and End hold the ids of the endpoint vertices, not the vertices themselves.
        /// </summary>
        GraphId Start { get; }
        GraphId End { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Edge<T> : Edge, Entity<T> { }

    /// <summary>
    /// An edge whose start and end vertices have the types VS and VE.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Edge<VS, E, VE> : Edge<E> where VS : Vertex where VE : Vertex { }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Path : IEnumerable<Entity>
    {
        /// <summary>
        /// Vertices and edges come as separate lists, while enumerating the path itself yields
        /// entities.
        /// </summary>
        FSharpList<Vertex> Vertices { get; }
        FSharpList<Edge> Edges { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Event
    {
        /// <summary>
        /// Matches the uuid id that the events table fills with gen_random_uuid.
        /// </summary>
        Guid Id { get; }
        string StreamName { get; }
        string Type { get; }
        /// <summary>
        /// Position counts within one stream, and GlobalPosition counts across the whole events
        /// table, matching the position and global_position columns of the event schema's install
        /// text.
        /// </summary>
        long Position { get; }
        long GlobalPosition { get; }
        /// <summary>
        /// Metadata stays untyped JSON, while Data in Event&lt;T&gt; is read as T.
        /// </summary>
        JsonValue Metadata { get; }
        /// <summary>
        /// append_event does not pass a time, so the table default, the current UTC time, sets it.
        /// </summary>
        DateTime Time { get; }
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Event<T> : Event
    {
        T Data { get; }
    }

    /// <summary>
    /// The rows of a result set, each read as T.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Rows<T> : IEnumerable<T> { }

    /// <summary>
    /// How many rows a read expects: all of them, exactly one, zero or one, the first of one or
    /// more, or the first if any.
    /// </summary>
    [Serializable]
    public sealed class ReadBehaviour : IEquatable<ReadBehaviour>, IStructuralEquatable, IComparable<ReadBehaviour>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int All = 0;
            public const int ExactlyOne = 1;
            public const int ExactlyOneOrNone = 2;
            public const int First = 3;
            public const int FirstOrNone = 4;
        }

        readonly int tag;
        ReadBehaviour(int tag) { this.tag = tag; }
        /// <summary>
        /// Indexed by tag, so each case is one shared instance, and the array order must follow the
        /// Tags numbers: cases[3] is First.
        /// </summary>
        static readonly ReadBehaviour[] cases = { new ReadBehaviour(0), new ReadBehaviour(1), new ReadBehaviour(2), new ReadBehaviour(3), new ReadBehaviour(4) };

        public static ReadBehaviour All => cases[Tags.All];
        public static ReadBehaviour ExactlyOne => cases[Tags.ExactlyOne];
        public static ReadBehaviour ExactlyOneOrNone => cases[Tags.ExactlyOneOrNone];
        public static ReadBehaviour First => cases[Tags.First];
        public static ReadBehaviour FirstOrNone => cases[Tags.FirstOrNone];
        public int Tag => tag;
        public bool IsAll => tag == Tags.All;
        public bool IsExactlyOne => tag == Tags.ExactlyOne;
        public bool IsExactlyOneOrNone => tag == Tags.ExactlyOneOrNone;
        public bool IsFirst => tag == Tags.First;
        public bool IsFirstOrNone => tag == Tags.FirstOrNone;

        public bool Equals(ReadBehaviour other) => other != null && tag == other.tag;
        /// <summary>
        /// Ignores the comparer; equality is only the tag.
        /// </summary>
        public bool Equals(ReadBehaviour other, IEqualityComparer comp) => Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ReadBehaviour);
        public override bool Equals(object obj) => Equals(obj as ReadBehaviour);
        public int GetHashCode(IEqualityComparer comp) => tag;
        public override int GetHashCode() => tag;
        /// <summary>
        /// Cases sort in tag order, with All first and FirstOrNone last.
        /// </summary>
        public int CompareTo(ReadBehaviour other) => other == null ? 1 : tag.CompareTo(other.tag);
        public int CompareTo(object obj) => CompareTo((ReadBehaviour)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((ReadBehaviour)obj);
    }

    /// <summary>
    /// What the converters are given while they read and write: the graph and event store the
    /// values belong to, the read mode and whether every parameter is sent as jsonb.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TypeConverterConfiguration
    {
        /// <summary>
        /// A null FSharpOption is None, which is how Default leaves the graph, the event store and
        /// the printer unset.
        /// </summary>
        internal FSharpOption<Graph> graphOption;
        internal FSharpOption<EventStore> eventStoreOption;
        /// <summary>
        /// Backs Unnest; the converters decide what it changes.
        /// </summary>
        internal bool unnestEnabled;
        internal ReadBehaviour readMode;
        /// <summary>
        /// Backs CoerceJson. Per the summary, this flag sends every parameter as jsonb, whereas
        /// Parameter's coerceAsJson applies to one parameter.
        /// </summary>
        internal bool coerceJsonEnabled;
        internal FSharpOption<FSharpFunc<object, string>> valuePrinterOption;

        public TypeConverterConfiguration(FSharpOption<Graph> graph, FSharpOption<EventStore> eventStore, bool unnest, ReadBehaviour readMode, bool coerceJson, FSharpOption<FSharpFunc<object, string>> valuePrinter)
        {
            graphOption = graph;
            eventStoreOption = eventStore;
            unnestEnabled = unnest;
            this.readMode = readMode;
            coerceJsonEnabled = coerceJson;
            valuePrinterOption = valuePrinter;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpOption<Graph> Graph => graphOption;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<EventStore> EventStore => eventStoreOption;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool Unnest => unnestEnabled;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public ReadBehaviour ReadMode => readMode;
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool CoerceJson => coerceJsonEnabled;
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpOption<FSharpFunc<object, string>> ValuePrinter => valuePrinterOption;

        /// <summary>
        /// The default reads all rows, with no graph or event store, unnest off, no JSON coercion
        /// and no value printer; StoreConfiguration.Default starts from it.
        /// </summary>
        public static TypeConverterConfiguration Default { get; } = new TypeConverterConfiguration(null, null, false, ReadBehaviour.All, false, null);
    }

    /// <summary>
    /// A named command parameter. The value is converted by the type manager when the command
    /// runs; coerceAsJson sends it as jsonb whatever its type.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class Parameter
    {
        internal string name;
        internal object value;
        internal Type parameterType;
        /// <summary>
        /// Null means None, that is, no per-parameter choice was made.
        /// </summary>
        internal FSharpOption<bool> coerceAsJson;

        /// <summary>
        /// Leaves every field null, so the virtual members below return null, apart from
        /// DbTypeName, unless a subclass overrides them.
        /// </summary>
        protected Parameter() { }

        internal Parameter(string name, object value, Type parameterType, FSharpOption<bool> coerceAsJson)
        {
            this.name = name;
            this.value = value;
            this.parameterType = parameterType;
            this.coerceAsJson = coerceAsJson;
        }

        public virtual string Name => name;
        public virtual object UntypedValue => value;
        /// <summary>
        /// Empty unless overridden.
        /// </summary>
        public virtual string DbTypeName => "";
        /// <summary>
        /// The type recorded at construction; Parameter&lt;T&gt; records typeof(T).
        /// </summary>
        public virtual Type Type => parameterType;
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class Parameter<T> : Parameter
    {
        /// <summary>
        /// Hides the base field: the base keeps the value boxed for UntypedValue, and this field
        /// keeps it typed for Value.
        /// </summary>
        internal new T value;

        /// <summary>
        /// Omitting coerceAsJson leaves it null, that is None. typeof(T) fixes Type to the declared
        /// type rather than the value's runtime type, so Parameter&lt;object&gt;("x", 5) has Type
        /// object.
        /// </summary>
        public Parameter(string name, T value, [OptionalArgument] FSharpOption<bool> coerceAsJson = null)
            : base(name, value, typeof(T), coerceAsJson)
        {
            this.value = value;
        }

        public T Value => value;
    }

    /// <summary>
    /// The serializable form of a parameter's value.
    /// </summary>
    [Serializable]
    public abstract class SurrogateParameterValue : IEquatable<SurrogateParameterValue>, IStructuralEquatable
    {
        /// <summary>
        /// Case numbers are fixed from 0 to 17; equality tests them before the payload.
        /// </summary>
        public static class Tags
        {
            public const int Boolean = 0;
            public const int Byte = 1;
            public const int Char = 2;
            public const int DateTime = 3;
            public const int Decimal = 4;
            public const int Double = 5;
            public const int GraphId = 6;
            public const int Guid = 7;
            public const int Int = 8;
            public const int Int16 = 9;
            public const int Int64 = 10;
            public const int Single = 11;
            public const int TimeSpan = 12;
            public const int UInt = 13;
            public const int UInt16 = 14;
            public const int UInt64 = 15;
            public const int Json = 16;
            public const int String = 17;
        }

        internal SurrogateParameterValue() { }
        public abstract int Tag { get; }
        /// <summary>
        /// The payload as an object, so equality and hashing can treat every case alike.
        /// </summary>
        internal abstract object Boxed { get; }

        [Serializable] public sealed class Boolean : SurrogateParameterValue { internal readonly bool item; internal Boolean(bool item) { this.item = item; } public bool Item => item; public override int Tag => Tags.Boolean; internal override object Boxed => item; }
        [Serializable] public sealed class Byte : SurrogateParameterValue { internal readonly byte item; internal Byte(byte item) { this.item = item; } public byte Item => item; public override int Tag => Tags.Byte; internal override object Boxed => item; }
        [Serializable] public sealed class Char : SurrogateParameterValue { internal readonly char item; internal Char(char item) { this.item = item; } public char Item => item; public override int Tag => Tags.Char; internal override object Boxed => item; }
        [Serializable] public sealed class DateTime : SurrogateParameterValue { internal readonly System.DateTime item; internal DateTime(System.DateTime item) { this.item = item; } public System.DateTime Item => item; public override int Tag => Tags.DateTime; internal override object Boxed => item; }
        [Serializable] public sealed class Decimal : SurrogateParameterValue { internal readonly decimal item; internal Decimal(decimal item) { this.item = item; } public decimal Item => item; public override int Tag => Tags.Decimal; internal override object Boxed => item; }
        [Serializable] public sealed class Double : SurrogateParameterValue { internal readonly double item; internal Double(double item) { this.item = item; } public double Item => item; public override int Tag => Tags.Double; internal override object Boxed => item; }
        [Serializable] public sealed class GraphId : SurrogateParameterValue { internal readonly AgensGraph.GraphId item; internal GraphId(AgensGraph.GraphId item) { this.item = item; } public AgensGraph.GraphId Item => item; public override int Tag => Tags.GraphId; internal override object Boxed => item; }
        [Serializable] public sealed class Guid : SurrogateParameterValue { internal readonly System.Guid item; internal Guid(System.Guid item) { this.item = item; } public System.Guid Item => item; public override int Tag => Tags.Guid; internal override object Boxed => item; }
        [Serializable] public sealed class Int : SurrogateParameterValue { internal readonly int item; internal Int(int item) { this.item = item; } public int Item => item; public override int Tag => Tags.Int; internal override object Boxed => item; }
        [Serializable] public sealed class Int16 : SurrogateParameterValue { internal readonly short item; internal Int16(short item) { this.item = item; } public short Item => item; public override int Tag => Tags.Int16; internal override object Boxed => item; }
        [Serializable] public sealed class Int64 : SurrogateParameterValue { internal readonly long item; internal Int64(long item) { this.item = item; } public long Item => item; public override int Tag => Tags.Int64; internal override object Boxed => item; }
        [Serializable] public sealed class Single : SurrogateParameterValue { internal readonly float item; internal Single(float item) { this.item = item; } public float Item => item; public override int Tag => Tags.Single; internal override object Boxed => item; }
        [Serializable] public sealed class TimeSpan : SurrogateParameterValue { internal readonly System.TimeSpan item; internal TimeSpan(System.TimeSpan item) { this.item = item; } public System.TimeSpan Item => item; public override int Tag => Tags.TimeSpan; internal override object Boxed => item; }
        [Serializable] public sealed class UInt : SurrogateParameterValue { internal readonly uint item; internal UInt(uint item) { this.item = item; } public uint Item => item; public override int Tag => Tags.UInt; internal override object Boxed => item; }
        [Serializable] public sealed class UInt16 : SurrogateParameterValue { internal readonly ushort item; internal UInt16(ushort item) { this.item = item; } public ushort Item => item; public override int Tag => Tags.UInt16; internal override object Boxed => item; }
        [Serializable] public sealed class UInt64 : SurrogateParameterValue { internal readonly ulong item; internal UInt64(ulong item) { this.item = item; } public ulong Item => item; public override int Tag => Tags.UInt64; internal override object Boxed => item; }
        /// <summary>
        /// JSON payloads are compared through JsonValue's own structural equality.
        /// </summary>
        [Serializable] public sealed class Json : SurrogateParameterValue { internal readonly JsonValue item; internal Json(JsonValue item) { this.item = item; } public JsonValue Item => item; public override int Tag => Tags.Json; internal override object Boxed => item; }
        [Serializable] public sealed class String : SurrogateParameterValue { internal readonly string item; internal String(string item) { this.item = item; } public string Item => item; public override int Tag => Tags.String; internal override object Boxed => item; }

        /// <summary>
        /// Each factory builds a fresh case object around its argument.
        /// </summary>
        public static SurrogateParameterValue NewBoolean(bool item) => new Boolean(item);
        public static SurrogateParameterValue NewByte(byte item) => new Byte(item);
        public static SurrogateParameterValue NewChar(char item) => new Char(item);
        public static SurrogateParameterValue NewDateTime(System.DateTime item) => new DateTime(item);
        public static SurrogateParameterValue NewDecimal(decimal item) => new Decimal(item);
        public static SurrogateParameterValue NewDouble(double item) => new Double(item);
        public static SurrogateParameterValue NewGraphId(AgensGraph.GraphId item) => new GraphId(item);
        public static SurrogateParameterValue NewGuid(System.Guid item) => new Guid(item);
        public static SurrogateParameterValue NewInt(int item) => new Int(item);
        public static SurrogateParameterValue NewInt16(short item) => new Int16(item);
        public static SurrogateParameterValue NewInt64(long item) => new Int64(item);
        public static SurrogateParameterValue NewSingle(float item) => new Single(item);
        public static SurrogateParameterValue NewTimeSpan(System.TimeSpan item) => new TimeSpan(item);
        public static SurrogateParameterValue NewUInt(uint item) => new UInt(item);
        public static SurrogateParameterValue NewUInt16(ushort item) => new UInt16(item);
        public static SurrogateParameterValue NewUInt64(ulong item) => new UInt64(item);
        public static SurrogateParameterValue NewJson(JsonValue item) => new Json(item);
        public static SurrogateParameterValue NewString(string item) => new String(item);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as SurrogateParameterValue;
            // The tag is compared first, so Int 1, Int16 1 and Int64 1 are all unequal.
            return other != null && Tag == other.Tag
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, Boxed, other.Boxed);
        }

        /// <summary>
        /// Uses the ER comparer, so a Double or Single NaN equals itself here, as with JsonValue.
        /// </summary>
        public bool Equals(SurrogateParameterValue other) => Equals(other, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj as SurrogateParameterValue);
        /// <summary>
        /// The tag times 31 plus the payload hash, the same scheme JsonValue uses.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => Tag * 31 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, Boxed);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface Logger
    {
        /// <summary>
        /// Receives the command text together with its parameters.
        /// </summary>
        void LogCommand(string command, IEnumerable<Parameter> parameters);
    }

    /// <summary>
    /// The settings of a store: the converter configuration every read and write starts from,
    /// and the logger that sees every command.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class StoreConfiguration
    {
        /// <summary>
        /// Every read and write starts from these converter settings.
        /// </summary>
        internal TypeConverterConfiguration converterConfiguration;
        internal Logger logger;

        public StoreConfiguration(TypeConverterConfiguration converterConfiguration, Logger logger)
        {
            this.converterConfiguration = converterConfiguration;
            this.logger = logger;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public TypeConverterConfiguration ConverterConfiguration => converterConfiguration;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Logger Logger => logger;

        /// <summary>
        /// Pairs TypeConverterConfiguration.Default with a NullLogger from AgensGraphHelpers.
        /// </summary>
        public static StoreConfiguration Default { get; } = new StoreConfiguration(TypeConverterConfiguration.Default, new AgensGraphHelpers.ComparisonHelpers.NullLogger());
    }
}
