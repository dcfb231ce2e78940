/*
 * Finds F# modules in the given assemblies that carry a registration attribute of type T, pairing
 * each module type with its attribute. collectModules flattens the per-assembly results of
 * getRegisteredTypes into one list, and collectRegistrations then asks a caller-supplied function
 * for each module's root configurations. isRoot separately tests whether a generic type's
 * definition matches a root configuration type.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using System;
using System.Linq;
using System.Reflection;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen]
    internal static class AssemblyRegistration
    {
        internal static FSharpList<Tuple<T, Type>> getRegisteredTypes<T>(Assembly assembly) where T : ContextRegistrationAttribute
        {
            // If any type fails to load, GetTypes throws and the exception leaves collectModules
            // as well.
            Type[] enumerable = assembly.GetTypes();

            // Choose keeps only Some results; a null return is F#'s None, so that type is dropped.
            return SeqModule.ToList(SeqModule.Choose(FSharpFunc<Type, FSharpOption<Tuple<T, Type>>>.FromConverter(candidate =>
            {
                if (FSharpType.IsModule(candidate))
                {
                    T foundAttribute = CustomAttributeExtensions.GetCustomAttribute<T>(candidate);
                    if (ReferenceEquals(null, foundAttribute))
                    {
                        return null;
                    }
                    else
                    {
                        return FSharpOption<Tuple<T, Type>>.Some(new Tuple<T, Type>(foundAttribute, candidate));
                    }
                }
                else
                {
                    return null;
                }
            }), enumerable));
        }

        internal static bool isRoot<T>(Type candidate) where T : RootConfiguration
        {
            // First see if the candidate is a generic type
            if (candidate.IsGenericType)
            {
                Type candidateGenericTypeDef = candidate.GetGenericTypeDefinition();

                Type rootType = typeof(T);
                Type rootTypeGenericTypeDef = rootType.GetTypeInfo().IsGenericType ? rootType.GetGenericTypeDefinition() : rootType;

                // Open definitions are compared: a candidate Foo<int> reduces to Foo<>, and
                // matches only if T's definition is assignable from it.
                return rootTypeGenericTypeDef.IsAssignableFrom(candidateGenericTypeDef);
            }
            else
            {
                return false;
            }
        }

        internal static FSharpList<Tuple<Att, Type>> collectModules<Att>(FSharpList<Assembly> assemblies) where Att : ContextRegistrationAttribute
        {
            // Results are concatenated in assembly order, then in GetTypes order within each
            // assembly.
            return ListModule.Collect(FSharpFunc<Assembly, FSharpList<Tuple<Att, Type>>>.FromConverter(assembly => getRegisteredTypes<Att>(assembly)), assemblies);
        }

        internal static FSharpList<Tuple<Att, FSharpList<T>>> collectRegistrations<Att, T>(FSharpFunc<Type, FSharpList<T>> getRegistrations, FSharpList<Tuple<Att, Type>> modules) where Att : ContextRegistrationAttribute where T : RootConfiguration
        {
            return ListModule.Map(FSharpFunc<Tuple<Att, Type>, Tuple<Att, FSharpList<T>>>.FromConverter(tupledArg =>
            {
                Att att = tupledArg.Item1;
                Type t = tupledArg.Item2;
                // A module still appears, with an empty list, when getRegistrations returns no
                // items for it.
                return new Tuple<Att, FSharpList<T>>(att, getRegistrations.Invoke(t));
            }), modules);
        }
    }
}
