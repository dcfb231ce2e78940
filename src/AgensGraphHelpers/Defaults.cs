/*
 * Builds one shared default vertex in the static constructor and keeps a mutable integer Revision
 * beside it.
 */
#pragma warning disable 1591

namespace AgensGraphHelpers
{
  internal static class Defaults
  {
    internal static readonly FSharp.Data.AgensGraph.Vertex DefaultVertex;
    internal static int Revision;

    static Defaults()
    {
      DefaultVertex = new FSharp.Data.AgensGraph.Operators.DefaultVertex();
    }
  }

}
#pragma warning restore 1591
