/*
 * Holds the reflection handles that query translation compares quoted calls and property reads
 * against, all resolved once when the class is first used. Most handles come from QueryOperators,
 * from the F# conversion operators and from a few framework types, and the aggregate handles are
 * then paired into matcher functions. Static fields initialise in textual order, so anything built
 * from another handle, such as the parameter template or the matchers, must stay below the field
 * it reads.
 */
using System;
using System.Reflection;
using FSharp.Data.AgensGraph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace AgensGraphHelpers
{
    /// <summary>
    /// Reflection handles the query operators compare quoted calls and property reads against,
    /// looked up once. It is also the anchor type of the quotation templates in QueryOperators.
    /// </summary>
    internal static class ReflectionCache
    {
        /// <summary>
        /// GetMethod(string) finds public members only and throws AmbiguousMatchException when the
        /// name is overloaded, so each operator looked up here must be a single public method; a
        /// missing one yields null rather than an error.
        /// </summary>
        static MethodInfo Operator(string name) => typeof(QueryOperators).GetMethod(name);

        static MethodInfo Conversion(string name, Type from) =>
            typeof(Microsoft.FSharp.Core.Operators).GetMethod(name).MakeGenericMethod(from);

        /// <summary>
        /// One-argument calls the translator strips: the numeric widenings F# inserts, which
        /// change nothing in a query.
        /// </summary>
        internal static readonly FSharpList<MethodInfo> Erasable = ListModule.OfArray(new[]
        {
            Conversion("ToInt64", typeof(int)),
            Conversion("ToDouble", typeof(int)),
            Conversion("ToDouble", typeof(long)),
            Conversion("ToDouble", typeof(float)),
        });

        /// <summary>
        /// Type.EmptyTypes selects the parameterless overload, so only calls like s.TrimEnd()
        /// match, not TrimEnd with a character array.
        /// </summary>
        internal static readonly MethodInfo TrimEndInfo = typeof(string).GetMethod("TrimEnd", Type.EmptyTypes);
        internal static readonly MethodInfo TrimStartInfo = typeof(string).GetMethod("TrimStart", Type.EmptyTypes);

        internal static readonly PropertyInfo PathVerticesInfo = typeof(Path).GetProperty("Vertices");
        internal static readonly PropertyInfo PathEdgesInfo = typeof(Path).GetProperty("Edges");

        internal static readonly PropertyInfo NowInfo = typeof(DateTime).GetProperty("Now");
        internal static readonly PropertyInfo UtcNowInfo = typeof(DateTime).GetProperty("UtcNow");

        internal static readonly FieldInfo GuidInfo = typeof(Guid).GetField("Empty");

        /// <summary>
        /// The generic definition of parameter&lt;T&gt;.
        /// </summary>
        internal static readonly MethodInfo ParameterInfo = Operator("parameter");

        /// <summary>
        /// Built from ParameterInfo closed over object; it relies on ParameterInfo being
        /// initialised on the line above, because static initialisers run in declaration order.
        /// </summary>
        internal static readonly FSharpExpr ParameterExprTemplate =
            FSharpExpr.Call(ParameterInfo.MakeGenericMethod(typeof(object)), FSharpList<FSharpExpr>.Cons(FSharpExpr.Value<string>(""), FSharpList<FSharpExpr>.Empty));

        internal static readonly MethodInfo AvgInfo = Operator("avg");
        internal static readonly MethodInfo SumInfo = Operator("sum");
        internal static readonly MethodInfo MaxInfo = Operator("max");
        internal static readonly MethodInfo MinInfo = Operator("min");
        internal static readonly MethodInfo StdevInfo = Operator("stdev");
        internal static readonly MethodInfo StdevPopInfo = Operator("stdevp");
        internal static readonly MethodInfo AvgOptionalInfo = Operator("avgOptional");
        internal static readonly MethodInfo SumOptionalInfo = Operator("sumOptional");
        internal static readonly MethodInfo MaxOptionalInfo = Operator("maxOptional");
        internal static readonly MethodInfo MinOptionalInfo = Operator("minOptional");
        internal static readonly MethodInfo StdevOptionalInfo = Operator("stdevOptional");
        internal static readonly MethodInfo StdevPopOptionalInfo = Operator("stdevpOptional");
        /// <summary>
        /// Needs NonPublic | Static because the plain GetMethod(string) used by Operator would not
        /// see a non-public method.
        /// </summary>
        internal static readonly MethodInfo DijkstraInfo = typeof(QueryOperators).GetMethod("dijkstra", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Builds a two-item list with the plain operator first and its Optional variant second.
        /// </summary>
        static FSharpList<MethodInfo> Both(MethodInfo plain, MethodInfo optional) =>
            FSharpList<MethodInfo>.Cons(plain, FSharpList<MethodInfo>.Cons(optional, FSharpList<MethodInfo>.Empty));

        /// <summary>
        /// Each matcher gets both the plain and Optional method of one aggregate, so a single check
        /// covers either form; these fields must stay after the Info fields they read, or they
        /// would receive nulls.
        /// </summary>
        internal static readonly FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> SumMatcher = new QueryOperators.Patterns.AnyMethodMatcherOne(Both(SumInfo, SumOptionalInfo));
        internal static readonly FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> AvgMatcher = new QueryOperators.Patterns.AnyMethodMatcherTwo(Both(AvgInfo, AvgOptionalInfo));
        internal static readonly FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> MinMatcher = new QueryOperators.Patterns.AnyMethodMatcherThree(Both(MinInfo, MinOptionalInfo));
        internal static readonly FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> MaxMatcher = new QueryOperators.Patterns.AnyMethodMatcherFour(Both(MaxInfo, MaxOptionalInfo));
        internal static readonly FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> StdevMatcher = new QueryOperators.Patterns.AnyMethodMatcherFive(Both(StdevInfo, StdevOptionalInfo));
        internal static readonly FSharpFunc<FSharpExpr, FSharpOption<FSharpList<FSharpExpr>>> StdevPopMatcher = new QueryOperators.Patterns.AnyMethodMatcherSix(Both(StdevPopInfo, StdevPopOptionalInfo));
    }
}
