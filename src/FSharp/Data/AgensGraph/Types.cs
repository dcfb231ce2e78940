namespace FSharp.Data.AgensGraph {
     using System ; 
     using Microsoft.FSharp.Core ; 

    // ContextRegistrationAttribute
    [AbstractClass]
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class ContextRegistrationAttribute : Attribute {
                /// <summary>
                /// These fields can be set only inside this assembly. If they are never assigned,
                /// Name is null and AutoCreate is false.
                /// </summary>
                internal string ContextName;
                internal bool AutoCreateEnabled;
    
    public string Name {
                get {
    return this.ContextName;
    }
            }

    public bool AutoCreate {
                get {
    return this.AutoCreateEnabled;
    }
            }
    }

    // TypeConverter`1
    [AbstractClass]
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class TypeConverter<T> : TypeConverter {
            public abstract  T Read ( object p0 ,  TypeConverterConfiguration p1 ) ;
        
            public abstract  FSharp.Data.AgensGraph.Json.JsonValue ToJson ( T p0 ,  TypeConverterConfiguration p1 ) ;
        
    /// <summary>
    /// Reports T as the type this converter handles.
    /// </summary>
    public override Type Type {
                get {
    return typeof(T);
    }
            }
        public virtual string Write (T value, TypeConverterConfiguration config)  {
    // The text comes from ToJson with formatting disabled, so it has no line breaks or
    // indentation. An override of Write skips ToJson.
    return this.ToJson(value, config).ToString(FSharp.Data.AgensGraph.Json.JsonSaveOptions.DisableFormatting);
    }
    }
}
