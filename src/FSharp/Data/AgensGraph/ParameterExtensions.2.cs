/*
 * Supplies a Parameter that always carries a database null: its value is DBNull.Value and its CLR
 * type is DBNull, while the name and database type name are returned exactly as passed in.
 */
using System;

namespace FSharp.Data.AgensGraph
{
    public static partial class ParameterExtensions
    {
        internal sealed class NullParameter : Parameter
        {
            private readonly string name;
            private readonly string typeName;

            public NullParameter(string name, string typeName)
            {
                this.name = name;
                this.typeName = typeName;
            }

            public override string Name => name;

            public override string DbTypeName => typeName;

            public override object UntypedValue => DBNull.Value;

            public override Type Type => typeof(DBNull);
        }
    }
}
