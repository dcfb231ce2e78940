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

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Microsoft.FSharp.Collections.FSharpMap<FSharpVar, Tuple<int, SourceContainer>> EmptyVariableScopes = MapModule.Empty<FSharpVar, Tuple<int, SourceContainer>>();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<Query> EmptyQueries = FSharpList<Query>.Empty;

		/// <summary>
		/// F# represents None as null, so this means no graph is selected.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpOption<Graph> NoGraph = null;

		/// <summary>
		/// A fresh translation starts with no bound variables, read mode All, empty maps and lists,
		/// the empty intermediate query, and the flag false.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharp.Data.AgensGraph.Environment EmptyEnvironment = new FSharp.Data.AgensGraph.Environment(EmptyVariableScopes, SetModule.Empty<FSharpVar>(), NoGraph, EmptyQueries, IntermQueryModule.empty, ReadBehaviour.All, FSharpList<Tuple<AstNode, Variable>>.Empty, MapModule.Empty<FSharpVar, AstNode>(), MapModule.Empty<string, Tuple<Type, object>>(), false, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly GraphQueryBuilder GraphBuilder = new GraphQueryBuilder();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly TableQueryBuilder TableBuilder = new TableQueryBuilder();

		/// <summary>
		/// These five instances are built once and reused, so each property-access pattern is not
		/// allocated again for every match.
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

		/// <summary>
		/// Shared mutable counter for generated ids; it starts at 0 and nothing in this class makes
		/// it thread safe.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int nextId = 0;

		/// <summary>
		/// Equality for query sources under a caller-supplied comparer: true only when obj is a
		/// SourceContainer of the same case whose item1 matches under comp and whose _optional flag
		/// is equal.
		/// </summary>
		internal static bool SourceContainerEquals(SourceContainer @this, object obj, IEqualityComparer comp, Unit unitVar0)
		{
			if (obj is SourceContainer sourceContainer)
			{
				SourceContainer sourceContainer2 = @this;
				// Each case gets a tag (vertex 0, edge 1, variable-length 2) so two different
				// cases are rejected before either side is cast.
				int num = ((sourceContainer2 is SourceContainer.VleSource) ? 2 : ((sourceContainer2 is SourceContainer.EdgeSource) ? 1 : 0));
				SourceContainer sourceContainer3 = sourceContainer;
				int num2 = ((sourceContainer3 is SourceContainer.VleSource) ? 2 : ((sourceContainer3 is SourceContainer.EdgeSource) ? 1 : 0));
				if (num == num2)
				{
					SourceContainer sourceContainer4 = @this;
					// The tags are equal here, so casting obj to this instance's case cannot fail.
					if (!(sourceContainer4 is SourceContainer.VertexSource))
					{
						if (sourceContainer4 is SourceContainer.EdgeSource)
						{
							SourceContainer.EdgeSource edgeSource = (SourceContainer.EdgeSource)@this;
							SourceContainer.EdgeSource edgeSource2 = (SourceContainer.EdgeSource)sourceContainer;
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, edgeSource.item1, edgeSource2.item1) && edgeSource._optional == edgeSource2._optional;
						}
						if (sourceContainer4 is SourceContainer.VleSource)
						{
							SourceContainer.VleSource vleSource = (SourceContainer.VleSource)@this;
							SourceContainer.VleSource vleSource2 = (SourceContainer.VleSource)sourceContainer;
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, vleSource.item1, vleSource2.item1) && vleSource._optional == vleSource2._optional;
						}
					}
					// Reached only for the vertex case; any case that is neither edge nor
					// variable-length gets tag 0 and also lands here, where the cast would throw.
					SourceContainer.VertexSource vertexSource = (SourceContainer.VertexSource)@this;
					SourceContainer.VertexSource vertexSource2 = (SourceContainer.VertexSource)sourceContainer;
					return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, vertexSource.item1, vertexSource2.item1) && vertexSource._optional == vertexSource2._optional;
				}
				return false;
			}
			// A null or non-SourceContainer obj is never equal.
			return false;
		}
	}
}
