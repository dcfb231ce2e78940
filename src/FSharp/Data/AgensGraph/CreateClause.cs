/*
 * Holds the pattern of a create clause as an immutable one-field record with structural equality
 * and hashing, and prints itself when used as an AstNode. Equality and both hash overloads depend
 * only on the pattern, so two clauses built from equal patterns behave as the same key in
 * dictionaries and sets. Print hands this clause, the target builder and the options to a
 * dedicated printer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.FSharp.Core;

namespace FSharp.Data.AgensGraph
{
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CreateClause : IEquatable<CreateClause>, IStructuralEquatable, Clause
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PatternExpr pattern;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public PatternExpr Pattern { get { return this.pattern; } }
        public CreateClause(PatternExpr pattern) {
            this.pattern = pattern;
        }
        public override string ToString()
        {
          return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<CreateClause,string>,Unit,string,string,CreateClause>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                    // With num starting at 0 this yields -1640531527 plus the pattern's hash under
                    // comp, so a custom comparer changes the result.
                    num = (1 + num) * (int)-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<PatternExpr>(comp, this.pattern);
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
                if (!(obj is CreateClause)) { return false; }
                CreateClause r = (CreateClause)obj;
                        // Uses comp for the pattern as well, which keeps this overload consistent
                        // with GetHashCode(comp) when both get the same comparer.
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<PatternExpr>(comp, this.pattern, r.pattern);
            }
            return obj == null;
        }
        void AstNode.Print(StringBuilder builder, FSharpOption<PrintOptions> options){
            // Delay receives a printer built from this clause, the builder and the options; the
            // returned value's item is then invoked with that same builder, which is the step that
            // runs the printing.
            SB two = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.CreateClausePrinter(this, builder, options));
            two.item.Invoke(builder);
        }
        public bool Equals(CreateClause obj)
        {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // A null argument is never equal; the pattern is compared with F# generic
                        // equality rather than through a supplied comparer.
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<PatternExpr>(this.pattern, obj.pattern);
                    }
                    return false;
                }
            return obj == null;
        }
        public sealed override bool Equals(object obj)
        {
            // A null or non-CreateClause argument gives false before the typed overload runs.
            CreateClause objTyped = obj as CreateClause;
            if (objTyped != null)
            {
                return Equals(objTyped);
            }
            return false;
        }
    }
}
