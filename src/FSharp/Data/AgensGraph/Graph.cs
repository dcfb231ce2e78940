	/*
	 * Defines three immutable record types: TransContext, Environment (which may embed a
	 * TransContext), and GraphRegistration, which pairs a GraphContextAttribute with a list of
	 * RootConfiguration values. Each record gets its values once through an internal constructor
	 * and exposes them only through read-only properties, so changing a value means building a new
	 * instance. TransContext and Environment provide structural equality and hashing over every
	 * field, in both a comparer-taking IStructuralEquatable form and a plain form. Because
	 * Environment takes part of its identity from its optional TransContext, two environments are
	 * equal only when their contexts are also equal. GraphRegistration has no structural equality
	 * and only adds a structured ToString.
	 */
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Core;
	using Microsoft.FSharp.Quotations;
	using System;
	using System.Collections;

	namespace FSharp.Data.AgensGraph
	{
		/// <summary>
		/// Immutable record of six values keyed on quotation variables. Equality and hashing read
		/// every field, so two instances built from equal collections count as the same context.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
		internal sealed class TransContext : IEquatable<TransContext>, IStructuralEquatable
		{
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpMap<FSharpVar, FSharpVar> aliasMap;

			/// <summary>
			/// An F# Map, so equality compares entries by key and value, not by insertion order.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpMap<FSharpVar, FSharpExpr> exprMap;

			/// <summary>
			/// An F# list, so order and duplicate entries both count when two contexts are
			/// compared.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<FSharpVar> varList;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<FSharpVar> intoVarList;

			/// <summary>
			/// FSharpOption None is represented as null. The generic hash and equality helpers used
			/// below accept that null, so an absent graph needs no special case.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpOption<Graph> optionalGraphHint;

			/// <summary>
			/// Each value pairs a runtime Type with an untyped object. The map itself does not
			/// check that the object is of that Type.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpMap<string, Tuple<Type, Object>> parameterMap;

			/// <summary>
			/// The index in CompilationMapping gives this member's position in the record, which
			/// matches its position in the constructor's argument list (0 to 5 here).
			/// </summary>
			[CompilationMapping(SourceConstructFlags.Field, 0)]
			internal FSharpMap<FSharpVar, FSharpVar> Aliases
			{
				get
				{
					return this.aliasMap;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1)]
			internal FSharpMap<FSharpVar, FSharpExpr> Exprs
			{
				get
				{
					return this.exprMap;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 2)]
			internal FSharpList<FSharpVar> Vars
			{
				get
				{
					return this.varList;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 3)]
			internal FSharpList<FSharpVar> IntoVars
			{
				get
				{
					return this.intoVarList;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 4)]
			internal FSharpOption<Graph> GraphHint
			{
				get
				{
					return this.optionalGraphHint;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 5)]
			internal FSharpMap<string, Tuple<Type, Object>> Parameters
			{
				get
				{
					return this.parameterMap;
				}
			}

			/// <summary>
			/// Stores the arguments without checking them. varList and intoVarList must not be
			/// null, because GetHashCode and the comparer-based Equals call instance methods on
			/// them.
			/// </summary>
			internal TransContext(FSharpMap<FSharpVar, FSharpVar> aliases, FSharpMap<FSharpVar, FSharpExpr> exprs, FSharpList<FSharpVar> vars, FSharpList<FSharpVar> intoVars, FSharpOption<Graph> graphHint, FSharpMap<string, Tuple<Type, Object>> parameters)
			{
				this.aliasMap = aliases;
				this.exprMap = exprs;
				this.varList = vars;
				this.intoVarList = intoVars;
				this.optionalGraphHint = graphHint;
				this.parameterMap = parameters;
			}

			/// <summary>
			/// Uses F# structured formatting with "%+A", so the output lists each named field of
			/// the record rather than the type name alone.
			/// </summary>
			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TransContext, string>>(new PrintfFormat<FSharpFunc<TransContext, string>, Unit, string, string, TransContext>("%+A")).Invoke(this);
			}

			/// <summary>
			/// Folds the six field hashes into one int, starting from 0 and going from the last
			/// field back to the first. The result therefore depends on field order, and reordering
			/// fields changes every hash.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if ((TransContext)this != null)
				{
					int num = 0;
					// Each step adds the constant, the field's hash and a mix of the running
					// value. For example, if num were 64, the mix would be (64<<6) + (64>>2) =
					// 4096 + 16 = 4112.
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<string, Tuple<Type, Object>>>(comp, this.parameterMap) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Graph>>(comp, this.optionalGraphHint) + ((num << 6) + (num >> 2)));
					// Unlike the map and option fields, the lists are hashed through an instance
					// call, so a null list here throws instead of hashing to a value.
					num = -1640531527 + (this.intoVarList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (this.varList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<FSharpVar, FSharpExpr>>(comp, this.exprMap) + ((num << 6) + (num >> 2)));
					// The first field, aliasMap, is mixed in last and its sum is returned
					// directly, without being stored.
					return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<FSharpVar, FSharpVar>>(comp, this.aliasMap) + ((num << 6) + (num >> 2)));
				}
				return 0;
			}

			/// <summary>
			/// Uses F#'s generic equality comparer so the parameterless hash stays consistent with
			/// the structural hash used by F# collections.
			/// </summary>
			public sealed override int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			/// <summary>
			/// Compares field by field in declaration order and stops at the first mismatch. Nested
			/// values are compared through the caller's comparer, so a custom comparer reaches into
			/// the maps, lists and option.
			/// </summary>
			public bool Equals(Object obj, IEqualityComparer comp)
			{
				if ((TransContext)this != null)
				{
					// If obj is null or of another type, the cast gives null and the method
					// returns false.
					TransContext transContext = obj as TransContext;
					if (transContext != null)
					{
						if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<FSharpVar, FSharpVar>>(comp, this.aliasMap, transContext.aliasMap))
						{
							if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<FSharpVar, FSharpExpr>>(comp, this.exprMap, transContext.exprMap))
							{
								FSharpList<FSharpVar> thisList = this.varList;
								FSharpList<FSharpVar> otherList = transContext.varList;
								// Lists are compared through their own Equals overload that takes
								// the comparer, so elements are matched pairwise in order.
								if (thisList.Equals(otherList, comp))
								{
									thisList = this.intoVarList;
									otherList = transContext.intoVarList;
									if (thisList.Equals(otherList, comp))
									{
										// The graph hint is checked before the parameter map. Both
										// must match for a true result.
										return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Graph>>(comp, this.optionalGraphHint, transContext.optionalGraphHint) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<string, Tuple<Type, Object>>>(comp, this.parameterMap, transContext.parameterMap);
									}
									return false;
								}
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return !(obj != null);
			}

			/// <summary>
			/// Typed equality used by IEquatable. It applies F#'s equivalence-relation equality to
			/// every field instead of taking an external comparer, in the same field order as the
			/// comparer-based overload.
			/// </summary>
			public bool Equals(TransContext obj)
			{
				if ((TransContext)this != null)
				{
					if (obj != null)
					{
						if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<FSharpVar, FSharpVar>>(this.aliasMap, obj.aliasMap))
						{
							if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<FSharpVar, FSharpExpr>>(this.exprMap, obj.exprMap))
							{
								if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpVar>>(this.varList, obj.varList))
								{
									if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpVar>>(this.intoVarList, obj.intoVarList))
									{
										// Reached only when aliases, expressions and both variable
										// lists already match.
										return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Graph>>(this.optionalGraphHint, obj.optionalGraphHint) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<string, Tuple<Type, Object>>>(this.parameterMap, obj.parameterMap);
									}
									return false;
								}
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return !(obj != null);
			}

			/// <summary>
			/// Returns false for null or non-TransContext objects, and otherwise defers to the
			/// typed Equals, so Equals(object) and Equals(TransContext) always agree.
			/// </summary>
			public sealed override bool Equals(Object obj)
			{
				TransContext transContext = obj as TransContext;
				return transContext != null && this.Equals(transContext);
			}
		}

		/// <summary>
		/// Immutable record of eleven values. It combines variable sources, a defined-variable set,
		/// queries, a read behaviour, projections, parameters, a delete flag and an optional
		/// TransContext. Equality and hashing cover all eleven.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
		internal sealed class Environment : IEquatable<Environment>, IStructuralEquatable
		{
			/// <summary>
			/// Maps each variable to a pair of an int and a SourceContainer. As an F# Map, it has
			/// at most one entry per variable.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpMap<FSharpVar, Tuple<int, SourceContainer>> sourceMap;

			/// <summary>
			/// An F# Set, so adding a variable twice has no effect and equality ignores insertion
			/// order.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpSet<FSharpVar> definedVarSet;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpOption<Graph> optionalGraph;

			/// <summary>
			/// Order matters: two environments holding the same queries in a different order are
			/// not equal.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<Query> queryList;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal IntermQuery intermQuery;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal ReadBehaviour readMode;

			/// <summary>
			/// A list of pairs. Equality matches pairs position by position, so both the order and
			/// the pairing of AstNode with Variable count.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<Tuple<AstNode, Variable>> projectionPairs;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpMap<FSharpVar, AstNode> patternRecordMap;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpMap<string, Tuple<Type, Object>> parameterMap;

			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal bool isDeleteFlag;

			/// <summary>
			/// The embedded context is compared and hashed with the rest, so a change to any
			/// TransContext field also changes the Environment's equality and hash.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpOption<TransContext> optionalContext;

			[CompilationMapping(SourceConstructFlags.Field, 0)]
			internal FSharpMap<FSharpVar, Tuple<int, SourceContainer>> Sources
			{
				get
				{
					return this.sourceMap;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1)]
			internal FSharpSet<FSharpVar> Defined
			{
				get
				{
					return this.definedVarSet;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 2)]
			internal FSharpOption<Graph> Graph
			{
				get
				{
					return this.optionalGraph;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 3)]
			internal FSharpList<Query> Queries
			{
				get
				{
					return this.queryList;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 4)]
			internal IntermQuery Query
			{
				get
				{
					return this.intermQuery;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 5)]
			internal ReadBehaviour ReadBehaviour
			{
				get
				{
					return this.readMode;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 6)]
			internal FSharpList<Tuple<AstNode, Variable>> ProjectionMapping
			{
				get
				{
					return this.projectionPairs;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 7)]
			internal FSharpMap<FSharpVar, AstNode> PatternRecordMapping
			{
				get
				{
					return this.patternRecordMap;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 8)]
			internal FSharpMap<string, Tuple<Type, Object>> Parameters
			{
				get
				{
					return this.parameterMap;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 9)]
			internal bool IsDelete
			{
				get
				{
					return this.isDeleteFlag;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 10)]
			internal FSharpOption<TransContext> Context
			{
				get
				{
					return this.optionalContext;
				}
			}

			/// <summary>
			/// Stores all eleven arguments as given. queries, query, readBehaviour and
			/// projectionMapping must be non-null, because hashing and comparer-based equality call
			/// methods on them directly.
			/// </summary>
			internal Environment(FSharpMap<FSharpVar, Tuple<int, SourceContainer>> sources, FSharpSet<FSharpVar> defined, FSharpOption<Graph> graph, FSharpList<Query> queries, IntermQuery query, ReadBehaviour readBehaviour, FSharpList<Tuple<AstNode, Variable>> projectionMapping, FSharpMap<FSharpVar, AstNode> patternRecordMapping, FSharpMap<string, Tuple<Type, Object>> parameters, bool isDelete, FSharpOption<TransContext> context)
			{
				this.sourceMap = sources;
				this.definedVarSet = defined;
				this.optionalGraph = graph;
				this.queryList = queries;
				this.intermQuery = query;
				this.readMode = readBehaviour;
				this.projectionPairs = projectionMapping;
				this.patternRecordMap = patternRecordMapping;
				this.parameterMap = parameters;
				this.isDeleteFlag = isDelete;
				this.optionalContext = context;
			}

			/// <summary>
			/// Structured "%+A" output also prints the nested TransContext through its own record
			/// formatting when it is present.
			/// </summary>
			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Environment, string>>(new PrintfFormat<FSharpFunc<Environment, string>, Unit, string, string, Environment>("%+A")).Invoke(this);
			}

			/// <summary>
			/// Uses the same fold as TransContext, going from the last field (context) back to the
			/// first (sources), so the sources map has the final influence on the result.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if ((Environment)this != null)
				{
					int num = 0;
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<TransContext>>(comp, this.optionalContext) + ((num << 6) + (num >> 2)));
					// The bool is turned into 1 for true and 0 for false before mixing, so the
					// delete flag changes the hash.
					num = -1640531527 + ((int)((!this.isDeleteFlag)?0:1) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<string, Tuple<Type, Object>>>(comp, this.parameterMap) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<FSharpVar, AstNode>>(comp, this.patternRecordMap) + ((num << 6) + (num >> 2)));
					// These four fields are hashed through instance calls, unlike the option, set
					// and map fields, which go through the generic helper that also handles null.
					num = -1640531527 + (this.projectionPairs.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (this.readMode.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (this.intermQuery.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (this.queryList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Graph>>(comp, this.optionalGraph) + ((num << 6) + (num >> 2)));
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<FSharpVar>>(comp, this.definedVarSet) + ((num << 6) + (num >> 2)));
					// Mixes in the first field, sourceMap, and returns the sum directly as the
					// final hash.
					return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<FSharpVar, Tuple<int, SourceContainer>>>(comp, this.sourceMap) + ((num << 6) + (num >> 2)));
				}
				return 0;
			}

			/// <summary>
			/// Pairs with Equals(object) for use as a dictionary or set key, and uses F#'s generic
			/// equality comparer.
			/// </summary>
			public sealed override int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			/// <summary>
			/// Checks the eleven fields in declaration order and returns false at the first
			/// difference, so cheap early mismatches skip comparing the later, deeper structures.
			/// </summary>
			public bool Equals(Object obj, IEqualityComparer comp)
			{
				if ((Environment)this != null)
				{
					Environment environment = obj as Environment;
					if (environment != null)
					{
						if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<FSharpVar, Tuple<int, SourceContainer>>>(comp, this.sourceMap, environment.sourceMap))
						{
							if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<FSharpVar>>(comp, this.definedVarSet, environment.definedVarSet))
							{
								if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Graph>>(comp, this.optionalGraph, environment.optionalGraph))
								{
									FSharpList<Query> thisQueries = this.queryList;
									FSharpList<Query> otherQueries = environment.queryList;
									// From this point, queries, intermQuery, readMode and
									// projections use their own comparer-taking Equals overloads,
									// so the caller's comparer still reaches nested values.
									if (thisQueries.Equals(otherQueries, comp))
									{
										IntermQuery thisIntermQuery = this.intermQuery;
										IntermQuery otherIntermQuery = environment.intermQuery;
										if (thisIntermQuery.Equals(otherIntermQuery, comp))
										{
											ReadBehaviour thisReadMode = this.readMode;
											ReadBehaviour otherReadMode = environment.readMode;
											if (thisReadMode.Equals(otherReadMode, comp))
											{
												FSharpList<Tuple<AstNode, Variable>> thisProjections = this.projectionPairs;
												FSharpList<Tuple<AstNode, Variable>> otherProjections = environment.projectionPairs;
												if (thisProjections.Equals(otherProjections, comp))
												{
													if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<FSharpVar, AstNode>>(comp, this.patternRecordMap, environment.patternRecordMap))
													{
														if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<string, Tuple<Type, Object>>>(comp, this.parameterMap, environment.parameterMap))
														{
															// The delete flag is compared as a plain bool before
															// the optional context, which can be the most costly
															// comparison because it recurses into a whole
															// TransContext.
															if (this.isDeleteFlag == environment.isDeleteFlag)
															{
																return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<TransContext>>(comp, this.optionalContext, environment.optionalContext);
															}
															return false;
														}
														return false;
													}
													return false;
												}
												return false;
											}
											return false;
										}
										return false;
									}
									return false;
								}
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return !(obj != null);
			}

			/// <summary>
			/// Typed equality using F#'s equivalence-relation semantics for the collections and
			/// options. It follows the same field order as the comparer-based overload.
			/// </summary>
			public bool Equals(Environment obj)
			{
				if ((Environment)this != null)
				{
					if (obj != null)
					{
						if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<FSharpVar, Tuple<int, SourceContainer>>>(this.sourceMap, obj.sourceMap))
						{
							if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<FSharpVar>>(this.definedVarSet, obj.definedVarSet))
							{
								if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Graph>>(this.optionalGraph, obj.optionalGraph))
								{
									if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Query>>(this.queryList, obj.queryList))
									{
										// intermQuery and readMode use their own parameterless
										// Equals rather than the generic helper, so these two
										// fields must be non-null on this instance.
										if (this.intermQuery.Equals(obj.intermQuery))
										{
											if (this.readMode.Equals(obj.readMode))
											{
												if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<AstNode, Variable>>>(this.projectionPairs, obj.projectionPairs))
												{
													if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<FSharpVar, AstNode>>(this.patternRecordMap, obj.patternRecordMap))
													{
														if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<string, Tuple<Type, Object>>>(this.parameterMap, obj.parameterMap))
														{
															if (this.isDeleteFlag == obj.isDeleteFlag)
															{
																return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<TransContext>>(this.optionalContext, obj.optionalContext);
															}
															return false;
														}
														return false;
													}
													return false;
												}
												return false;
											}
											return false;
										}
										return false;
									}
									return false;
								}
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return !(obj != null);
			}

			/// <summary>
			/// Non-Environment or null arguments give false. Everything else goes through the typed
			/// Equals, so both overloads agree.
			/// </summary>
			public sealed override bool Equals(Object obj)
			{
				Environment environment = obj as Environment;
				return environment != null && this.Equals(environment);
			}
		}

		/// <summary>
		/// NoEquality and NoComparison keep structural equality off this record in F#. It has no
		/// Equals or GetHashCode overrides, so instances compare by reference.
		/// </summary>
		[Serializable]
		[NoEquality]
		[NoComparison]
		[CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
		internal sealed class GraphRegistration
		{
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal GraphContextAttribute graphContextAttr;

			/// <summary>
			/// An F# list, so configurations keep the order in which they were given to the
			/// constructor.
			/// </summary>
			[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<RootConfiguration> rootConfigList;

			[CompilationMapping(SourceConstructFlags.Field, 0)]
			internal GraphContextAttribute Attribute
			{
				get
				{
					return this.graphContextAttr;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1)]
			internal FSharpList<RootConfiguration> Configurations
			{
				get
				{
					return this.rootConfigList;
				}
			}

			/// <summary>
			/// Stores both values unchecked and does not copy the list.
			/// </summary>
			internal GraphRegistration(GraphContextAttribute attribute, FSharpList<RootConfiguration> configurations)
			{
				this.graphContextAttr = attribute;
				this.rootConfigList = configurations;
			}

			/// <summary>
			/// Prints the attribute and the configuration list in F# structured form. This is the
			/// only member beyond the constructor and the two getters.
			/// </summary>
			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GraphRegistration, string>>(new PrintfFormat<FSharpFunc<GraphRegistration, string>, Unit, string, string, GraphRegistration>("%+A")).Invoke(this);
			}
		}
	}
