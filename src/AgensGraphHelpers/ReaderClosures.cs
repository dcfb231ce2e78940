using FSharp.Data.AgensGraph;

namespace AgensGraphHelpers
{
    internal static class ReaderClosures
    {
        /// <summary>
        /// The type manager shared by every connection of the process.
        /// </summary>
        internal static TypeManager DefaultTypeManager { get; } = new TypeUtils.TypeManagerImpl(new TypeShape_Utils.TypeCache());
    }
}
