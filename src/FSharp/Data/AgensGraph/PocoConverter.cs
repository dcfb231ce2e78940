/*
 * Maps database values onto plain objects of type T and back. Create picks a public constructor
 * from a TypeShape description, and the converter looks up a converter for every constructor
 * parameter and public instance property. Read accepts a name/value tuple array or a JSON record,
 * turns both into name/value pairs and hands them to makePoco, which calls the constructor and
 * then assigns the remaining writable properties. Writing goes through ToJson, and the database
 * form of a value is that same JSON record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using TypeShape;
using JsonValue = FSharp.Data.AgensGraph.Json.JsonValue;

namespace FSharp.Data.AgensGraph
{
  [Serializable]
  internal partial class PocoConverter<T> : TypeConverter<T>
  {
    /// <summary>
    /// Constructor chosen by Create; invoked once per read with arguments in its parameter order.
    /// </summary>
    internal ConstructorInfo ctor;
    /// <summary>
    /// One entry per constructor parameter, in declaration order, so makePoco can fill the argument
    /// array by index.
    /// </summary>
    internal Tuple<ParameterInfo, TypeConverter>[] ctorConverters;
    /// <summary>
    /// One entry per public instance property of T; ToJson walks these to build the record.
    /// </summary>
    internal Tuple<PropertyInfo, TypeConverter>[] fieldConverters;
    /// <summary>
    /// The subset of fieldConverters that makePoco assigns after construction.
    /// </summary>
    internal IEnumerable<Tuple<PropertyInfo, TypeConverter>> settableConverters;

    /// <summary>
    /// All converters are looked up here, once, so each read or write only walks the cached arrays.
    /// </summary>
    internal PocoConverter(ConstructorInfo ctor, TypeManager manager) {
      this.ctor = ctor;
      ParameterInfo[] parameters = ctor.GetParameters();
      this.ctorConverters = new Tuple<ParameterInfo, TypeConverter>[parameters.Length];
      for (int i = 0; i < parameters.Length; i++)
      {
        this.ctorConverters[i] = new Tuple<ParameterInfo, TypeConverter>(parameters[i], manager.GetConverterUntyped(parameters[i].ParameterType));
      }
      PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
      this.fieldConverters = new Tuple<PropertyInfo, TypeConverter>[properties.Length];
      for (int i = 0; i < properties.Length; i++)
      {
        this.fieldConverters[i] = new Tuple<PropertyInfo, TypeConverter>(properties[i], manager.GetConverterUntyped(properties[i].PropertyType));
      }
      // Properties the constructor already sets are not set again.
      this.settableConverters = ArrayModule.Filter<Tuple<PropertyInfo, TypeConverter>>(new AgensGraphHelpers.DbValueReaders.PropertyWritableFilter<T> { @this = this }, this.fieldConverters);
    }

    /// <summary>
    /// Calls the constructor with the values named like its parameters, then sets the remaining
    /// writable properties from the values named like them. Names match without regard to case.
    /// </summary>
    internal T makePoco(TypeConverterConfiguration config, Tuple<string, object>[] items) {
      // Each argument is read from the items for its parameter through ReadCtorParameter, which
      // also receives this converter and the parameter's converter.
      object[] arguments = new object[this.ctorConverters.Length];
      for (int i = 0; i < arguments.Length; i++)
      {
        arguments[i] = AgensGraphHelpers.DbValueReaders.ReadCtorParameter<T>(this, config, items, this.ctorConverters[i].Item1, this.ctorConverters[i].Item2);
      }
      object poco = this.ctor.Invoke(arguments);
      // F# Map.ofArray keeps the last value when a name repeats, so a duplicate field resolves to
      // its final occurrence; the names array keeps every entry in order.
      FSharpMap<string, object> recordFields = MapModule.OfArray<string, object>(items);
      string[] names = new string[items.Length];
      for (int i = 0; i < names.Length; i++)
      {
        names[i] = items[i].Item1;
      }
      foreach (Tuple<PropertyInfo, TypeConverter> setter in this.settableConverters)
      {
        setter.Item1.SetValue(poco, AgensGraphHelpers.DbValueReaders.ReadRecordField(config, recordFields, names, setter.Item1, setter.Item2));
      }
      return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(poco);
    }

    /// <summary>
    /// A name/value tuple array goes straight to makePoco, and a JSON record is first turned into
    /// name/value pairs; any other value raises TypeConverterException naming the value and T.
    /// </summary>
    public override T Read(object value, TypeConverterConfiguration config) {
      PocoConverter<T> @this = this;
      FSharpOption<Tuple<string, object>[]> dbValPattern = FSharp.Data.AgensGraph.DbValuePatterns.DbValue.MatchTupleArray(value);
      Tuple<string, object>[] items;
      if ((object)dbValPattern != null)
      {
        items = dbValPattern.Value;
        return @this.makePoco(config, items);
      }
      FSharpOption<JsonValue> jsonPattern = FSharp.Data.AgensGraph.DbValuePatterns.DbValue.MatchJsonValue(value);
      if ((object)jsonPattern != null && jsonPattern.Value is JsonValue.Record)
      {
        Tuple<string, JsonValue>[] rec = ((JsonValue.Record)(object)jsonPattern.Value)._properties;
        PocoConverter<T> @this2 = this;
        TypeConverterConfiguration config2 = config;
        if (rec == null)
        {
          throw new global::System.ArgumentNullException("array");
        }
        items = new Tuple<string, object>[rec.Length];
        TypeConverterConfiguration config4 = config2;
        PocoConverter<T> @this3 = @this2;
        int i = 0;
        while (i < items.Length)
        {
          Tuple<string, object>[] array = items;
          int num = i;
          Tuple<string, JsonValue> tuple = rec[i];
          // MakeObjectPair turns each JSON property into a name/object pair, keeping the record's
          // property order.
          array[num] = AgensGraphHelpers.DbValueReaders.MakeObjectPair(tuple.Item1, tuple.Item2);
          i++;
        }
        return @this3.makePoco(config4, items);
      }
      throw new TypeConverterException(PrintfModule.PrintFormatToStringThen<FSharpFunc<object, FSharpFunc<string, string>>>((PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string>) new PrintfFormat<FSharpFunc<object, FSharpFunc<string, string>>, Unit, string, string, Tuple<object, string>>("Cannot convert DbValue %A to type '%s'")).Invoke(value).Invoke(typeof(T).Name));
    }
    public override JsonValue ToJson(T value, TypeConverterConfiguration config) {
      // Each public property is offered to PropertyJsonPairer; those for which it returns a pair
      // become record entries in property order, and the rest are left out of the record.
      return JsonValue.NewRecord(ArrayModule.Choose<Tuple<PropertyInfo, TypeConverter>, Tuple<string, JsonValue>>((FSharpFunc<Tuple<PropertyInfo, TypeConverter>, FSharpOption<Tuple<string, JsonValue>>>) new AgensGraphHelpers.DbValueReaders.PropertyJsonPairer<T>(value, config), fieldConverters));
    }
    public override object ToDbValue(T value, TypeConverterConfiguration config) {
      return ((TypeConverter<T>)this).ToJson(value, config);
    }
    internal static PocoConverter<Poco> Create<Poco>(IShapePoco shape, TypeManager manager) {
      AgensGraphHelpers.DbValueReaders.ShapeArityGetter arityGetter;
      FSharpOption<IShapeConstructor> constructor;
      IShapeConstructor o;
      arityGetter = new AgensGraphHelpers.DbValueReaders.ShapeArityGetter();
      // Constructors that pass ShapeIsPublicGetter are ordered by the key ShapeArityGetter returns
      // and the first is taken; when none passes, a TypeConverterException is raised below.
      constructor = SeqModule.TryHead<IShapeConstructor>(SeqModule.SortBy<IShapeConstructor, int>((FSharpFunc<IShapeConstructor, int>) arityGetter, SeqModule.Filter<IShapeConstructor>((FSharpFunc<IShapeConstructor, bool>) new AgensGraphHelpers.DbValueReaders.ShapeIsPublicGetter(), (IEnumerable<IShapeConstructor>) shape.Constructors)));
      if ((object)constructor == null)
      {
        throw new TypeConverterException(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>((PrintfFormat<FSharpFunc<string, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Could not find an appropriate constructor for type '%s'")).Invoke(typeof(T).Name));
      }
      o = constructor.Value;
      return new PocoConverter<Poco>(o.ConstructorInfo, manager);
    }
    /// <summary>
    /// Returns the first record field whose name TagNameMatcher accepts for target, or None when
    /// none matches.
    /// </summary>
    internal FSharpOption<Tuple<string, object>> tryResolverParameter(string target, Tuple<string, object>[] recordFields) {
      return SeqModule.TryFind<Tuple<string, object>>((FSharpFunc<Tuple<string, object>, bool>) new AgensGraphHelpers.DbValueReaders.TagNameMatcher(target), (IEnumerable<Tuple<string, object>>) recordFields);
    }
    /// <summary>
    /// True when any constructor parameter satisfies ParameterNameMatcher for name; a constructor
    /// without parameters gives false.
    /// </summary>
    internal bool ctorParamExists(string name) {
      return SeqModule.Exists<Tuple<ParameterInfo, TypeConverter>>((FSharpFunc<Tuple<ParameterInfo, TypeConverter>, bool>) new AgensGraphHelpers.DbValueReaders.ParameterNameMatcher(name), (IEnumerable<Tuple<ParameterInfo, TypeConverter>>) ctorConverters);
    }
  }
}
