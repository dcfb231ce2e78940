/*
 * Turns boxed values into text by testing the value's runtime type in a fixed order and applying a
 * matching F# printf format. Unmatched values fall back to structured formatting.
 * DefaultPrintOptions wraps that printer in an F# function object so it can be handed to
 * PrintOptions.
 */
using System;
using Microsoft.FSharp.Core;
using static FSharp.Data.AgensGraph.PrintOptionExtensions;

namespace FSharp.Data.AgensGraph
{
    [AutoOpen]
    public static class PrintOptionExtensions
    {
        public static string defaultValuePrinter(object value)
        {
            // Type tests match only the exact boxed type, with no numeric widening, so a boxed
            // long or decimal skips every case and reaches the %A fallback.
            if (value is bool)
            {
                bool Item = (bool)value;
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<bool, string>>(new PrintfFormat<FSharpFunc<bool, string>, Unit, string, string, bool>("%b")).Invoke(Item);
            }
            if (value is int)
            {
                int Item = (int)value;
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("%i")).Invoke(Item);
            }
            if (value is double)
            {
                double Item = (double)value;
                // %f uses six decimal places by default, so 1.5 becomes "1.500000".
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<double, string>>(new PrintfFormat<FSharpFunc<double, string>, Unit, string, string, double>("%f")).Invoke(Item);
            }
            if (value is float)
            {
                float Item = (float)value;
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<float, string>>(new PrintfFormat<FSharpFunc<float, string>, Unit, string, string, float>("%f")).Invoke(Item);
            }
            if (value is string)
            {
                string s = (string)value;
                // The text is wrapped in single quotes, each quote inside doubled.
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("'%s'")).Invoke(s.Replace("'", "''"));
            }
            if (value is GraphId)
            {
                GraphId id = (GraphId)value;
                // %O formats the id through its ToString.
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<GraphId, string>>(new PrintfFormat<FSharpFunc<GraphId, string>, Unit, string, string, GraphId>("%O")).Invoke(id);
            }

            // Null fails every type test above and also ends up here.
            return PrintfModule.PrintFormatToStringThen<FSharpFunc<object, string>>(new PrintfFormat<FSharpFunc<object, string>, Unit, string, string, object>("%A")).Invoke(value);
        }

        public static PrintOptions DefaultPrintOptions()
        {
            return new PrintOptions(true, new DefaultValueFormatter());
        }

        [Serializable]
        internal sealed partial class DefaultValueFormatter : FSharpFunc<object, string>
        {
            internal DefaultValueFormatter()
            {
            }

            public override string Invoke(object value)
            {
                return defaultValuePrinter(value);
            }
        }
    }
}
