/*
 * Represents a delete clause as an immutable pair of a detach flag and an AST node, with
 * structural equality, hashing and printing over both values. Two clauses are equal only when the
 * flag and the node both match. Hashing folds in the node first and the flag second. Both Equals
 * overloads test the flag before the node. Printing is delegated to a printer object that receives
 * this clause, the builder and the options.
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
    public sealed class DeleteClause : IEquatable<DeleteClause>, IStructuralEquatable, Clause
    {
        /// <summary>
        /// Takes part in equality and hashing; a differing flag alone makes two clauses unequal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool detach;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AstNode node;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool Detach { get { return this.detach; } }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public AstNode Node { get { return this.node; } }
        public DeleteClause(bool detach, AstNode node) {
            this.detach = detach;
            this.node = node;
        }
        public override string ToString()
        {
          return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<DeleteClause,string>,Unit,string,string,DeleteClause>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                    // Starting from 0 this step gives -1640531527 plus the node's hash under comp;
                    // the next line multiplies (1 + that) by -1640531527 and adds 1 when detach is
                    // true or 0 otherwise, so clauses differing only in detach hash one apart.
                    num = (1 + num) * (int)-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AstNode>(comp, this.node);
                    num = (1 + num) * (int)-1640531527 + (this.detach ? 1 : 0);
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
                if (!(obj is DeleteClause)) { return false; }
                DeleteClause r = (DeleteClause)obj;
                                // The bool check runs first, so the node comparison only happens
                                // when the flags already match.
                                if (this.detach == r.detach)
                                {
                                    // Uses comp for the node, matching how GetHashCode(comp)
                                    // hashes it.
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<AstNode>(comp, this.node, r.node);
                                }
                                return false;
            }
            return obj == null;
        }
        void AstNode.Print(StringBuilder builder, FSharpOption<PrintOptions> options){
            // Delay receives a printer built from this clause, the builder and the options;
            // invoking the returned item with the same builder runs it.
            SB two = Helper.stringBuilder.Delay(new AgensGraphHelpers.CypherPrinter.DeleteClausePrinter(this, builder, options));
            two.item.Invoke(builder);
        }
        public bool Equals(DeleteClause obj)
        {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Same flag-first order as the comparer overload, but the node is compared
                        // with F# generic equality instead of a supplied comparer.
                        if (this.detach == obj.detach)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<AstNode>(this.node, obj.node);
                        }
                        return false;
                    }
                    return false;
                }
            return obj == null;
        }
        public sealed override bool Equals(object obj)
        {
            // Null or any other type yields false here, so the typed overload only ever sees a
            // DeleteClause.
            DeleteClause objTyped = obj as DeleteClause;
            if (objTyped != null)
            {
                return Equals(objTyped);
            }
            return false;
        }
    }
}
