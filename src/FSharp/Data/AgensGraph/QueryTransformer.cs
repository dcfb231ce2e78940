/*
 * Helpers for translating F# query quotations into graph-query terms, built on the F# quotation
 * pattern functions. The child expressions of each TransExpr case are gathered and reduced to the
 * set of variables they involve. One quoted shape is taken apart into its variable, its inner
 * expression and a function object holding the remaining parts: an argument applied to a lambda
 * whose body is a static call taking a builder and a typed quotation. The build helpers produce
 * that same shape from those parts. Other helpers classify recognised path operators, integer
 * constants and the four concrete source kinds, and decide whether a collection expression becomes
 * a wrapped source now or an unwind source.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace FSharp.Data.AgensGraph
{
  internal static partial class QueryTransformer
  {
    /// <summary>
    /// Dispatches on the union tag and returns the expressions each TransExpr case carries, in a
    /// fixed order, as an F# list; each cast relies on the tag matching its case type.
    /// </summary>
    internal static FSharpList<FSharpExpr> GetChildExpressions(TransExpr a)
    {
      if (a.Tag == 0)
      {
        // Tag 0 is the For case: the result is [Var loopVar; expr], with the loop variable wrapped
        // by FSharpExpr.Var so it fits the same expression list as the source expression.
        TransExpr.For _for = (TransExpr.For) a;
        
        FSharpVar loopVar = _for.item2;
        FSharpExpr expr = _for.item3;
        
        return FSharpList<FSharpExpr>.Cons(FSharpExpr.Var(loopVar), FSharpList<FSharpExpr>.Cons(expr, FSharpList<FSharpExpr>.Empty));
      }
      else if (a.Tag == 2)
      {
        TransExpr.Select _select = (TransExpr.Select) a;
        
        FSharpExpr body = _select._body;
        
        FSharpList<FSharpVar> intoVars = _select._intoVars;
        
        // Select yields two children: its body, then the expression ProjectionHelper.rebuildExpr
        // builds from the into-variable list.
        return FSharpList<FSharpExpr>.Cons(body, FSharpList<FSharpExpr>.Cons(ProjectionHelper.rebuildExpr(intoVars), FSharpList<FSharpExpr>.Empty));
      }
      else if (a.Tag == 3)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Constrain) a)._body, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 4)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Path) a)._body, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 1)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Unwind) a)._body, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 5)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Where) a)._body, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 6)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Skip) a)._expr, FSharpList<FSharpExpr>.Empty);
      }
      else if(a.Tag == 7)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Limit) a)._expr, FSharpList<FSharpExpr>.Empty);
      } 
      else if (a.Tag == 8)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.OrderBy) a)._expr, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 9)
      {
        // Set is one of four cases, with For, Select and Create, that yield two children: key
        // expression first, then value expression.
        TransExpr.Set _set = (TransExpr.Set) a;
        
        FSharpExpr keyExpr = _set._keyExpr;
        FSharpExpr valueExpr = _set._valueExpr;
        
        return FSharpList<FSharpExpr>.Cons(keyExpr, FSharpList<FSharpExpr>.Cons(valueExpr, FSharpList<FSharpExpr>.Empty));
      }
      else if (a.Tag == 10)
      {
        // Tag 10 contributes no children, so GetVariableSet returns an empty set for it.
        return FSharpList<FSharpExpr>.Empty;
      }
      else if (a.Tag == 11)
      {
        TransExpr.Yield _yield = (TransExpr.Yield) a;
        FSharpList<FSharpVar> yieldedVars = _yield.item;
        // Yield has one child: the expression rebuilt from its yielded variables, handled the same
        // way as Select's into-variables.
        return FSharpList<FSharpExpr>.Cons(ProjectionHelper.rebuildExpr(yieldedVars), FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 12)
      {
        // Tag 12 is likewise childless.
        return FSharpList<FSharpExpr>.Empty;
      }
      else if (a.Tag == 13)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Delete) a)._expr, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 14)
      {
        TransExpr.Create _create = (TransExpr.Create) a;
        
        FSharpVar createdVar = _create._var;
        FSharpExpr properties = _create._properties;
        
        // Create mirrors For: the created variable as a Var expression, then its property
        // expression.
        return FSharpList<FSharpExpr>.Cons(FSharpExpr.Var(createdVar), FSharpList<FSharpExpr>.Cons(properties, FSharpList<FSharpExpr>.Empty));
      }
      else
      {
        // Every tag not tested above, including any value past 14, is cast to Relate; a different
        // case reaching here would throw InvalidCastException.
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Relate) a)._body, FSharpList<FSharpExpr>.Empty);
      }
    }

    /// <summary>
    /// Maps each child expression to a variable set with UsagesSelector, concatenates the sets and
    /// builds one FSharpSet, so a variable found in several children is kept once; a case with no
    /// children gives the empty set.
    /// </summary>
    internal static FSharpSet<FSharpVar> GetVariableSet(TransExpr a) => new FSharpSet<FSharpVar>(SeqModule.Concat<FSharpSet<FSharpVar>, FSharpVar>(ListModule.Map<FSharpExpr, FSharpSet<FSharpVar>>(new QueryTransformer.UsagesSelector(), GetChildExpressions(a))));

    /// <summary>
    /// Builds the quotation (fun v -&gt; mi(builder, &lt;@ e @&gt;)) a, where mi is called
    /// statically with exactly two arguments and e is wrapped by QuoteTyped; this is the shape the
    /// match methods below take apart.
    /// </summary>
    internal static FSharpExpr BuildBuilderApplication(FSharpVar v, MethodInfo mi, FSharpExpr builder, FSharpExpr a, FSharpExpr e) => FSharpExpr.Application(FSharpExpr.Lambda(v, FSharpExpr.Call(mi, FSharpList<FSharpExpr>.Cons(builder, FSharpList<FSharpExpr>.Cons(FSharpExpr.QuoteTyped(e), FSharpList<FSharpExpr>.Empty)))), a);

    [SpecialName]
    internal static FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>> MatchLambdaCallApplication<d>(FSharpExpr expr) where d : FSharpExpr
    {
      // Peels the shape from the outside in: application, then a lambda as the applied function,
      // then a call in the lambda body; any failed pattern falls through to the None result.
      FSharpOption<Tuple<FSharpExpr, FSharpExpr>> application = PatternsModule.ApplicationPattern(expr);
      if (application != null)
      {
        FSharpOption<Tuple<FSharpVar, FSharpExpr>> lambda = PatternsModule.LambdaPattern(application.Value.Item1);
        if (lambda != null)
        {
          FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> call = PatternsModule.CallPattern(lambda.Value.Item2);
          // A null Item1 means the call has no instance target, so only static calls match; a
          // non-null TailOrNull means the argument list is non-empty.
          if (call != null && call.Value.Item1 == null && call.Value.Item3.TailOrNull != null)
          {
            FSharpList<FSharpExpr> args = call.Value.Item3;
            // A second non-null TailOrNull means there are at least two arguments.
            if (args.TailOrNull.TailOrNull != null)
            {
              FSharpList<FSharpExpr> tail = args.TailOrNull;
              FSharpOption<FSharpExpr> quoted = PatternsModule.QuoteTypedPattern(tail.HeadOrDefault);
              // The second argument must be a typed quotation and nothing may follow it, so
              // exactly two arguments match: for mi(builder, <@ x @>) the inner expression is x,
              // while mi(builder, <@ x @>, y) is rejected.
              if (quoted != null && tail.TailOrNull.TailOrNull == null)
              {
                FSharpVar v = lambda.Value.Item1;
                MethodInfo mi = call.Value.Item2;
                FSharpExpr inner = quoted.Value;
                FSharpExpr builder = args.HeadOrDefault;
                FSharpExpr a = application.Value.Item2;
                // Returns the lambda variable, the unquoted inner expression and a closure object
                // constructed from v, mi, builder and the applied argument.
                return FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>>.Some(new Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>(v, inner, new QueryTransformer.ApplicationBuilderClosure<d>(v, mi, builder, a)));
              }
            }
          }
        }
      }
      // A null FSharpOption is F#'s None.
      return (FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>>) null;
    }

    /// <summary>
    /// Same construction as BuildBuilderApplication, producing (fun v -&gt; mi(builder, &lt;@ e
    /// @&gt;)) a.
    /// </summary>
    internal static FSharpExpr BuildCopiedBuilderApplication(FSharpVar v, MethodInfo mi, FSharpExpr builder, FSharpExpr a, FSharpExpr e) => FSharpExpr.Application(FSharpExpr.Lambda(v, FSharpExpr.Call(mi, FSharpList<FSharpExpr>.Cons(builder, FSharpList<FSharpExpr>.Cons(FSharpExpr.QuoteTyped(e), FSharpList<FSharpExpr>.Empty)))), a);

    /// <summary>
    /// Applies the same shape and checks as MatchLambdaCallApplication; only the returned function
    /// object differs, being an ApplicationBuilderAltClosure.
    /// </summary>
    [SpecialName]
    internal static FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>> MatchBuilderLambdaApplication<c>(FSharpExpr expr) where c : FSharpExpr
    {
      FSharpOption<Tuple<FSharpExpr, FSharpExpr>> application = PatternsModule.ApplicationPattern(expr);
      if (application != null)
      {
        FSharpOption<Tuple<FSharpVar, FSharpExpr>> lambda = PatternsModule.LambdaPattern(application.Value.Item1);
        if (lambda != null)
        {
          FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> call = PatternsModule.CallPattern(lambda.Value.Item2);
          if (call != null && call.Value.Item1 == null && call.Value.Item3.TailOrNull != null)
          {
            FSharpList<FSharpExpr> args = call.Value.Item3;
            if (args.TailOrNull.TailOrNull != null)
            {
              FSharpList<FSharpExpr> tail = args.TailOrNull;
              FSharpOption<FSharpExpr> quoted = PatternsModule.QuoteTypedPattern(tail.HeadOrDefault);
              if (quoted != null && tail.TailOrNull.TailOrNull == null)
              {
                FSharpVar v = lambda.Value.Item1;
                MethodInfo mi = call.Value.Item2;
                FSharpExpr inner = quoted.Value;
                FSharpExpr builder = args.HeadOrDefault;
                FSharpExpr a = application.Value.Item2;
                return FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>>.Some(new Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>(v, inner, new QueryTransformer.ApplicationBuilderAltClosure<c>(v, mi, builder, a)));
              }
            }
          }
        }
      }
      return (FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>>) null;
    }

    [SpecialName]
    internal static FSharpOption<b> AsQueryOperator<b>(b expr) where b : FSharpExpr
    {
      // Returns the expression as Some when it matches the shortest path, all shortest paths or
      // Dijkstra pattern, tried in that order and stopping at the first match; otherwise None.
      return QueryOperators.Patterns.TryGetShortestPathArgument((FSharpExpr) expr) != null || QueryOperators.Patterns.TryGetAllShortestPathsArgument((FSharpExpr) expr) != null || QueryOperators.Patterns.TryGetDijkstraArguments((FSharpExpr) expr) != null ? FSharpOption<b>.Some(expr) : (FSharpOption<b>) null;
    }

    [SpecialName]
    internal static FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>> ToSourceChoice(Source source)
    {
      // The first source type that the as-cast accepts decides the result, and the Choice
      // positions do not follow test order: edge is Choice1Of4, vertex Choice2Of4, variable-length
      // edge Choice3Of4 and query Choice4Of4.
      SourceWithContext<Graph, VertexConfiguration> vertexSource = source as SourceWithContext<Graph, VertexConfiguration>;
      if (vertexSource != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice2Of4(vertexSource);
      SourceWithContext<Graph, EdgeConfiguration> edgeSource = source as SourceWithContext<Graph, EdgeConfiguration>;
      if (edgeSource != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice1Of4(edgeSource);
      SourceWithContext<Graph, VariableLengthEdgeConfiguration> variableLengthEdgeSource = source as SourceWithContext<Graph, VariableLengthEdgeConfiguration>;
      if (variableLengthEdgeSource != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice3Of4(variableLengthEdgeSource);
      SourceWithContext<Graph, QueryConfiguration> querySource = source as SourceWithContext<Graph, QueryConfiguration>;
      if (querySource != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice4Of4(querySource);
      // No known source type matched: the message is formatted with %A from the source's runtime
      // type and the source itself, then thrown as a QueryTranslationException with no expression
      // attached.
      FSharpFunc<Type, FSharpFunc<Source, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<Type, FSharpFunc<Source, string>>>((PrintfFormat<FSharpFunc<Type, FSharpFunc<Source, string>>, Unit, string, string>) new PrintfFormat<FSharpFunc<Type, FSharpFunc<Source, string>>, Unit, string, string, Tuple<Type, Source>>("Unknown source %A %A"));
      // A null source passes none of the tests and fails at source.GetType() with
      // NullReferenceException before this exception is built.
      throw new QueryTranslationException(FSharpFunc<Type, Source>.InvokeFast<string>((FSharpFunc<Type, FSharpFunc<Source, string>>) new QueryTransformer.TypeToSourceFormatter(format), source.GetType(), source), (FSharpOption<FSharpExpr>) null);
    }

    [SpecialName]
    internal static FSharpOption<int> TryGetIntConstant(FSharpExpr expr)
    {
      // First form: a union case constructed with exactly one field that is an int constant, so
      // Some 5 gives Some 5; a single non-int field, or more than one field, falls through.
      FSharpOption<Tuple<UnionCaseInfo, FSharpList<FSharpExpr>>> unionCase = PatternsModule.NewUnionCasePattern(expr);
      if (unionCase != null && unionCase.Value.Item2.TailOrNull != null)
      {
        FSharpList<FSharpExpr> fields = unionCase.Value.Item2;
        FSharpOption<Tuple<object, Type>> fieldValue = PatternsModule.ValuePattern(fields.HeadOrDefault);
        if (fieldValue != null && fieldValue.Value.Item1 is int && fields.TailOrNull.TailOrNull == null)
          return FSharpOption<int>.Some((int) fieldValue.Value.Item1);
      }
      // Second form: a bare constant whose boxed value is an int, so Value(3) gives Some 3, while
      // Value(3L) gives None because a boxed long is not an int.
      FSharpOption<Tuple<object, Type>> valueMatch = PatternsModule.ValuePattern(expr);
      if (valueMatch != null)
      {
        object obj = valueMatch.Value.Item1;
        if (obj is int)
          return FSharpOption<int>.Some((int) obj);
      }
      // Any other expression gives None.
      return (FSharpOption<int>) null;
    }

    /// <summary>
    /// Decides whether a collection expression is evaluated now into a concrete source or kept as a
    /// quotation for an unwind source; the optional flag is only forwarded to WrapSource.
    /// </summary>
    internal static TransSource ToTransSource(bool optional, FSharpExpr expr, Unit unitVar)
    {
      FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> option = PatternsModule.PropertyGetPattern(expr);
      // First case: a property read with no index arguments whose declared type is assignable to
      // Source.
      if (option != null && option.Value.Item3.TailOrNull == null && typeof (Source).IsAssignableFrom(option.Value.Item2.PropertyType))
      {
        FSharpOption<FSharpExpr> instanceOpt = option.Value.Item1;
        PropertyInfo p = option.Value.Item2;
        // The whole quotation is evaluated through LeafExpressionConverter, so the property getter
        // runs during translation.
        object obj = LeafExpressionConverter.EvaluateQuotation(expr);
        if (obj is Source)
        {
          Source source = (Source) obj;
          return QueryTransformer.WrapSource(optional, source);
        }
        // A result that is not a Source, including null, raises the formatted failure showing the
        // value with %A; the return is there only to satisfy the type, since the fail call throws.
        return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<object, TransSource>, TransSource>((PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource>) new PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource, object>("Expected Collection to implement ISource, but received '%A'")).Invoke(obj);
      }
      // Second case: any other expression whose static type is assignable to Source is evaluated
      // the same way, with the same failure on a non-Source result.
      if (typeof (Source).IsAssignableFrom(expr.Type))
      {
        object obj = LeafExpressionConverter.EvaluateQuotation(expr);
        if (obj is Source)
        {
          Source source = (Source) obj;
          return QueryTransformer.WrapSource(optional, source);
        }
        return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<object, TransSource>, TransSource>((PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource>) new PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource, object>("Expected Collection to implement ISource, but received '%A'")).Invoke(obj);
      }
      // Every expression whose type is not assignable to Source stays unevaluated and becomes an
      // unwind source.
      return TransSource.NewUnwindSource(expr);
    }
  }
}
