/*
 * Declares how graphs and event stores are configured: index definitions, vertex, edge and event
 * label definitions, the attributes that bind an F# module to a named graph or event store, and
 * the computation-expression builders that assemble them. Each builder operation other than Zero
 * and Run returns a new definition copied from its input with one field changed. A builder
 * expression therefore threads one immutable value from Zero through its operations to Run, which
 * returns that value as the configuration interface. Labels left without a name take one from
 * their type through defaultLabelName.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// A two-case union written as a sealed class: NullsFirst has tag 0 and NullsLast tag 1. The
    /// constructor is private and both instances are created once, so equality and hashing need
    /// only the tag.
    /// </summary>
    [Serializable]
    public sealed class NullOrdering : IEquatable<NullOrdering>, IStructuralEquatable
    {
        readonly int tag;
        NullOrdering(int tag) { this.tag = tag; }
        static readonly NullOrdering _unique_NullsFirst = new NullOrdering(0);
        static readonly NullOrdering _unique_NullsLast = new NullOrdering(1);

        public static NullOrdering NullsFirst => _unique_NullsFirst;
        public static NullOrdering NullsLast => _unique_NullsLast;
        public int Tag => tag;
        public bool IsNullsFirst => tag == 0;
        public bool IsNullsLast => tag == 1;
        /// <summary>
        /// A null argument is unequal; otherwise two values are equal exactly when their tags
        /// match.
        /// </summary>
        public bool Equals(NullOrdering other) => other != null && tag == other.tag;
        /// <summary>
        /// Anything that is not a NullOrdering turns into null through the as cast and so compares
        /// unequal; the comparer is not used.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as NullOrdering);
        public override bool Equals(object obj) => Equals(obj as NullOrdering);
        public int GetHashCode(IEqualityComparer comp) => tag;
        public override int GetHashCode() => tag;
    }

    /// <summary>
    /// One part of an index: the property, and how its values are ordered or searched.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class IndexDefinitionPart : IEquatable<IndexDefinitionPart>, IStructuralEquatable
    {
        /// <summary>
        /// The constructor stores the property name in ati, the null ordering in atj, the language
        /// in atk and the direction in atl; for the last three a null option means None, i.e. not
        /// given.
        /// </summary>
        internal string ati;
        internal FSharpOption<NullOrdering> atj;
        internal FSharpOption<string> atk;
        internal FSharpOption<OrderByDirection> atl;

        public IndexDefinitionPart(string property, FSharpOption<NullOrdering> nullOrdering, FSharpOption<string> language, FSharpOption<OrderByDirection> direction)
        {
            ati = property;
            atj = nullOrdering;
            atk = language;
            atl = direction;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Property => ati;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<NullOrdering> NullOrdering => atj;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpOption<string> Language => atk;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpOption<OrderByDirection> Direction => atl;

        /// <summary>
        /// All four fields are compared together as one tuple through the given comparer, so two
        /// parts that differ only in direction or language are unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
            => obj is IndexDefinitionPart other
               && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, Tuple.Create(ati, atj, atk, atl), Tuple.Create(other.ati, other.atj, other.atk, other.atl));
        public bool Equals(IndexDefinitionPart other) => Equals(other, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj as IndexDefinitionPart);
        public int GetHashCode(IEqualityComparer comp) => LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, Tuple.Create(ati, atj, atk, atl));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// An index of a label: its parts, in order, and whether its values are unique.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class IndexDefinition : IEquatable<IndexDefinition>, IStructuralEquatable
    {
        /// <summary>
        /// The list order is the column order of the index, and equality compares it element by
        /// element, so an index on a then b differs from one on b then a.
        /// </summary>
        internal FSharpList<IndexDefinitionPart> parts;
        internal bool unique;

        public IndexDefinition(FSharpList<IndexDefinitionPart> parts, bool unique)
        {
            this.parts = parts;
            this.unique = unique;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpList<IndexDefinitionPart> Parts => parts;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool Unique => unique;

        /// <summary>
        /// Equality checks unique first and then compares the parts lists through the given
        /// comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => obj is IndexDefinition other && unique == other.unique && parts.Equals(other.parts, comp);
        public bool Equals(IndexDefinition other) => Equals(other, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => Equals(obj as IndexDefinition);
        /// <summary>
        /// The unique flag fills the lowest bit; for example, a parts hash of 10 gives 21 for a
        /// unique index and 20 otherwise.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => parts.GetHashCode(comp) * 2 + (unique ? 1 : 0);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// An index declared for entities of type T, as the index builder makes it.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class IndexConfiguration<T>
    {
        /// <summary>
        /// T only ties the index to an entity type: the builders' Index operations accept
        /// IndexConfiguration&lt;V&gt; for a label of type V, so an index built for one type cannot
        /// be added to another type's label.
        /// </summary>
        internal IndexDefinition axb;

        public IndexConfiguration(IndexDefinition definition)
        {
            axb = definition;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public IndexDefinition Definition => axb;
    }

    /// <summary>
    /// A property index as a label's catalog describes it. Ordering and hashing are those of
    /// ComparisonHelpers.
    /// </summary>
    [Serializable]
    public sealed class PropertyIndex : IComparable, IStructuralComparable, IStructuralEquatable
    {
        internal string atc;
        internal bool atd;
        internal string ate;
        internal string atf;
        internal string atg;
        internal FSharpOption<string> ath;

        public PropertyIndex(string atc, bool atd, string ate, string atf, string atg, FSharpOption<string> ath)
        {
            this.atc = atc;
            this.atd = atd;
            this.ate = ate;
            this.atf = atf;
            this.atg = atg;
            this.ath = ath;
        }

        /// <summary>
        /// The argument is cast to PropertyIndex before comparing, so an object of another type
        /// throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj) => AgensGraphHelpers.ComparisonHelpers.ComparePropertyIndex(this, (PropertyIndex)obj, null);
        public int CompareTo(object obj, IComparer comp) => AgensGraphHelpers.ComparisonHelpers.ComparePropertyIndexWithComparer(comp, this, (PropertyIndex)obj, null);
        public int GetHashCode(IEqualityComparer comp) => AgensGraphHelpers.ComparisonHelpers.HashPropertyIndex(comp, this, null);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// Equal means CompareTo returns zero and atc matches as well; the comparer argument is
        /// ignored.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => obj is PropertyIndex other && CompareTo(other) == 0 && atc == other.atc;
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// A vertex label declared with vlabel. Without a name the label is named after the
    /// properties' type, and an untyped vertex stands for every vertex (ag_vertex).
    /// </summary>
    [Serializable]
    public sealed class VertexConfigurationDefinition<V> : VertexConfiguration<V>
    {
        internal FSharpOption<string> name;
        internal FSharpList<IndexDefinition> indexes;
        internal bool createIfNotExists;
        internal FSharpList<VertexConfiguration> inherits;

        public VertexConfigurationDefinition(FSharpOption<string> name, FSharpList<IndexDefinition> indexes, bool createIfNotExists, FSharpList<VertexConfiguration> inherits)
        {
            this.name = name;
            this.indexes = indexes;
            this.createIfNotExists = createIfNotExists;
            this.inherits = inherits;
        }

        /// <summary>
        /// The name is computed on each access. An unnamed
        /// VertexConfigurationDefinition&lt;Vertex&lt;Person&gt;&gt; is called "Person", and an
        /// unnamed one for the non-generic Vertex is called "ag_vertex".
        /// </summary>
        string RootConfiguration.Name => name != null ? name.Value : VertexBuilderExtensions.defaultLabelName(typeof(V), "ag_vertex");
        Type RootConfiguration.Type => typeof(V);
        FSharpList<IndexDefinition> VertexConfiguration.Indexes => indexes;
        bool VertexConfiguration.CreateIfNotExists => createIfNotExists;
        FSharpList<VertexConfiguration> VertexConfiguration.Inherits => inherits;
    }

    /// <summary>
    /// An edge label declared with elabel. Without start or end vertex the edge joins any
    /// vertices.
    /// </summary>
    [Serializable]
    public sealed class EdgeConfigurationDefinition<E> : EdgeConfiguration<E>, IStructuralEquatable where E : Edge
    {
        /// <summary>
        /// The constructor stores the name in axg, the start and end vertices in axh and axi, the
        /// bidirectional flag in axj, the indexes in axk, createIfNotExists in axl and the parent
        /// labels in axm.
        /// </summary>
        internal FSharpOption<string> axg;
        internal FSharpOption<VertexConfiguration> axh;
        internal FSharpOption<VertexConfiguration> axi;
        internal bool axj;
        internal FSharpList<IndexDefinition> axk;
        internal bool axl;
        internal FSharpList<EdgeConfiguration> axm;

        public EdgeConfigurationDefinition(FSharpOption<string> name, FSharpOption<VertexConfiguration> startVertex, FSharpOption<VertexConfiguration> endVertex, bool bidirectional, FSharpList<IndexDefinition> indexes, bool createIfNotExists, FSharpList<EdgeConfiguration> inherits)
        {
            axg = name;
            axh = startVertex;
            axi = endVertex;
            axj = bidirectional;
            axk = indexes;
            axl = createIfNotExists;
            axm = inherits;
        }

        /// <summary>
        /// An unnamed Edge&lt;Person, Knows, Person&gt; is called "Knows", and an unnamed plain
        /// Edge is called "ag_edge".
        /// </summary>
        string RootConfiguration.Name => axg != null ? axg.Value : VertexBuilderExtensions.defaultLabelName(typeof(E), "ag_edge");
        Type RootConfiguration.Type => typeof(E);
        /// <summary>
        /// DefaultWith calls the factory only when no vertex was set, so each read of an unset end
        /// builds its vertex configuration afresh.
        /// </summary>
        VertexConfiguration EdgeConfiguration.StartVertexConfiguration
            => OptionModule.DefaultWith(new AgensGraphHelpers.EdgeConfigurationEquality.VertexConfigurationFactory(), axh);
        VertexConfiguration EdgeConfiguration.EndVertexConfiguration
            => OptionModule.DefaultWith(new AgensGraphHelpers.EdgeConfigurationEquality.DefaultVertexConfigurationFactory(), axi);
        bool EdgeConfiguration.Bidirectional => axj;
        bool EdgeConfiguration.CreateIfNotExists => axl;
        FSharpList<IndexDefinition> EdgeConfiguration.Indexes => axk;
        FSharpList<EdgeConfiguration> EdgeConfiguration.Inherits => axm;

        /// <summary>
        /// Equality is delegated to a helper, while the hash uses only the name option: definitions
        /// with the same name hash alike whatever their other fields.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => AgensGraphHelpers.EdgeConfigurationEquality.EdgeConfigurationEquals(this, obj, comp, null);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public int GetHashCode(IEqualityComparer comp) => LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, axg);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// An event type declared with event. Without a name the event is named after its data type.
    /// </summary>
    [Serializable]
    public sealed class EventConfigurationDefinition<T> : EventConfiguration<T>
    {
        internal FSharpOption<string> name;

        public EventConfigurationDefinition(FSharpOption<string> name)
        {
            this.name = name;
        }

        /// <summary>
        /// The fallback is the type's own name, so an unnamed
        /// EventConfigurationDefinition&lt;UserCreated&gt; and one for Event&lt;UserCreated&gt; are
        /// both called "UserCreated".
        /// </summary>
        string RootConfiguration.Name => name != null ? name.Value : VertexBuilderExtensions.defaultLabelName(typeof(T), typeof(T).Name);
        Type RootConfiguration.Type => typeof(T);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class VertexBuilderExtensions
    {
        /// <summary>
        /// The name a label takes from its type: the properties' type of Vertex&lt;T&gt;, Edge&lt;T&gt;,
        /// Edge&lt;VS,T,VE&gt; or Event&lt;T&gt;, otherwise the fallback.
        /// </summary>
        internal static string defaultLabelName(Type type, string fallback)
        {
            // A non-generic type, or a generic one other than the four listed, always gets the
            // fallback.
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                Type[] arguments = type.GetGenericArguments();
                if (definition == typeof(Vertex<>) || definition == typeof(Edge<>) || definition == typeof(Event<>)) return arguments[0].Name;
                // For Edge<VS,T,VE> the properties' type is the middle argument; the two vertex
                // types around it are skipped.
                if (definition == typeof(Edge<,,>)) return arguments[1].Name;
            }
            return fallback;
        }

        /// <summary>
        /// Yields an untyped Vertex label with no indexes, no parents and createIfNotExists off;
        /// without a name it is "ag_vertex".
        /// </summary>
        public static VertexConfiguration<Vertex> startVertex(FSharpOption<string> name)
            => new VertexConfigurationDefinition<Vertex>(name, FSharpList<IndexDefinition>.Empty, false, FSharpList<VertexConfiguration>.Empty);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class EdgeConfigurationExtensions
    {
        /// <summary>
        /// Null start and end vertices mean None, so both ends come from the default factories
        /// until set.
        /// </summary>
        public static EdgeConfigurationDefinition<E> startEdge<E>(FSharpOption<string> name) where E : Edge
            => new EdgeConfigurationDefinition<E>(name, null, null, false, FSharpList<IndexDefinition>.Empty, false, FSharpList<EdgeConfiguration>.Empty);
    }

    /// <summary>
    /// Marks an F# module whose vertex and edge configurations belong to the named graph. With
    /// autoCreate the graph is created when it is opened.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GraphContextAttribute : ContextRegistrationAttribute
    {
        public GraphContextAttribute(string name)
        {
            // AutoCreateEnabled is left as ContextRegistrationAttribute sets it.
            ContextName = name;
        }

        public GraphContextAttribute(string name, bool autoCreate)
        {
            ContextName = name;
            AutoCreateEnabled = autoCreate;
        }
    }

    /// <summary>
    /// Marks an F# module whose event configurations belong to the named event store. With
    /// autoCreate the store's schema is installed when it is opened.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EventContextAttribute : ContextRegistrationAttribute
    {
        public EventContextAttribute(string name)
        {
            ContextName = name;
        }

        public EventContextAttribute(string name, bool autoCreate)
        {
            ContextName = name;
            AutoCreateEnabled = autoCreate;
        }

        /// <summary>
        /// Reports the same flag as AutoCreateEnabled.
        /// </summary>
        public bool IsApplicable => AutoCreateEnabled;
    }

    /// <summary>
    /// vlabel { name "Person"; createIfNotExists; inherits entity; index byName }
    /// </summary>
    public sealed class VertexConfigurationBuilder
    {
        /// <summary>
        /// The starting value: no name, no indexes, no parents and createIfNotExists off.
        /// </summary>
        public VertexConfigurationDefinition<V> Zero<V>()
            => new VertexConfigurationDefinition<V>(null, FSharpList<IndexDefinition>.Empty, false, FSharpList<VertexConfiguration>.Empty);

        
        /// <summary>
        /// Replaces any earlier name, so the last name given wins.
        /// </summary>
        public VertexConfigurationDefinition<V> Name<V>(VertexConfigurationDefinition<V> config, string name)
            => new VertexConfigurationDefinition<V>(FSharpOption<string>.Some(name), config.indexes, config.createIfNotExists, config.inherits);

        
        public VertexConfigurationDefinition<V> CreateIfNotExists<V>(VertexConfigurationDefinition<V> config)
            => new VertexConfigurationDefinition<V>(config.name, config.indexes, true, config.inherits);

        
        /// <summary>
        /// The parent is appended at the end, keeping parents in declaration order; giving the same
        /// parent twice lists it twice.
        /// </summary>
        public VertexConfigurationDefinition<V> Inherits<V>(VertexConfigurationDefinition<V> config, VertexConfiguration parent)
            => new VertexConfigurationDefinition<V>(config.name, config.indexes, config.createIfNotExists, ListModule.Append(config.inherits, FSharpList<VertexConfiguration>.Cons(parent, FSharpList<VertexConfiguration>.Empty)));

        
        /// <summary>
        /// The index configuration is reduced to its IndexDefinition and appended after the indexes
        /// declared so far.
        /// </summary>
        public VertexConfigurationDefinition<V> Index<V>(VertexConfigurationDefinition<V> config, IndexConfiguration<V> index)
            => new VertexConfigurationDefinition<V>(config.name, ListModule.Append(config.indexes, FSharpList<IndexDefinition>.Cons(new AgensGraphHelpers.EdgeConfigurationEquality.IndexDefinitionSelector<V>().Invoke(index), FSharpList<IndexDefinition>.Empty)), config.createIfNotExists, config.inherits);

        /// <summary>
        /// Returns the same object, typed as the configuration interface.
        /// </summary>
        public VertexConfiguration<V> Run<V>(VertexConfigurationDefinition<V> config) => config;
    }

    /// <summary>
    /// elabel { name "knows"; startVertex person; endVertex person; bidirectional; createIfNotExists }
    /// </summary>
    public sealed class EdgeConfigurationBuilder
    {
        /// <summary>
        /// Each argument left null keeps the current value. Because None is also null for an F#
        /// option, option arguments can set Some but never clear a field. For example, With(c,
        /// bidirectional: true) copies six fields from c and sets only axj.
        /// </summary>
        static EdgeConfigurationDefinition<E> With<E>(EdgeConfigurationDefinition<E> c, FSharpOption<string> name = null, FSharpOption<VertexConfiguration> start = null, FSharpOption<VertexConfiguration> end = null, bool? bidirectional = null, FSharpList<IndexDefinition> indexes = null, bool? createIfNotExists = null, FSharpList<EdgeConfiguration> inherits = null) where E : Edge
            => new EdgeConfigurationDefinition<E>(name ?? c.axg, start ?? c.axh, end ?? c.axi, bidirectional ?? c.axj, indexes ?? c.axk, createIfNotExists ?? c.axl, inherits ?? c.axm);

        /// <summary>
        /// Starts from startEdge with no name, so it shares that method's defaults.
        /// </summary>
        public EdgeConfigurationDefinition<E> Zero<E>() where E : Edge => EdgeConfigurationExtensions.startEdge<E>(null);

        
        public EdgeConfigurationDefinition<E> Name<E>(EdgeConfigurationDefinition<E> config, string name) where E : Edge
            => With(config, name: FSharpOption<string>.Some(name));

        
        public EdgeConfigurationDefinition<E> StartVertex<E>(EdgeConfigurationDefinition<E> config, VertexConfiguration vertex) where E : Edge
            => With(config, start: FSharpOption<VertexConfiguration>.Some(vertex));

        
        public EdgeConfigurationDefinition<E> EndVertex<E>(EdgeConfigurationDefinition<E> config, VertexConfiguration vertex) where E : Edge
            => With(config, end: FSharpOption<VertexConfiguration>.Some(vertex));

        
        public EdgeConfigurationDefinition<E> Bidirectional<E>(EdgeConfigurationDefinition<E> config) where E : Edge
            => With(config, bidirectional: true);

        
        public EdgeConfigurationDefinition<E> CreateIfNotExists<E>(EdgeConfigurationDefinition<E> config) where E : Edge
            => With(config, createIfNotExists: true);

        
        /// <summary>
        /// The parent is appended, so parents stay in declaration order.
        /// </summary>
        public EdgeConfigurationDefinition<E> Inherits<E>(EdgeConfigurationDefinition<E> config, EdgeConfiguration parent) where E : Edge
            => With(config, inherits: ListModule.Append(config.axm, FSharpList<EdgeConfiguration>.Cons(parent, FSharpList<EdgeConfiguration>.Empty)));

        
        public EdgeConfigurationDefinition<E> Index<E>(EdgeConfigurationDefinition<E> config, IndexConfiguration<E> index) where E : Edge
            => With(config, indexes: ListModule.Append(config.axk, FSharpList<IndexDefinition>.Cons(new AgensGraphHelpers.EdgeConfigurationEquality.IndexDefinitionProjection<E>().Invoke(index), FSharpList<IndexDefinition>.Empty)));

        public EdgeConfiguration<E> Run<E>(EdgeConfigurationDefinition<E> config) where E : Edge => config;
    }

    /// <summary>
    /// event { name "userCreated" }
    /// </summary>
    public sealed class EventConfigurationBuilder
    {
        public EventConfigurationDefinition<T> Zero<T>() => new EventConfigurationDefinition<T>(null);

        
        /// <summary>
        /// Name is the only field, so the earlier definition needs no copying.
        /// </summary>
        public EventConfigurationDefinition<T> Name<T>(EventConfigurationDefinition<T> config, string name)
            => new EventConfigurationDefinition<T>(FSharpOption<string>.Some(name));

        public EventConfiguration<T> Run<T>(EventConfigurationDefinition<T> config) => config;
    }

    /// <summary>
    /// index { on "name"; descending; nullsLast } — the modifiers apply to every part declared so far.
    /// </summary>
    public sealed class IndexBuilder
    {
        /// <summary>
        /// Applies f to each part already in the list and keeps the unique flag, which is why
        /// modifiers reach only parts declared before them.
        /// </summary>
        static IndexConfiguration<T> MapParts<T>(IndexConfiguration<T> config, FSharpFunc<IndexDefinitionPart, IndexDefinitionPart> f)
            => new IndexConfiguration<T>(new IndexDefinition(ListModule.Map(f, config.axb.parts), config.axb.unique));

        public IndexConfiguration<T> Zero<T>() => new IndexConfiguration<T>(new IndexDefinition(FSharpList<IndexDefinitionPart>.Empty, false));

        
        /// <summary>
        /// The new part has no null ordering, language or direction. With on "a"; descending; on
        /// "b", part a is descending while b keeps no direction.
        /// </summary>
        public IndexConfiguration<T> On<T>(IndexConfiguration<T> config, string property)
            => new IndexConfiguration<T>(new IndexDefinition(ListModule.Append(config.axb.parts, FSharpList<IndexDefinitionPart>.Cons(new IndexDefinitionPart(property, null, null, null), FSharpList<IndexDefinitionPart>.Empty)), config.axb.unique));

        
        /// <summary>
        /// Keeps the parts and sets unique, wherever it appears among the operations.
        /// </summary>
        public IndexConfiguration<T> Unique<T>(IndexConfiguration<T> config) => new IndexConfiguration<T>(new IndexDefinition(config.axb.parts, true));

        
        public IndexConfiguration<T> NullsFirst<T>(IndexConfiguration<T> config) => MapParts(config, new AgensGraphHelpers.EdgeConfigurationEquality.IndexPartNullsFirst());

        
        public IndexConfiguration<T> NullsLast<T>(IndexConfiguration<T> config) => MapParts(config, new AgensGraphHelpers.EdgeConfigurationEquality.IndexPartNullsLast());

        
        public IndexConfiguration<T> Ascending<T>(IndexConfiguration<T> config) => MapParts(config, new AgensGraphHelpers.EdgeConfigurationEquality.IndexPartAscending());

        
        public IndexConfiguration<T> Descending<T>(IndexConfiguration<T> config) => MapParts(config, new AgensGraphHelpers.EdgeConfigurationEquality.IndexPartDescending());

        
        /// <summary>
        /// Gives every current part the same language, replacing any language set earlier.
        /// </summary>
        public IndexConfiguration<T> Language<T>(IndexConfiguration<T> config, string language) => MapParts(config, new AgensGraphHelpers.EdgeConfigurationEquality.IndexPartLanguage(language));

        public IndexConfiguration<T> Run<T>(IndexConfiguration<T> config) => config;
    }

    public sealed class TableConfigurationBuilder { }

    public sealed class TableInfo { }

    public sealed class TableQueryBuilder { }
}
