/*
 * Offers one typed matcher per kind of value that can come back from the database, from primitives
 * and Npgsql types to JSON values, rows, and raw vertices, edges, paths and events. Each matcher
 * is a thin wrapper over the single type test Match<T>. Each returns a non-null option on a match
 * and null, F#'s None, otherwise, so C# callers test the result against null. Null and DBNull are
 * caught only by MatchNull.
 */
using System;
using Microsoft.FSharp.Core;
using Npgsql;
using NpgsqlTypes;
using FSharp.Data.AgensGraph.Json;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// The shapes a value read from the database (a "DbValue") can take. Each pattern is a type
    /// test that gives Some with the value at that type, or None (null) when the value has another
    /// type.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class DbValuePatterns
    {
        [CompilationMapping(SourceConstructFlags.Module)]
        internal static class DbValue
        {
            static FSharpOption<T> Match<T>(object value)
            {
                // `is T` is false for null, so null never matches here. A boxed value matches only
                // its exact type: a boxed int 5 gives Some 5 from MatchInt but None from
                // MatchLong.
                return value is T t ? FSharpOption<T>.Some(t) : null;
            }

            internal static FSharpOption<JsonValue> MatchJsonValue(object value) => Match<JsonValue>(value);
            internal static FSharpOption<string> MatchString(object value) => Match<string>(value);

            /// <summary>
            /// Both a .NET null and DBNull are null values.
            /// </summary>
            internal static FSharpOption<Unit> MatchNull(object value)
            {
                // Some(null) is Some (), because F#'s unit value is null; the option object itself
                // is non-null, which sets it apart from the None result.
                return value == null || value is DBNull ? FSharpOption<Unit>.Some(null) : null;
            }

            /// <summary>
            /// A row: the (column name, value) pairs of one result row.
            /// </summary>
            internal static FSharpOption<Tuple<string, object>[]> MatchTupleArray(object value) => Match<Tuple<string, object>[]>(value);
            /// <summary>
            /// Succeeds for any array, including the row arrays that MatchTupleArray accepts, so
            /// the order in which a caller tries these two decides which one handles a row.
            /// </summary>
            internal static FSharpOption<Array> MatchArray(object value) => Match<Array>(value);
            internal static FSharpOption<NpgsqlDataReader> MatchDataReader(object value) => Match<NpgsqlDataReader>(value);
            internal static FSharpOption<GraphId> MatchGraphId(object value) => Match<GraphId>(value);
            internal static FSharpOption<NpgsqlTid> MatchTid(object value) => Match<NpgsqlTid>(value);
            internal static FSharpOption<DateTime> MatchDateTime(object value) => Match<DateTime>(value);
            internal static FSharpOption<TimeSpan> MatchTimeSpan(object value) => Match<TimeSpan>(value);
            internal static FSharpOption<long> MatchLong(object value) => Match<long>(value);
            internal static FSharpOption<int> MatchInt(object value) => Match<int>(value);
            internal static FSharpOption<short> MatchInt16(object value) => Match<short>(value);
            internal static FSharpOption<ushort> MatchUInt16(object value) => Match<ushort>(value);
            internal static FSharpOption<ulong> MatchUInt64(object value) => Match<ulong>(value);
            internal static FSharpOption<byte> MatchByte(object value) => Match<byte>(value);
            internal static FSharpOption<float> MatchSingle(object value) => Match<float>(value);
            internal static FSharpOption<double> MatchDouble(object value) => Match<double>(value);
            internal static FSharpOption<decimal> MatchDecimal(object value) => Match<decimal>(value);
            internal static FSharpOption<bool> MatchBool(object value) => Match<bool>(value);
            internal static FSharpOption<char> MatchChar(object value) => Match<char>(value);
            internal static FSharpOption<Guid> MatchGuid(object value) => Match<Guid>(value);
            /// <summary>
            /// The raw graph and event types are defined in TypeHandling.
            /// </summary>
            internal static FSharpOption<TypeHandling.RawVertex> MatchRawVertex(object value) => Match<TypeHandling.RawVertex>(value);
            internal static FSharpOption<TypeHandling.RawEdge> MatchRawEdge(object value) => Match<TypeHandling.RawEdge>(value);
            internal static FSharpOption<TypeHandling.RawPath> MatchRawPath(object value) => Match<TypeHandling.RawPath>(value);
            internal static FSharpOption<TypeHandling.RawEvent> MatchRawEvent(object value) => Match<TypeHandling.RawEvent>(value);
        }
    }
}
