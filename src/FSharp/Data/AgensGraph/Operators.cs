/*
 * Exposes op_Dynamic, a module value read from AgensGraphHelpers.Defaults.DefaultVertex, and
 * defines a DefaultVertex whose Entity members return zeroed ids and empty properties.
 */
namespace FSharp.Data.AgensGraph
{
    using Microsoft.FSharp.Core;
    using Npgsql;
    using System;
    using System.Runtime.InteropServices;

    [AutoOpen, CompilationMapping(SourceConstructFlags.Module)]
    public static class Operators
    {
        /// <summary>
        /// Reads the shared default on every access; no vertex is created here.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static Vertex op_Dynamic
        {
            get
            {
                return AgensGraphHelpers.Defaults.DefaultVertex;
            }
        }

        /// <summary>
        /// Each getter builds a new value on every read: Id is graph id (0, 0), Tid is (0, 0), and
        /// Properties is a JSON record with no fields.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.Closure), StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        internal sealed class DefaultVertex : Vertex
        {
            GraphId Entity.Id
            {
                get
                {
                    return GraphId.NewGraphId(0, 0UL);
                }
            }

            Json.JsonValue Entity.Properties
            {
                get
                {
                    return Json.JsonValue.NewRecord(new Tuple<string, Json.JsonValue>[0]);
                }
            }

            Tid Entity.Tid
            {
                get
                {
                    return Tid.NewTid(0u, 0);
                }
            }
        }
    }
}
