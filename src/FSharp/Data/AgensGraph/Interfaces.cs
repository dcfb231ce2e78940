/*
 * Declares the public contracts of the AgensGraph data layer, all as interfaces apart from one
 * abstract converter base. Configuration interfaces describe what is stored: a name and CLR type,
 * creation flags, indexes, inheritance and edge ranges. A Store holds the connection string,
 * configuration, a TypeManager and managers for graphs and event stores, and opens connections.
 * Sources enumerate results or execute them synchronously, as an F# Async or as a Task. The typed
 * vertex, edge and event interfaces add create and append operations in the same three forms.
 * TypeConverter maps a CLR type to a database type name and converts boxed values, and TypeManager
 * looks converters up.
 */
namespace FSharp.Data.AgensGraph
{
  /// <summary>
  /// The name and CLR type that TableConfiguration and VertexConfiguration both inherit.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface RootConfiguration
  {
    string Name { get; }
    System.Type Type { get; }
  }
  /// <summary>
  /// The smallest contract every source shares: it exposes only the Store it belongs to.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface Source
  {
    FSharp.Data.AgensGraph.Store Store { get; }
  }
  /// <summary>
  /// Pairs a source with a context and a configuration. TContext must derive from DataContext,
  /// while TConfig has no constraint.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface SourceWithContext<TContext, TConfig> : FSharp.Data.AgensGraph.Source
    where TContext : FSharp.Data.AgensGraph.DataContext
  {
    TContext Context { get; }
    TConfig Configuration { get; }
  }
  /// <summary>
  /// A source of T that can be enumerated directly through IEnumerable&lt;T&gt; or run through one
  /// of the three Execute forms below.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface Source<T> : System.Collections.Generic.IEnumerable<T>, FSharp.Data.AgensGraph.Source
  {
    /// <summary>
    /// The connection is an F# option; a C# caller that omits it passes null, which F# reads as
    /// None.
    /// </summary>
    Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IEnumerable<T>> AsyncExecute([Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null);
    System.Collections.Generic.IEnumerable<T> Execute([Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null);
    System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<T>> ExecuteAsync([Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken = null);
  }
  /// <summary>
  /// Root object for a database: it holds the connection string and configuration, exposes the type
  /// manager and the graph and event-store managers, and opens connections in sync, Async and Task
  /// forms.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface Store
  {
    FSharp.Data.AgensGraph.TypeManager TypeManager { get; }
    string ConnectionString { get; }
    FSharp.Data.AgensGraph.StoreConfiguration Configuration { get; }
    FSharp.Data.AgensGraph.GraphManager Graphs { get; }
    FSharp.Data.AgensGraph.EventStoreManager EventStores { get; }
    FSharp.Data.AgensGraph.Connection OpenConnection();
    Microsoft.FSharp.Control.FSharpAsync<FSharp.Data.AgensGraph.Connection> AsyncOpenConnection();
    /// <summary>
    /// The cancellation token is optional in the same way as the connection options elsewhere.
    /// </summary>
    System.Threading.Tasks.Task<FSharp.Data.AgensGraph.Connection> OpenConnectionAsync([Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken = null);
  }
  /// <summary>
  /// Adds only a CreateIfNotExists flag to the name and type it inherits.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface TableConfiguration : FSharp.Data.AgensGraph.RootConfiguration
  {
    bool CreateIfNotExists { get; }
  }
  /// <summary>
  /// Abstract base for value converters. It is serializable, and subclasses supply Type and the
  /// four untyped conversions.
  /// </summary>
  [System.Serializable]
  [Microsoft.FSharp.Core.AbstractClassAttribute]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public abstract class TypeConverter
  {
    /// <summary>
    /// The function from a CLR type to a database type name. DatabaseTypeName calls it on Type
    /// unless a subclass overrides that property.
    /// </summary>
    internal Microsoft.FSharp.Core.FSharpFunc<System.Type, string> typeMapper;
    protected TypeConverter(Microsoft.FSharp.Core.FSharpFunc<System.Type, string> typeMapper)
    {
      this.typeMapper = typeMapper;
    }
    /// <summary>
    /// Chains to the mapper constructor with TypeHelpers.TypeMapperFunction, so a subclass that
    /// passes no function still gets a type name for DatabaseTypeName.
    /// </summary>
    protected TypeConverter() : this(new TypeHelpers.TypeMapperFunction())
    {
    }
    public abstract System.Type Type { get; }
    /// <summary>
    /// The PostgreSQL type name of the values this converter writes; by default the type mapper's
    /// name for Type.
    /// </summary>
    public virtual string DatabaseTypeName
    {
      get
      {
        return this.typeMapper.Invoke(this.Type);
      }
    }
    /// <summary>
    /// False unless a subclass overrides it.
    /// </summary>
    public virtual bool IsOptional
    {
      get
      {
        return false;
      }
    }
    /// <summary>
    /// These members take and return object, string or JsonValue rather than T, so callers holding
    /// only a System.Type can use them. Each takes a TypeConverterConfiguration.
    /// </summary>
    public abstract object ReadUntyped(object value, FSharp.Data.AgensGraph.TypeConverterConfiguration configuration);
    public abstract string WriteUntyped(object value, FSharp.Data.AgensGraph.TypeConverterConfiguration configuration);
    public abstract Json.JsonValue ToJsonUntyped(object value, FSharp.Data.AgensGraph.TypeConverterConfiguration configuration);
    public abstract object ToDbValueUntyped(object value, FSharp.Data.AgensGraph.TypeConverterConfiguration configuration);
  }
  /// <summary>
  /// Resolves converters either by a generic argument or by a runtime System.Type. It is
  /// IDisposable, so whoever owns an instance has to dispose it.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface TypeManager : System.IDisposable
  {
    FSharp.Data.AgensGraph.TypeConverter<T> GetConverter<T>();
    FSharp.Data.AgensGraph.TypeConverter GetConverterUntyped(System.Type type);
  }
  /// <summary>
  /// Edges whose start and end types are both constrained to Vertex. Create takes the edge
  /// properties plus its two endpoint vertices and returns the typed edge, in sync, Async and Task
  /// forms.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface TypedEdges<VS, E, VE> : FSharp.Data.AgensGraph.Edges<FSharp.Data.AgensGraph.Edge<VS, E, VE>>
    where VS :  FSharp.Data.AgensGraph.Vertex
    where VE :  FSharp.Data.AgensGraph.Vertex
  {
    FSharp.Data.AgensGraph.Edge<VS, E, VE> Create(E properties, VS start, VE end, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null);
    Microsoft.FSharp.Control.FSharpAsync<FSharp.Data.AgensGraph.Edge<VS, E, VE>> AsyncCreate(E properties, VS start, VE end, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null);
    System.Threading.Tasks.Task<FSharp.Data.AgensGraph.Edge<VS, E, VE>> CreateAsync(E properties, VS start, VE end, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken = null);
  }
  /// <summary>
  /// Append takes a stream name, the data and an optional JSON metadata value. It also takes an
  /// optional long expectedVersion, and all three forms return a long.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface TypedEvents<T> : FSharp.Data.AgensGraph.Events<FSharp.Data.AgensGraph.Event<T>>
  {
    long Append(string streamName, T data, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<Json.JsonValue> metadata = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<long> expectedVersion = null);
    Microsoft.FSharp.Control.FSharpAsync<long> AsyncAppend(string streamName, T data, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<Json.JsonValue> metadata = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<long> expectedVersion = null);
    System.Threading.Tasks.Task<long> AppendAsync(string streamName, T data, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<Json.JsonValue> metadata = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<long> expectedVersion = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken = null);
  }
  /// <summary>
  /// Creates a typed vertex from its properties, with the same optional connection and three call
  /// forms as edges.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface TypedVertices<V> : FSharp.Data.AgensGraph.Vertices<FSharp.Data.AgensGraph.Vertex<V>>
  {
    FSharp.Data.AgensGraph.Vertex<V> Create(V properties, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null);
    Microsoft.FSharp.Control.FSharpAsync<FSharp.Data.AgensGraph.Vertex<V>> AsyncCreate(V properties, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null);
    System.Threading.Tasks.Task<FSharp.Data.AgensGraph.Vertex<V>> CreateAsync(V properties, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<FSharp.Data.AgensGraph.Connection> connection = null, [Microsoft.FSharp.Core.OptionalArgument]Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken = null);
  }
  /// <summary>
  /// Adds an EdgeRange to an edge configuration.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface VariableLengthEdgeConfiguration : FSharp.Data.AgensGraph.EdgeConfiguration
  {
    FSharp.Data.AgensGraph.EdgeRange Range { get; }
  }
  /// <summary>
  /// Indexes and Inherits are F# lists. Inherits holds other VertexConfiguration values, so one
  /// configuration can point to the others it builds on.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public interface VertexConfiguration : FSharp.Data.AgensGraph.RootConfiguration
  {
    Microsoft.FSharp.Collections.FSharpList<FSharp.Data.AgensGraph.IndexDefinition> Indexes { get; }
    bool CreateIfNotExists { get; }
    Microsoft.FSharp.Collections.FSharpList<FSharp.Data.AgensGraph.VertexConfiguration> Inherits { get; }
  }
  /// <summary>
  /// Visit takes no value, only the type argument T, so an implementation can act on a type chosen
  /// by the caller and return an R.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  internal interface VertexVisitor1<R>
  {
    R Visit<T>();
  }
}
