/*
 * Reads and appends events of a stored event stream: all events of a stream or a category, the
 * last event of a stream, and appends, each in a blocking, an F# Async and a Task form. Every
 * member builds an F# list of named parameters through the shared connection, runs one of the
 * stored SQL strings with it and converts the rows with the same type converter configuration.
 * Enumerating the object runs queryText. Appends turn a PostgreSQL error with SqlState "E0001"
 * into OptimisticConcurrencyException. The fields must be set before any member is called, because
 * no member checks them for null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Npgsql;
using System;
using Microsoft.FSharp.Control;


namespace FSharp.Data.AgensGraph
{
  /// <summary>
  /// Each GetEnumerator call runs queryText anew through Source&lt;Event&gt;.Execute, so two
  /// foreach loops over one instance make two database queries.
  /// </summary>
  [Serializable]
  internal class RootEventCollection
      :
        System.Collections.IEnumerable,
        IEnumerable<Event>,
        RootEvents
  {
    /// <summary>
    /// The one connection that every member uses both to create parameters and to run queries.
    /// </summary>
    internal Connection connection;
    /// <summary>
    /// Run with an empty parameter list by Execute, AsyncExecute, ExecuteAsync and enumeration, so
    /// it must need no parameters.
    /// </summary>
    internal string queryText;
    /// <summary>
    /// Receives parameters named stream, position and size.
    /// </summary>
    internal string streamEventsQuery;
    /// <summary>
    /// Receives the same three names, with the category value bound to "stream", so the SQL must
    /// refer to the category by that name.
    /// </summary>
    internal string categoryEventsQuery;
    /// <summary>
    /// Receives only a stream parameter, and only the first returned row is used.
    /// </summary>
    internal string lastEventQuery;
    /// <summary>
    /// Receives stream, type, data, metadata and version; the first value of its result is returned
    /// as the new long.
    /// </summary>
    internal string writeEventQuery;
    /// <summary>
    /// Passed as Some to every Execute and ExecuteAsync call, so all reads and appends convert
    /// values the same way.
    /// </summary>
    internal TypeConverterConfiguration typeConverterConfiguration;

    Connection Source.Connection => connection;

    /// <summary>
    /// None for position becomes 0 and None for size becomes 10000; for example (s, None, Some 50)
    /// binds position 0 and size 50. The Table is returned as it is, typed as
    /// IEnumerable&lt;Event&gt;.
    /// </summary>
    IEnumerable<Event> RootEvents.GetStreamEvents(string streamName, FSharpOption<long> position, FSharpOption<long> size)
    {
      FSharpList<Parameter> @params =
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("stream", streamName, null),
          FSharpList<Parameter>.Cons(
            connection.CreateParameter("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
            FSharpList<Parameter>.Cons(
              connection.CreateParameter("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10_000L), null),
              FSharpList<Parameter>.Empty
            )
          )
        );

      return connection.Execute<Table<Event>>(streamEventsQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));
    }

    /// <summary>
    /// Same defaults as GetStreamEvents, but the SQL comes from categoryEventsQuery.
    /// </summary>
    IEnumerable<Event> RootEvents.GetCategoryEvents(string category, FSharpOption<long> position, FSharpOption<long> size)
    {
      FSharpList<Parameter> @params =
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("stream", category, null),
          FSharpList<Parameter>.Cons(
            connection.CreateParameter("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
            FSharpList<Parameter>.Cons(
              connection.CreateParameter("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10_000L), null),
              FSharpList<Parameter>.Empty
            )
          )
        );

      return connection.Execute<Table<Event>>(categoryEventsQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));
    }

    Event RootEvents.GetLastEvent(string streamName)
    {
      FSharpList<Parameter> @params =
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("stream", streamName, null),
          FSharpList<Parameter>.Empty
        );

      Table<Event> tbl = connection.Execute<Table<Event>>(lastEventQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

      // Seq.head throws ArgumentException on an empty table, so a stream with no events makes this
      // throw instead of returning null.
      return SeqModule.Head<Event>(tbl);
    }

    FSharpAsync<IEnumerable<Event>> RootEvents.AsyncGetStreamEvents(string streamName, FSharpOption<long> position, FSharpOption<long> size)
    {
      // Delay postpones building the parameters and starting the query until the Async is run, and
      // each run of the same Async starts a fresh query.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<IEnumerable<Event>>>(_ =>
      {
        FSharpList<Parameter> @params =
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("stream", streamName, null),
          FSharpList<Parameter>.Cons(
            connection.CreateParameter("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
            FSharpList<Parameter>.Cons(
              connection.CreateParameter("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10_000L), null),
              FSharpList<Parameter>.Empty
            )
          )
        );

        // mapAsyncResult awaits the query task and only upcasts the Table, so the rows are the
        // same as in the blocking form.
        return mapAsyncResult(connection.ExecuteAsync<Table<Event>>(streamEventsQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration)),
                              q => (IEnumerable<Event>)q);
      }));
    }

    FSharpAsync<IEnumerable<Event>> RootEvents.AsyncGetCategoryEvents(string streamName, FSharpOption<long> position, FSharpOption<long> size)
    {
      // Same deferral and defaults as AsyncGetStreamEvents; the streamName argument is bound as
      // the "stream" parameter of categoryEventsQuery.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<IEnumerable<Event>>>(_ =>
      {
        FSharpList<Parameter> @params =
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("stream", streamName, null),
          FSharpList<Parameter>.Cons(
            connection.CreateParameter("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
            FSharpList<Parameter>.Cons(
              connection.CreateParameter("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10_000L), null),
              FSharpList<Parameter>.Empty
            )
          )
        );

        return mapAsyncResult(connection.ExecuteAsync<Table<Event>>(categoryEventsQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration)),
                              q => (IEnumerable<Event>)q);
      }));
    }

    FSharpAsync<Event> RootEvents.AsyncGetLastEvent(string streamName)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Event>>(_ =>
      {
        FSharpList<Parameter> @params =
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("stream", streamName, null),
          FSharpList<Parameter>.Empty
        );

        // An empty result makes Seq.head throw when the Async runs, not when it is created.
        return mapAsyncResult(connection.ExecuteAsync<Table<Event>>(lastEventQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration)),
                              q => SeqModule.Head<Event>(q));
      }));
    }

    /// <summary>
    /// The parameters are built synchronously before the first await; the awaited Table is returned
    /// unchanged.
    /// </summary>
    async Task<IEnumerable<Event>> RootEvents.GetStreamEventsAsync(string streamName, FSharpOption<long> position, FSharpOption<long> size)
    {
      FSharpList<Parameter> @params =
      FSharpList<Parameter>.Cons(
        connection.CreateParameter("stream", streamName, null),
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
          FSharpList<Parameter>.Cons(
            connection.CreateParameter("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10_000L), null),
            FSharpList<Parameter>.Empty
          )
        )
      );

      var tbl =
        await connection.ExecuteAsync<Table<Event>>(streamEventsQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

      return tbl;
    }

    /// <summary>
    /// Same parameters and defaults as GetStreamEventsAsync, run against categoryEventsQuery.
    /// </summary>
    async Task<IEnumerable<Event>> RootEvents.GetCategoryEventsAsync(string streamName, FSharpOption<long> position, FSharpOption<long> size)
    {
      FSharpList<Parameter> @params =
      FSharpList<Parameter>.Cons(
        connection.CreateParameter("stream", streamName, null),
        FSharpList<Parameter>.Cons(
          connection.CreateParameter("position", Microsoft.FSharp.Core.Operators.DefaultArg(position, 0L), null),
          FSharpList<Parameter>.Cons(
            connection.CreateParameter("size", Microsoft.FSharp.Core.Operators.DefaultArg(size, 10_000L), null),
            FSharpList<Parameter>.Empty
          )
        )
      );

      var tbl =
        await connection.ExecuteAsync<Table<Event>>(categoryEventsQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

      return tbl;
    }

    async Task<Event> RootEvents.GetLastEventAsync(string streamName)
    {
      FSharpList<Parameter> @params =
      FSharpList<Parameter>.Cons(
        connection.CreateParameter("stream", streamName, null),
        FSharpList<Parameter>.Empty
      );

      var tbl =
        await connection.ExecuteAsync<Table<Event>>(lastEventQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

      // An empty result makes Seq.head throw, which faults the returned task.
      return SeqModule.Head<Event>(tbl);
    }

    IEnumerable<Event> Source<Event>.Execute() => connection.Execute<Table<Event>>(queryText, FSharpList<Parameter>.Empty, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

    FSharpAsync<IEnumerable<Event>> Source<Event>.AsyncExecute()
    {
      // The query task is created only when the Async runs, because the call sits inside Delay.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<IEnumerable<Event>>>(_ =>
        mapAsyncResult(connection.ExecuteAsync<Table<Event>>(queryText, FSharpList<Parameter>.Empty, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration)),
                       q => (IEnumerable<Event>)q)));
    }

    async Task<IEnumerable<Event>> Source<Event>.ExecuteAsync()
    {
      return await connection.ExecuteAsync<Table<Event>>(queryText, FSharpList<Parameter>.Empty, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));
    }

    /// <summary>
    /// Returns the first long of writeEventQuery's result; the append parameters come from
    /// createAppendParameters, shared with AppendAsync.
    /// </summary>
    long RootEvents.Append<T>(string streamName, T data, string eventType, FSharpOption<Json.JsonValue> metadata, FSharpOption<long> expectedVersion)
    {
      var @this = this;
      // So that way the dev doesn't have to do several deserialization calls, we're going to just pass the args directly to the query
      // This will still make it type-safe, since we're taking generic types and passing them into the query.
      FSharpList<Parameter> @params = @this.createAppendParameters(streamName, data, eventType, metadata, expectedVersion);
      try
      {
        var tbl = connection.Execute<Table<long>>(writeEventQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

        // An empty result makes Seq.head throw ArgumentException, which is not a PostgresException
        // and so leaves through the rethrow below.
        return SeqModule.Head<long>(tbl);
      }
      catch (Exception ex)
      {
        Exception e = ex;
        // Only SqlState "E0001" is translated, compared ordinally; every other error, Postgres or
        // not, is rethrown with the bare throw, which keeps its stack trace.
        if (e is Npgsql.PostgresException && string.Equals(((PostgresException)e).SqlState, "E0001", StringComparison.Ordinal))
        {
          PostgresException pex = ((PostgresException)e);
          // Concurrency error.
          throw new OptimisticConcurrencyException(pex.Message);
        }
        else
        {
          throw;
        }
      }
    }

    FSharpAsync<long> RootEvents.AsyncAppend<T>(string streamName, T data, string eventType, FSharpOption<Json.JsonValue> metadata, FSharpOption<long> expectedVersion)
    {
      // AppendAsync is called inside Delay, so no write starts until the Async is run, and each
      // run writes again.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<long>>(_ =>
      {
        // The Task append turns a version conflict into OptimisticConcurrencyException.
        return mapAsyncResult(((RootEvents)this).AppendAsync<T>(streamName, data, eventType, metadata, expectedVersion),
                              q => q);
      }));
    }

    async Task<long> RootEvents.AppendAsync<T>(string streamName, T data, string eventType, FSharpOption<Json.JsonValue> metadata, FSharpOption<long> expectedVersion)
    {
      var @this = this;

      FSharpList<Parameter> @params = @this.createAppendParameters(streamName, data, eventType, metadata, expectedVersion);

      // The exception filter lets every error other than SqlState "E0001" pass through untouched,
      // as in the blocking Append.
      try
      {
        var tbl =
          await connection.ExecuteAsync<Table<long>>(writeEventQuery, @params, FSharpOption<TypeConverterConfiguration>.Some(typeConverterConfiguration));

        return SeqModule.Head<long>(tbl);
      }
      catch (PostgresException pex) when (string.Equals(pex.SqlState, "E0001", StringComparison.Ordinal))
      {
        // Concurrency error.
        throw new OptimisticConcurrencyException(pex.Message);
      }
    }

    /// <summary>
    /// Runs queryText synchronously and enumerates its result.
    /// </summary>
    System.Collections.Generic.IEnumerator<Event> IEnumerable<Event>.GetEnumerator() => ((Source<Event>)this).Execute().GetEnumerator();

    /// <summary>
    /// Forwards to the generic enumerator, so both interfaces run the same query.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((IEnumerable<Event>)this).GetEnumerator();

    /// <summary>
    /// Builds the five append parameters in a fixed order: stream, type, data, metadata, version.
    /// None for metadata becomes an empty JSON record, data goes through CreateDataParameter
    /// instead of CreateParameter, and expectedVersion is passed as the option itself, not
    /// unwrapped.
    /// </summary>
    internal FSharpList<Parameter> createAppendParameters<T>(string streamName, T data, string eventType, FSharpOption<Json.JsonValue> metadata, FSharpOption<long> expectedVersion)
    {
      Json.JsonValue realMeta = Microsoft.FSharp.Core.Operators.DefaultArg(metadata, Json.JsonValueModule.EmptyRecord);

      return FSharpList<Parameter>.Cons(
            connection.CreateParameter("stream", streamName, null),
            FSharpList<Parameter>.Cons(
              connection.CreateParameter("type", eventType, null),
              FSharpList<Parameter>.Cons(
                ConnectionExtensions.CreateDataParameter(connection, "data", data, null),
                FSharpList<Parameter>.Cons(
                  connection.CreateParameter("metadata", realMeta, null),
                  FSharpList<Parameter>.Cons(
                    connection.CreateParameter("version", expectedVersion, null),
                    FSharpList<Parameter>.Empty
                  )
                )
              )
            )
          );
    }

    /// <summary>
    /// Turns a Task into an F# Async by awaiting it with AwaitTask and returning mapping applied to
    /// its result; mapping runs only after the task completes successfully. It does not start the
    /// task; the caller creates it.
    /// </summary>
    internal static FSharpAsync<TResult> mapAsyncResult<TSource, TResult>(Task<TSource> source, Func<TSource, TResult> mapping)
    {
      FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      return builder.Bind(FSharpAsync.AwaitTask(source), FuncConvert.FromFunc<TSource, FSharpAsync<TResult>>(result => builder.Return(mapping(result))));
    }
  }
}
