/*
 * Recognizes F# quotation shapes and turns query sources into graph MATCH clauses during query
 * translation. The usage-pairing helpers tag an expression with the set of variables it uses.
 * partition splits a list of translated items into query parts. mkMatchClause picks a vertex or
 * edge pattern from a source container and passes it to mkVertexMatchClause or mkEdgeMatchClause.
 * The TryMatch helpers each return Some on a recognized shape and null (None) otherwise, so
 * callers can chain them as active-pattern-style tests. The five property-pattern getters hand
 * back matchers held by AgensGraphHelpers.TranslationState, so every caller shares the same
 * matcher instances.
 */
using System;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace FSharp.Data.AgensGraph
{
  internal static partial class QueryTransformer
  {
    internal static FSharpSet<FSharpVar> usagesInAggregateFunction(FSharpExpr expr)
    {
      // The collector is a curried function taking an accumulator list, a flag and the expression;
      // it starts from an empty list with the flag false.
      FSharpFunc<FSharpList<FSharpVar>, FSharpFunc<bool, FSharpFunc<FSharpExpr, FSharpList<FSharpVar>>>> loop = new QueryTransformer.AggregateUsageCollector();
      var found = FSharpFunc<FSharpList<FSharpVar>, bool>.InvokeFast(loop, FSharpList<FSharpVar>.Empty, false).Invoke(expr);
      // Building a set drops duplicate variables, so a variable used in several aggregate calls
      // appears only once.
      return new FSharpSet<FSharpVar>(found);
    }
    internal static Tuple<FSharpExpr, FSharpSet<FSharpVar>> PairWithUsages(FSharpExpr expr)
    {
      return new Tuple<FSharpExpr, FSharpSet<FSharpVar>>(expr, usages(expr));
    }
    internal static Tuple<FSharpExpr, FSharpSet<FSharpVar>> PairWithPathUsages(FSharpExpr expr)
    {
      return new Tuple<FSharpExpr, FSharpSet<FSharpVar>>(expr, usagesInPathFunction(expr));
    }
    internal static Tuple<FSharpExpr, FSharpSet<FSharpVar>> PairWithAggregateUsages(FSharpExpr expr)
    {
      return new Tuple<FSharpExpr, FSharpSet<FSharpVar>>(expr, usagesInAggregateFunction(expr));
    }
    /// <summary>
    /// Folds PartitionFolder over the reversed input, starting from no pending item, an empty
    /// current part and no finished parts. The unfinished current part is then consed onto the
    /// finished parts and filtered with HasTailPredicate. Each part is reversed with ListReverser,
    /// and then the outer list is reversed, so both the parts and their items come out in the same
    /// orientation as the fold's output flipped back.
    /// </summary>
    internal static FSharpList<FSharpList<TransExpr>> partition(FSharpList<TransExpr> translatedItems)
    {
      var matchValue = ListModule.Fold<TransExpr, Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>>(new QueryTransformer.PartitionFolder(), new Tuple<FSharpOption<TransExpr>, FSharpList<TransExpr>, FSharpList<FSharpList<TransExpr>>>(null, FSharpList<TransExpr>.Empty, FSharpList<FSharpList<TransExpr>>.Empty), ListModule.Reverse<TransExpr>(translatedItems));
      var queryParts = matchValue.Item3;
      var currentPart = matchValue.Item2;
      return ListModule.Reverse<FSharpList<TransExpr>>(ListModule.Map<FSharpList<TransExpr>, FSharpList<TransExpr>>(new QueryTransformer.ListReverser(), ListModule.Filter<FSharpList<TransExpr>>(new QueryTransformer.HasTailPredicate(), FSharpList<FSharpList<TransExpr>>.Cons(currentPart, queryParts))));
    }
    internal static MatchClause mkVertexMatchClause(Variable @var, Graph graph, VertexConfiguration config)
    {
      // GetLabel maps the configuration name to its label; the label's Name, not config.Name, is
      // written into the pattern.
      var tableAlias = graph.GetLabel(config.Name);
      PatternExpr expr;
      var labelName = LabelName.NewLabelName(tableAlias.Name);
      PatternElement element = null;
      // A single vertex node bound to the variable, with no property map (the third argument is
      // None).
      element = PatternElement.NewVertexPattern(FSharpOption<LabelName>.Some(labelName), FSharpOption<AstNode>.Some(@var), null);
      expr = new PatternExpr(FSharpList<PatternElement>.Cons(element, FSharpList<PatternElement>.Empty));
      FSharpOption<bool> optional = null;
      // optional is always None here, so DefaultArg yields false and the clause is a plain,
      // non-optional MATCH.
      return new MatchClause(Microsoft.FSharp.Core.Operators.DefaultArg<bool>(optional, false), expr);
    }
    /// <summary>
    /// Converts the configuration's range into the AST edge length. Exact carries one hop count;
    /// every other case is cast to Range and its min and max are copied in the same order.
    /// </summary>
    internal static EdgeLength mkRange(EdgeRange edgeRange)
    {
      if (edgeRange is EdgeRange.Exact)
      {
        var hops = ((EdgeRange.Exact)edgeRange)._hops;
        return EdgeLength.NewExact(hops);
      }
      var range = (EdgeRange.Range)edgeRange;
      var max = range._max;
      var min = range._min;
      return EdgeLength.NewRange(min, max);
    }
    /// <summary>
    /// Builds one chain (start)-[var]-(end) in which only the edge is bound to the variable. The
    /// endpoint vertices get their labels from the start and end vertex configurations but have no
    /// variable or properties.
    /// </summary>
    internal static MatchClause mkEdgeMatchClause(Variable @var, Graph graph, EdgeConfiguration config, FSharpOption<EdgeRange> range)
    {
      var startAlias = graph.GetLabel(config.StartVertexConfiguration.Name);
      var endAlias = graph.GetLabel(config.EndVertexConfiguration.Name);
      var edgeAlias = graph.GetLabel(config.Name);
      var labelName = LabelName.NewLabelName(startAlias.Name);
      var head = PatternElement.NewVertexPattern(FSharpOption<LabelName>.Some(labelName), null, null);
      labelName = LabelName.NewLabelName(endAlias.Name);
      var last = PatternElement.NewVertexPattern(FSharpOption<LabelName>.Some(labelName), null, null);
      // A bidirectional configuration yields an unbound direction so the edge matches either way;
      // otherwise it matches start to end only.
      var direction = config.Bidirectional ? EdgeDirection.Unbound : EdgeDirection.Outbound;
      labelName = LabelName.NewLabelName(edgeAlias.Name);
      // When range is None the edge gets no length and matches one hop. Some(range) becomes a
      // variable-length edge through EdgeRangeConverter.
      var mid = PatternElement.NewEdgePattern(FSharpOption<LabelName>.Some(labelName), FSharpOption<AstNode>.Some(@var), null, direction, OptionModule.Map<EdgeRange, EdgeLength>(new QueryTransformer.EdgeRangeConverter(), range));
      PatternExpr expr;
      // Chains nest to the right: head, then (mid, last).
      var element = PatternElement.NewPatternChain(head, PatternElement.NewPatternChain(mid, last));
      expr = new PatternExpr(FSharpList<PatternElement>.Cons(element, FSharpList<PatternElement>.Empty));
      FSharpOption<bool> optional = null;
      return new MatchClause(Microsoft.FSharp.Core.Operators.DefaultArg<bool>(optional, false), expr);
    }
    /// <summary>
    /// Dispatches on the source case. EdgeSource gives an edge pattern without a length. VleSource
    /// gives an edge pattern with the range from its configuration. Anything else is cast to
    /// VertexSource. In every case the quotation variable's name becomes the pattern variable.
    /// </summary>
    internal static Clause mkMatchClause(FSharpVar @var, SourceContainer source)
    {
      if (!(source is SourceContainer.EdgeSource)) {
        if (!(source is SourceContainer.VleSource)) {
          var vertexSource = (SourceContainer.VertexSource)source;
          var vertexConfig = vertexSource.item1;
          var vertexVar = Variable.NewVariable(@var.Name);
          return mkVertexMatchClause(vertexVar, vertexConfig.Context, vertexConfig.Configuration);
        }
      }
      else {
        var edgeSource = (SourceContainer.EdgeSource)source;
        var edgeConfig = edgeSource.item1;
        var edgeVar = Variable.NewVariable(@var.Name);
        return mkEdgeMatchClause(edgeVar, edgeConfig.Context, edgeConfig.Configuration, null);
      }
      var vleSource = (SourceContainer.VleSource)source;
      var vleConfig = vleSource.item1;
      var vleVar = Variable.NewVariable(@var.Name);
      var edgeRange = vleConfig.Configuration.Range;
      FSharpOption<EdgeRange> range = FSharpOption<EdgeRange>.Some(edgeRange);
      return mkEdgeMatchClause(vleVar, vleConfig.Context, vleConfig.Configuration, range);
    }
    internal static FSharpOption<Unit> TryMatchGraphIdType(Type ty)
    {
      // Exact type equality, so only GraphId itself matches, not a derived or wrapping type.
      if (ty == typeof(GraphId)) {
        return FSharpOption<Unit>.Some(null);
      }
      return null;
    }
    internal static FSharpOption<Unit> TryMatchScalarType(Type ty)
    {
      // Short-circuits on the first check that returns Some; the result only says whether the type
      // is scalar, not which check accepted it.
      if (bhc(ty) != null || TryMatchGraphIdType(ty) != null || bhd(ty) != null) {
        return FSharpOption<Unit>.Some(null);
      }
      return null;
    }
    /// <summary>
    /// Each of the five getters returns a matcher from an expression to an optional pair of the
    /// target expression and the PropertyInfo found.
    /// </summary>
    internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> ReadPropertyPattern {
      get {
        return AgensGraphHelpers.TranslationState.FirstPropertyMatcher;
      }
    }
    internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> WritePropertyPattern {
      get {
        return AgensGraphHelpers.TranslationState.SecondPropertyMatcher;
      }
    }
    internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> StaticPropertyPattern {
      get {
        return AgensGraphHelpers.TranslationState.ThirdPropertyMatcher;
      }
    }
    internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> IndexedPropertyPattern {
      get {
        return AgensGraphHelpers.TranslationState.FourthPropertyMatcher;
      }
    }
    internal static FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> NestedPropertyPattern {
      get {
        return AgensGraphHelpers.TranslationState.FifthPropertyMatcher;
      }
    }
    /// <summary>
    /// Matches only a union-case construction with exactly two arguments, a UInt16 literal followed
    /// by a UInt64 literal, whose case name is "GraphId". For example, NewUnionCase(GraphId, [3us;
    /// 42UL]) gives Some(GraphId(3, 42)). Only the case name is checked, not its declaring type.
    /// </summary>
    internal static FSharpOption<GraphId> TryMatchGraphIdCase(FSharpExpr expr)
    {
      FSharpOption<Tuple<UnionCaseInfo, FSharpList<FSharpExpr>>> matchValue = PatternsModule.NewUnionCasePattern(expr);
      if (matchValue != null) {
        // A non-null tail means the argument list is non-empty.
        if (matchValue.Value.Item2.TailOrNull != null) {
          var items = matchValue.Value.Item2;
          var i = DerivedPatternsModule.UInt16Pattern(items.HeadOrDefault);
          if (i != null) {
            // At least two arguments must exist before the second is read.
            if (items.TailOrNull.TailOrNull != null) {
              var rest = items.TailOrNull;
              var x = DerivedPatternsModule.UInt64Pattern(rest.HeadOrDefault);
              if (x != null) {
                // The second argument's tail must be the empty list, so a third argument rejects
                // the match.
                if (rest.TailOrNull.TailOrNull == null) {
                  var caseInfo = matchValue.Value.Item1;
                  if (String.Equals(caseInfo.Name, "GraphId")) {
                    return FSharpOption<GraphId>.Some(GraphId.NewGraphId(i.Value, x.Value));
                  }
                }
              }
            }
          }
        }
      }
      return null;
    }
    /// <summary>
    /// True when ty is any constructed FSharpOption type. For example, FSharpOption&lt;int&gt;
    /// gives true, while int and List&lt;int&gt; give false because their generic definitions
    /// differ or they are not generic.
    /// </summary>
    internal static bool isOptionDef(Type ty)
    {
      if (ty.IsGenericType) {
        var def = ty.GetGenericTypeDefinition();
        Type baseDef = typeof(FSharpOption<object>);
        if (IntrospectionExtensions.GetTypeInfo(baseDef).IsGenericType)
        {
          // Reduces FSharpOption<object> to its open definition so it can be compared with the
          // definition of ty.
          var tt = baseDef.GetGenericTypeDefinition();
          if (def == tt) {
            return true;
          } 
          return false;
        }
        if (def == baseDef) {
          return true;
        } 
        return false;
      }
      return false;
    }
    /// <summary>
    /// Matches any construction of an option case and returns its argument expressions: one for
    /// Some and none for None.
    /// </summary>
    internal static FSharpOption<FSharpList<FSharpExpr>> TryMatchOptionCaseArgs(FSharpExpr expr)
    {
      FSharpOption<Tuple<UnionCaseInfo, FSharpList<FSharpExpr>>> matchValue = PatternsModule.NewUnionCasePattern(expr);
      if (matchValue != null) {
        var caseInfo = matchValue.Value.Item1;
        if (isOptionDef(caseInfo.DeclaringType)) {
          var xs = matchValue.Value.Item2;
          return FSharpOption<FSharpList<FSharpExpr>>.Some(xs);
        }
      }
      return null;
    }
    internal static FSharpOption<FSharpExpr> TryMatchOptionCallFirst(FSharpExpr expr)
    {
      // Rebuilds a serialized quotation template on every call and tests expr against that
      // specific call. The type array lists the types the serialized data refers to.
      var matchValue = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(AgensGraphHelpers.TranslationState), new Type[]{typeof(FSharpOption<>), typeof(object), typeof(OptionModule), typeof(Tuple<,>), typeof(string), typeof(Tuple<,,,,>), typeof(int)}, new Type[0], new FSharpExpr[0], new byte[]{1, 6, 111, 112, 116, 105, 111, 110, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 6, 73, 115, 83, 111, 109, 101, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 80, 47, 85, 115, 101, 114, 115, 47, 100, 101, 118, 101, 108, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 81, 117, 101, 114, 121, 46, 102, 115, 0, 128, 201, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 1, 1, 2, 3, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 134, 2, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 134, 2, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 40, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0})).Invoke(expr);
      if (matchValue != null) {
        // Item3 holds the call's arguments, and exactly one is required; that argument is
        // returned.
        if (matchValue.Value.Item3.TailOrNull != null) {
          var tail = matchValue.Value.Item3;
          if (tail.TailOrNull.TailOrNull == null) {
            var e = tail.HeadOrDefault;
            return FSharpOption<FSharpExpr>.Some(e);
          }
        }
      }
      return null;
    }
    internal static FSharpOption<FSharpExpr> TryMatchOptionCallSecond(FSharpExpr expr)
    {
      // Same shape as TryMatchOptionCallFirst but against a different serialized call template; it
      // also returns the call's single argument.
      var matchValue = DerivedPatternsModule.SpecificCallPattern(FSharpExpr.Deserialize40(typeof(AgensGraphHelpers.TranslationState), new Type[]{typeof(FSharpOption<>), typeof(object), typeof(OptionModule), typeof(Tuple<,>), typeof(string), typeof(Tuple<,,,,>), typeof(int)}, new Type[0], new FSharpExpr[0], new byte[]{1, 6, 111, 112, 116, 105, 111, 110, 1, 1, 48, 1, 0, 1, 1, 49, 1, 1, 50, 1, 6, 73, 115, 78, 111, 110, 101, 1, 1, 51, 1, 1, 52, 1, 1, 53, 1, 1, 54, 1, 10, 68, 101, 98, 117, 103, 82, 97, 110, 103, 101, 1, 80, 47, 85, 115, 101, 114, 115, 47, 100, 101, 118, 101, 108, 47, 119, 111, 114, 107, 47, 111, 115, 115, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 115, 114, 99, 47, 70, 83, 104, 97, 114, 112, 46, 68, 97, 116, 97, 46, 65, 103, 101, 110, 115, 71, 114, 97, 112, 104, 47, 81, 117, 101, 114, 121, 46, 102, 115, 0, 128, 201, 5, 2, 0, 1, 2, 1, 2, 1, 1, 2, 3, 2, 0, 0, 0, 0, 1, 4, 2, 5, 0, 1, 1, 2, 3, 2, 0, 0, 1, 1, 0, 0, 1, 0, 8, 1, 1, 2, 6, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 0, 1, 0, 12, 10, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 8, 1, 1, 2, 8, 2, 1, 1, 2, 7, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 12, 11, 1, 1, 2, 7, 2, 0, 0, 0, 1, 0, 20, 134, 9, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 27, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 134, 9, 1, 1, 2, 9, 2, 0, 0, 0, 1, 0, 20, 40, 1, 1, 2, 9, 2, 0, 0, 0, 0, 0, 0})).Invoke(expr);
      if (matchValue != null) {
        if (matchValue.Value.Item3.TailOrNull != null) {
          var tail = matchValue.Value.Item3;
          if (tail.TailOrNull.TailOrNull == null) {
            var e = tail.HeadOrDefault;
            return FSharpOption<FSharpExpr>.Some(e);
          }
        }
      }
      return null;
    }
    /// <summary>
    /// Matches a union-case test for a case named "Some" on an option type and returns the
    /// expression under test. Both the name and the option check must pass.
    /// </summary>
    internal static FSharpOption<FSharpExpr> TryMatchSomeCase(FSharpExpr expr)
    {
      FSharpOption<Tuple<FSharpExpr, UnionCaseInfo>> matchValue = PatternsModule.UnionCaseTestPattern(expr);
      if (matchValue != null) {
        var caseInfo = matchValue.Value.Item2;
        var ty = caseInfo.DeclaringType;
        var name = caseInfo.Name;
        if (String.Equals(name, "Some")) {
          if (isOptionDef(ty)) {
            var e = matchValue.Value.Item1;
            return FSharpOption<FSharpExpr>.Some(e);
          }
        }
      }
      return null;
    }
    /// <summary>
    /// Mirrors TryMatchSomeCase for a test of the "None" case, again returning the tested
    /// expression rather than a boolean.
    /// </summary>
    internal static FSharpOption<FSharpExpr> TryMatchNoneCase(FSharpExpr expr)
    {
      FSharpOption<Tuple<FSharpExpr, UnionCaseInfo>> matchValue = PatternsModule.UnionCaseTestPattern(expr);
      if (matchValue != null) {
        var caseInfo = matchValue.Value.Item2;
        var ty = caseInfo.DeclaringType;
        var name = caseInfo.Name;
        if (String.Equals(name, "None")) {
          if (isOptionDef(ty)) {
            var e = matchValue.Value.Item1;
            return FSharpOption<FSharpExpr>.Some(e);
          }
        }
      }
      return null;
    }
  }
}
