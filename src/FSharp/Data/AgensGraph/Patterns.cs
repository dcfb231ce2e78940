#pragma warning disable 1591

namespace FSharp.Data.AgensGraph
{
  using System;
  using System.Linq.Expressions;
  using Microsoft.FSharp.Core;

  /// <summary>
  /// Static helpers for joining pattern pieces into longer typed tuples. Each element keeps its own
  /// static type, so a longer pattern is a new tuple type rather than a list.
  /// </summary>
  public static class Patterns
  {
    /// <summary>
    /// Exposes the tuple held by a full pattern to the rest of the assembly without making the
    /// field public.
    /// </summary>
    internal static T ItemsOf<T>(FSharp.Data.AgensGraph.Pattern<T> p)
    {
      return p.items;
    }

    /// <summary>
    /// The same as ItemsOf, but for a partial pattern. A partial pattern carries its items in the
    /// same shape as a full one.
    /// </summary>
    internal static T PartialItemsOf<T>(FSharp.Data.AgensGraph.PartialPattern<T> p)
    {
      return p.items;
    }

    /// <summary>
    /// The Chain and ChainP overloads are picked by the static types of the two operands. Adding an
    /// overload whose parameter types overlap an existing one can make calls ambiguous.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PatternOperations
    {
      /// <summary>
      /// Prepends a vertex to a two-item pattern, giving three items in order (l, b, c). The
      /// constraint on a means only a vertex can be put at the left end this way.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c>> _arg1) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l, _arg1.items.Item1, _arg1.items.Item2));
      }

      /// <summary>
      /// Prepends a vertex to a three-item pattern. The result keeps the right-hand items in their
      /// original order after l.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d>> _arg2) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l, _arg2.items.Item1, _arg2.items.Item2, _arg2.items.Item3));
      }

