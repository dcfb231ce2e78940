/*
 * Declares the vocabulary of a graph query language and the recognizers that read it back out of
 * F# quotations. Most public functions here are markers whose bodies throw
 * InvalidOperationException, so they only mean something as call nodes inside a quoted query;
 * vertices, edges and their OrDefault forms do run and read a Path. The TryGet methods and the
 * nested Patterns module each take an FSharpExpr and return an option that is null (None) unless
 * the expression has one exact shape; on a match it carries the pieces a translator needs, such as
 * a call's argument, a receiver or an aggregate name. Matching works in three ways: comparing
 * reflection handles read from ReflectionCache, running SpecificCallPattern against quotation
 * templates deserialized from byte tables, or, for dijkstra, comparing method names. The file
 * declares no static fields; every shared handle and matcher comes from ReflectionCache
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Reflection;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;
using AgensGraphHelpers;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// The static class is mapped as an F# module with AutoOpen, so F# code that opens the
    /// FSharp.Data.AgensGraph namespace sees these functions and operators without naming
    /// QueryOperators.
    /// </summary>
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class QueryOperators
    {
        /// <summary>
        /// Generic placeholder that fits wherever a value of type T is needed in a quoted query.
        /// Executing it, like every throwing marker below, raises InvalidOperationException with
        /// the same message, so reaching one at run time means the query was evaluated rather than
        /// read as a quotation.
        /// </summary>
        public static T unreachable<T>()
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Marker for a yes/no test on a pattern; the type parameter a only ties the argument to
        /// some Pattern&lt;a&gt;, so a pattern of any element type is accepted.
        /// </summary>
        public static bool exists<a>(Pattern<a> pattern)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// The three shortest-path markers take the same pattern and differ only in result type:
        /// one Path, an FSharpOption&lt;Path&gt; that allows for no path, and an
        /// FSharpList&lt;Path&gt;. verticesOrDefault and edgesOrDefault below accept the option
        /// form directly.
        /// </summary>
        public static Path shortestPath<a>(Pattern<a> pattern)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static FSharpOption<Path> shortestPathOrNone<a>(Pattern<a> pattern)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static FSharpList<Path> allShortestPaths<a>(Pattern<a> pattern)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Curried operator taking a pattern and then a weight; the argument counts attribute
        /// records that curried shape. TryGetDijkstraArguments takes the call apart again into
        /// pattern, weight and any remaining arguments. F# sees no curried shape in a C# method,
        /// so F# callers call the dijkstra of src/Dsl, known by this name; this one is internal so
        /// that open type QueryOperators does not hide it.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static FSharpList<Tuple<Path, Weight>> dijkstra<T, Weight>(Pattern<T> pattern, Weight weight)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Typed as turning one value of T into a list of T. Patterns.TryGetCollectOrAggregate
        /// reports calls that match its first template under the name "collect".
        /// </summary>
        public static FSharpList<T> collect<T>(T a)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Typed to return int whatever T is; TryGetAggregate tries its count template before any
        /// other aggregate and hands the call's arguments on without checking how many there are.
        /// </summary>
        public static int count<T>(T a)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Unlike the markers this one runs: it returns Path.Vertices, so it gives the same list in
        /// plain F# code as inside a query. In quotations, TryGetVerticesProperty recognizes a
        /// direct property read and TryGetVerticesCall is its fallback for call forms.
        /// </summary>
        public static FSharpList<Vertex> vertices(Path path)
        {
            return path.Vertices;
        }
        /// <summary>
        /// Same as vertices but for Path.Edges; its quotation counterparts are TryGetEdgesProperty
        /// and TryGetEdgesCall.
        /// </summary>
        public static FSharpList<Edge> edges(Path path)
        {
            return path.Edges;
        }
        /// <summary>
        /// Typed to return the Start type argument of Edge&lt;Start, a, b&gt;; Start and b must
        /// derive from Vertex while a is unconstrained.
        /// </summary>
        public static Start startVertex <Start, a, b>(Edge<Start, a, b> edge) where Start : Vertex where b : Vertex
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Mirror of startVertex: typed to return the End type argument of Edge&lt;a, b, End&gt;,
        /// with a and End constrained to Vertex and b left open.
        /// </summary>
        public static End endVertex<a, b, End>(Edge<a, b, End> path) where a : Vertex where End : Vertex
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Turns an optional path into a vertex list. OptionModule.Map applies a new
        /// VerticesSelector to Some p, giving Some p.Vertices, and DefaultValue unwraps that or
        /// substitutes the empty list. For None the result is [], for a path through vertices v1
        /// and v2 it is [v1; v2]. The empty list is passed in before the option is looked at.
        /// </summary>
        public static FSharpList<Vertex> verticesOrDefault(FSharpOption<Path> path)
        {
            return OptionModule.DefaultValue(ListModule.Empty<Vertex>(), OptionModule.Map(new VerticesSelector(), path));
        }
        /// <summary>
        /// Edge counterpart of verticesOrDefault, built on EdgesSelector; None gives an empty edge
        /// list rather than an exception.
        /// </summary>
        public static FSharpList<Edge> edgesOrDefault(FSharpOption<Path> path)
        {
            return OptionModule.DefaultValue(ListModule.Empty<Edge>(), OptionModule.Map(new EdgesSelector(), path));
        }
        /// <summary>
        /// The plain aggregate markers return the same type they receive, so avg over int values is
        /// typed int here. Patterns.TryGetAggregate reports matched calls under the names sum, avg,
        /// min, max, stdev and stdevp.
        /// </summary>
        public static Value avg<Value>(Value value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value sum<Value>(Value value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value max<Value>(Value value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value min<Value>(Value value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// stdevp and stdev are separate markers; TryGetAggregate checks StdevMatcher before
        /// StdevPopMatcher and reports them as "stdev" and "stdevp".
        /// </summary>
        public static Value stdevp<Value>(Value value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value stdev<Value>(Value value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// The Optional variants take an FSharpOption&lt;Value&gt; and are typed to return the bare
        /// Value, so a query can aggregate values that may be missing while the result keeps the
        /// plain type. The Patterns module keeps a separate handle for each of these six.
        /// </summary>
        public static Value avgOptional<Value>(FSharpOption<Value> value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value sumOptional<Value>(FSharpOption<Value> value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value maxOptional<Value>(FSharpOption<Value> value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value minOptional<Value>(FSharpOption<Value> value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value stdevpOptional<Value>(FSharpOption<Value> value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static Value stdevOptional<Value>(FSharpOption<Value> value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// let v = create (source, properties) in a query: CREATE of a vertex (or, for an edge
        /// source, an edge to put in a relate pattern) with these properties, bound to v.
        /// </summary>
        public static T create<T, P>(GraphSource<T> source, P properties) where T : Entity<P>
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Full-text markers: toTsVector accepts a value of any type and toTsQuery a string, and
        /// the @@ operator below takes one result of each.
        /// </summary>
        public static TsVector toTsVector<T>(T value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static TsQuery toTsQuery(string value)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// label gives one string and labels a list of strings for the same argument; both require
        /// a type deriving from Entity.
        /// </summary>
        public static string label<a>(a value) where a : Entity
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        public static FSharpList<string> labels<a>(a value) where a : Entity
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Under F#'s operator name encoding this is the =% operator, with the subject string on
        /// the left and a filter string on the right; SpecialName plus the argument counts mark it
        /// as an operator of two single arguments.
        /// </summary>
        [SpecialName]
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static bool op_EqualsPercent(string subject, string filter)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// The =~ operator, subject on the left and a regex string on the right; its bool result
        /// exists only for the type checker, since running it throws.
        /// </summary>
        [SpecialName]
        [CompilationArgumentCounts(new int [] { 1, 1 })]
        public static bool op_EqualsTwiddle(string subject, string regex)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// The |=| operator tests a value against a sequence of the same element type; any
        /// IEnumerable&lt;T&gt; fits, so lists and arrays both type-check.
        /// </summary>
        [SpecialName]
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static bool op_BarEqualsBar<T>(T a, System.Collections.Generic.IEnumerable<T> s)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// The prefix !? operator retypes a GraphSource&lt;T&gt; as a source of
        /// FSharpOption&lt;T&gt;, so each element bound from it is typed as possibly missing.
        /// </summary>
        [SpecialName]
        public static GraphSource<FSharpOption<T>> op_BangQmark<T>(GraphSource<T> collection)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// The @@ operator matches a TsVector against a TsQuery; its result type a is chosen by
        /// inference at the use site, for example bool where a condition is expected.
        /// </summary>
        [SpecialName]
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static a op_AtAt<a>(TsVector vector, TsQuery query)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Returns the MethodInfo of the call that forms the body of a one-parameter lambda
        /// quotation: a quoted fun x -&gt; f x gives f's MethodInfo, already instantiated if f is
        /// generic. The receiver and arguments are ignored. Anything else fails with an exception
        /// reading Expected Lambda and the %A rendering of expr: a non-lambda, a lambda whose body
        /// is a let or a constant, or a curried two-parameter lambda, whose body is itself a
        /// lambda.
        /// </summary>
        public static MethodInfo getMethodInfo(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpVar,FSharpExpr>> matchValue = PatternsModule.LambdaPattern(expr);
            if (matchValue != null)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> matchValue_1;
                // Item2 of the lambda match is its body, which must itself be a call for the match
                // to succeed.
                if ((matchValue_1 = (PatternsModule.CallPattern(matchValue.Value.Item2))) != null)
                {
                    MethodInfo method = matchValue_1.Value.Item2;
                    return method;
                }
            }
            // PrintFormatToStringThenFail formats the message and raises it, so this return never
            // produces a value; its type arguments only make the expression type as MethodInfo.
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<FSharpExpr, MethodInfo>, MethodInfo>(new PrintfFormat<FSharpFunc<FSharpExpr, MethodInfo>, Unit, string, MethodInfo, FSharpExpr>("Expected Lambda %A")).Invoke(expr);
        }
        /// <summary>
        /// Same as getMethodInfo but returns the open generic definition, so M&lt;int&gt; and
        /// M&lt;string&gt; taken from two lambdas compare equal. For a non-generic callee
        /// GetGenericMethodDefinition throws InvalidOperationException.
        /// </summary>
        public static MethodInfo getGenericMethodInfo(FSharpExpr expr)
        {
            return getMethodInfo(expr).GetGenericMethodDefinition();
        }
        /// <summary>
        /// Methods whose one-argument calls TryGetErasableArgument unwraps; the list is read from
        /// ReflectionCache on each access.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpList<MethodInfo> erasable
        {
            get
            {
                return ReflectionCache.Erasable;
            }
        }
        /// <summary>
        /// Linear membership test using F# generic equality, which for reflection handles comes
        /// down to their Equals. An empty list gives false, and the walk stops at the first equal
        /// element, so duplicates in items change nothing.
        /// </summary>
        internal static bool ListContains<a>(a element, FSharpList<a> items)
        {
            // items doubles as the cursor; each pass drops one head, so the loop runs at most once
            // per element.
            while (!(items.IsEmpty))
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(element, items.Head))
                {
                    return true;
                }
                items = items.Tail;
            }
            return false;
        }
        /// <summary>
        /// Unwraps a call to a method in erasable that has exactly one argument and returns that
        /// argument; a receiver, if any, is ignored. Membership uses the exact MethodInfo, so for a
        /// generic method erasable must hold the same instantiation, unlike matchAnyMethodInfo,
        /// which reduces a callee to its generic definition first. Zero or two or more arguments
        /// give None even for a listed method.
        /// </summary>
        [SpecialName]
        public static FSharpOption<FSharpExpr> TryGetErasableArgument(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.CallPattern(expr))) != null)
            {
                if (!(patternInput.Value.Item3.IsEmpty))
                {
                    // A non-empty argument list whose tail is empty has exactly one element.
                    if (patternInput.Value.Item3.Tail.IsEmpty)
                    {
                        MethodInfo m = patternInput.Value.Item2;
                        if (ListContains<MethodInfo>(m, erasable))
                        {
                            return FSharpOption<FSharpExpr>.Some(patternInput.Value.Item3.Head);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        public static MethodInfo trimEndInfo
        {
            get
            {
                return ReflectionCache.TrimEndInfo;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        public static MethodInfo trimStartInfo
        {
            get
            {
                return ReflectionCache.TrimStartInfo;
            }
        }
        /// <summary>
        /// Recognizes x.M() where M equals trimStartInfo and there are no arguments, returning the
        /// receiver: a quoted s.M() gives Some s. Static calls, calls passing any argument, such as
        /// an overload taking characters, and calls to other methods give None.
        /// </summary>
        [SpecialName]
        public static FSharpOption<FSharpExpr> TryGetTrimStartArgument(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.CallPattern(expr))) != null)
            {
                // Only instance calls qualify; Item1 is None for a static call.
                if (patternInput.Value.Item1 != null)
                {
                    FSharpExpr arg = patternInput.Value.Item1.Value;
                    // The argument list must be empty and the method must equal trimStartInfo
                    // itself, not merely share its name.
                    if (patternInput.Value.Item3.IsEmpty && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<MethodInfo>(patternInput.Value.Item2, trimStartInfo))
                    {
                        return FSharpOption<FSharpExpr>.Some(arg);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Mirror of TryGetTrimStartArgument against trimEndInfo, with the same rules on the
        /// receiver and the empty argument list.
        /// </summary>
        [SpecialName]
        public static FSharpOption<FSharpExpr> TryGetTrimEndArgument(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.CallPattern(expr))) != null)
            {
                if (patternInput.Value.Item1 != null)
                {
                    FSharpExpr arg = patternInput.Value.Item1.Value;
                    if (patternInput.Value.Item3.IsEmpty && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<MethodInfo>(patternInput.Value.Item2, trimEndInfo))
                    {
                        return FSharpOption<FSharpExpr>.Some(arg);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Property handles compared against by TryGetVerticesProperty and TryGetEdgesProperty;
        /// each is read from ReflectionCache on access.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static PropertyInfo pathVerticesInfo
        {
            get
            {
                return ReflectionCache.PathVerticesInfo;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        public static PropertyInfo pathEdgesInfo
        {
            get
            {
                return ReflectionCache.PathEdgesInfo;
            }
        }
        /// <summary>
        /// Fallback of TryGetVerticesProperty for call forms. Two quotation templates, each
        /// deserialized from its byte table on every invocation, are tried through
        /// SpecificCallPattern, which matches calls to the template's method whatever their generic
        /// instantiation. The first template whose match has exactly one argument wins and that
        /// argument is returned; a match with another argument count falls through to the second
        /// template and then to None.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<FSharpExpr> TryGetVerticesCall(FSharpExpr expr, Unit unitVar)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Path), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 4, 112, 97, 116, 104, 1, 1, 48, 1, 0, 1, 1, 49, 1, 8, 118, 101, 114, 116, 105, 99, 101, 115, 1, 1, 50, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 189, 5, 2, 0, 1, 2, 1, 2, 0, 0, 0, 1, 3, 2, 4, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 5, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 0, 1, 0, 12, 9, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 20, 129, 43, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 129, 43, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 35, 1, 1, 2, 8, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr);
            // A template match alone is not enough: the argument list must be non-empty with an
            // empty tail.
            if (patternInput != null && !(patternInput.Value.Item3.IsEmpty) && patternInput.Value.Item3.Tail.IsEmpty)
            {
                return FSharpOption<FSharpExpr>.Some(patternInput.Value.Item3.Head);
            }
            // Reached only when the first template gave no single argument.
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput_1 = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(FSharpOption<>), typeof(Path), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 4, 112, 97, 116, 104, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 17, 118, 101, 114, 116, 105, 99, 101, 115, 79, 114, 68, 101, 102, 97, 117, 108, 116, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 195, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 129, 44, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 129, 44, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 44, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr);
            if (patternInput_1 != null && !(patternInput_1.Value.Item3.IsEmpty) && patternInput_1.Value.Item3.Tail.IsEmpty)
            {
                return FSharpOption<FSharpExpr>.Some(patternInput_1.Value.Item3.Head);
            }
            return null;
        }
        /// <summary>
        /// Returns the path expression behind a vertices access. A property read with a receiver,
        /// no index arguments and a PropertyInfo equal to pathVerticesInfo yields that receiver, so
        /// reading the property on p gives Some p. Every other shape, including reads of other
        /// properties, is passed to TryGetVerticesCall, so callers get one answer for the property
        /// form and the call forms.
        /// </summary>
        [SpecialName]
        public static FSharpOption<FSharpExpr> TryGetVerticesProperty(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.PropertyGetPattern(expr))) != null)
            {
                // Static property reads have no receiver and go straight to the call fallback.
                if (patternInput.Value.Item1 != null)
                {
                    FSharpExpr arg = patternInput.Value.Item1.Value;
                    if (patternInput.Value.Item3.IsEmpty && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<PropertyInfo>(patternInput.Value.Item2, pathVerticesInfo))
                    {
                        return FSharpOption<FSharpExpr>.Some(arg);
                    }
                    else
                    {
                        return TryGetVerticesCall(expr, null);
                    }
                }
                else
                {
                    return TryGetVerticesCall(expr, null);
                }
            }
            else
            {
                return TryGetVerticesCall(expr, null);
            }
        }
        /// <summary>
        /// Edge counterpart of TryGetVerticesCall: two templates tried in order, each accepted only
        /// when its match has exactly one argument, which is returned.
        /// </summary>
        [SpecialName]
        internal static FSharpOption<FSharpExpr> TryGetEdgesCall(FSharpExpr expr, Unit unitVar)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Path), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 4, 112, 97, 116, 104, 1, 1, 48, 1, 0, 1, 1, 49, 1, 5, 101, 100, 103, 101, 115, 1, 1, 50, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 189, 5, 2, 0, 1, 2, 1, 2, 0, 0, 0, 1, 3, 2, 4, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 5, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 0, 1, 0, 12, 9, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 20, 129, 52, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 129, 52, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 32, 1, 1, 2, 8, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr);
            if (patternInput != null && !(patternInput.Value.Item3.IsEmpty) && patternInput.Value.Item3.Tail.IsEmpty)
            {
                return FSharpOption<FSharpExpr>.Some(patternInput.Value.Item3.Head);
            }
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput_1 = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(FSharpOption<>), typeof(Path), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 4, 112, 97, 116, 104, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 14, 101, 100, 103, 101, 115, 79, 114, 68, 101, 102, 97, 117, 108, 116, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 195, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 129, 53, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 129, 53, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 41, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr);
            if (patternInput_1 != null && !(patternInput_1.Value.Item3.IsEmpty) && patternInput_1.Value.Item3.Tail.IsEmpty)
            {
                return FSharpOption<FSharpExpr>.Some(patternInput_1.Value.Item3.Head);
            }
            return null;
        }
        /// <summary>
        /// Edge counterpart of TryGetVerticesProperty: a read of the pathEdgesInfo property on a
        /// receiver p gives Some p, and every other shape is handed to TryGetEdgesCall.
        /// </summary>
        [SpecialName]
        public static FSharpOption<FSharpExpr> TryGetEdgesProperty(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.PropertyGetPattern(expr))) != null)
            {
                if (patternInput.Value.Item1 != null)
                {
                    FSharpExpr arg = patternInput.Value.Item1.Value;
                    if (patternInput.Value.Item3.IsEmpty && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<PropertyInfo>(patternInput.Value.Item2, pathEdgesInfo))
                    {
                        return FSharpOption<FSharpExpr>.Some(arg);
                    }
                    else
                    {
                        return TryGetEdgesCall(expr, null);
                    }
                }
                else
                {
                    return TryGetEdgesCall(expr, null);
                }
            }
            else
            {
                return TryGetEdgesCall(expr, null);
            }
        }
        /// <summary>
        /// Property handles matched by TryGetNow and TryGetUtcNow, read from ReflectionCache on
        /// access.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static PropertyInfo nowInfo
        {
            get
            {
                return ReflectionCache.NowInfo;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        public static PropertyInfo utcNowInfo
        {
            get
            {
                return ReflectionCache.UtcNowInfo;
            }
        }
        /// <summary>
        /// Yes/no recognizer: returns Some unit when expr reads the property equal to nowInfo with
        /// no index arguments, otherwise None; the receiver is not inspected. Some(null) is still
        /// Some, because only the unit payload is represented by null while the option object
        /// itself is not null, so callers must test the option, not its value.
        /// </summary>
        [SpecialName]
        public static FSharpOption<Unit> TryGetNow(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.PropertyGetPattern(expr))) != null)
            {
                if (patternInput.Value.Item3.IsEmpty && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<PropertyInfo>(patternInput.Value.Item2, nowInfo))
                {
                    return FSharpOption<Unit>.Some(null);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Same test as TryGetNow, made against utcNowInfo.
        /// </summary>
        [SpecialName]
        public static FSharpOption<Unit> TryGetUtcNow(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.PropertyGetPattern(expr))) != null)
            {
                if (patternInput.Value.Item3.IsEmpty && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<PropertyInfo>(patternInput.Value.Item2, utcNowInfo))
                {
                    return FSharpOption<Unit>.Some(null);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns Some unit when SpecificCallPattern matches expr against the template
        /// deserialized here; unlike the argument recognizers it does not look at the receiver,
        /// type arguments or arguments of the match.
        /// </summary>
        [SpecialName]
        public static FSharpOption<Unit> TryGetNewGuid(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Unit), typeof(Guid), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 7, 117, 110, 105, 116, 86, 97, 114, 1, 1, 48, 1, 0, 1, 1, 49, 1, 7, 78, 101, 119, 71, 117, 105, 100, 1, 1, 50, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 192, 5, 2, 0, 1, 2, 1, 2, 0, 0, 0, 31, 3, 2, 0, 1, 2, 3, 2, 0, 4, 0, 0, 0, 1, 0, 8, 1, 1, 2, 5, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 0, 1, 0, 12, 9, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 20, 129, 71, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 129, 71, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 39, 1, 1, 2, 8, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr))) != null)
            {
                return FSharpOption<Unit>.Some(null);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Field handle for TryGetGuidField, read from ReflectionCache on access.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FieldInfo guidInfo
        {
            get
            {
                return ReflectionCache.GuidInfo;
            }
        }
        /// <summary>
        /// Returns Some unit only for a read of a static field equal to guidInfo. Reads through a
        /// receiver are rejected before the FieldInfo is compared, and reads of any other field
        /// give None.
        /// </summary>
        [SpecialName]
        public static FSharpOption<Unit> TryGetGuidField(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, FieldInfo>> matchValue;
            if ((matchValue = (PatternsModule.FieldGetPattern(expr))) != null)
            {
                if (matchValue.Value.Item1 == null && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FieldInfo>(matchValue.Value.Item2, guidInfo))
                {
                    return FSharpOption<Unit>.Some(null);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Marker for a named query parameter of type T; mkParameterExpr builds calls of this shape
        /// and TryGetParameterName reads the name back.
        /// </summary>
        public static T parameter<T>(string name)
        {
            throw new System.InvalidOperationException("Query expression methods can not be called directly");
        }
        /// <summary>
        /// Must be an open generic method definition: mkParameterExpr instantiates it with
        /// MakeGenericMethod, and TryGetParameterName compares it with a call's
        /// GetGenericMethodDefinition result.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static MethodInfo parameterInfo
        {
            get
            {
                return ReflectionCache.ParameterInfo;
            }
        }
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpExpr ParameterExprTemplate
        {
            get
            {
                return ReflectionCache.ParameterExprTemplate;
            }
        }
        /// <summary>
        /// Builds a quotation that calls parameterInfo instantiated at typ, with name as its only
        /// argument, held as a constant, and no receiver. For example mkParameterExpr "id"
        /// typeof&lt;int&gt; gives a call of parameterInfo made generic at int with the constant
        /// "id", and TryGetParameterName on that returns Some "id". The constant keeps the static
        /// type a, and only string constants are read back, so any other a builds a call
        /// TryGetParameterName rejects.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpExpr mkParameterExpr<a>(a name, Type typ)
        {
            // MakeGenericMethod is given exactly one type, so parameterInfo must take exactly one
            // type parameter; any other count makes it throw ArgumentException.
            System.Reflection.MethodInfo getterInfo = parameterInfo.MakeGenericMethod(new [] { typ });
            // Cons onto Empty gives the one-element argument list that TryGetParameterName
            // requires.
            return Microsoft.FSharp.Quotations.FSharpExpr.Call(getterInfo, FSharpList<FSharpExpr>.Cons(Microsoft.FSharp.Quotations.FSharpExpr.Value<a>(name), FSharpList<FSharpExpr>.Empty));
        }
        /// <summary>
        /// Inverse of mkParameterExpr: returns the name from a static call whose method's generic
        /// definition equals parameterInfo and whose only argument is a string constant. Each
        /// condition sits in its own nested layer and any failure returns None, so a call with a
        /// computed name, a null string constant, a second argument or a receiver is rejected.
        /// </summary>
        [SpecialName]
        public static FSharpOption<string> TryGetParameterName(FSharpExpr expr)
        {
            FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> patternInput;
            if ((patternInput = (PatternsModule.CallPattern(expr))) != null)
            {
                if (patternInput.Value.Item1 == null)
                {
                    if (!(patternInput.Value.Item3.IsEmpty))
                    {
                        FSharpOption<Tuple<System.Object, Type>> matchValue;
                        // ValuePattern matches only a literal, so a name held in a variable or
                        // built by an expression fails here.
                        if ((matchValue = (PatternsModule.ValuePattern(patternInput.Value.Item3.Head))) != null)
                        {
                            string name;
                            // The as cast gives null both for non-string constants and for a null
                            // string constant, and both end in None.
                            if ((name = (matchValue.Value.Item1 as string)) != null)
                            {
                                // IsGenericMethod is checked first because
                                // GetGenericMethodDefinition throws for a non-generic method; a
                                // non-generic callee therefore yields false instead of an
                                // exception.
                                if (patternInput.Value.Item3.Tail.IsEmpty && (patternInput.Value.Item2.IsGenericMethod ? LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<MethodInfo>(patternInput.Value.Item2.GetGenericMethodDefinition(), parameterInfo) : false))
                                {
                                    return FSharpOption<string>.Some(name);
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Function object mapping a Path to its Vertices; verticesOrDefault creates one per call
        /// and passes it to OptionModule.Map, which invokes it only for Some.
        /// </summary>
        [Serializable]
        internal sealed class VerticesSelector : FSharpFunc<Path, FSharpList<Vertex>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal VerticesSelector()
            {
            }
            public override FSharpList<Vertex> Invoke(Path p)
            {
                return p.Vertices;
            }
        }
        /// <summary>
        /// Edge counterpart used by edgesOrDefault, invoked only when the option is Some.
        /// </summary>
        [Serializable]
        internal sealed class EdgesSelector : FSharpFunc<Path, FSharpList<Edge>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal EdgesSelector()
            {
            }
            public override FSharpList<Edge> Invoke(Path p)
            {
                return p.Edges;
            }
        }
        /// <summary>
        /// Wraps getMethodInfo as an F# function value, so each Invoke succeeds and fails exactly
        /// as getMethodInfo does, including the exception for input that is not a one-parameter
        /// lambda over a call.
        /// </summary>
        [Serializable]
        internal sealed class MethodInfoSelector : FSharpFunc<FSharpExpr, MethodInfo>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal MethodInfoSelector()
            {
            }
            public override MethodInfo Invoke(FSharpExpr expr)
            {
                return QueryOperators.getMethodInfo(expr);
            }
        }
        /// <summary>
        /// Internal recognizers for path calls and aggregates; AutoOpen puts its members in scope
        /// wherever QueryOperators is open, without the Patterns prefix.
        /// </summary>
        [AutoOpen]
        [CompilationMapping(SourceConstructFlags.Module)]
        internal static class Patterns
        {
            /// <summary>
            /// The six plain aggregate handles, named for avg, sum, max, min, stdev and the
            /// population form; each is read from ReflectionCache on every access and Patterns
            /// keeps no copy.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo avgInfo
            {
                get
                {
                    return ReflectionCache.AvgInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo sumInfo
            {
                get
                {
                    return ReflectionCache.SumInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo maxInfo
            {
                get
                {
                    return ReflectionCache.MaxInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo minInfo
            {
                get
                {
                    return ReflectionCache.MinInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo stdevInfo
            {
                get
                {
                    return ReflectionCache.StdevInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo stdevPopInfo
            {
                get
                {
                    return ReflectionCache.StdevPopInfo;
                }
            }
            /// <summary>
            /// A second set of six handles, named for the option-taking aggregate markers, read
            /// from ReflectionCache in the same way.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo avgOptionalInfo
            {
                get
                {
                    return ReflectionCache.AvgOptionalInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo sumOptionalInfo
            {
                get
                {
                    return ReflectionCache.SumOptionalInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo maxOptionalInfo
            {
                get
                {
                    return ReflectionCache.MaxOptionalInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo minOptionalInfo
            {
                get
                {
                    return ReflectionCache.MinOptionalInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo stdevOptionalInfo
            {
                get
                {
                    return ReflectionCache.StdevOptionalInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo stdevPopOptionalInfo
            {
                get
                {
                    return ReflectionCache.StdevPopOptionalInfo;
                }
            }
            /// <summary>
            /// The marker whose name TryGetDijkstraArguments looks for.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static MethodInfo dijkstraInfo
            {
                get
                {
                    return ReflectionCache.DijkstraInfo;
                }
            }
            /// <summary>
            /// Matches a call to any of methods and returns all its arguments. A generic callee is
            /// reduced to its generic definition first, so methods must hold definitions, not
            /// instantiations: with the definition of a generic M listed, quoted calls
            /// M&lt;int&gt;(x) and M&lt;float&gt;(y) give Some [x] and Some [y]. The receiver is
            /// ignored, an argument list may be empty, and an empty methods list never matches.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            internal static FSharpOption<FSharpList<FSharpExpr>> matchAnyMethodInfo(FSharpList<MethodInfo> methods, FSharpExpr expr)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> matchValue;
                if ((matchValue = (PatternsModule.CallPattern(expr))) != null)
                {
                    MethodInfo methodInfo = matchValue.Value.Item2;
                    FSharpList<FSharpExpr> cargs = matchValue.Value.Item3;
                    // Non-generic callees are compared as they are, since
                    // GetGenericMethodDefinition would throw for them.
                    MethodInfo baseMethodInfo = methodInfo.IsGenericMethod ? methodInfo.GetGenericMethodDefinition() : methodInfo;
                    // Exists stops at the first equal handle, so duplicates in methods do not
                    // change the result.
                    if (ListModule.Exists<MethodInfo>(new MethodInfoMatcher(baseMethodInfo), methods))
                    {
                        return FSharpOption<FSharpList<FSharpExpr>>.Some(cargs);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            /// <summary>
            /// Returns the single argument of a call matching this template; zero or several
            /// arguments give None. The three shortest-path recognizers below share this shape with
            /// their own templates.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<FSharpExpr> TryGetExistsArgument(FSharpExpr expr)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput;
                if ((patternInput = (DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Pattern<>), typeof(object), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 7, 112, 97, 116, 116, 101, 114, 110, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 6, 101, 120, 105, 115, 116, 115, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 201, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 1, 1, 2, 3, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 128, 174, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 31, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 128, 174, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 37, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr))) != null)
                {
                    if (!(patternInput.Value.Item3.IsEmpty))
                    {
                        if (patternInput.Value.Item3.Tail.IsEmpty)
                        {
                            FSharpExpr arg = patternInput.Value.Item3.Head;
                            return FSharpOption<FSharpExpr>.Some(arg);
                        }
                        else
                        { return null; }
                    }
                    else
                    { return null; }
                }
                else
                { return null; }
            }
            /// <summary>
            /// Same shape as TryGetExistsArgument with its own template; TryGetPathArgument tries
            /// this one first.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<FSharpExpr> TryGetShortestPathArgument(FSharpExpr expr)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput;
                if ((patternInput = (DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Pattern<>), typeof(object), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 7, 112, 97, 116, 116, 101, 114, 110, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 12, 115, 104, 111, 114, 116, 101, 115, 116, 80, 97, 116, 104, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 201, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 1, 1, 2, 3, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 128, 181, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 31, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 128, 181, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 43, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr))) != null)
                {
                    if (!(patternInput.Value.Item3.IsEmpty))
                    {
                        if (patternInput.Value.Item3.Tail.IsEmpty)
                        {
                            FSharpExpr arg = patternInput.Value.Item3.Head;
                            return FSharpOption<FSharpExpr>.Some(arg);
                        }
                        else
                        { return null; }
                    }
                    else
                    { return null; }
                }
                else
                { return null; }
            }
            /// <summary>
            /// Only static calls count and the match is on Name alone, so a static method of that
            /// name on any type is accepted. At least two arguments are needed: a quoted call with
            /// arguments [p; w] gives (p, w, []), one with [p; w; x] gives (p, w, [x]), and one
            /// with only [p] or none gives None.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<Tuple<FSharpExpr, FSharpExpr, FSharpList<FSharpExpr>>> TryGetDijkstraArguments(FSharpExpr expr)
            {
                FSharpOption<FSharpList<FSharpExpr>> patternInput;
                var call = PatternsModule.CallPattern(expr);
                // The curried dijkstra of src/Dsl, like the operators there, is known by its name.
                if ((patternInput = (call != null && call.Value.Item1 == null && call.Value.Item2.Name == dijkstraInfo.Name ? FSharpOption<FSharpList<FSharpExpr>>.Some(call.Value.Item3) : null)) != null)
                {
                    // The first argument, taken as the pattern, must be present.
                    if (!(patternInput.Value.IsEmpty))
                    {
                        // A second argument, taken as the weight, must also be present; whatever
                        // follows it is returned unchanged as the third element.
                        if (!(patternInput.Value.Tail.IsEmpty))
                        {
                            FSharpList<FSharpExpr> cargs = patternInput.Value.Tail;
                            FSharpExpr weight = cargs.Head;
                            FSharpExpr pattern = patternInput.Value.Head;
                            FSharpList<FSharpExpr> rest = cargs.Tail;
                            return FSharpOption<Tuple<FSharpExpr, FSharpExpr, FSharpList<FSharpExpr>>>.Some(new Tuple<FSharpExpr, FSharpExpr, FSharpList<FSharpExpr>>(pattern, weight, rest));
                        }
                        else
                        { return null; }
                    }
                    else
                    { return null; }
                }
                else
                { return null; }
            }
            /// <summary>
            /// Same single-argument shape with its own template; TryGetPathArgument tries it
            /// second.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<FSharpExpr> TryGetShortestPathOrNoneArgument(FSharpExpr expr)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput;
                if ((patternInput = (DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Pattern<>), typeof(object), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 7, 112, 97, 116, 116, 101, 114, 110, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 18, 115, 104, 111, 114, 116, 101, 115, 116, 80, 97, 116, 104, 79, 114, 78, 111, 110, 101, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 201, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 1, 1, 2, 3, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 128, 195, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 31, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 128, 195, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 49, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr))) != null)
                {
                    if (!(patternInput.Value.Item3.IsEmpty))
                    {
                        if (patternInput.Value.Item3.Tail.IsEmpty)
                        {
                            FSharpExpr arg = patternInput.Value.Item3.Head;
                            return FSharpOption<FSharpExpr>.Some(arg);
                        }
                        else
                        { return null; }
                    }
                    else
                    { return null; }
                }
                else
                { return null; }
            }
            /// <summary>
            /// Same single-argument shape again; TryGetPathArgument tries it third, before the
            /// exists and dijkstra recognizers.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<FSharpExpr> TryGetAllShortestPathsArgument(FSharpExpr expr)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput;
                if ((patternInput = (DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(Pattern<>), typeof(object), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 7, 112, 97, 116, 116, 101, 114, 110, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 16, 97, 108, 108, 83, 104, 111, 114, 116, 101, 115, 116, 80, 97, 116, 104, 115, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 201, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 1, 1, 2, 3, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 128, 202, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 31, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 128, 202, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 47, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr))) != null)
                {
                    if (!(patternInput.Value.Item3.IsEmpty))
                    {
                        if (patternInput.Value.Item3.Tail.IsEmpty)
                        {
                            FSharpExpr arg = patternInput.Value.Item3.Head;
                            return FSharpOption<FSharpExpr>.Some(arg);
                        }
                        else
                        { return null; }
                    }
                    else
                    { return null; }
                }
                else
                { return null; }
            }
            /// <summary>
            /// Returns the pattern argument of whichever path call expr is, trying five recognizers
            /// in fixed order: TryGetShortestPathArgument, TryGetShortestPathOrNoneArgument,
            /// TryGetAllShortestPathsArgument, TryGetExistsArgument, then TryGetDijkstraArguments.
            /// The first match wins, so an expression accepted by two of them is reported by the
            /// earlier one. The result does not say which kind matched.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<FSharpExpr> TryGetPathArgument(FSharpExpr expr)
            {
                FSharpOption<FSharpExpr> patternInput;
                if ((patternInput = (TryGetShortestPathArgument(expr))) != null)
                {
                    FSharpExpr x = patternInput.Value;
                    return FSharpOption<FSharpExpr>.Some(x);
                }
                FSharpOption<FSharpExpr> patternInput_1;
                if ((patternInput_1 = (TryGetShortestPathOrNoneArgument(expr))) != null)
                {
                    FSharpExpr x = patternInput_1.Value;
                    return FSharpOption<FSharpExpr>.Some(x);
                }
                FSharpOption<FSharpExpr> patternInput_2;
                if ((patternInput_2 = (TryGetAllShortestPathsArgument(expr))) != null)
                {
                    FSharpExpr x = patternInput_2.Value;
                    return FSharpOption<FSharpExpr>.Some(x);
                }
                FSharpOption<FSharpExpr> patternInput_3;
                if ((patternInput_3 = (TryGetExistsArgument(expr))) != null)
                {
                    FSharpExpr x = patternInput_3.Value;
                    return FSharpOption<FSharpExpr>.Some(x);
                }
                FSharpOption<Tuple<FSharpExpr, FSharpExpr, FSharpList<FSharpExpr>>> patternInput_4;
                // From the dijkstra triple only Item1, the pattern, is kept; the weight and any
                // remaining arguments are dropped.
                if ((patternInput_4 = (TryGetDijkstraArguments(expr))) != null)
                {
                    FSharpExpr x = patternInput_4.Value.Item1;
                    return FSharpOption<FSharpExpr>.Some(x);
                }
                return null;
            }
            /// <summary>
            /// Six matcher functions read from ReflectionCache, each returning a call's arguments
            /// on a match and None otherwise; TryGetAggregate invokes them in the order sum, avg,
            /// min, max, stdev, stdevp.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> SumMatcher
            {
                get
                {
                    return ReflectionCache.SumMatcher;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> AvgMatcher
            {
                get
                {
                    return ReflectionCache.AvgMatcher;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> MinMatcher
            {
                get
                {
                    return ReflectionCache.MinMatcher;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> MaxMatcher
            {
                get
                {
                    return ReflectionCache.MaxMatcher;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> StdevMatcher
            {
                get
                {
                    return ReflectionCache.StdevMatcher;
                }
            }
            [CompilationMapping(SourceConstructFlags.Value)]
            internal static FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> StdevPopMatcher
            {
                get
                {
                    return ReflectionCache.StdevPopMatcher;
                }
            }
            /// <summary>
            /// Names an aggregate call and returns its arguments. The count template is tried first
            /// and, unlike the path recognizers, its arguments are returned without checking how
            /// many there are. Then the six matchers run in order sum, avg, min, max, stdev,
            /// stdevp, and the first that matches supplies the name string. An expression none
            /// accept gives None.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<Tuple<string, FSharpList<FSharpExpr>>> TryGetAggregate(FSharpExpr expr, Unit unitVar)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(object), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 1, 97, 1, 1, 48, 1, 0, 1, 1, 49, 1, 5, 99, 111, 117, 110, 116, 1, 1, 50, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 195, 5, 2, 0, 1, 2, 1, 2, 0, 0, 0, 1, 3, 2, 4, 0, 1, 1, 2, 1, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 5, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 0, 1, 0, 12, 9, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 20, 128, 228, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 31, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 128, 228, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 36, 1, 1, 2, 8, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr);
                if (patternInput != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("count", patternInput.Value.Item3));
                }
                // Reached only when the count template failed; each later matcher runs only if
                // every earlier one returned None.
                FSharpOption<FSharpList<FSharpExpr>> sumArgs = SumMatcher.Invoke(expr);
                if (sumArgs != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("sum", sumArgs.Value));
                }
                FSharpOption<FSharpList<FSharpExpr>> avgArgs = AvgMatcher.Invoke(expr);
                if (avgArgs != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("avg", avgArgs.Value));
                }
                FSharpOption<FSharpList<FSharpExpr>> minArgs = MinMatcher.Invoke(expr);
                if (minArgs != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("min", minArgs.Value));
                }
                FSharpOption<FSharpList<FSharpExpr>> maxArgs = MaxMatcher.Invoke(expr);
                if (maxArgs != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("max", maxArgs.Value));
                }
                FSharpOption<FSharpList<FSharpExpr>> stdevArgs = StdevMatcher.Invoke(expr);
                if (stdevArgs != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("stdev", stdevArgs.Value));
                }
                // StdevPopMatcher's match is reported under the name "stdevp".
                FSharpOption<FSharpList<FSharpExpr>> stdevPopArgs = StdevPopMatcher.Invoke(expr);
                if (stdevPopArgs != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("stdevp", stdevPopArgs.Value));
                }
                return null;
            }
            /// <summary>
            /// Puts collect in front of TryGetAggregate: a match of the collect template returns
            /// ("collect", its arguments) with no count check, and otherwise the result is whatever
            /// TryGetAggregate gives, so eight names can come back from this one call.
            /// </summary>
            [SpecialName]
            internal static FSharpOption<Tuple<string, FSharpList<FSharpExpr>>> TryGetCollectOrAggregate(FSharpExpr expr)
            {
                FSharpOption<Tuple<FSharpOption<FSharpExpr>, FSharpList<Type>, FSharpList<FSharpExpr>>> patternInput = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(ReflectionCache), new Type[] { typeof(object), typeof(QueryOperators), typeof(Tuple<, >), typeof(string), typeof(Tuple<, , , , >), typeof(int) }, new Type[0], new FSharpExpr[0], new byte[] { 1, 1, 97, 1, 1, 48, 1, 0, 1, 1, 49, 1, 7, 99, 111, 108, 108, 101, 99, 116, 1, 1, 50, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 84, 47, 85, 115, 101, 114, 115, 47, 117, 115, 101, 114, 49, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 79, 112, 101, 114, 97, 116, 111, 114, 115, 46, 102, 115, 0, 128, 195, 5, 2, 0, 1, 2, 1, 2, 0, 0, 0, 1, 3, 2, 4, 0, 1, 1, 2, 1, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 5, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 0, 1, 0, 12, 9, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 7, 2, 1, 1, 2, 6, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 6, 2, 0, 0, 0, 1, 0, 20, 128, 226, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 31, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 128, 226, 1, 1, 2, 8, 2, 0, 0, 0, 1, 0, 20, 38, 1, 1, 2, 8, 2, 0, 0, 0, 0, 0, 0 })).Invoke(expr);
                if (patternInput != null)
                {
                    return FSharpOption<Tuple<string, FSharpList<FSharpExpr>>>.Some(new Tuple<string, FSharpList<FSharpExpr>>("collect", patternInput.Value.Item3));
                }
                return TryGetAggregate(expr, null);
            }
            /// <summary>
            /// Closure for ListModule.Exists in matchAnyMethodInfo; it holds one handle and tests
            /// each list element against it with F# generic equality. A new instance is made for
            /// every call matched.
            /// </summary>
            [Serializable]
            internal sealed class MethodInfoMatcher : FSharpFunc<MethodInfo, bool>
            {
                /// <summary>
                /// The reduced handle from matchAnyMethodInfo: the generic definition for a generic
                /// callee, otherwise the method itself.
                /// </summary>
                public MethodInfo target;
                [System.Diagnostics.DebuggerNonUserCode]
                internal MethodInfoMatcher(MethodInfo target)
                {
                    this.target = target;
                }
                public override bool Invoke(MethodInfo y)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<MethodInfo>(target, y);
                }
            }
            /// <summary>
            /// Function object that captures a method list and forwards each expression to
            /// matchAnyMethodInfo, giving a matcher of the same function type as SumMatcher and the
            /// other matchers. The five AnyMethodMatcher classes that follow have identical bodies.
            /// </summary>
            [Serializable]
            internal sealed class AnyMethodMatcherOne : FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>>
            {
                /// <summary>
                /// Set at construction and read on every Invoke; the field is public and writable,
                /// so assigning it later changes which calls this matcher accepts.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpList<MethodInfo> methods;
                [System.Diagnostics.DebuggerNonUserCode]
                internal AnyMethodMatcherOne(FSharpList<MethodInfo> methods)
                {
                    this.methods = methods;
                }
                public override FSharpOption<FSharpList<FSharpExpr>> Invoke(FSharpExpr expr)
                {
                    return QueryOperators.Patterns.matchAnyMethodInfo(methods, expr);
                }
            }
            /// <summary>
            /// Same forwarding as AnyMethodMatcherOne over its own captured list.
            /// </summary>
            [Serializable]
            internal sealed class AnyMethodMatcherTwo : FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>>
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpList<MethodInfo> methods;
                [System.Diagnostics.DebuggerNonUserCode]
                internal AnyMethodMatcherTwo(FSharpList<MethodInfo> methods)
                {
                    this.methods = methods;
                }
                public override FSharpOption<FSharpList<FSharpExpr>> Invoke(FSharpExpr expr)
                {
                    return QueryOperators.Patterns.matchAnyMethodInfo(methods, expr);
                }
            }
            /// <summary>
            /// Identical in behaviour to AnyMethodMatcherOne; only the type differs.
            /// </summary>
            [Serializable]
            internal sealed class AnyMethodMatcherThree : FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>>
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpList<MethodInfo> methods;
                [System.Diagnostics.DebuggerNonUserCode]
                internal AnyMethodMatcherThree(FSharpList<MethodInfo> methods)
                {
                    this.methods = methods;
                }
                public override FSharpOption<FSharpList<FSharpExpr>> Invoke(FSharpExpr expr)
                {
                    return QueryOperators.Patterns.matchAnyMethodInfo(methods, expr);
                }
            }
            /// <summary>
            /// Another forwarding matcher with the same captured-list behaviour and the same public
            /// writable field.
            /// </summary>
            [Serializable]
            internal sealed class AnyMethodMatcherFour : FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>>
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpList<MethodInfo> methods;
                [System.Diagnostics.DebuggerNonUserCode]
                internal AnyMethodMatcherFour(FSharpList<MethodInfo> methods)
                {
                    this.methods = methods;
                }
                public override FSharpOption<FSharpList<FSharpExpr>> Invoke(FSharpExpr expr)
                {
                    return QueryOperators.Patterns.matchAnyMethodInfo(methods, expr);
                }
            }
            /// <summary>
            /// Forwards to matchAnyMethodInfo like the others, so its result depends only on the
            /// list it holds and the expression.
            /// </summary>
            [Serializable]
            internal sealed class AnyMethodMatcherFive : FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>>
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpList<MethodInfo> methods;
                [System.Diagnostics.DebuggerNonUserCode]
                internal AnyMethodMatcherFive(FSharpList<MethodInfo> methods)
                {
                    this.methods = methods;
                }
                public override FSharpOption<FSharpList<FSharpExpr>> Invoke(FSharpExpr expr)
                {
                    return QueryOperators.Patterns.matchAnyMethodInfo(methods, expr);
                }
            }
            /// <summary>
            /// Last of the identical forwarding matchers; its methods field is likewise read on
            /// each Invoke.
            /// </summary>
            [Serializable]
            internal sealed class AnyMethodMatcherSix : FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>>
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpList<MethodInfo> methods;
                [System.Diagnostics.DebuggerNonUserCode]
                internal AnyMethodMatcherSix(FSharpList<MethodInfo> methods)
                {
                    this.methods = methods;
                }
                public override FSharpOption<FSharpList<FSharpExpr>> Invoke(FSharpExpr expr)
                {
                    return QueryOperators.Patterns.matchAnyMethodInfo(methods, expr);
                }
            }
        }
    }
}
