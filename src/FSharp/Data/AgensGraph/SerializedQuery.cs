/*
 * Defines two immutable-looking data shapes used to describe a graph query. SerializedQuery is a
 * record that bundles an AstNode, its list of SurrogateParameter values and a result Type. Lookup
 * is a two-case union holding either a GraphId or an AstNode with its parameters. Both expose
 * read-only public properties over internal fields that are set in the constructor, and both print
 * through F# "%+A" formatting. Both implement structural equality and hashing, so instances with
 * equal contents compare and hash alike, whether through IEquatable or through an
 * IStructuralEquatable comparer; nested debug-view classes give the debugger per-case field
 * displays for Lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace FSharp.Data.AgensGraph
{
  /// <summary>
  /// Record of a query node, its parameters and a result type; the CompilationMapping attributes
  /// let F# reflection and "%A" printing treat it as a record whose fields are ordered Query,
  /// Parameters, ReturnType.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class SerializedQuery : IEquatable<SerializedQuery>, IStructuralEquatable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AstNode queryNode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<SurrogateParameter> queryParameters;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Type resultType;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public AstNode Query
    {
      get { return this.queryNode; }
    }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public FSharpList<SurrogateParameter> Parameters
    {
      get { return this.queryParameters; }
    }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public Type ReturnType
    {
      get { return this.resultType; }
    }
    /// <summary>
    /// Stores the arguments as given, with no null checks or copying; the list is shared with the
    /// caller.
    /// </summary>
    public SerializedQuery(AstNode query, FSharpList<SurrogateParameter> parameters,
                           Type returnType)
    {
      this.queryNode = query;
      this.queryParameters = parameters;
      this.resultType = returnType;
    }
    /// <summary>
    /// "%+A" prints the record with each field name beside its value, recursing into the AstNode
    /// and the parameter list.
    /// </summary>
    public override string ToString()
    {
      return
      ExtraTopLevelOperators.PrintFormatToString
      <FSharpFunc<SerializedQuery, string>>(new
      PrintfFormat<FSharpFunc<SerializedQuery, string>, Unit, string, string,
      SerializedQuery>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Folds the three fields into one int, in the order ReturnType, Parameters, Query, using num =
    /// -1640531527 + fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2) at each step. Starting from
    /// num = 0, the first step gives just -1640531527 + hash(ReturnType). The unchecked block lets
    /// the additions and shifts wrap on overflow instead of throwing. Every field is hashed through
    /// the supplied comparer, so the result agrees with Equals(object, comp) under the same
    /// comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      unchecked
      {
        if (this != null)
        {
          int num = 0;
          num =
          (-1640531527 +
           (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Type>(comp,
                                                                                  ReturnType) +
            ((num << 6) + (num >> 2))));
          // The list's own GetHashCode(comp) hashes its elements in order, so each
          // SurrogateParameter's comparer-based hash feeds in here.
          num = (-1640531527 + (Parameters.GetHashCode(comp) + ((num << 6) + (num >> 2))));
          num =
          (-1640531527 +
           (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp,
                                                                                     Query) +
            ((num << 6) + (num >> 2))));
          return num;
        }
        else
        {
          return 0;
        }
      }
    }
    /// <summary>
    /// Uses the F# generic equality comparer, so two records that are equal by
    /// Equals(SerializedQuery) also get the same hash.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Compares Query, then Parameters, then ReturnType, through the supplied comparer, and stops
    /// at the first mismatch. A null obj or one of another type gives false.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp)
    {
      unchecked
      {
        if (this != null)
        {
          SerializedQuery thatobj = (obj as SerializedQuery);
          if (thatobj != null)
          {
            if
            (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp,
                                                                                          Query,
                                                                                          thatobj.Query))
            {
              var y = thatobj.Parameters;
              if
              (Parameters.Equals(((object)y),
                                 comp))
              {
                return
                LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Type>(comp,
                                                                                          ReturnType,
                                                                                          thatobj.ReturnType);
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
    /// Compares the same three fields in the same order, but with F# ER equality, which treats NaN
    /// as equal to itself so that equality stays reflexive; the comparer-taking overload above may
    /// differ on such values.
    /// </summary>
    public bool Equals(SerializedQuery obj)
    {
      unchecked
      {
        if (this != null)
        {
          if (obj != null)
          {
            if
            (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(Query,
                                                                                obj.Query))
            {
              if
              (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<SurrogateParameter>>(Parameters,
                                                                                                         obj.Parameters))
              {
                return
                LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Type>(ReturnType,
                                                                                obj.ReturnType);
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
    /// Routes object equality to the typed overload; null or any object that isn't a
    /// SerializedQuery gives false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      var that = obj as SerializedQuery;
      if (that != null) { return Equals(that); }
      return false;
    }
  }
  /// <summary>
  /// Two-case union: ById wraps a GraphId (Tag 0), ByQuery wraps an AstNode and a parameter list
  /// (Tag 1). The base constructor is internal, so callers build values through NewById and
  /// NewByQuery.
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class Lookup : IEquatable<Lookup>, IStructuralEquatable
  {
    [DebuggerNonUserCode]
    internal Lookup() { }
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static Lookup NewById(GraphId item)
    {
      return new Lookup.ById(item);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsById
    {
      [DebuggerNonUserCode]
      get { return (this is Lookup.ById); }
    }
    /// <summary>
    /// Builds the ByQuery case; item1 is the node and item2 is its parameter list, stored as given.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static Lookup NewByQuery(AstNode item1, FSharpList<SurrogateParameter> item2)
    {
      return new Lookup.ByQuery(item1, item2);
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsByQuery
    {
      [DebuggerNonUserCode]
      get { return (this is Lookup.ByQuery); }
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode]
      get { return ((this is Lookup.ByQuery) ? 1 : 0); }
    }
    /// <summary>
    /// Feeds the DebuggerDisplay attribute on the union and on both cases, so the debugger shows
    /// the formatted value instead of the type name.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal Object __DebugDisplay()
    {
      return
      ExtraTopLevelOperators.PrintFormatToString
      <FSharpFunc<Lookup, string>>(new
      PrintfFormat<FSharpFunc<Lookup, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    public override string ToString()
    {
      return
      ExtraTopLevelOperators.PrintFormatToString
      <FSharpFunc<Lookup, string>>(new
      PrintfFormat<FSharpFunc<Lookup, string>, Unit, string, string, Lookup>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Seeds the hash with the case number so that the two cases don't collide trivially. ById
    /// keeps num = 0 and folds in only the GraphId hash. ByQuery starts from num = 1 and folds in
    /// item2, then item1. For example, in the ByQuery case (1 &lt;&lt; 6) + (1 &gt;&gt; 2) = 64, so
    /// after item2 num = -1640531527 + hash(item2) + 64.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      unchecked
      {
        if (this != null)
        {
          int num = 0;
          Lookup.ById _ById;
          if ((_ById = (this as Lookup.ById)) != null)
          {
            var _0 = _ById;
            num = 0;
            var item = _0.item;
            num = (-1640531527 + (item.GetHashCode(comp) + ((num << 6) + (num >> 2))));
            return num;
          }
          else
          {
            // Any instance that isn't ById is cast to ByQuery here, so the union is assumed to
            // have exactly these two cases.
            var _1 = ((Lookup.ByQuery)this);
            num = 1;
            var item2 = _1.item2;
            num = (-1640531527 + (item2.GetHashCode(comp) + ((num << 6) + (num >> 2))));
            var item1 = _1.item1;
            num =
            (-1640531527 +
             (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp,
                                                                                       item1) +
              ((num << 6) + (num >> 2))));
            return num;
          }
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
    public bool Equals(Object obj, IEqualityComparer comp)
    {
      unchecked
      {
        if (this != null)
        {
          Lookup thatobj = (obj as Lookup);
          // Both sides must be the same case before their fields are compared; the two cases are
          // told apart only by whether each one is a ByQuery.
          if ((thatobj != null) &&
              (((this as Lookup.ByQuery) != null) == ((thatobj as Lookup.ByQuery) != null)))
          {
            Lookup.ById _ById;
            if ((_ById = (this as Lookup.ById)) != null)
            {
              Lookup.ById _ById2 = ((Lookup.ById)thatobj);
              // GraphId is compared through its own Equals(object, comp) with the same comparer,
              // which matches the item.GetHashCode(comp) call used in hashing.
              return _ById.item.Equals((((object)_ById2.item)), comp);
            }
            else
            {
              var _08 = ((Lookup.ByQuery)this);
              var _18 = ((Lookup.ByQuery)thatobj);
              // For ByQuery the node is compared first, and the parameter lists only when the
              // nodes match.
              if
              (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp,
                                                                                            _08.item1,
                                                                                            _18.item1))
              {
                var y = _18.item2;
                return _08.item2.Equals(((object)y), comp);
              }
              else
              {
                return false;
              }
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
    /// Same case check and field order as the comparer overload, but ByQuery fields use F# ER
    /// equality, and ById defers to GraphId's own Equals.
    /// </summary>
    public bool Equals(Lookup obj)
    {
      unchecked
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (((this as Lookup.ByQuery) != null) ==
                ((obj as Lookup.ByQuery) != null))
            {
              Lookup.ById _ById;
              if ((_ById = (this as Lookup.ById)) != null)
              {
                return _ById.item.Equals(((Lookup.ById)obj).item);
              }
              else
              {
                var _08 = ((Lookup.ByQuery)this);
                var _18 = ((Lookup.ByQuery)obj);
                if
                (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(_08.item1,
                                                                                    _18.item1))
                {
                  return
                  LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<SurrogateParameter>>(_08.item2,
                                                                                                            _18.item2);
                }
                else
                {
                  return false;
                }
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
    /// Object equality goes through the typed overload; null or a non-Lookup gives false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      var that = obj as Lookup;
      if (that != null) { return Equals(that); }
      return false;
    }
    /// <summary>
    /// Case carrying one GraphId; the field is readonly and is exposed as Item.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(Lookup.ByIdDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class ById : Lookup
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly GraphId item;
      [DebuggerNonUserCode]
      internal ById(GraphId item) : base() { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public GraphId Item
      {
        [DebuggerNonUserCode]
        get { return this.item; }
      }
    }
    /// <summary>
    /// Case carrying a node (Item1) and its parameter list (Item2); both fields are readonly.
    /// </summary>
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(Lookup.ByQueryDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class ByQuery : Lookup
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly AstNode item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<SurrogateParameter> item2;
      [DebuggerNonUserCode]
      internal ByQuery(AstNode item1, FSharpList<SurrogateParameter> item2) : base()
      {
        this.item1 = item1; this.item2 = item2;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public AstNode Item1
      {
        [DebuggerNonUserCode]
        get { return this.item1; }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      [DebuggerNonUserCode]
      public FSharpList<SurrogateParameter> Item2
      {
        [DebuggerNonUserCode]
        get { return this.item2; }
      }
    }
    /// <summary>
    /// Shown by the debugger in place of ById through DebuggerTypeProxy, exposing Item while the
    /// raw field stays hidden.
    /// </summary>
    [SpecialName]
    internal class ByIdDebugView
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Lookup.ById _obj;
      [DebuggerNonUserCode]
      public ByIdDebugView(Lookup.ById obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public GraphId Item
      {
        [DebuggerNonUserCode]
        get { return _obj.item; }
      }
    }
    /// <summary>
    /// Debugger proxy for ByQuery that shows Item1 and Item2 instead of the hidden fields.
    /// </summary>
    [SpecialName]
    internal class ByQueryDebugView
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Lookup.ByQuery _obj;
      [DebuggerNonUserCode]
      public ByQueryDebugView(Lookup.ByQuery obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public AstNode Item1
      {
        [DebuggerNonUserCode]
        get { return _obj.item1; }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      [DebuggerNonUserCode]
      public FSharpList<SurrogateParameter> Item2
      {
        [DebuggerNonUserCode]
        get { return _obj.item2; }
      }
    }
  }
}
