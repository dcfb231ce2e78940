/*
 * Supplies shared starting values and one equality routine for turning F# quotation expressions
 * into AgensGraph queries. An empty query, empty collections, a null graph option and two builders
 * are kept as static fields, and the empty environment is assembled from several of them. Five F#
 * function objects test an expression against property patterns. SourceContainerEquals compares
 * two source containers by case, then by payload and optional flag.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using FSharp.Data.AgensGraph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace AgensGraphHelpers
{
	internal static class TranslationState
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly IntermQuery EmptyQuery = new IntermQuery("", ListModule.Empty<Clause>(), ListModule.Empty<TransExpr>());

		/// <summary>
		/// Empty map keyed by quotation variable; each value pairs an int with the SourceContainer
		/// the variable is bound to.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Microsoft.FSharp.Collections.FSharpMap<FSharpVar, Tuple<int, SourceContainer>> EmptyVariableScopes = MapModule.Empty<FSharpVar, Tuple<int, SourceContainer>>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<Query> EmptyQueries = FSharpList<Query>.Empty;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpOption<Graph> NoGraph = null;

		/// <summary>
		/// Static fields initialize in textual order, so EmptyVariableScopes, NoGraph and
		/// EmptyQueries must stay declared above this line, or they would still be null when the
		/// environment is built.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharp.Data.AgensGraph.Environment EmptyEnvironment = new FSharp.Data.AgensGraph.Environment(EmptyVariableScopes, SetModule.Empty<FSharpVar>(), NoGraph, EmptyQueries, IntermQueryModule.empty, ReadBehaviour.All, FSharpList<Tuple<AstNode, Variable>>.Empty, MapModule.Empty<FSharpVar, AstNode>(), MapModule.Empty<string, Tuple<Type, object>>(), false, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly GraphQueryBuilder GraphBuilder = new GraphQueryBuilder();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly TableQueryBuilder TableBuilder = new TableQueryBuilder();

		/// <summary>
		/// Each matcher returns an option holding the inner expression and the matched property, or
		/// None when the pattern does not apply.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> FirstPropertyMatcher = new QueryTransformer.PropertyPatternA();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> SecondPropertyMatcher = new QueryTransformer.PropertyPatternB();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> ThirdPropertyMatcher = new QueryTransformer.PropertyPatternC();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> FourthPropertyMatcher = new QueryTransformer.PropertyPatternD();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<FSharpExpr, FSharpOption<Tuple<FSharpExpr, PropertyInfo>>> FifthPropertyMatcher = new QueryTransformer.PropertyPatternE();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int nextId = 0;

		/// <summary>
		/// Returns false when obj is not a SourceContainer or is a different case. Otherwise it
		/// compares item1 through comp's generic equality and then requires equal _optional flags.
		/// </summary>
		internal static bool SourceContainerEquals(SourceContainer @this, object obj, IEqualityComparer comp, Unit unitVar)
		{
			if (obj is SourceContainer other)
			{
				// Maps the case to a number: VleSource is 2, EdgeSource is 1, and any other case
				// is 0.
				int thisTag = ((@this is SourceContainer.VleSource) ? 2 : ((@this is SourceContainer.EdgeSource) ? 1 : 0));
				int otherTag = ((other is SourceContainer.VleSource) ? 2 : ((other is SourceContainer.EdgeSource) ? 1 : 0));
				if (thisTag == otherTag)
				{
					if (!(@this is SourceContainer.VertexSource))
					{
						if (@this is SourceContainer.EdgeSource)
						{
							SourceContainer.EdgeSource edgeSource = (SourceContainer.EdgeSource)@this;
							SourceContainer.EdgeSource otherEdgeSource = (SourceContainer.EdgeSource)other;
							// For example, EdgeSource(x, true) against EdgeSource(x, false) gives
							// equal tags of 1 and equal item1, but the flags differ, so the result
							// is false.
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, edgeSource.item1, otherEdgeSource.item1) && edgeSource._optional == otherEdgeSource._optional;
						}
						if (@this is SourceContainer.VleSource)
						{
							SourceContainer.VleSource vleSource = (SourceContainer.VleSource)@this;
							SourceContainer.VleSource otherVleSource = (SourceContainer.VleSource)other;
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, vleSource.item1, otherVleSource.item1) && vleSource._optional == otherVleSource._optional;
						}
					}
					// Reached only when both sides have tag 0.
					SourceContainer.VertexSource vertexSource = (SourceContainer.VertexSource)@this;
					SourceContainer.VertexSource otherVertexSource = (SourceContainer.VertexSource)other;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, vertexSource.item1, otherVertexSource.item1) && vertexSource._optional == otherVertexSource._optional;
				}
				return false;
			}
			return false;
		}
	}
}
