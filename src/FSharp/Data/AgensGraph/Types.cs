/*
 * Defines two abstract bases: an attribute that exposes a context name and an auto-create flag
 * through read-only properties, and a typed converter built on the untyped TypeConverter base. The
 * converter's untyped overrides unbox their object argument to T and forward it to the typed Read,
 * Write, ToJson and ToDbValue members. A subclass therefore needs only Read and ToJson, and Write
 * derives its string from ToJson.
 */
namespace FSharp.Data.AgensGraph {
     using System ; 
     using Microsoft.FSharp.Core ; 

    // ContextRegistrationAttribute
    [AbstractClass]
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class ContextRegistrationAttribute : Attribute {
                /// <summary>
                /// There is no setter, so only code inside this assembly can assign these fields;
                /// Name and AutoCreate return them unchanged.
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
            /// <summary>
            /// The type mapper goes straight to the base constructor and is not used in this class.
            /// </summary>
            protected TypeConverter ( Microsoft.FSharp.Core.FSharpFunc<Type, string> typeMapper ) : base(typeMapper) { }

            protected TypeConverter ( ) { }

            public abstract  T Read ( object p0 ,  TypeConverterConfiguration p1 ) ;
        
            public abstract  FSharp.Data.AgensGraph.Json.JsonValue ToJson ( T p0 ,  TypeConverterConfiguration p1 ) ;
        
    /// <summary>
    /// Returns T itself, so each closed converter reports the CLR type it handles.
    /// </summary>
    public override Type Type {
                get {
    return typeof(T);
    }
            }
        public virtual string Write (T value, TypeConverterConfiguration config)  {
    // Serializes with formatting disabled into compact JSON, so overriding ToJson changes Write's
    // output too.
    return this.ToJson(value, config).ToString(FSharp.Data.AgensGraph.Json.JsonSaveOptions.DisableFormatting);
    }
        /// <summary>
        /// The value handed to Npgsql for a parameter; by default the value itself.
        /// </summary>
        public virtual object ToDbValue (T value, TypeConverterConfiguration config)  {
    return value;
    }
        /// <summary>
        /// The value handed to Npgsql for an array parameter; by default a T[].
        /// </summary>
        public virtual System.Collections.IEnumerable ToDbValueArray (System.Collections.Generic.IEnumerable<T> values, TypeConverterConfiguration config)  {
    // Enumerates the sequence once into a new array.
    return Microsoft.FSharp.Collections.SeqModule.ToArray<T>(values);
    }
        public override object ReadUntyped (object value, TypeConverterConfiguration config)  {
    // No unboxing is needed here because Read already takes object; the T result is boxed back on
    // return.
    return this.Read(value, config);
    }
        public override string WriteUntyped (object value, TypeConverterConfiguration config)  {
    // UnboxGeneric throws InvalidCastException when value is not a T; the same holds for the two
    // overrides below.
    return this.Write(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(value), config);
    }
        public override FSharp.Data.AgensGraph.Json.JsonValue ToJsonUntyped (object value, TypeConverterConfiguration config)  {
    return this.ToJson(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(value), config);
    }
        public override object ToDbValueUntyped (object value, TypeConverterConfiguration config)  {
    return this.ToDbValue(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(value), config);
    }
    }
}
