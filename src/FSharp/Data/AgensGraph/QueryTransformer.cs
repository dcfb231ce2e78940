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
    /// Lists the expressions a step reads, so that variable usage can be computed from them. Tags
    /// 10 and 12 contribute nothing. Any tag not matched above is cast to Relate.
    /// </summary>
    internal static FSharpList<FSharpExpr> GetChildExpressions(TransExpr a)
    {
      if (a.Tag == 0)
      {
        TransExpr.For _for = (TransExpr.For) a;
        
        // The loop variable is wrapped as a Var expression so that it appears in the usage set
        // even when the body never reads it.
        FSharpVar loopVar2 = _for.item2;
        FSharpExpr expr = _for.item3;
        
        return FSharpList<FSharpExpr>.Cons(FSharpExpr.Var(loopVar2), FSharpList<FSharpExpr>.Cons(expr, FSharpList<FSharpExpr>.Empty));
      }
      else if (a.Tag == 2)
      {
        TransExpr.Select _select = (TransExpr.Select) a;
        
        FSharpExpr body = _select._body;
        
        FSharpList<FSharpVar> intoVars = _select._intoVars;
        
        // The into-variables are added as one retupled expression, so they count as used by the
        // Select step.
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
        TransExpr.Set _set = (TransExpr.Set) a;
        
        FSharpExpr keyExpr = _set._keyExpr;
        FSharpExpr valueExpr = _set._valueExpr;
        
        return FSharpList<FSharpExpr>.Cons(keyExpr, FSharpList<FSharpExpr>.Cons(valueExpr, FSharpList<FSharpExpr>.Empty));
      }
      else if (a.Tag == 10)
      {
        return FSharpList<FSharpExpr>.Empty;
      }
      else if (a.Tag == 11)
      {
        TransExpr.Yield _yield = (TransExpr.Yield) a;
        FSharpList<FSharpVar> item = _yield.item;
        return FSharpList<FSharpExpr>.Cons(ProjectionHelper.rebuildExpr(item), FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 12)
      {
        return FSharpList<FSharpExpr>.Empty;
      }
      else if (a.Tag == 13)
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Delete) a)._expr, FSharpList<FSharpExpr>.Empty);
      }
      else if (a.Tag == 14)
      {
        TransExpr.Create _create = (TransExpr.Create) a;
        
        FSharpVar loopVar2 = _create._var;
        FSharpExpr properties = _create._properties;
        
        return FSharpList<FSharpExpr>.Cons(FSharpExpr.Var(loopVar2), FSharpList<FSharpExpr>.Cons(properties, FSharpList<FSharpExpr>.Empty));
      }
      else
      {
        return FSharpList<FSharpExpr>.Cons(((TransExpr.Relate) a)._body, FSharpList<FSharpExpr>.Empty);
      }
    }

    /// <summary>
    /// Unions the free-variable usages of all child expressions. A variable used by several
    /// children appears once, and a step with no children yields the empty set.
    /// </summary>
    internal static FSharpSet<FSharpVar> GetVariableSet(TransExpr a) => new FSharpSet<FSharpVar>(SeqModule.Concat<FSharpSet<FSharpVar>, FSharpVar>(ListModule.Map<FSharpExpr, FSharpSet<FSharpVar>>(new QueryTransformer.UsagesSelector(), GetChildExpressions(a))));

    /// <summary>
    /// Rebuilds `(fun v -&gt; mi(builder, &lt;@ e @&gt;)) a`, quoting e again as a typed quotation
    /// so the call gets the same argument shape it had when matched.
    /// </summary>
    internal static FSharpExpr BuildBuilderApplication(FSharpVar v, MethodInfo mi, FSharpExpr builder, FSharpExpr a, FSharpExpr e) => FSharpExpr.Application(FSharpExpr.Lambda(v, FSharpExpr.Call(mi, FSharpList<FSharpExpr>.Cons(builder, FSharpList<FSharpExpr>.Cons(FSharpExpr.QuoteTyped(e), FSharpList<FSharpExpr>.Empty)))), a);

    [SpecialName]
    internal static FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>> MatchLambdaCallApplication<d>(FSharpExpr _arg4) where d : FSharpExpr
    {
      FSharpOption<Tuple<FSharpExpr, FSharpExpr>> option1 = PatternsModule.ApplicationPattern(_arg4);
      if (option1 != null)
      {
        FSharpOption<Tuple<FSharpVar, FSharpExpr>> option2 = PatternsModule.LambdaPattern(option1.Value.Item1);
        if (option2 != null)
        {
          FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> option3 = PatternsModule.CallPattern(option2.Value.Item2);
          // A null instance means a static call. A non-null tail means the call has at least two
          // arguments.
          if (option3 != null && option3.Value.Item1 == null && option3.Value.Item3.TailOrNull != null)
          {
            FSharpList<FSharpExpr> args = option3.Value.Item3;
            if (args.TailOrNull.TailOrNull != null)
            {
              FSharpList<FSharpExpr> tail = args.TailOrNull;
              FSharpOption<FSharpExpr> option4 = PatternsModule.QuoteTypedPattern(tail.HeadOrDefault);
              // The argument list must end right after the quotation, so calls with a third
              // argument do not match.
              if (option4 != null && tail.TailOrNull.TailOrNull == null)
              {
                FSharpVar v = option2.Value.Item1;
                MethodInfo mi = option3.Value.Item2;
                FSharpExpr inner = option4.Value;
                FSharpExpr builder = args.HeadOrDefault;
                FSharpExpr a = option1.Value.Item2;
                return FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>>.Some(new Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>(v, inner, new QueryTransformer.ApplicationBuilderClosure<d>(v, mi, builder, a)));
              }
            }
          }
        }
      }
      return (FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<d, FSharpExpr>>>) null;
    }

    internal static FSharpExpr BuildCopiedBuilderApplication(FSharpVar v, MethodInfo mi, FSharpExpr builder, FSharpExpr a, FSharpExpr e) => FSharpExpr.Application(FSharpExpr.Lambda(v, FSharpExpr.Call(mi, FSharpList<FSharpExpr>.Cons(builder, FSharpList<FSharpExpr>.Cons(FSharpExpr.QuoteTyped(e), FSharpList<FSharpExpr>.Empty)))), a);

    [SpecialName]
    internal static FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>> MatchBuilderLambdaApplication<c>(FSharpExpr _arg5) where c : FSharpExpr
    {
      FSharpOption<Tuple<FSharpExpr, FSharpExpr>> option1 = PatternsModule.ApplicationPattern(_arg5);
      if (option1 != null)
      {
        FSharpOption<Tuple<FSharpVar, FSharpExpr>> option2 = PatternsModule.LambdaPattern(option1.Value.Item1);
        if (option2 != null)
        {
          FSharpOption<Tuple<FSharpOption<FSharpExpr>, MethodInfo, FSharpList<FSharpExpr>>> option3 = PatternsModule.CallPattern(option2.Value.Item2);
          if (option3 != null && option3.Value.Item1 == null && option3.Value.Item3.TailOrNull != null)
          {
            FSharpList<FSharpExpr> args = option3.Value.Item3;
            if (args.TailOrNull.TailOrNull != null)
            {
              FSharpList<FSharpExpr> tail = args.TailOrNull;
              FSharpOption<FSharpExpr> option4 = PatternsModule.QuoteTypedPattern(tail.HeadOrDefault);
              if (option4 != null && tail.TailOrNull.TailOrNull == null)
              {
                FSharpVar v = option2.Value.Item1;
                MethodInfo mi = option3.Value.Item2;
                FSharpExpr inner = option4.Value;
                FSharpExpr builder = args.HeadOrDefault;
                FSharpExpr a = option1.Value.Item2;
                return FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>>.Some(new Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>(v, inner, new QueryTransformer.ApplicationBuilderAltClosure<c>(v, mi, builder, a)));
              }
            }
          }
        }
      }
      return (FSharpOption<Tuple<FSharpVar, FSharpExpr, FSharpFunc<c, FSharpExpr>>>) null;
    }

    [SpecialName]
    internal static FSharpOption<b> AsQueryOperator<b>(b _arg6) where b : FSharpExpr
    {
      // Returns the expression unchanged when it is a shortest-path, all-shortest-paths or
      // Dijkstra operator call, and None otherwise.
      return QueryOperators.Patterns.TryGetShortestPathArgument((FSharpExpr) _arg6) != null || QueryOperators.Patterns.TryGetAllShortestPathsArgument((FSharpExpr) _arg6) != null || QueryOperators.Patterns.TryGetDijkstraArguments((FSharpExpr) _arg6) != null ? FSharpOption<b>.Some(_arg6) : (FSharpOption<b>) null;
    }

    [SpecialName]
    internal static FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>> ToSourceChoice(Source source)
    {
      SourceWithContext<Graph, VertexConfiguration> sourceWithContext1 = source as SourceWithContext<Graph, VertexConfiguration>;
      if (sourceWithContext1 != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice2Of4(sourceWithContext1);
      SourceWithContext<Graph, EdgeConfiguration> sourceWithContext2 = source as SourceWithContext<Graph, EdgeConfiguration>;
      if (sourceWithContext2 != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice1Of4(sourceWithContext2);
      SourceWithContext<Graph, VariableLengthEdgeConfiguration> sourceWithContext3 = source as SourceWithContext<Graph, VariableLengthEdgeConfiguration>;
      if (sourceWithContext3 != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice3Of4(sourceWithContext3);
      SourceWithContext<Graph, QueryConfiguration> sourceWithContext4 = source as SourceWithContext<Graph, QueryConfiguration>;
      if (sourceWithContext4 != null)
        return FSharpChoice<SourceWithContext<Graph, EdgeConfiguration>, SourceWithContext<Graph, VertexConfiguration>, SourceWithContext<Graph, VariableLengthEdgeConfiguration>, SourceWithContext<Graph, QueryConfiguration>>.NewChoice4Of4(sourceWithContext4);
      Source p2 = source;
      FSharpFunc<Type, FSharpFunc<Source, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<Type, FSharpFunc<Source, string>>>((PrintfFormat<FSharpFunc<Type, FSharpFunc<Source, string>>, Unit, string, string>) new PrintfFormat<FSharpFunc<Type, FSharpFunc<Source, string>>, Unit, string, string, Tuple<Type, Source>>("Unknown source %A %A"));
      // A source of any other kind is reported with its runtime type and value, and with no
      // expression attached.
      throw new QueryTranslationException(FSharpFunc<Type, Source>.InvokeFast<string>((FSharpFunc<Type, FSharpFunc<Source, string>>) new QueryTransformer.TypeToSourceFormatter(format), p2.GetType(), p2), (FSharpOption<FSharpExpr>) null);
    }

    [SpecialName]
    internal static FSharpOption<int> TryGetIntConstant(FSharpExpr _arg7)
    {
      FSharpOption<Tuple<UnionCaseInfo, FSharpList<FSharpExpr>>> option1 = PatternsModule.NewUnionCasePattern(_arg7);
      if (option1 != null && option1.Value.Item2.TailOrNull != null)
      {
        FSharpList<FSharpExpr> fsharpList = option1.Value.Item2;
        FSharpOption<Tuple<object, Type>> option2 = PatternsModule.ValuePattern(fsharpList.HeadOrDefault);
        if (option2 != null && option2.Value.Item1 is int && fsharpList.TailOrNull.TailOrNull == null)
          return FSharpOption<int>.Some((int) option2.Value.Item1);
      }
      FSharpOption<Tuple<object, Type>> option3 = PatternsModule.ValuePattern(_arg7);
      if (option3 != null)
      {
        object obj = option3.Value.Item1;
        if (obj is int)
          return FSharpOption<int>.Some((int) obj);
      }
      return (FSharpOption<int>) null;
    }

    internal static TransSource ToTransSource(bool optional, FSharpExpr _arg8, Unit unitVar)
    {
      FSharpOption<Tuple<FSharpOption<FSharpExpr>, PropertyInfo, FSharpList<FSharpExpr>>> option = PatternsModule.PropertyGetPattern(_arg8);
      // An empty argument list excludes indexed properties.
      if (option != null && option.Value.Item3.TailOrNull == null && typeof (Source).IsAssignableFrom(option.Value.Item2.PropertyType))
      {
        FSharpOption<FSharpExpr> instanceOpt = option.Value.Item1;
        PropertyInfo p = option.Value.Item2;
        FSharpExpr _arg = _arg8;
        object obj1 = LeafExpressionConverter.EvaluateQuotation(_arg);
        if (obj1 is Source)
        {
          Source p1 = (Source) obj1;
          return QueryTransformer.WrapSource(optional, p1);
        }
        object p3 = obj1;
        // Fails with an exception showing the value. A null result also lands here, because `is
        // Source` is false for null.
        return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<object, TransSource>, TransSource>((PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource>) new PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource, object>("Expected Collection to implement ISource, but received '%A'")).Invoke(p3);
      }
      // Any other expression of Source type, such as a local value or a method call, is evaluated
      // the same way.
      if (typeof (Source).IsAssignableFrom(_arg8.Type))
      {
        object obj = LeafExpressionConverter.EvaluateQuotation(_arg8);
        if (obj is Source)
        {
          Source p = (Source) obj;
          return QueryTransformer.WrapSource(optional, p);
        }
        object p1 = obj;
        return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<object, TransSource>, TransSource>((PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource>) new PrintfFormat<FSharpFunc<object, TransSource>, Unit, string, TransSource, object>("Expected Collection to implement ISource, but received '%A'")).Invoke(p1);
      }
      // Expressions not of Source type are kept unevaluated and treated as a list to unwind.
      return TransSource.NewUnwindSource(_arg8);
    }
  }
}
