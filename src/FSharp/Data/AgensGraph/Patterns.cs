/*
 * Builds flat, typed tuples that describe graph path patterns by joining two pieces at a time.
 * Each Chain or ChainP overload reads the items tuple from any Pattern or PartialPattern argument,
 * or takes a lone vertex or optional vertex. It returns a new Pattern whose tuple holds the left
 * side's elements followed by the right side's, so results stay flat up to seven elements. Every
 * overload returns a full Pattern, and a PartialPattern appears only as an input. ItemsOf and
 * PartialItemsOf give other code in the assembly the same items field.
 */
#pragma warning disable 1591

namespace FSharp.Data.AgensGraph
{
  using System;
  using System.Linq.Expressions;
  using Microsoft.FSharp.Core;

  /// <summary>
  /// Static container whose two internal readers and nested operations class all work through the
  /// items tuple carried by Pattern and PartialPattern.
  /// </summary>
  public static class Patterns
  {
    /// <summary>
    /// Returns the tuple that a full pattern wraps. Because it reads the field directly, a null p
    /// throws NullReferenceException.
    /// </summary>
    internal static T ItemsOf<T>(FSharp.Data.AgensGraph.Pattern<T> p)
    {
      return p.items;
    }

    /// <summary>
    /// Returns the tuple that a partial pattern wraps, with the same null behaviour as ItemsOf.
    /// </summary>
    internal static T PartialItemsOf<T>(FSharp.Data.AgensGraph.PartialPattern<T> p)
    {
      return p.items;
    }

    /// <summary>
    /// The CompilationMapping flag marks the class as an F# object type for F# reflection. Every
    /// member is static, so an instance would carry no state.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PatternOperations
    {
      /// <summary>
      /// Prepends one vertex to a two-element pattern, so Chain(v, Pattern((x, y))) gives
      /// Pattern((v, x, y)). Only the new left element must be a Vertex, and the right tuple's
      /// types pass through unchanged. A null r throws on r.items, while a null l is simply stored
      /// in the first slot.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Prepends onto a three-element pattern, giving four elements with l first and r's items
      /// after it in their original order.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l, r.items.Item1, r.items.Item2, r.items.Item3));
      }

      /// <summary>
      /// Prepends onto four elements, giving five; Item1 through Item4 of r shift to Item2 through
      /// Item5.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4));
      }

