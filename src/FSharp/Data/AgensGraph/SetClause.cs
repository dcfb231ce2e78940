/*
 * Wraps the assignment statements of a set clause in an immutable one-field record with structural
 * equality, hashing and printing. Equality and hashes follow the F# list's structural rules, so
 * they are element-by-element and order-sensitive. The same assignments in another order make a
 * different clause, while two empty lists are equal. Printing is delegated to a printer that
 * receives this clause, the builder and the options.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SetClause : IEquatable<SetClause>, IStructuralEquatable, Clause
    {
        /// <summary>
        /// List order is part of the value: reordering the statements changes equality and hashing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<AssignmentStmt> assignments;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpList<AssignmentStmt> Assignments { get { return this.assignments; } }
        public SetClause(FSharpList<AssignmentStmt> assignments) {
            this.assignments = assignments;
        }
        public override string ToString()
        {
          return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SetClause,string>,Unit,string,string,SetClause>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                    // With num at 0 the result is -1640531527 plus the list's structural hash
                    // under comp.
                    num = (1 + num) * (int)-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<AssignmentStmt>>(comp, this.assignments);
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
                if (!(obj is SetClause)) { return false; }
                SetClause r = (SetClause)obj;
                        // Compares the two lists through comp, keeping this overload consistent
                        // with GetHashCode(comp).
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<AssignmentStmt>>(comp, this.assignments, r.assignments);
            }
            return obj == null;
        }
        void AstNode.Print(StringBuilder builder, FSharpOption<PrintOptions> options){
            // Delay receives a printer built from this clause, the builder and the options;
            // invoking the returned item with the same builder runs it.
            SB two = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.SetClausePrinter(this, builder, options));
            two.item.Invoke(builder);
        }
        public bool Equals(SetClause obj)
        {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // A null argument gives false; otherwise the lists are compared element by
                        // element with F# generic equality.
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<AssignmentStmt>>(this.assignments, obj.assignments);
                    }
                    return false;
                }
            return obj == null;
        }
        public sealed override bool Equals(object obj)
        {
            // Null or a non-SetClause argument yields false before the typed comparison.
            SetClause objTyped = obj as SetClause;
            if (objTyped != null)
            {
                return Equals(objTyped);
            }
            return false;
        }
    }
}
