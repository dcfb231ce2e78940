/*
 * Opens a database connection for a Store and wraps it as a Connection, offered both as an F#
 * Async and as a Task. Both paths cast the store to StoreImpl, open an Npgsql connection from its
 * connection string, then pass the store, its type manager and its bypass mode to ConnectionImpl.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Npgsql;

namespace FSharp.Data.AgensGraph
{
    internal static partial class ConnectionUtils
    {
        public static FSharpAsync<Connection> createConnectionAsync(this Store store)
        {
            // The cast throws InvalidCastException if the Store is not a StoreImpl.
            var store0 = (StoreImpl)store;
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Delay defers opening until the returned Async is started, so each run opens a fresh
            // connection.
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<Connection>>.FromConverter(_ =>
                builder.Bind(
                    asyncOpenConnection(store0.connectionString),
                    FSharpFunc<NpgsqlConnection, FSharpAsync<Connection>>.FromConverter(c =>
                        builder.Return((Connection)new ConnectionImpl(c, store0.typeManager, store0, store0.bypassMode))))));
        }

        public static async Task<Connection> createConnectionTaskAsync(this Store store, FSharpOption<CancellationToken> cancellationToken)
        {
            var store0 = (StoreImpl)store;
            var c = await openConnectionAsync(store0.connectionString, cancellationToken);
            return new ConnectionImpl(c, store0.typeManager, store0, store0.bypassMode);
        }
    }
}