      /// <summary>
      /// Prepends onto five elements, giving six, the longest prepend; a six-element right side has
      /// no prepend overload.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(a l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e, f>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4, r.items.Item5));
      }

      /// <summary>
      /// Takes a partial two-element pattern on the right but returns a full Pattern, so the
      /// partial wrapper does not survive once a vertex is joined in front.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(a l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Builds exactly the same tuple as the Chain overload with identical parameters, so either
      /// name yields Pattern((l, b, c)).
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> ChainP<a, b, c>(a l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Appends a vertex after a two-element pattern, so Chain(Pattern((x, y)), v) gives
      /// Pattern((x, y, v)). Here the Vertex constraint sits on the right argument instead of the
      /// left.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, c r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l.items.Item1, l.items.Item2, r));
      }

      /// <summary>
      /// Appends onto three elements, giving four, with r in the last slot.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> l, d r) where d : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l.items.Item1, l.items.Item2, l.items.Item3, r));
      }

      /// <summary>
      /// Appends onto four elements, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> l, e r) where e : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, r));
      }

      /// <summary>
      /// Appends onto five elements, giving six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> l, f r) where f : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, l.items.Item5, r));
      }

      /// <summary>
      /// Appends onto six elements, giving seven, the largest size that fits in a System.Tuple
      /// without a rest slot.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>> Chain<a, b, c, d, e, f, g>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> l, g r) where g : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>>(new Tuple<a, b, c, d, e, f, g>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, l.items.Item5, l.items.Item6, r));
      }

      /// <summary>
      /// System.Tuple holds at most seven items directly, so the eighth goes into a nested
      /// Tuple&lt;h&gt; in the TRest position. Readers reach the appended vertex through Rest.Item1
      /// rather than an Item8. No overload appends beyond eight elements.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<h>>> Chain<a, b, c, d, e, f, g, h>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>> l, h r) where h : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<h>>>(new Tuple<a, b, c, d, e, f, g, Tuple<h>>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, l.items.Item5, l.items.Item6, l.items.Item7, new Tuple<h>(r)));
      }

      /// <summary>
      /// Optional form of the prepend. l is an FSharpOption of a Vertex type and is stored as it
      /// is, so the first slot is typed FSharpOption&lt;a&gt; and may hold None. For example,
      /// Chain(None, Pattern((x, y))) gives Pattern((None, x, y)), keeping the arity fixed.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>> Chain<a, b, c>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>>(new Tuple<FSharpOption<a>, b, c>(l, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Prepends an optional vertex onto three elements, giving four.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d>> Chain<a, b, c, d>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d>>(new Tuple<FSharpOption<a>, b, c, d>(l, r.items.Item1, r.items.Item2, r.items.Item3));
      }

      /// <summary>
      /// Prepends an optional vertex onto four elements, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e>> Chain<a, b, c, d, e>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e>>(new Tuple<FSharpOption<a>, b, c, d, e>(l, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4));
      }

      /// <summary>
      /// Prepends an optional vertex onto five elements, giving six, matching the limit of the
      /// plain vertex prepend.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharpOption<a> l, FSharp.Data.AgensGraph.Pattern<Tuple<b, c, d, e, f>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c, d, e, f>>(new Tuple<FSharpOption<a>, b, c, d, e, f>(l, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4, r.items.Item5));
      }

      /// <summary>
      /// Prepends an optional vertex onto a partial two-element pattern; the result is a full
      /// Pattern.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>> Chain<a, b, c>(FSharpOption<a> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>>(new Tuple<FSharpOption<a>, b, c>(l, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Builds the same tuple as the Chain overload with identical parameters.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>> ChainP<a, b, c>(FSharpOption<a> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<b, c>> r) where a : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<FSharpOption<a>, b, c>>(new Tuple<FSharpOption<a>, b, c>(l, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Appends an optional vertex, typing the last slot as FSharpOption&lt;c&gt;. A None value
      /// stays in that slot rather than shortening the tuple, so the arity is three whether or not
      /// a vertex is present.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, FSharpOption<c>>> Chain<a, b, c>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharpOption<c> r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, FSharpOption<c>>>(new Tuple<a, b, FSharpOption<c>>(l.items.Item1, l.items.Item2, r));
      }

      /// <summary>
      /// Appends an optional vertex onto three elements, giving four.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, FSharpOption<d>>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> l, FSharpOption<d> r) where d : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, FSharpOption<d>>>(new Tuple<a, b, c, FSharpOption<d>>(l.items.Item1, l.items.Item2, l.items.Item3, r));
      }

      /// <summary>
      /// Appends an optional vertex onto four elements, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, FSharpOption<e>>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> l, FSharpOption<e> r) where e : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, FSharpOption<e>>>(new Tuple<a, b, c, d, FSharpOption<e>>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, r));
      }

      /// <summary>
      /// Appends an optional vertex onto five elements, giving six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, FSharpOption<f>>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> l, FSharpOption<f> r) where f : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, FSharpOption<f>>>(new Tuple<a, b, c, d, e, FSharpOption<f>>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, l.items.Item5, r));
      }

      /// <summary>
      /// Appends an optional vertex onto six elements, giving seven, which is still a flat tuple.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, FSharpOption<g>>> Chain<a, b, c, d, e, f, g>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> l, FSharpOption<g> r) where g : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, FSharpOption<g>>>(new Tuple<a, b, c, d, e, f, FSharpOption<g>>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, l.items.Item5, l.items.Item6, r));
      }

      /// <summary>
      /// Builds an eight-element result with an optional last vertex. As in the plain vertex case,
      /// the eighth item is wrapped in Tuple&lt;FSharpOption&lt;h&gt;&gt; and read through
      /// Rest.Item1.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<FSharpOption<h>>>> Chain<a, b, c, d, e, f, g, h>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g>> l, FSharpOption<h> r) where h : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f, g, Tuple<FSharpOption<h>>>>(new Tuple<a, b, c, d, e, f, g, Tuple<FSharpOption<h>>>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, l.items.Item5, l.items.Item6, l.items.Item7, new Tuple<FSharpOption<h>>(r)));
      }

      /// <summary>
      /// Concatenates two patterns without nesting, so Pattern((a, b)) joined with Pattern((c, d))
      /// gives Pattern((a, b, c, d)) and not a pair of pairs. No Vertex constraint applies because
      /// both sides are already patterns, and a null on either side throws when its items are read.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Full left and partial right, giving four elements; the result is a full Pattern.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<c, d>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Partial left and full right, giving the same four-element layout.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> Chain<a, b, c, d>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Two elements plus three, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3));
      }

      /// <summary>
      /// Partial two plus full three, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3));
      }

      /// <summary>
      /// Two plus four, giving six, the largest pattern concatenation offered.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e, f>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4));
      }

      /// <summary>
      /// Partial two plus full four, giving six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e, f>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4));
      }

      /// <summary>
      /// Three plus two, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> l, FSharp.Data.AgensGraph.Pattern<Tuple<d, e>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, l.items.Item3, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Three plus partial two, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> Chain<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<d, e>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, l.items.Item3, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Four plus two, giving six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> l, FSharp.Data.AgensGraph.Pattern<Tuple<e, f>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Four plus partial two, giving six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> Chain<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<e, f>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, l.items.Item3, l.items.Item4, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Appends a vertex to a partial pair, producing (l.Item1, l.Item2, r). This is the same
      /// tuple as the Chain overload that follows.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> ChainP<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, c r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l.items.Item1, l.items.Item2, r));
      }

      /// <summary>
      /// Appends a vertex to a partial pair and returns a full three-element Pattern.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> Chain<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, c r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>>(new Tuple<a, b, c>(l.items.Item1, l.items.Item2, r));
      }

      /// <summary>
      /// Joins a partial pair whose second slot is already optional with an optional vertex. Both
      /// trailing slots stay FSharpOption, so (x, None) chained with None gives (x, None, None).
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>> ChainP<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, FSharpOption<b>>> l, FSharpOption<c> r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>>(new Tuple<a, FSharpOption<b>, FSharpOption<c>>(l.items.Item1, l.items.Item2, r));
      }

      /// <summary>
      /// Chain name for the same optional join, with the same body as the ChainP overload above it.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>> Chain<a, b, c>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, FSharpOption<b>>> l, FSharpOption<c> r) where c : FSharp.Data.AgensGraph.Vertex
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, FSharpOption<b>, FSharpOption<c>>>(new Tuple<a, FSharpOption<b>, FSharpOption<c>>(l.items.Item1, l.items.Item2, r));
      }

      /// <summary>
      /// ChainP form of partial pair plus full pair, giving the same four-element tuple as its
      /// Chain counterpart.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> ChainP<a, b, c, d>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// ChainP form of partial two plus full three, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> ChainP<a, b, c, d, e>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3));
      }

      /// <summary>
      /// ChainP form of partial two plus full four, giving six.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> ChainP<a, b, c, d, e, f>(FSharp.Data.AgensGraph.PartialPattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.Pattern<Tuple<c, d, e, f>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4));
      }

      /// <summary>
      /// ChainP form of full pair plus partial pair, giving four.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>> ChainP<a, b, c, d>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<c, d>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d>>(new Tuple<a, b, c, d>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// ChainP form of full three plus partial two, giving five.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>> ChainP<a, b, c, d, e>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c>> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<d, e>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e>>(new Tuple<a, b, c, d, e>(l.items.Item1, l.items.Item2, l.items.Item3, r.items.Item1, r.items.Item2));
      }

      /// <summary>
      /// Full pair followed by a partial four-element pattern, giving six elements; this
      /// combination exists only under the ChainP name.
      /// </summary>
      public static FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>> ChainP<a, b, c, d, e, f>(FSharp.Data.AgensGraph.Pattern<Tuple<a, b>> l, FSharp.Data.AgensGraph.PartialPattern<Tuple<c, d, e, f>> r)
      {
        return new FSharp.Data.AgensGraph.Pattern<Tuple<a, b, c, d, e, f>>(new Tuple<a, b, c, d, e, f>(l.items.Item1, l.items.Item2, r.items.Item1, r.items.Item2, r.items.Item3, r.items.Item4));
      }
    }
  }

}

#pragma warning restore 1591
