/*
 * Converts a graph query source into a serializable record holding its query text, its parameters
 * mapped to surrogate form and the result type, and fails for any other source.
 */
using Microsoft.FSharp.Core;
using System;

namespace FSharp.Data.AgensGraph
{
    [Serializable]
    public class QuerySerializer
    {
        public static SerializedQuery Serialize<T>(Source<T> source)
        {
            // The cast yields null for any Source that is not a GraphCollection, which sends it to
            // the failure below.
            var graphCollection = source as GraphCollection<T>;
            if (graphCollection != null)
            {
                var gc = graphCollection;
                // ToList forces the lazy Seq.map, so every parameter is converted here.
                return new SerializedQuery(
                    gc.query,
                    Microsoft.FSharp.Collections.SeqModule.ToList(
                        Microsoft.FSharp.Collections.SeqModule.Map<Parameter, SurrogateParameter>(
                            FSharpFunc<Parameter, SurrogateParameter>.FromConverter(ParameterExtensions.toSurrogateParameter),
                            gc.Parameters
                        )
                    ),
                    typeof(T)
                );
            }
            // This throws with the message rather than returning a value.
            return PrintfModule.PrintFormatToStringThenFail<SerializedQuery, SerializedQuery>(
                new PrintfFormat<SerializedQuery, Unit, string, SerializedQuery, Unit>(
                    "Only graph querties are serializable"
                )
            );
        }
    }
}
