/*
 * Runs one graph command over a connection in three styles: blocking, F# Async and Task. Each
 * style sends Executor.graphPathQuery first, with no parameters and no type converter
 * configuration. Only after it finishes does it send Executor.text with Executor.parameters and
 * Executor.config, yielding the rows as IEnumerable<T>. The async style chains DelayedQueryAsync,
 * ExecuteNonQueryAsync, BindUnitAsync, ExecuteRowsAsync, BindRowsAsync, RowsToAsync and
 * SuccessReturn, each handing the next to AsyncPrimitives. The task style chains RunRowsTask,
 * BindNonQueryTask, BindRowsTask and RowsToTaskStep through TaskBuilder.bindTask. The closures
 * store only the executor, connection or token they are built with and keep no results between
 * calls.
 */
namespace AgensGraphHelpers
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Npgsql;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;

    internal static class QueryClosures
    {
        /// <summary>
        /// Blocking form: given a connection, it runs both statements one after the other on the
        /// calling thread.
        /// </summary>
        [Serializable]
        internal sealed class RowsQueryFunc<T> : FSharpFunc<FSharp.Data.AgensGraph.Connection, IEnumerable<T>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;

            [DebuggerNonUserCode]
            internal RowsQueryFunc(FSharp.Data.AgensGraph.GraphCommandExecutor executor)
            {
                this.Executor = executor;
            }

            public override IEnumerable<T> Invoke(FSharp.Data.AgensGraph.Connection connection)
            {
                // The Unit result is discarded; if this call throws, the main query on the next
                // line is never sent.
                connection.Execute<Unit>(Executor.graphPathQuery, FSharpList<FSharp.Data.AgensGraph.Parameter>.Empty, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration>.None);
                // The Rows<T> value is itself the returned sequence.
                return connection.Execute<FSharp.Data.AgensGraph.Rows<T>>(Executor.text, Executor.parameters, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration>.Some(Executor.config));
            }
        }

        /// <summary>
        /// Final async step: it hands the already fetched rows to the activation's success
        /// continuation, so the computation completes with no further I/O.
        /// </summary>
        [Serializable]
        internal sealed class SuccessReturn<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<T> value;

            [DebuggerNonUserCode]
            internal SuccessReturn(IEnumerable<T> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Continuation after the main query: it lifts the Rows&lt;T&gt; result into an async that
        /// completes at once with those rows, through SuccessReturn.
        /// </summary>
        [Serializable]
        internal sealed class RowsToAsync<T> : FSharpFunc<FSharp.Data.AgensGraph.Rows<T>, FSharpAsync<IEnumerable<T>>>
        {
            [DebuggerNonUserCode]
            internal RowsToAsync()
            {
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(FSharp.Data.AgensGraph.Rows<T> queryRows)
            {
                IEnumerable<T> rows = queryRows;
                return AsyncPrimitives.MakeAsync<IEnumerable<T>>(new SuccessReturn<T>(rows));
            }
        }

        /// <summary>
        /// Async step that waits for computation, the main query, and then passes its Rows&lt;T&gt;
        /// to binder; if computation fails or is cancelled, AsyncPrimitives.Bind passes that on and
        /// binder is not called.
        /// </summary>
        [Serializable]
        internal sealed class BindRowsAsync<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharp.Data.AgensGraph.Rows<T>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharp.Data.AgensGraph.Rows<T>, FSharpAsync<IEnumerable<T>>> binder;

            [DebuggerNonUserCode]
            internal BindRowsAsync(FSharpAsync<FSharp.Data.AgensGraph.Rows<T>> computation, FSharpFunc<FSharp.Data.AgensGraph.Rows<T>, FSharpAsync<IEnumerable<T>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
            {
                return AsyncPrimitives.Bind<IEnumerable<T>, FSharp.Data.AgensGraph.Rows<T>>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Continuation after the graph-path statement. The main query's async is created only when
        /// Invoke runs, which is after that statement completed, so the two statements never
        /// overlap on the connection.
        /// </summary>
        [Serializable]
        internal sealed class ExecuteRowsAsync<T> : FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;
            public FSharp.Data.AgensGraph.Connection ActiveConnection;

            [DebuggerNonUserCode]
            internal ExecuteRowsAsync(FSharp.Data.AgensGraph.GraphCommandExecutor executor, FSharp.Data.AgensGraph.Connection activeConnection)
            {
                this.Executor = executor;
                this.ActiveConnection = activeConnection;
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(Unit unitVar)
            {
                // Unlike the graph-path call, this call passes the executor's parameters and Some
                // config, so results are converted using Executor.config.
                FSharpAsync<FSharp.Data.AgensGraph.Rows<T>> query = ActiveConnection.AsyncExecute<FSharp.Data.AgensGraph.Rows<T>>(Executor.text, Executor.parameters, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration>.Some(Executor.config));
                FSharpFunc<FSharp.Data.AgensGraph.Rows<T>, FSharpAsync<IEnumerable<T>>> continuation = new RowsToAsync<T>();
                return AsyncPrimitives.MakeAsync<IEnumerable<T>>(new BindRowsAsync<T>(query, continuation));
            }
        }

        /// <summary>
        /// Async step that waits for the Unit-returning graph-path statement and then invokes
        /// binder to get the rest of the computation.
        /// </summary>
        [Serializable]
        internal sealed class BindUnitAsync<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> binder;

            [DebuggerNonUserCode]
            internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
            {
                return AsyncPrimitives.Bind<IEnumerable<T>, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// First real step of the async path, run from the Delay in DelayedQueryAsync: it builds
        /// the graph-path statement and binds ExecuteRowsAsync after it, passing along the same
        /// executor and connection.
        /// </summary>
        [Serializable]
        internal sealed class ExecuteNonQueryAsync<T> : FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;
            public FSharp.Data.AgensGraph.Connection ActiveConnection;

            [DebuggerNonUserCode]
            internal ExecuteNonQueryAsync(FSharp.Data.AgensGraph.GraphCommandExecutor executor, FSharp.Data.AgensGraph.Connection activeConnection)
            {
                this.Executor = executor;
                this.ActiveConnection = activeConnection;
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(Unit unitVar)
            {
                // No parameters and None for the converter configuration, since this statement
                // yields only Unit.
                FSharpAsync<Unit> setGraphPath = ActiveConnection.AsyncExecute<Unit>(Executor.graphPathQuery, FSharpList<FSharp.Data.AgensGraph.Parameter>.Empty, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration>.None);
                FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> continuation = new ExecuteRowsAsync<T>(Executor, ActiveConnection);
                return AsyncPrimitives.MakeAsync<IEnumerable<T>>(new BindUnitAsync<T>(setGraphPath, continuation));
            }
        }

        /// <summary>
        /// Entry point of the async path: given a connection, it returns an async that has not
        /// started yet.
        /// </summary>
        [Serializable]
        internal sealed class DelayedQueryAsync<T> : FSharpFunc<FSharp.Data.AgensGraph.Connection, FSharpAsync<IEnumerable<T>>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;

            [DebuggerNonUserCode]
            internal DelayedQueryAsync(FSharp.Data.AgensGraph.GraphCommandExecutor executor)
            {
                this.Executor = executor;
            }

            public override FSharpAsync<IEnumerable<T>> Invoke(FSharp.Data.AgensGraph.Connection connection)
            {
                // Delay defers ExecuteNonQueryAsync until the async is started, so Invoke itself
                // sends nothing, and starting the same async twice sends both statements twice.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IEnumerable<T>>(new ExecuteNonQueryAsync<T>(Executor, connection));
            }
        }

        /// <summary>
        /// Final task step: it wraps the fetched rows as a Return step, which ends the task with
        /// them as its result.
        /// </summary>
        [Serializable]
        internal sealed class RowsToTaskStep<T> : FSharpFunc<FSharp.Data.AgensGraph.Rows<T>, FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>>>
        {
            [DebuggerNonUserCode]
            internal RowsToTaskStep()
            {
            }

            public override FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>> Invoke(FSharp.Data.AgensGraph.Rows<T> rows)
            {
                return FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>>.NewReturn(rows);
            }
        }

        /// <summary>
        /// Task continuation after the graph-path statement: it starts the main query and binds
        /// RowsToTaskStep to its result.
        /// </summary>
        [Serializable]
        internal sealed class BindRowsTask<T> : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharp.Data.AgensGraph.Connection ActiveConnection;

            [DebuggerNonUserCode]
            internal BindRowsTask(FSharp.Data.AgensGraph.GraphCommandExecutor executor, FSharpOption<CancellationToken> cancellationToken, FSharp.Data.AgensGraph.Connection activeConnection)
            {
                this.Executor = executor;
                this.cancellationToken = cancellationToken;
                this.ActiveConnection = activeConnection;
            }

            public override FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>> Invoke(Unit unitVar)
            {
                // This is the first statement to receive cancellationToken; it is an option, so
                // None passes no token.
                Task<FSharp.Data.AgensGraph.Rows<T>> query = ActiveConnection.ExecuteAsync<FSharp.Data.AgensGraph.Rows<T>>(Executor.text, Executor.parameters, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration>.Some(Executor.config), cancellationToken);
                return FSharp.Control.Tasks.TaskBuilder.bindTask<FSharp.Data.AgensGraph.Rows<T>, IEnumerable<T>>(query, new RowsToTaskStep<T>());
            }
        }

        /// <summary>
        /// First step of the task path: it starts the graph-path statement and binds BindRowsTask
        /// to run after it completes.
        /// </summary>
        [Serializable]
        internal sealed class BindNonQueryTask<T> : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;
            public FSharpOption<CancellationToken> cancellationToken;
            public FSharp.Data.AgensGraph.Connection ActiveConnection;

            [DebuggerNonUserCode]
            internal BindNonQueryTask(FSharp.Data.AgensGraph.GraphCommandExecutor executor, FSharpOption<CancellationToken> cancellationToken, FSharp.Data.AgensGraph.Connection activeConnection)
            {
                this.Executor = executor;
                this.cancellationToken = cancellationToken;
                this.ActiveConnection = activeConnection;
            }

            public override FSharp.Control.Tasks.TaskBuilder.Step<IEnumerable<T>> Invoke(Unit unitVar)
            {
                // This statement is given None for the token, so cancellationToken is not passed
                // to it, only to the main query in BindRowsTask.
                Task<Unit> setGraphPath = ActiveConnection.ExecuteAsync<Unit>(Executor.graphPathQuery, FSharpList<FSharp.Data.AgensGraph.Parameter>.Empty, FSharpOption<FSharp.Data.AgensGraph.TypeConverterConfiguration>.None, FSharpOption<CancellationToken>.None);
                return FSharp.Control.Tasks.TaskBuilder.bindTask<Unit, IEnumerable<T>>(setGraphPath, new BindRowsTask<T>(Executor, cancellationToken, ActiveConnection));
            }
        }

        /// <summary>
        /// Entry point of the task path: TaskBuilder.run calls BindNonQueryTask at once, so the
        /// graph-path statement is sent during Invoke rather than when the task is awaited, unlike
        /// DelayedQueryAsync, which sends nothing until started.
        /// </summary>
        [Serializable]
        internal sealed class RunRowsTask<T> : FSharpFunc<FSharp.Data.AgensGraph.Connection, Task<IEnumerable<T>>>
        {
            public FSharp.Data.AgensGraph.GraphCommandExecutor Executor;
            public FSharpOption<CancellationToken> cancellationToken;

            [DebuggerNonUserCode]
            internal RunRowsTask(FSharp.Data.AgensGraph.GraphCommandExecutor executor, FSharpOption<CancellationToken> cancellationToken)
            {
                this.Executor = executor;
                this.cancellationToken = cancellationToken;
            }

            public override Task<IEnumerable<T>> Invoke(FSharp.Data.AgensGraph.Connection connection)
            {
                return FSharp.Control.Tasks.TaskBuilder.run<IEnumerable<T>>(new BindNonQueryTask<T>(Executor, cancellationToken, connection));
            }
        }
    }
}
