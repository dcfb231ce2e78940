/*
 * Models the source of a translated query step as an F# union with five cases. The cases are an
 * inline list of TransExpr, a query expression, a path expression, a graph SourceContainer and an
 * unwind expression. Each case is a nested subclass holding one item and passes a fixed tag from 0
 * to 4 to the base constructor. Factories, Is* tests, hashing and equality all switch on that tag,
 * so the tag must always match the subclass. Debugger proxies expose each case's item while the
 * raw fields stay hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;

namespace FSharp.Data.AgensGraph
{
	[
		CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation),
		Serializable,
		StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto),
		RequireQualifiedAccess,
		DebuggerDisplay("{__DebugDisplay(),nq}")
	]
	internal abstract class TransSource : IEquatable<TransSource>, IStructuralEquatable
	{
		/// <summary>
		/// Case with tag 0, carrying a list of translated expressions directly rather than an
		/// expression to be evaluated.
		/// </summary>
		[DebuggerTypeProxy(typeof(TransSource.InlineSourceDebugView))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		[Serializable]
		internal class InlineSource : TransSource
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpList<TransExpr> item;

			[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
			internal FSharpList<TransExpr> Item
			{
				get
				{
					return this.item;
				}
			}

			/// <summary>
			/// Passing 0 to the base ties this subclass to tag 0; the casts in GetHashCode and
			/// Equals rely on that pairing.
			/// </summary>
			internal InlineSource(FSharpList<TransExpr> item)
				: base(0)
			{
				this.item = item;
			}
		}

		/// <summary>
		/// Case with tag 1, wrapping a quotation expression.
		/// </summary>
		[DebuggerTypeProxy(typeof(TransSource.QuerySourceDebugView))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		[Serializable]
		internal class QuerySource : TransSource
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpExpr item;

			[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
			internal FSharpExpr Item
			{
				get
				{
					return this.item;
				}
			}

			internal QuerySource(FSharpExpr item)
				: base(1)
			{
				this.item = item;
			}
		}

		/// <summary>
		/// Case with tag 2. It has the same payload type as QuerySource and UnwindSource, so only
		/// the tag tells these cases apart.
		/// </summary>
		[DebuggerTypeProxy(typeof(TransSource.PathSourceDebugView))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		[Serializable]
		internal class PathSource : TransSource
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpExpr item;

			[CompilationMapping(SourceConstructFlags.Field, 2, 0)]
			internal FSharpExpr Item
			{
				get
				{
					return this.item;
				}
			}

			internal PathSource(FSharpExpr item)
				: base(2)
			{
				this.item = item;
			}
		}

		/// <summary>
		/// Case with tag 3, the only case whose payload is a SourceContainer rather than an
		/// expression or list.
		/// </summary>
		[DebuggerTypeProxy(typeof(TransSource.GraphSourceDebugView))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		[Serializable]
		internal class GraphSource : TransSource
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly SourceContainer item;

			[CompilationMapping(SourceConstructFlags.Field, 3, 0)]
			internal SourceContainer Item
			{
				get
				{
					return this.item;
				}
			}

			internal GraphSource(SourceContainer item)
				: base(3)
			{
				this.item = item;
			}
		}

		/// <summary>
		/// Case with tag 4, wrapping a quotation expression like QuerySource and PathSource.
		/// </summary>
		[DebuggerTypeProxy(typeof(TransSource.UnwindSourceDebugView))]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[SpecialName]
		[Serializable]
		internal class UnwindSource : TransSource
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly FSharpExpr item;

			[CompilationMapping(SourceConstructFlags.Field, 4, 0)]
			internal FSharpExpr Item
			{
				get
				{
					return this.item;
				}
			}

			internal UnwindSource(FSharpExpr item)
				: base(4)
			{
				this.item = item;
			}
		}

		/// <summary>
		/// Case discriminator fixed at construction. Every switch below treats values outside 0 to
		/// 4 as no match.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int _tag;

		/// <summary>
		/// Factories return the base type, so callers build cases without naming the nested
		/// subclasses.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
		internal static TransSource NewInlineSource(FSharpList<TransExpr> item)
		{
			return new TransSource.InlineSource(item);
		}

		/// <summary>
		/// Each Is* test compares Tag with its case number instead of testing the runtime type.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsInlineSource
		{
			[DebuggerNonUserCode]
			get
			{
				return this.Tag == 0;
			}
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
		internal static TransSource NewQuerySource(FSharpExpr item)
		{
			return new TransSource.QuerySource(item);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsQuerySource
		{
			[DebuggerNonUserCode]
			get
			{
				return this.Tag == 1;
			}
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
		internal static TransSource NewPathSource(FSharpExpr item)
		{
			return new TransSource.PathSource(item);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsPathSource
		{
			[DebuggerNonUserCode]
			get
			{
				return this.Tag == 2;
			}
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 3)]
		internal static TransSource NewGraphSource(SourceContainer item)
		{
			return new TransSource.GraphSource(item);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsGraphSource
		{
			[DebuggerNonUserCode]
			get
			{
				return this.Tag == 3;
			}
		}

		[CompilationMapping(SourceConstructFlags.UnionCase, 4)]
		internal static TransSource NewUnwindSource(FSharpExpr item)
		{
			return new TransSource.UnwindSource(item);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsUnwindSource
		{
			[DebuggerNonUserCode]
			get
			{
				return this.Tag == 4;
			}
		}

		/// <summary>
		/// Debugger proxy for InlineSource, showing the item through a public property while the
		/// wrapped instance stays hidden; the four proxies below follow the same pattern.
		/// </summary>
		[SpecialName]
		internal class InlineSourceDebugView
		{
			[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
			[DebuggerNonUserCode]
			public FSharpList<TransExpr> Item
			{
				get
				{
					return this._obj.item;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal TransSource.InlineSource _obj;

			[DebuggerNonUserCode]
			public InlineSourceDebugView(TransSource.InlineSource obj)
			{
				this._obj = obj;
			}
		}

		[SpecialName]
		internal class QuerySourceDebugView
		{
			[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
			[DebuggerNonUserCode]
			public FSharpExpr Item
			{
				get
				{
					return this._obj.item;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal TransSource.QuerySource _obj;

			[DebuggerNonUserCode]
			public QuerySourceDebugView(TransSource.QuerySource obj)
			{
				this._obj = obj;
			}
		}

		[SpecialName]
		internal class PathSourceDebugView
		{
			[CompilationMapping(SourceConstructFlags.Field, 2, 0)]
			[DebuggerNonUserCode]
			public FSharpExpr Item
			{
				get
				{
					return this._obj.item;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal TransSource.PathSource _obj;

			[DebuggerNonUserCode]
			public PathSourceDebugView(TransSource.PathSource obj)
			{
				this._obj = obj;
			}
		}

		[SpecialName]
		internal class GraphSourceDebugView
		{
			[CompilationMapping(SourceConstructFlags.Field, 3, 0)]
			[DebuggerNonUserCode]
			public SourceContainer Item
			{
				get
				{
					return this._obj.item;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal TransSource.GraphSource _obj;

			[DebuggerNonUserCode]
			public GraphSourceDebugView(TransSource.GraphSource obj)
			{
				this._obj = obj;
			}
		}

		[SpecialName]
		internal class UnwindSourceDebugView
		{
			[CompilationMapping(SourceConstructFlags.Field, 4, 0)]
			[DebuggerNonUserCode]
			public FSharpExpr Item
			{
				get
				{
					return this._obj.item;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal TransSource.UnwindSource _obj;

			[DebuggerNonUserCode]
			public UnwindSourceDebugView(TransSource.UnwindSource obj)
			{
				this._obj = obj;
			}
		}

		/// <summary>
		/// Only the nested case constructors call this, each with its own constant tag.
		/// </summary>
		[DebuggerNonUserCode]
		internal TransSource(int _tag)
		{
			this._tag = _tag;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int Tag
		{
			[DebuggerNonUserCode]
			get
			{
				return this._tag;
			}
		}

		[DebuggerNonUserCode]
		[SpecialName]
		internal object __DebugDisplay()
		{
			// Used by the DebuggerDisplay attributes. It applies %+A with an added 0.8 width and
			// precision specifier, unlike ToString.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TransSource, string>>(new PrintfFormat<FSharpFunc<TransSource, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}

		public override string ToString()
		{
			// The %+A format prints the case name and its item, and the + flag includes non-public
			// members.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TransSource, string>>(new PrintfFormat<FSharpFunc<TransSource, string>, Unit, string, string, TransSource>("%+A")).Invoke(this);
		}

		public int GetHashCode(IEqualityComparer comp)
		{
			if (this != null)
			{
				int num = 0;
				// Each case seeds num with its tag before mixing in the item hash. Items of equal
				// value in different cases therefore hash differently: the tag adds 0, 64, 128,
				// 192 or 257 for tags 0 to 4.
				switch (this.Tag)
				{
				case 0:
				{
					TransSource.InlineSource inlineSource = (TransSource.InlineSource)this;
					num = 0;
					// For tag 0, (0 << 6) + (0 >> 2) is 0, so the result is the constant plus the
					// list hash taken with the same comparer.
					num = -1640531527 + (inlineSource.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					return num;
				}
				case 1:
				{
					TransSource.QuerySource querySource = (TransSource.QuerySource)this;
					num = 1;
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpExpr>(comp, querySource.item) + ((num << 6) + (num >> 2)));
					return num;
				}
				case 2:
				{
					TransSource.PathSource pathSource = (TransSource.PathSource)this;
					num = 2;
					// Worked value for tag 2: (2 << 6) + (2 >> 2) = 128 + 0, so the hash is the
					// constant plus the expression hash plus 128.
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpExpr>(comp, pathSource.item) + ((num << 6) + (num >> 2)));
					return num;
				}
				case 3:
				{
					TransSource.GraphSource graphSource = (TransSource.GraphSource)this;
					num = 3;
					// The SourceContainer payload hashes itself with the supplied comparer,
					// keeping this case consistent with the comparer-based Equals.
					num = -1640531527 + (graphSource.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
					return num;
				}
				case 4:
				{
					TransSource.UnwindSource unwindSource = (TransSource.UnwindSource)this;
					num = 4;
					// For tag 4, (4 << 6) + (4 >> 2) = 256 + 1, which adds 257.
					num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpExpr>(comp, unwindSource.item) + ((num << 6) + (num >> 2)));
					return num;
				}
				}
				// Reached only for a tag outside 0 to 4, where the hash is just that tag.
				return num;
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
				TransSource transSource = obj as TransSource;
				if (transSource != null)
				{
					int num = this._tag;
					int num2 = transSource._tag;
					// Tags must match before any cast. A PathSource and a QuerySource holding the
					// same expression are therefore unequal, and the downcasts below cannot fail.
					if (num == num2)
					{
						switch (this.Tag)
						{
						case 0:
						{
							TransSource.InlineSource inlineSource = (TransSource.InlineSource)this;
							TransSource.InlineSource inlineSource2 = (TransSource.InlineSource)transSource;
							FSharpList<TransExpr> left = inlineSource.item;
							FSharpList<TransExpr> right = inlineSource2.item;
							// The lists compare through their own structural equality using the
							// caller's comparer, so elements follow that comparer's rules.
							return left.Equals(right, comp);
						}
						case 1:
						{
							TransSource.QuerySource querySource = (TransSource.QuerySource)this;
							TransSource.QuerySource querySource2 = (TransSource.QuerySource)transSource;
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpExpr>(comp, querySource.item, querySource2.item);
						}
						case 2:
						{
							TransSource.PathSource pathSource = (TransSource.PathSource)this;
							TransSource.PathSource pathSource2 = (TransSource.PathSource)transSource;
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpExpr>(comp, pathSource.item, pathSource2.item);
						}
						case 3:
						{
							TransSource.GraphSource graphSource = (TransSource.GraphSource)this;
							TransSource.GraphSource graphSource2 = (TransSource.GraphSource)transSource;
							SourceContainer left2 = graphSource.item;
							SourceContainer right2 = graphSource2.item;
							// SourceContainer equality is delegated with the same comparer,
							// mirroring its comparer-based hash.
							return left2.Equals(right2, comp);
						}
						case 4:
						{
							TransSource.UnwindSource unwindSource = (TransSource.UnwindSource)this;
							TransSource.UnwindSource unwindSource2 = (TransSource.UnwindSource)transSource;
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpExpr>(comp, unwindSource.item, unwindSource2.item);
						}
						}
					}
					// Reached when the tags differ or when a tag falls outside the known cases.
					return false;
				}
				return false;
			}
			return obj == null;
		}

		public bool Equals(TransSource obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					int num = this._tag;
					int num2 = obj._tag;
					if (num == num2)
					{
						switch (this.Tag)
						{
						case 0:
						{
							TransSource.InlineSource inlineSource = (TransSource.InlineSource)this;
							TransSource.InlineSource inlineSource2 = (TransSource.InlineSource)obj;
							// This overload uses F# ER equality on the payloads instead of a
							// caller-supplied comparer.
							return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<TransExpr>>(inlineSource.item, inlineSource2.item);
						}
						case 1:
						{
							TransSource.QuerySource querySource = (TransSource.QuerySource)this;
							TransSource.QuerySource querySource2 = (TransSource.QuerySource)obj;
							return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpExpr>(querySource.item, querySource2.item);
						}
						case 2:
						{
							TransSource.PathSource pathSource = (TransSource.PathSource)this;
							TransSource.PathSource pathSource2 = (TransSource.PathSource)obj;
							return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpExpr>(pathSource.item, pathSource2.item);
						}
						case 3:
						{
							TransSource.GraphSource graphSource = (TransSource.GraphSource)this;
							TransSource.GraphSource graphSource2 = (TransSource.GraphSource)obj;
							// Here the graph payload uses its own typed Equals rather than the ER
							// intrinsic applied to the other cases.
							return graphSource.item.Equals(graphSource2.item);
						}
						case 4:
						{
							TransSource.UnwindSource unwindSource = (TransSource.UnwindSource)this;
							TransSource.UnwindSource unwindSource2 = (TransSource.UnwindSource)obj;
							return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpExpr>(unwindSource.item, unwindSource2.item);
						}
						}
					}
					// Differing tags mean different cases, so the instances are never equal
					// regardless of payload.
					return false;
				}
				return false;
			}
			return obj == null;
		}

		public sealed override bool Equals(object obj)
		{
			// A null or any non-TransSource argument is unequal; otherwise the typed overload
			// applies the tag check and payload comparison.
			TransSource transSource = obj as TransSource;
			if (transSource != null)
			{
				return this.Equals(transSource);
			}
			return false;
		}
	}
}
