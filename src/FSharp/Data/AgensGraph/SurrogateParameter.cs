/*
 * Describes one query parameter: its name, an optional SurrogateParameterValue, a CLR Type and a
 * flag saying whether to coerce it as JSON. Like SerializedQuery, it exposes read-only properties
 * over fields set in the constructor and prints with "%+A". It implements structural equality and
 * hashing over all four fields, so the FSharpList of parameters held by SerializedQuery and
 * Lookup.ByQuery compares and hashes element by element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace FSharp.Data.AgensGraph
{
  /// <summary>
  /// Record ordered Name, Value, Type, CoerceAsJson, which is the order F# reflection and printing
  /// use.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class SurrogateParameter : IEquatable<SurrogateParameter>, IStructuralEquatable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string parameterName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<SurrogateParameterValue> parameterValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Type clrType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool jsonCoercion;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string Name
    {
      get { return this.parameterName; }
    }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpOption<SurrogateParameterValue> Value
    {
      get { return this.parameterValue; }
    }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public Type Type
    {
      get { return this.clrType; }
    }
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public bool CoerceAsJson
    {
      get { return this.jsonCoercion; }
    }
    /// <summary>
    /// Stores all four arguments without validation; a null name or type is kept as is.
    /// </summary>
    public SurrogateParameter(string name, FSharpOption<SurrogateParameterValue> value, Type type, bool coerceAsJson)
    {
      this.parameterName = name;
      this.parameterValue = value;
      this.clrType = type;
      this.jsonCoercion = coerceAsJson;
    }
    public override string ToString()
    {
      return
      ExtraTopLevelOperators.PrintFormatToString
      <FSharpFunc<SurrogateParameter, string>>(new
      PrintfFormat<FSharpFunc<SurrogateParameter, string>, Unit, string, string,
      SurrogateParameter>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Folds the fields in reverse declaration order: CoerceAsJson, Type, Value, then Name.
    /// Starting from num = 0, a true flag gives -1640531527 + 1 + 0 = -1640531526 after the first
    /// step. The shifts and additions wrap inside unchecked.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      unchecked
      {
        if (this != null)
        {
          int num = 0;
          num = (-1640531527 + (CoerceAsJson ? 1 : 0) + ((num << 6) + (num >> 2)));
          num =
          (-1640531527 +
           (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Type>(comp,
                                                                                  Type) +
            ((num << 6) + (num >> 2))));
          num =
          (-1640531527 +
           (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<SurrogateParameterValue>>(comp,
                                                                                                                  Value) +
            ((num << 6) + (num >> 2))));
          // Name is hashed with string.GetHashCode rather than the comparer, and a null name
          // contributes 0; this stays consistent with the ordinal string.Equals used in both
          // Equals overloads.
          num =
          (-1640531527 +
           ((Name != null ? Name.GetHashCode() : 0) + ((num << 6) + (num >> 2))));
          return num;
        }
        else
        {
          return 0;
        }
      }
    }
    public sealed override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Checks the name first with static string.Equals, which is ordinal and treats two null names
    /// as equal. It then compares Value and Type through the comparer, and CoerceAsJson last; any
    /// mismatch or a non-SurrogateParameter obj gives false.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp)
    {
      unchecked
      {
        if (this != null)
        {
          SurrogateParameter thatobj = (obj as SurrogateParameter);
          if ((thatobj != null) && string.Equals(Name, (thatobj.Name)))
          {
            if
            (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<SurrogateParameterValue>>(comp,
                                                                                                                       Value,
                                                                                                                       thatobj.Value))
            {
              if
              (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Type>(comp,
                                                                                         Type,
                                                                                         thatobj.Type))
              {
                return (CoerceAsJson == (thatobj.CoerceAsJson));
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return !(obj != null);
        }
      }
    }
    /// <summary>
    /// Same field order as the comparer overload, but Value and Type use F# ER equality, so a NaN
    /// inside a value still equals itself.
    /// </summary>
    public bool Equals(SurrogateParameter obj)
    {
      unchecked
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (string.Equals(Name, (obj.Name)))
            {
              if
              (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<SurrogateParameterValue>>(Value,
                                                                                                                obj.Value))
              {
                if
                (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Type>(Type,
                                                                                 obj.Type))
                {
                  return (CoerceAsJson == (obj.CoerceAsJson));
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return !(obj != null);
        }
      }
    }
    /// <summary>
    /// Delegates to the typed overload; null or an object of another type gives false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      var that = obj as SurrogateParameter;
      if (that != null) { return Equals(that); }
      return false;
    }
  }
}
