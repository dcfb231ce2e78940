/*
 * Decides structural equality for edge configuration definitions, and supplies small function
 * objects that build vertex configurations or transform index data. The equality method checks the
 * runtime type and then compares seven fields in a fixed order, stopping at the first mismatch.
 * The function objects take one argument and return a new value. Some return a vertex
 * configuration or project an index configuration to its index definition. Others copy an index
 * definition part and replace exactly one of its four fields.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace AgensGraphHelpers
{
    internal static class EdgeConfigurationEquality
    {
        /// <summary>
        /// Returns true only when obj is an EdgeConfigurationDefinition&lt;E&gt; whose fields axg
        /// through axm all match this one. The fields are compared in that order and the method
        /// returns false at the first difference. comp is passed to the option and list
        /// comparisons, so nested values are compared with the caller's comparer; unitVar is not
        /// read.
        /// </summary>
        internal static bool EdgeConfigurationEquals<E>(FSharp.Data.AgensGraph.EdgeConfigurationDefinition<E> @this, object obj, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar) where E : FSharp.Data.AgensGraph.Edge
        {
            // The as-cast gives null for a null obj, for an unrelated type and for a definition
            // with a different E, so each of these ends in false.
            FSharp.Data.AgensGraph.EdgeConfigurationDefinition<E> edgeConfigurationDefinition = obj as FSharp.Data.AgensGraph.EdgeConfigurationDefinition<E>;
            if (edgeConfigurationDefinition != null)
            {
                // F# generic equality on options treats two None values as equal and Some against
                // None as unequal; otherwise it compares the wrapped values with comp.
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, @this.axg, edgeConfigurationDefinition.axg))
                {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<FSharp.Data.AgensGraph.VertexConfiguration>>(comp, @this.axh, edgeConfigurationDefinition.axh))
                    {
                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<FSharp.Data.AgensGraph.VertexConfiguration>>(comp, @this.axi, edgeConfigurationDefinition.axi))
                        {
                            // axj, and later axl, are compared with == rather than through comp,
                            // so a custom comparer has no effect on these two fields.
                            if (@this.axj == edgeConfigurationDefinition.axj)
                            {
                                FSharpList<FSharp.Data.AgensGraph.IndexDefinition> fSharpList = @this.axk;
                                FSharpList<FSharp.Data.AgensGraph.IndexDefinition> axk = edgeConfigurationDefinition.axk;
                                // List equality is element by element, so lists with the same
                                // items in a different order or of different lengths are unequal.
                                if (fSharpList.Equals(axk, comp))
                                {
                                    if (@this.axl == edgeConfigurationDefinition.axl)
                                    {
                                        FSharpList<FSharp.Data.AgensGraph.EdgeConfiguration> fSharpList2 = @this.axm;
                                        FSharpList<FSharp.Data.AgensGraph.EdgeConfiguration> axm = edgeConfigurationDefinition.axm;
                                        // This last comparison's result is the method's result
                                        // once every earlier field has matched.
                                        return fSharpList2.Equals(axm, comp);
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

        [Serializable]
        internal sealed class VertexConfigurationFactory : FSharpFunc<Unit, FSharp.Data.AgensGraph.VertexConfiguration>
        {
            [DebuggerNonUserCode]
            internal VertexConfigurationFactory()
            {
            }

            public override FSharp.Data.AgensGraph.VertexConfiguration Invoke(Unit unitVar0) => FSharp.Data.AgensGraph.VertexBuilderExtensions.startVertex(null);
        }

        [Serializable]
        internal sealed class DefaultVertexConfigurationFactory : FSharpFunc<Unit, FSharp.Data.AgensGraph.VertexConfiguration>
        {
            [DebuggerNonUserCode]
            internal DefaultVertexConfigurationFactory()
            {
            }

            public override FSharp.Data.AgensGraph.VertexConfiguration Invoke(Unit unitVar0) => FSharp.Data.AgensGraph.VertexBuilderExtensions.startVertex(null);
        }

        [Serializable]
        internal sealed class IndexDefinitionSelector<T> : FSharpFunc<FSharp.Data.AgensGraph.IndexConfiguration<T>, FSharp.Data.AgensGraph.IndexDefinition>
        {
            [DebuggerNonUserCode]
            internal IndexDefinitionSelector()
            {
            }

            public override FSharp.Data.AgensGraph.IndexDefinition Invoke(FSharp.Data.AgensGraph.IndexConfiguration<T> index) => index.axb;
        }

        [Serializable]
        internal sealed class IndexPartNullsFirst : FSharpFunc<FSharp.Data.AgensGraph.IndexDefinitionPart, FSharp.Data.AgensGraph.IndexDefinitionPart>
        {
            [DebuggerNonUserCode]
            internal IndexPartNullsFirst()
            {
            }

            public override FSharp.Data.AgensGraph.IndexDefinitionPart Invoke(FSharp.Data.AgensGraph.IndexDefinitionPart def)
            {
                FSharp.Data.AgensGraph.NullOrdering nullOrdering = FSharp.Data.AgensGraph.NullOrdering.NullsFirst;
                return new FSharp.Data.AgensGraph.IndexDefinitionPart(def.ati, FSharpOption<FSharp.Data.AgensGraph.NullOrdering>.Some(nullOrdering), def.atk, def.atl);
            }
        }

        [Serializable]
        internal sealed class IndexPartNullsLast : FSharpFunc<FSharp.Data.AgensGraph.IndexDefinitionPart, FSharp.Data.AgensGraph.IndexDefinitionPart>
        {
            [DebuggerNonUserCode]
            internal IndexPartNullsLast()
            {
            }

            public override FSharp.Data.AgensGraph.IndexDefinitionPart Invoke(FSharp.Data.AgensGraph.IndexDefinitionPart def)
            {
                FSharp.Data.AgensGraph.NullOrdering nullOrdering = FSharp.Data.AgensGraph.NullOrdering.NullsLast;
                return new FSharp.Data.AgensGraph.IndexDefinitionPart(def.ati, FSharpOption<FSharp.Data.AgensGraph.NullOrdering>.Some(nullOrdering), def.atk, def.atl);
            }
        }

        [Serializable]
        internal sealed class IndexPartAscending : FSharpFunc<FSharp.Data.AgensGraph.IndexDefinitionPart, FSharp.Data.AgensGraph.IndexDefinitionPart>
        {
            [DebuggerNonUserCode]
            internal IndexPartAscending()
            {
            }

            public override FSharp.Data.AgensGraph.IndexDefinitionPart Invoke(FSharp.Data.AgensGraph.IndexDefinitionPart def)
            {
                FSharp.Data.AgensGraph.OrderByDirection orderByDirection = FSharp.Data.AgensGraph.OrderByDirection.Ascending;
                return new FSharp.Data.AgensGraph.IndexDefinitionPart(def.ati, def.atj, def.atk, FSharpOption<FSharp.Data.AgensGraph.OrderByDirection>.Some(orderByDirection));
            }
        }

        [Serializable]
        internal sealed class IndexPartDescending : FSharpFunc<FSharp.Data.AgensGraph.IndexDefinitionPart, FSharp.Data.AgensGraph.IndexDefinitionPart>
        {
            [DebuggerNonUserCode]
            internal IndexPartDescending()
            {
            }

            public override FSharp.Data.AgensGraph.IndexDefinitionPart Invoke(FSharp.Data.AgensGraph.IndexDefinitionPart def)
            {
                FSharp.Data.AgensGraph.OrderByDirection orderByDirection = FSharp.Data.AgensGraph.OrderByDirection.Descending;
                return new FSharp.Data.AgensGraph.IndexDefinitionPart(def.ati, def.atj, def.atk, FSharpOption<FSharp.Data.AgensGraph.OrderByDirection>.Some(orderByDirection));
            }
        }

        [Serializable]
        internal sealed class IndexPartLanguage : FSharpFunc<FSharp.Data.AgensGraph.IndexDefinitionPart, FSharp.Data.AgensGraph.IndexDefinitionPart>
        {
            public string lang;

            [DebuggerNonUserCode]
            internal IndexPartLanguage(string lang) => this.lang = lang;

            public override FSharp.Data.AgensGraph.IndexDefinitionPart Invoke(FSharp.Data.AgensGraph.IndexDefinitionPart def) => new FSharp.Data.AgensGraph.IndexDefinitionPart(def.ati, def.atj, FSharpOption<string>.Some(lang), def.atl);
        }

        [Serializable]
        internal sealed class IndexDefinitionProjection<E> : FSharpFunc<FSharp.Data.AgensGraph.IndexConfiguration<E>, FSharp.Data.AgensGraph.IndexDefinition>
        {
            [DebuggerNonUserCode]
            internal IndexDefinitionProjection()
            {
            }

            public override FSharp.Data.AgensGraph.IndexDefinition Invoke(FSharp.Data.AgensGraph.IndexConfiguration<E> index) => index.axb;
        }
    }
}
