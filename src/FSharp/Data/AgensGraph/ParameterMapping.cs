using System;

namespace FSharp.Data.AgensGraph
{
    internal static class ParameterMapping
    {
        /// <summary>
        /// The PostgreSQL type name for a CLR type. Types without an entry (records, unions,
        /// POCOs and the like) are sent as jsonb.
        /// </summary>
        internal static string typeMapper(Type clrType)
        {
            string name;
            return AgensGraphHelpers.DbValueReaders.SqlTypeNames.TryGetValue(clrType, out name) ? name : "jsonb";
        }

        internal sealed class ValueParameter : Parameter
        {
            private readonly string name;
            private readonly object value;

            public ValueParameter(string name, object value)
            {
                this.name = name;
                this.value = value;
            }

            public override string Name => name;

            public override object UntypedValue => value;

            public override string DbTypeName => "";

            /// <summary>
            /// GetType throws NullReferenceException when the value is null; database nulls take
            /// NullParameter, which reports DBNull instead.
            /// </summary>
            public override Type Type => value.GetType();
        }
    }
}