      /// <summary>
      /// Prepends a vertex to a four-item pattern, giving five items.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e>> _arg3) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l, _arg3.items.Item1, _arg3.items.Item2, _arg3.items.Item3, _arg3.items.Item4));
      }

      /// <summary>
      /// Prepends a vertex to a five-item pattern, giving six items. No overload prepends to a
      /// six-item pattern, so six is the longest result from a left vertex.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e, f>> _arg4) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l, _arg4.items.Item1, _arg4.items.Item2, _arg4.items.Item3, _arg4.items.Item4, _arg4.items.Item5));
      }

      /// <summary>
      /// Joining a vertex to a partial pattern always yields a full pattern. This is how an
      /// open-ended piece gets closed on its left.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(a l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> _arg5) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l, _arg5.items.Item1, _arg5.items.Item2));
      }

      /// <summary>
      /// Builds the same result as the Chain overload with these parameter types. It exists under a
      /// separate name so callers can choose it explicitly.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> ChainP<a, b, c>(a l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> _arg6) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l, _arg6.items.Item1, _arg6.items.Item2));
      }

      /// <summary>
      /// Appends a vertex to a two-item pattern. The constraint applies to the right operand here,
      /// since the vertex goes at the end.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg7, c r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(_arg7.items.Item1, _arg7.items.Item2, r));
      }

      /// <summary>
      /// Appends a vertex to a three-item pattern, giving four items.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> _arg8, d r) where d : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(_arg8.items.Item1, _arg8.items.Item2, _arg8.items.Item3, r));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> _arg9, e r) where e : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg9.items.Item1, _arg9.items.Item2, _arg9.items.Item3, _arg9.items.Item4, r));
      }

      /// <summary>
      /// Appends a vertex to a five-item pattern, giving six items.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> _arg10, f r) where f : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg10.items.Item1, _arg10.items.Item2, _arg10.items.Item3, _arg10.items.Item4, _arg10.items.Item5, r));
      }

      /// <summary>
      /// Appends a vertex to a six-item pattern, giving seven items. This is the largest flat
      /// System.Tuple.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>> Chain<a, b, c, d, e, f, g>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> _arg11, g r) where g : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>>(new Tuple<a, b, c, d, e, f, g>(_arg11.items.Item1, _arg11.items.Item2, _arg11.items.Item3, _arg11.items.Item4, _arg11.items.Item5, _arg11.items.Item6, r));
      }

      /// <summary>
      /// System.Tuple has at most seven direct items, and its eighth slot must itself be a tuple.
      /// So h is wrapped as Tuple&lt;h&gt;. For example, eight vertices become (1..7, Tuple(8)).
      /// Readers get the eighth item through Rest.Item1.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<h>>> Chain<a, b, c, d, e, f, g, h>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>> _arg12, h r) where h : FSharp.Data.AgensGraph.Vertex
      {
        // The Tuple<h> wrapper is required here. Passing r directly would not match the declared
        // eighth type parameter.
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<h>>>(new Tuple<a, b, c, d, e, f, g, Tuple<h>>(_arg12.items.Item1, _arg12.items.Item2, _arg12.items.Item3, _arg12.items.Item4, _arg12.items.Item5, _arg12.items.Item6, _arg12.items.Item7, new Tuple<h>(r)));
      }

      /// <summary>
      /// An optional vertex on the left is stored as the option itself. Nothing is unwrapped, so
      /// None stays in the tuple as its first item.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>> Chain<a, b, c>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c>> _arg13) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>>(new Tuple<FSharpOption<a>, b, c>(l, _arg13.items.Item1, _arg13.items.Item2));
      }

      /// <summary>
      /// Optional left vertex before a three-item pattern. The option is kept as is.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d>> Chain<a, b, c, d>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d>> _arg14) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d>>(new Tuple<FSharpOption<a>, b, c, d>(l, _arg14.items.Item1, _arg14.items.Item2, _arg14.items.Item3));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e>> Chain<a, b, c, d, e>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e>> _arg15) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e>>(new Tuple<FSharpOption<a>, b, c, d, e>(l, _arg15.items.Item1, _arg15.items.Item2, _arg15.items.Item3, _arg15.items.Item4));
      }

      /// <summary>
      /// Optional left vertex before a five-item pattern, giving six items.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e, f>> _arg16) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e, f>>(new Tuple<FSharpOption<a>, b, c, d, e, f>(l, _arg16.items.Item1, _arg16.items.Item2, _arg16.items.Item3, _arg16.items.Item4, _arg16.items.Item5));
      }

      /// <summary>
      /// Optional left vertex joined to a partial pattern. The result is a full pattern.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>> Chain<a, b, c>(FSharpOption<a> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> _arg17) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>>(new Tuple<FSharpOption<a>, b, c>(l, _arg17.items.Item1, _arg17.items.Item2));
      }

      /// <summary>
      /// Same result as the matching Chain overload, under the explicit ChainP name.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>> ChainP<a, b, c>(FSharpOption<a> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> _arg18) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>>(new Tuple<FSharpOption<a>, b, c>(l, _arg18.items.Item1, _arg18.items.Item2));
      }

      /// <summary>
      /// Appends an optional vertex. The option stays wrapped in the last position, so the type
      /// records that the vertex may be absent.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, FSharpOption<c>>> Chain<a, b, c>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg19, FSharpOption<c> r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, FSharpOption<c>>>(new Tuple<a, b, FSharpOption<c>>(_arg19.items.Item1, _arg19.items.Item2, r));
      }

      /// <summary>
      /// Appends an optional vertex to a three-item pattern.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, FSharpOption<d>>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> _arg20, FSharpOption<d> r) where d : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, FSharpOption<d>>>(new Tuple<a, b, c, FSharpOption<d>>(_arg20.items.Item1, _arg20.items.Item2, _arg20.items.Item3, r));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, FSharpOption<e>>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> _arg21, FSharpOption<e> r) where e : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, FSharpOption<e>>>(new Tuple<a, b, c, d, FSharpOption<e>>(_arg21.items.Item1, _arg21.items.Item2, _arg21.items.Item3, _arg21.items.Item4, r));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, FSharpOption<f>>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> _arg22, FSharpOption<f> r) where f : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, FSharpOption<f>>>(new Tuple<a, b, c, d, e, FSharpOption<f>>(_arg22.items.Item1, _arg22.items.Item2, _arg22.items.Item3, _arg22.items.Item4, _arg22.items.Item5, r));
      }

      /// <summary>
      /// Appends an optional vertex to a six-item pattern, giving seven items.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, FSharpOption<g>>> Chain<a, b, c, d, e, f, g>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> _arg23, FSharpOption<g> r) where g : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, FSharpOption<g>>>(new Tuple<a, b, c, d, e, f, FSharpOption<g>>(_arg23.items.Item1, _arg23.items.Item2, _arg23.items.Item3, _arg23.items.Item4, _arg23.items.Item5, _arg23.items.Item6, r));
      }

      /// <summary>
      /// The eighth item uses the nested Rest tuple here too, so an optional last vertex sits at
      /// Rest.Item1 as an option.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<FSharpOption<h>>>> Chain<a, b, c, d, e, f, g, h>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>> _arg24, FSharpOption<h> r) where h : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<FSharpOption<h>>>>(new Tuple<a, b, c, d, e, f, g, Tuple<FSharpOption<h>>>(_arg24.items.Item1, _arg24.items.Item2, _arg24.items.Item3, _arg24.items.Item4, _arg24.items.Item5, _arg24.items.Item6, _arg24.items.Item7, new Tuple<FSharpOption<h>>(r)));
      }

      /// <summary>
      /// Concatenates two two-item patterns in order, left items first. For example, (a, b) and (c,
      /// d) give (a, b, c, d). Neither operand is constrained, because both sides are already
      /// patterns.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg25, FSharp.Data.AgensGraph.Pattern<Tuple<c, d>> _arg26)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(_arg25.items.Item1, _arg25.items.Item2, _arg26.items.Item1, _arg26.items.Item2));
      }

      /// <summary>
      /// A full pattern followed by a partial pattern yields a full pattern with the items
      /// concatenated.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg27, FSharp.Data.AgensGraph.PartialPattern<Tuple<c, d>> _arg28)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(_arg27.items.Item1, _arg27.items.Item2, _arg28.items.Item1, _arg28.items.Item2));
      }

      /// <summary>
      /// A partial pattern followed by a full pattern also yields a full pattern.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg29, FSharp.Data.AgensGraph.Pattern<Tuple<c, d>> _arg30)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(_arg29.items.Item1, _arg29.items.Item2, _arg30.items.Item1, _arg30.items.Item2));
      }

      /// <summary>
      /// Two items plus three items give five. Item order is left operand first, then right
      /// operand.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg31, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e>> _arg32)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg31.items.Item1, _arg31.items.Item2, _arg32.items.Item1, _arg32.items.Item2, _arg32.items.Item3));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg33, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e>> _arg34)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg33.items.Item1, _arg33.items.Item2, _arg34.items.Item1, _arg34.items.Item2, _arg34.items.Item3));
      }

      /// <summary>
      /// Two items plus four items give six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg35, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e, f>> _arg36)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg35.items.Item1, _arg35.items.Item2, _arg36.items.Item1, _arg36.items.Item2, _arg36.items.Item3, _arg36.items.Item4));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg37, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e, f>> _arg38)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg37.items.Item1, _arg37.items.Item2, _arg38.items.Item1, _arg38.items.Item2, _arg38.items.Item3, _arg38.items.Item4));
      }

      /// <summary>
      /// Three items plus two items give five. The split point differs from the two-plus-three
      /// case, but the result type is the same.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> _arg39, FSharp.Data.AgensGraph.Pattern<Tuple<d, e>> _arg40)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg39.items.Item1, _arg39.items.Item2, _arg39.items.Item3, _arg40.items.Item1, _arg40.items.Item2));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> _arg41, FSharp.Data.AgensGraph.PartialPattern<Tuple<d, e>> _arg42)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg41.items.Item1, _arg41.items.Item2, _arg41.items.Item3, _arg42.items.Item1, _arg42.items.Item2));
      }

      /// <summary>
      /// Four items plus two items give six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> _arg43, FSharp.Data.AgensGraph.Pattern<Tuple<e, f>> _arg44)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg43.items.Item1, _arg43.items.Item2, _arg43.items.Item3, _arg43.items.Item4, _arg44.items.Item1, _arg44.items.Item2));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> _arg45, FSharp.Data.AgensGraph.PartialPattern<Tuple<e, f>> _arg46)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg45.items.Item1, _arg45.items.Item2, _arg45.items.Item3, _arg45.items.Item4, _arg46.items.Item1, _arg46.items.Item2));
      }

      /// <summary>
      /// Closes a partial pattern with a vertex on its right, giving three items.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> ChainP<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg47, c r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(_arg47.items.Item1, _arg47.items.Item2, r));
      }

      /// <summary>
      /// Same result as ChainP with these operand types.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg48, c r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(_arg48.items.Item1, _arg48.items.Item2, r));
      }

      /// <summary>
      /// Matches only partial patterns whose second item is already optional. The optional right
      /// vertex keeps its own option, so the result has two option-typed positions.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>> ChainP<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, FSharpOption<b>>> _arg49, FSharpOption<c> r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>>(new Tuple<a, FSharpOption<b>, FSharpOption<c>>(_arg49.items.Item1, _arg49.items.Item2, r));
      }

      /// <summary>
      /// Same result as the ChainP overload above, under the Chain name.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>> Chain<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, FSharpOption<b>>> _arg50, FSharpOption<c> r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>>(new Tuple<a, FSharpOption<b>, FSharpOption<c>>(_arg50.items.Item1, _arg50.items.Item2, r));
      }

      /// <summary>
      /// Partial pattern followed by a full pattern, under the explicit ChainP name. The result
      /// matches the Chain overload with the same operands.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> ChainP<a, b, c, d>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg51, FSharp.Data.AgensGraph.Pattern<Tuple<c, d>> _arg52)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(_arg51.items.Item1, _arg51.items.Item2, _arg52.items.Item1, _arg52.items.Item2));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> ChainP<a, b, c, d, e>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg53, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e>> _arg54)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg53.items.Item1, _arg53.items.Item2, _arg54.items.Item1, _arg54.items.Item2, _arg54.items.Item3));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> ChainP<a, b, c, d, e, f>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> _arg55, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e, f>> _arg56)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg55.items.Item1, _arg55.items.Item2, _arg56.items.Item1, _arg56.items.Item2, _arg56.items.Item3, _arg56.items.Item4));
      }

      /// <summary>
      /// Full pattern followed by a partial pattern under the explicit ChainP name. The items are
      /// concatenated in order.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> ChainP<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg57, FSharp.Data.AgensGraph.PartialPattern<Tuple<c, d>> _arg58)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(_arg57.items.Item1, _arg57.items.Item2, _arg58.items.Item1, _arg58.items.Item2));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> ChainP<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> _arg59, FSharp.Data.AgensGraph.PartialPattern<Tuple<d, e>> _arg60)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(_arg59.items.Item1, _arg59.items.Item2, _arg59.items.Item3, _arg60.items.Item1, _arg60.items.Item2));
      }

      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> ChainP<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> _arg61, FSharp.Data.AgensGraph.PartialPattern<Tuple<c, d, e, f>> _arg62)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(_arg61.items.Item1, _arg61.items.Item2, _arg62.items.Item1, _arg62.items.Item2, _arg62.items.Item3, _arg62.items.Item4));
      }
    }
  }

}

#pragma warning restore 1591
