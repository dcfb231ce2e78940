/*
 * Represents a closed three-case F# union describing how a label is registered for type T: a label
 * paired with a T value, a label alone, or an unknown registration shared as one instance. Callers
 * build values with the NewLabelAndTypeConfiguration and NewLabelOnly factories or the Unknown
 * property, then branch on the Is properties or Tag and read fields from the nested case classes.
 * Equality, hashing and ordering all check Tag first and only then compare the case's fields, so
 * values of different cases are never equal and sort in case order. ToString and the debugger
 * display use F# structured formatting.
 */
namespace FSharp.Data.AgensGraph
{
  using System;
  using System.Collections;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using Microsoft.FSharp.Core;
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class GraphLabelRegistration<T> : IEquatable<GraphLabelRegistration<T>>, IStructuralEquatable, IComparable<GraphLabelRegistration<T>>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Internal, so code outside this assembly cannot derive from the base and add cases beyond the
    /// nested classes.
    /// </summary>
    [DebuggerNonUserCode]
    internal GraphLabelRegistration()
    {
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static GraphLabelRegistration<T> NewLabelAndTypeConfiguration(T item1, GraphLabel item2)
    {
      // Both arguments are stored as given; neither factory checks for null.
      return new GraphLabelRegistration<T>.LabelAndTypeConfiguration(item1, item2);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsLabelAndTypeConfiguration
    {
      [DebuggerNonUserCode]
      get
      {
        return this is GraphLabelRegistration<T>.LabelAndTypeConfiguration;
      }
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static GraphLabelRegistration<T> NewLabelOnly(GraphLabel item)
    {
      return new GraphLabelRegistration<T>.LabelOnly(item);
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsLabelOnly
    {
      [DebuggerNonUserCode]
      get
      {
        return this is GraphLabelRegistration<T>.LabelOnly;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly GraphLabelRegistration<T> _unique_Unknown = (GraphLabelRegistration<T>) new GraphLabelRegistration<T>._Unknown();
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static GraphLabelRegistration<T> Unknown
    {
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      get
      {
        return _unique_Unknown;
      }
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsUnknown
    {
      [DebuggerNonUserCode]
      get
      {
        return this is GraphLabelRegistration<T>._Unknown;
      }
    }
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
      [DebuggerNonUserCode]
      get
      {
        // Tag numbers match the CompilationMapping case indexes: LabelAndTypeConfiguration 0,
        // LabelOnly 1, Unknown 2; anything that is neither of the last two yields 0.
        return this is GraphLabelRegistration<T>._Unknown ? 2 : (this is GraphLabelRegistration<T>.LabelOnly ? 1 : 0);
      }
    }
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // The debugger text uses the %+0.8A format rather than the %+A used by ToString, so the two
      // renderings can differ.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GraphLabelRegistration<T>, string>>(new PrintfFormat<FSharpFunc<GraphLabelRegistration<T>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GraphLabelRegistration<T>, string>>(new PrintfFormat<FSharpFunc<GraphLabelRegistration<T>, string>, Unit, string, string, GraphLabelRegistration<T>>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by case first and then by fields, and a non-null value sorts after null. For example,
    /// LabelOnly against Unknown gives 1 - 2 = -1, so every LabelAndTypeConfiguration precedes
    /// every LabelOnly, which precedes Unknown.
    /// </summary>
    public int CompareTo(GraphLabelRegistration<T> obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int thisTag = this.Tag;
          int objTag = obj.Tag;
          if (thisTag != objTag)
            return thisTag - objTag;
          if (this is GraphLabelRegistration<T>.LabelAndTypeConfiguration)
          {
            GraphLabelRegistration<T>.LabelAndTypeConfiguration self = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) this;
            GraphLabelRegistration<T>.LabelAndTypeConfiguration other = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) obj;
            // Item1 is compared with F# generic comparison using the global generic comparer; the
            // label is compared only when the T values tie.
            int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T>(LanguagePrimitives.GenericComparer, self.item1, other.item1);
            if (result != 0)
              return result;
            return self.item2.CompareTo((object) other.item2, LanguagePrimitives.GenericComparer);
          }
          if (this is GraphLabelRegistration<T>.LabelOnly)
            return ((GraphLabelRegistration<T>.LabelOnly) this).item.CompareTo((object) ((GraphLabelRegistration<T>.LabelOnly) obj).item, LanguagePrimitives.GenericComparer);
          // Only Unknown reaches here; two Unknown values have equal tags and no fields, so they
          // always compare equal.
          return 0;
        }
        else
          return 1;
      }
      else if (obj != null)
        return -1;
      else
        return 0;
    }

    public int CompareTo(object obj)
    {
      // An argument that is not a GraphLabelRegistration<T> makes this cast throw
      // InvalidCastException; null passes through and this value compares greater.
      return this.CompareTo((GraphLabelRegistration<T>) obj);
    }

    /// <summary>
    /// Gives the same ordering as the typed CompareTo, but passes the caller's comparer into both
    /// field comparisons instead of the global generic comparer.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      GraphLabelRegistration<T> other = (GraphLabelRegistration<T>) obj;
      if (this != null)
      {
        if (other != null)
        {
          int thisTag = this.Tag;
          int otherTag = other.Tag;
          if (thisTag != otherTag)
            return thisTag - otherTag;
          if (this is GraphLabelRegistration<T>.LabelAndTypeConfiguration)
          {
            GraphLabelRegistration<T>.LabelAndTypeConfiguration self = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) this;
            GraphLabelRegistration<T>.LabelAndTypeConfiguration that = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) other;
            int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T>(comp, self.item1, that.item1);
            if (result != 0)
              return result;
            return self.item2.CompareTo((object) that.item2, comp);
          }
          if (this is GraphLabelRegistration<T>.LabelOnly)
            return ((GraphLabelRegistration<T>.LabelOnly) this).item.CompareTo((object) ((GraphLabelRegistration<T>.LabelOnly) other).item, comp);
          return 0;
        }
        else
          return 1;
      }
      else if (other != null)
        return -1;
      else
        return 0;
    }

    /// <summary>
    /// The hash is chosen by case, so values that Equals(object, IEqualityComparer) treats as equal
    /// feed the same field hashes into the same mix.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        if (!(this is GraphLabelRegistration<T>.LabelAndTypeConfiguration))
        {
          if (!(this is GraphLabelRegistration<T>.LabelOnly))
            return this is GraphLabelRegistration<T>._Unknown ? 2 : (this is GraphLabelRegistration<T>.LabelOnly ? 1 : 0);
          else
          {
            int seed = 1;
            // With seed 1 the mix term is (1 << 6) + (1 >> 2) = 64, so a label hashing to 10 gives
            // -1640531527 + 74 = -1640531453.
            return -1640531527 + (((GraphLabelRegistration<T>.LabelOnly) this).item.GetHashCode(comp) + ((seed << 6) + (seed >> 2)));
          }
        }
        else
        {
          GraphLabelRegistration<T>.LabelAndTypeConfiguration andTypeConfiguration = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) this;
          int seed = 0;
          // The seed for this case is its tag 0, so the mix term is 0 and labelHash is just -1640531527
          // plus the label hash.
          int labelHash = -1640531527 + (andTypeConfiguration.item2.GetHashCode(comp) + ((seed << 6) + (seed >> 2)));
          // The label hash is mixed in shifted before the T hash is added; for example, labelHash
          // 4 contributes (4 << 6) + (4 >> 2) = 257 on top of item1's hash and the constant.
          return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<T>(comp, andTypeConfiguration.item1) + ((labelHash << 6) + (labelHash >> 2)));
        }
      }
      else
        return 0;
    }

    public sealed override int GetHashCode()
    {
      // Delegates to the comparer-taking overload with F#'s generic equality comparer, so both
      // overloads give the same number for that comparer.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false for any argument that is not a GraphLabelRegistration&lt;T&gt;, null included.
    /// comp is passed to both field checks, so custom structural equality reaches both the T value
    /// and the label.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        GraphLabelRegistration<T> graphLabelRegistration = obj as GraphLabelRegistration<T>;
        if (graphLabelRegistration != null)
        {
          if (this.Tag != graphLabelRegistration.Tag)
            return false;
          if (this is GraphLabelRegistration<T>.LabelAndTypeConfiguration)
          {
            GraphLabelRegistration<T>.LabelAndTypeConfiguration self = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) this;
            GraphLabelRegistration<T>.LabelAndTypeConfiguration other = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) graphLabelRegistration;
            if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<T>(comp, self.item1, other.item1))
              return false;
            return self.item2.Equals((object) other.item2, comp);
          }
          if (this is GraphLabelRegistration<T>.LabelOnly)
            return ((GraphLabelRegistration<T>.LabelOnly) this).item.Equals((object) ((GraphLabelRegistration<T>.LabelOnly) graphLabelRegistration).item, comp);
          // Only Unknown gets here; matching tags are enough because the case has no fields.
          return true;
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    /// <summary>
    /// This is the typed equality behind Equals(object) and IEquatable. Unlike the comparer
    /// overload, it uses F#'s ER generic equality on item1 and the label's plain Equals.
    /// </summary>
    public bool Equals(GraphLabelRegistration<T> obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (this.Tag != obj.Tag)
            return false;
          if (this is GraphLabelRegistration<T>.LabelAndTypeConfiguration)
          {
            GraphLabelRegistration<T>.LabelAndTypeConfiguration self = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) this;
            GraphLabelRegistration<T>.LabelAndTypeConfiguration other = (GraphLabelRegistration<T>.LabelAndTypeConfiguration) obj;
            if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<T>(self.item1, other.item1))
              return false;
            return self.item2.Equals(other.item2);
          }
          if (this is GraphLabelRegistration<T>.LabelOnly)
            return ((GraphLabelRegistration<T>.LabelOnly) this).item.Equals(((GraphLabelRegistration<T>.LabelOnly) obj).item);
          return true;
        }
        else
          return false;
      }
      else
        return obj == null;
    }

    public sealed override bool Equals(object obj)
    {
      // The as-cast yields null for other types and for null, which ends in false rather than an
      // exception.
      GraphLabelRegistration<T> other = obj as GraphLabelRegistration<T>;
      if (other != null)
        return this.Equals(other);
      return false;
    }

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (GraphLabelRegistration<>.LabelAndTypeConfigurationProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class LabelAndTypeConfiguration : GraphLabelRegistration<T>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly T item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly GraphLabel item2;

      [DebuggerNonUserCodeAttribute]
      internal LabelAndTypeConfiguration(T item1, GraphLabel item2)
      {
        this.item1 = item1;
        this.item2 = item2;
      }

      [DebuggerNonUserCodeAttribute]
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public T Item1
      {
        [DebuggerNonUserCodeAttribute] get
        {
          return this.item1;
        }
      }

      [DebuggerNonUserCodeAttribute]
      [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
      public GraphLabel Item2
      {
        [DebuggerNonUserCodeAttribute] get
        {
          return this.item2;
        }
      }
    }

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (GraphLabelRegistration<>.LabelOnlyProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class LabelOnly : GraphLabelRegistration<T>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly GraphLabel item;

      [DebuggerNonUserCodeAttribute]
      internal LabelOnly(GraphLabel item)
      {
        this.item = item;
      }

      [DebuggerNonUserCodeAttribute]
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public GraphLabel Item
      {
        [DebuggerNonUserCodeAttribute] get
        {
          return this.item;
        }
      }
    }

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof (GraphLabelRegistration<>.UnknownProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class _Unknown : GraphLabelRegistration<T>
    {
      [DebuggerNonUserCodeAttribute]
      internal _Unknown()
      {
      }
    }

    [SpecialName]
    internal class LabelAndTypeConfigurationProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal GraphLabelRegistration<T>.LabelAndTypeConfiguration _obj;

      [DebuggerNonUserCodeAttribute]
      public LabelAndTypeConfigurationProxy(GraphLabelRegistration<T>.LabelAndTypeConfiguration obj)
      {
        this._obj = obj;
      }

      [DebuggerNonUserCodeAttribute]
      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public T Item1
      {
        [DebuggerNonUserCodeAttribute] get
        {
          return this._obj.item1;
        }
      }

      [DebuggerNonUserCodeAttribute]
      [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
      public GraphLabel Item2
      {
        [DebuggerNonUserCodeAttribute] get
        {
          return this._obj.item2;
        }
      }
    }

    [SpecialName]
    internal class LabelOnlyProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal GraphLabelRegistration<T>.LabelOnly _obj;

      [DebuggerNonUserCodeAttribute]
      public LabelOnlyProxy(GraphLabelRegistration<T>.LabelOnly obj)
      {
        this._obj = obj;
      }

      [DebuggerNonUserCodeAttribute]
      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public GraphLabel Item
      {
        [DebuggerNonUserCodeAttribute] get
        {
          return this._obj.item;
        }
      }
    }

    [SpecialName]
    internal class UnknownProxy
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal GraphLabelRegistration<T>._Unknown _obj;

      [DebuggerNonUserCodeAttribute]
      public UnknownProxy(GraphLabelRegistration<T>._Unknown obj)
      {
        this._obj = obj;
      }
    }
  }
}
