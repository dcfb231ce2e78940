/*
 * Models a projection clause as a two-case union: a return case holding one Projection, or a with
 * case holding a Projection and a Query. The abstract base offers static factories, case tests and
 * a numeric Tag, and the nested case classes hold the data behind internal fields. Equality and
 * hashing first establish which case an instance is, then compare or fold in that case's fields.
 * Printing for both cases goes through one printer. Debugger proxy classes show each case's fields
 * under their public names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ProjectionClause : IEquatable<ProjectionClause>, IStructuralEquatable, Clause
    {
        /// <summary>
        /// Internal, so only types in this assembly, such as the two nested cases, can derive;
        /// outside callers build values through NewReturnClause or NewWithClause.
        /// </summary>
        [DebuggerNonUserCode()]
        internal ProjectionClause()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public bool IsReturnClause { get { return this is ReturnClause; } }

        
        /// <summary>
        /// Factory for case 0; the result is typed as the base so callers branch on Tag or the Is
        /// properties.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ProjectionClause NewReturnClause(Projection item)
        {
            return new ReturnClause(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public bool IsWithClause { get { return this is WithClause; } }

        
        /// <summary>
        /// Factory for case 1, storing the projection as item1 and the query as item2.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ProjectionClause NewWithClause(Projection item1, Query item2)
        {
            return new WithClause(item1, item2);
        }
        
        
        /// <summary>
        /// Every instance that is not a WithClause reports 0, so ReturnClause is 0 and WithClause
        /// is 1, matching the case indices in the CompilationMapping attributes.
        /// </summary>
        [DebuggerNonUserCode()]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag { get { if (this is WithClause) { return (int)1; } return (int)0; } }


        /// <summary>
        /// Called by the DebuggerDisplay attributes on this type and on both cases; the nq
        /// specifier drops the surrounding quotes in the debugger window.
        /// </summary>
        [SpecialName, DebuggerNonUserCode()]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ProjectionClause,string>,Unit,string,string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
          // Goes through F# %+A formatting rather than AstNode.Print.
          return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ProjectionClause,string>,Unit,string,string,ProjectionClause>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // The case picks the seed: WithClause starts from 1 and ReturnClause from 0, so
                // the case is mixed into the hash as well as the fields.
                if (this is WithClause)
                {
                    WithClause obj = (WithClause)this;
                    num = 1;
                    // For a WithClause num becomes 2 * -1640531527 + hash(item2), then (1 + num) *
                    // -1640531527 + hash(item1); item2 is folded in before item1.
                    num = (1 + num) * (int)-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Query>(comp, obj.item2);
                    num = (1 + num) * (int)-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Projection>(comp, obj.item1);
                return num;
                }

                // Any instance that is not a WithClause is cast to ReturnClause here; with num at
                // 0 the result is -1640531527 plus the item's hash under comp.
                ReturnClause obj2 = (ReturnClause)this;
                num = 0;
                num = (1 + num) * (int)-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Projection>(comp, obj2.item);
                return num;
            }

            return 0;
        }
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (!(obj is ProjectionClause)) { return false; }
                ProjectionClause obj2 = (ProjectionClause)obj;
                // A case mismatch returns false before any cast, so the casts below only run on
                // pairs of the same case.
                if ((this is WithClause ? 1 : 0) == ((obj2 is WithClause) ? 1 : 0))
                {
                    if (this is WithClause)
                    {
                        WithClause l = (WithClause)this;
                        WithClause r = (WithClause)obj2;
                        // item1 is compared first and item2 only when item1 matches, both through
                        // comp.
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Projection>(comp, l.item1, r.item1)){
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Query>(comp, l.item2, r.item2);
                        }
                        return false;
                    }
                    else
                    {
                        ReturnClause l = (ReturnClause)this;
                        ReturnClause r = (ReturnClause)obj2;
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Projection>(comp, l.item, r.item);
                    }
                }
                return false;
            }
            return obj == null;
        }
        void AstNode.Print(StringBuilder builder, FSharpOption<PrintOptions> options){
            // One printer serves both cases; it receives this value, the builder and the options,
            // and runs when the delayed item is invoked with that builder.
            SB two = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.ProjectionClausePrinter(this, builder, options));
            two.item.Invoke(builder);
        }
        public bool Equals(ProjectionClause obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Same case-first order as the comparer overload, but fields are compared with
                    // F# generic equality instead of a supplied comparer.
                    if ((this is WithClause ? 1 : 0) == ((obj is WithClause) ? 1 : 0))
                    {
                        if (this is WithClause)
                        {
                            WithClause l = (WithClause)this;
                            WithClause r = (WithClause)obj;
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Projection>(l.item1, r.item1))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Query>(l.item2, r.item2);
                            }
                            return false;
                        }
                        else
                        {
                            ReturnClause l = (ReturnClause)this;
                            ReturnClause r = (ReturnClause)obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Projection>(l.item, r.item);
                        }
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }
        public sealed override bool Equals(object obj)
        {
            // Null or a non-ProjectionClause argument gives false, so the typed overload never
            // receives an unrelated type.
            ProjectionClause objTyped = obj as ProjectionClause;
            if (objTyped != null)
            {
                return Equals(objTyped);
            }
            return false;
        }
        /// <summary>
        /// Case 0, holding one Projection; its constructor is internal, so outside code creates it
        /// through NewReturnClause.
        /// </summary>
        [Serializable()]
        [SpecialName()]
        [DebuggerTypeProxy(typeof(ReturnClauseDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ReturnClause : ProjectionClause
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Projection item;
            [DebuggerNonUserCode()]
            internal ReturnClause(Projection item) {
                this.item = item;
            }

      
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Projection Item{[DebuggerNonUserCode()]get {return this.item;}}
        }


        /// <summary>
        /// Case 1, holding a Projection in item1 and a Query in item2; Item1 and Item2 map to
        /// fields 0 and 1 of case 1.
        /// </summary>
        [Serializable()]
        [SpecialName()]
        [DebuggerTypeProxy(typeof(WithClauseDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class WithClause : ProjectionClause
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Projection item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Query item2;
            [DebuggerNonUserCode()]
            internal WithClause(Projection item1, Query item2) {
                this.item1 = item1;
                this.item2 = item2;
            }

      
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Projection Item1{[DebuggerNonUserCode()]get {return this.item1;}}
            
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public Query Item2{[DebuggerNonUserCode()]get {return this.item2;}}
        }

        /// <summary>
        /// The debugger shows this proxy in place of a ReturnClause through DebuggerTypeProxy; it
        /// only reads the wrapped case's field.
        /// </summary>
        [SpecialName()]
        internal class ReturnClauseDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ReturnClause _obj;
            [DebuggerNonUserCode()]
            public ReturnClauseDebugView(ReturnClause obj) {
                _obj = obj;
            }
    
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Projection Item { [DebuggerNonUserCode()]get { return this._obj.item; } }
        }

        /// <summary>
        /// Debugger proxy for a WithClause, exposing both hidden fields under their public names
        /// without changing the case.
        /// </summary>
        [SpecialName()]
        internal class WithClauseDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal WithClause _obj;
            [DebuggerNonUserCode()]
            public WithClauseDebugView(WithClause obj) {
                _obj = obj;
            }
    
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Projection Item1 { [DebuggerNonUserCode()]get { return this._obj.item1; } }
            
            
            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public Query Item2 { [DebuggerNonUserCode()]get { return this._obj.item2; } }
        }
    }
}
