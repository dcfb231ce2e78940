/*
 * Holds an intermediate query as an F# record of three parts: a prefix string, a list of Clause
 * values and a list of TransExpr projections. The constructor sets all three, and no member here
 * changes them afterwards. Equality and hashing are structural over the three parts, so instances
 * built from equal parts compare equal and hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace FSharp.Data.AgensGraph
{
	[
		CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation),
		Serializable
	]
	internal sealed class IntermQuery : IEquatable<IntermQuery>, IStructuralEquatable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string queryPrefix;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpList<Clause> queryClauses;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpList<TransExpr> queryProjections;

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		internal string Prefix
		{
			get
			{
				return this.queryPrefix;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 1)]
		internal FSharpList<Clause> Clauses
		{
			get
			{
				return this.queryClauses;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 2)]
		internal FSharpList<TransExpr> Projections
		{
			get
			{
				return this.queryProjections;
			}
		}

		internal IntermQuery(string prefix, FSharpList<Clause> clauses, FSharpList<TransExpr> projections)
		{
			this.queryPrefix = prefix;
			this.queryClauses = clauses;
			this.queryProjections = projections;
		}

		public override string ToString()
		{
			// The %+A format prints the record structurally, and the + flag includes the
			// non-public fields, so nested Clause and TransExpr values are formatted too.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<IntermQuery, string>>(new PrintfFormat<FSharpFunc<IntermQuery, string>, Unit, string, string, IntermQuery>("%+A")).Invoke(this);
		}

		public int GetHashCode(IEqualityComparer comp)
		{
			if (this != null)
			{
				int i = 0;
				// Fields are mixed in reverse declaration order: projections, then clauses, then
				// prefix. Each step adds the constant, the field hash and (i << 6) + (i >> 2).
				// With i = 0 the first step gives the constant plus the projections hash.
				i = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<TransExpr>>(comp, this.queryProjections) + ((i << 6) + (i >> 2)));
				i = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<Clause>>(comp, this.queryClauses) + ((i << 6) + (i >> 2)));
				// The prefix is hashed with string.GetHashCode rather than the comparer. A null
				// prefix counts as 0, which stays consistent with string.Equals treating two nulls
				// as equal.
				string str = this.queryPrefix;
				int num = -1640531527;
				int hashCode;
				if (str == null)
				{
					hashCode = 0;
				}
				else
				{
					hashCode = str.GetHashCode();
				}
				return num + (hashCode + ((i << 6) + (i >> 2)));
			}
			return 0;
		}

		public sealed override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		public bool Equals(object obj, IEqualityComparer comp)
		{
			if (this != null)
			{
				IntermQuery intermQuery = obj as IntermQuery;
				if (intermQuery != null)
				{
					// string.Equals compares ordinally, and this cheap prefix test runs before the
					// list comparisons.
					if (string.Equals(this.queryPrefix, intermQuery.queryPrefix))
					{
						if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<Clause>>(comp, this.queryClauses, intermQuery.queryClauses))
						{
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<TransExpr>>(comp, this.queryProjections, intermQuery.queryProjections);
						}
						return false;
					}
					return false;
				}
				return false;
			}
			return !(obj != null);
		}

		public bool Equals(IntermQuery obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					if (string.Equals(this.queryPrefix, obj.queryPrefix))
					{
						// Unlike the comparer overload, this compares the lists with F# ER
						// equality, under which NaN equals itself.
						if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Clause>>(this.queryClauses, obj.queryClauses))
						{
							return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<TransExpr>>(this.queryProjections, obj.queryProjections);
						}
						return false;
					}
					return false;
				}
				return false;
			}
			return !(obj != null);
		}

		public sealed override bool Equals(object obj)
		{
			// A null or any non-IntermQuery argument is unequal; otherwise the typed overload
			// decides.
			IntermQuery intermQuery = obj as IntermQuery;
			if (intermQuery != null)
			{
				return this.Equals(intermQuery);
			}
			return false;
		}
	}
}
