/*
 * Runs a graph query against a Connection in three forms: blocking, F# Async and Task. Every form
 * first runs the executor's graphPathQuery with an empty parameter list and no converter
 * configuration, and throws its Unit result away. It then runs the executor's main text with its
 * parameters and config, and hands back the resulting Table<T> as IEnumerable<T>. In the Async
 * form, DelayedGraphQuery wraps GraphPathQueryAsync, which binds the path query to AsyncQueryStep,
 * then TableToAsyncEnumerable, then ValueReturner. In the Task form, RunTaskQuery starts
 * TaskGraphPathStep, which chains to TaskQueryStep and then TableToStep. A separate converter maps
 * each Parameter to a SurrogateParameter.
 */
namespace AgensGraph.Execution {

using System;
using System.Collections;
using System.Collections.Generic;
using FSharp = global::Microsoft.FSharp;
using Core = global::Microsoft.FSharp.Core;
using F = global::FSharp.Data.AgensGraph;
using TaskBuilder = global::FSharp.Control.Tasks.TaskBuilder;

internal static class SurrogateConverters {
	
	[Serializable]
	internal sealed class ParameterToSurrogateConverter : Core.FSharpFunc<F.Parameter, F.SurrogateParameter> {
		
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal ParameterToSurrogateConverter() {
		}
		
		/// <summary>
		/// Passes the argument straight to ParameterExtensions.toSurrogateParameter, so an instance
		/// can be used anywhere an F# function from Parameter to SurrogateParameter is expected.
		/// </summary>
		public override F.SurrogateParameter Invoke(F.Parameter arg00) {
			return F.ParameterExtensions.toSurrogateParameter(arg00);
		}
	}
}

internal static class GraphCommandWorkflows {
	
	[Serializable]
	internal sealed class ExecuteQueryFunction<T> : Core.FSharpFunc<F.Connection, IEnumerable<T>> {
		/// <summary>
		/// This executor supplies graphPathQuery, text, parameters and config for both calls below.
		/// </summary>
		public F.GraphCommandExecutor Executor;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal ExecuteQueryFunction(F.GraphCommandExecutor executor) {
			this.Executor = executor;
		}
		
		public override IEnumerable<T> Invoke(F.Connection connection) {
			// The path query runs first, on the same connection. It gets an empty F# list and a
			// null option, which is F#'s None, so no converter configuration applies to it. Its
			// Unit result is ignored; the main query starts only after this call returns.
			connection.Execute<Core.Unit>(this.Executor.graphPathQuery, (IEnumerable<F.Parameter>)FSharp.Collections.FSharpList<F.Parameter>.Empty, (Core.FSharpOption<F.TypeConverterConfiguration>)null);
			// The config is always wrapped in Some here, unlike the path query. The returned
			// Table<T> is used directly as the IEnumerable<T> result.
			return connection.Execute<F.Table<T>>(this.Executor.text, this.Executor.parameters, Core.FSharpOption<F.TypeConverterConfiguration>.Some(this.Executor.config));
		}
	}
	
	[Serializable]
	internal sealed class ValueReturner<T> : Core.FSharpFunc<FSharp.Control.AsyncActivation<IEnumerable<T>>, FSharp.Control.AsyncReturn> {
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public IEnumerable<T> value;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal ValueReturner(IEnumerable<T> value) {
			this.value = value;
		}
		
		/// <summary>
		/// Completes the async at once by passing the stored sequence to the continuation's success
		/// path. No further work is scheduled.
		/// </summary>
		public override FSharp.Control.AsyncReturn Invoke(FSharp.Control.AsyncActivation<IEnumerable<T>> ctxt) {
			return ctxt.OnSuccess(this.value);
		}
	}
	
	[Serializable]
	internal sealed class TableToAsyncEnumerable<T> : Core.FSharpFunc<F.Table<T>, FSharp.Control.FSharpAsync<IEnumerable<T>>> {
		
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal TableToAsyncEnumerable() {
		}
		
		/// <summary>
		/// Final step of the Async chain: the table is upcast to IEnumerable&lt;T&gt; and wrapped
		/// in an async that returns it straight away through ValueReturner.
		/// </summary>
		public override FSharp.Control.FSharpAsync<IEnumerable<T>> Invoke(F.Table<T> _arg2) {
			IEnumerable<T> a;
			a = _arg2;
			return FSharp.Control.AsyncPrimitives.MakeAsync<IEnumerable<T>>((Core.FSharpFunc<FSharp.Control.AsyncActivation<IEnumerable<T>>, FSharp.Control.AsyncReturn>)new ValueReturner<T>(a));
		}
	}
	
	[Serializable]
	internal sealed class BindTableAsync<T> : Core.FSharpFunc<FSharp.Control.AsyncActivation<IEnumerable<T>>, FSharp.Control.AsyncReturn> {
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public FSharp.Control.FSharpAsync<F.Table<T>> computation;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public Core.FSharpFunc<F.Table<T>, FSharp.Control.FSharpAsync<IEnumerable<T>>> binder;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BindTableAsync(FSharp.Control.FSharpAsync<F.Table<T>> computation, Core.FSharpFunc<F.Table<T>, FSharp.Control.FSharpAsync<IEnumerable<T>>> binder) {
			this.computation = computation;
			this.binder = binder;
		}
		
		/// <summary>
		/// Bind runs computation and feeds its Table&lt;T&gt; to binder, and the async that binder
		/// returns produces the value delivered to ctxt. If computation fails, binder is not
		/// called.
		/// </summary>
		public override FSharp.Control.AsyncReturn Invoke(FSharp.Control.AsyncActivation<IEnumerable<T>> ctxt) {
			return FSharp.Control.AsyncPrimitives.Bind<IEnumerable<T>, F.Table<T>>(ctxt, this.computation, this.binder);
		}
	}
	
	[Serializable]
	internal sealed class AsyncQueryStep<T> : Core.FSharpFunc<Core.Unit, FSharp.Control.FSharpAsync<IEnumerable<T>>> {
		public F.GraphCommandExecutor Executor;
		public F.Connection Connection;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal AsyncQueryStep(F.GraphCommandExecutor executor, F.Connection connection) {
			this.Executor = executor;
			this.Connection = connection;
		}
		
		/// <summary>
		/// Called only when the path query's async has finished, so the main query is built after
		/// it in sequence. The same executor and connection are carried over from
		/// GraphPathQueryAsync.
		/// </summary>
		public override FSharp.Control.FSharpAsync<IEnumerable<T>> Invoke(Core.Unit _arg1) {
			FSharp.Control.FSharpAsync<F.Table<T>> a;
			a = this.Connection.AsyncExecute<F.Table<T>>(this.Executor.text, this.Executor.parameters, Core.FSharpOption<F.TypeConverterConfiguration>.Some(this.Executor.config));
			Core.FSharpFunc<F.Table<T>, FSharp.Control.FSharpAsync<IEnumerable<T>>> b;
			b = new TableToAsyncEnumerable<T>();
			// Chains the main-query async into TableToAsyncEnumerable, so the caller receives the
			// table as IEnumerable<T>.
			return FSharp.Control.AsyncPrimitives.MakeAsync<IEnumerable<T>>((Core.FSharpFunc<FSharp.Control.AsyncActivation<IEnumerable<T>>, FSharp.Control.AsyncReturn>)new BindTableAsync<T>(a, b));
		}
	}

	[Serializable]
	internal sealed class BindUnitAsync<T> : Core.FSharpFunc<FSharp.Control.AsyncActivation<IEnumerable<T>>, FSharp.Control.AsyncReturn> {
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public FSharp.Control.FSharpAsync<Core.Unit> computation;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public Core.FSharpFunc<Core.Unit, FSharp.Control.FSharpAsync<IEnumerable<T>>> binder;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal BindUnitAsync(FSharp.Control.FSharpAsync<Core.Unit> computation, Core.FSharpFunc<Core.Unit, FSharp.Control.FSharpAsync<IEnumerable<T>>> binder) {
			this.computation = computation;
			this.binder = binder;
		}
		
		/// <summary>
		/// Same shape as BindTableAsync, but the first computation is the Unit-returning path query
		/// and the binder is AsyncQueryStep.
		/// </summary>
		public override FSharp.Control.AsyncReturn Invoke(FSharp.Control.AsyncActivation<IEnumerable<T>> ctxt) {
			return FSharp.Control.AsyncPrimitives.Bind<IEnumerable<T>, Core.Unit>(ctxt, this.computation, this.binder);
		}
	}
	
	[Serializable]
	internal sealed class GraphPathQueryAsync<T> : Core.FSharpFunc<Core.Unit, FSharp.Control.FSharpAsync<IEnumerable<T>>> {
		public F.GraphCommandExecutor Executor;
		public F.Connection Connection;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal GraphPathQueryAsync(F.GraphCommandExecutor executor, F.Connection connection) {
			this.Executor = executor;
			this.Connection = connection;
		}
		
		/// <summary>
		/// Builds the path-query async and binds it to AsyncQueryStep. This fixes the order: path
		/// query first, then main query.
		/// </summary>
		public override FSharp.Control.FSharpAsync<IEnumerable<T>> Invoke(Core.Unit unitVar) {
			FSharp.Control.FSharpAsync<Core.Unit> a;
			a = this.Connection.AsyncExecute<Core.Unit>(this.Executor.graphPathQuery, (IEnumerable<F.Parameter>)FSharp.Collections.FSharpList<F.Parameter>.Empty, (Core.FSharpOption<F.TypeConverterConfiguration>)null);
			Core.FSharpFunc<Core.Unit, FSharp.Control.FSharpAsync<IEnumerable<T>>> b;
			b = new AsyncQueryStep<T>(this.Executor, this.Connection);
			return FSharp.Control.AsyncPrimitives.MakeAsync<IEnumerable<T>>((Core.FSharpFunc<FSharp.Control.AsyncActivation<IEnumerable<T>>, FSharp.Control.AsyncReturn>)new BindUnitAsync<T>(a, b));
		}
	}

	[Serializable]
	internal sealed class DelayedGraphQuery<T> : Core.FSharpFunc<F.Connection, FSharp.Control.FSharpAsync<IEnumerable<T>>> {
		public F.GraphCommandExecutor Executor;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal DelayedGraphQuery(F.GraphCommandExecutor executor) {
			this.Executor = executor;
		}
		
		/// <summary>
		/// Because of Delay, nothing runs until the returned async is started. Each start invokes
		/// GraphPathQueryAsync again and so reissues both queries. For example, starting it twice
		/// sends four queries.
		/// </summary>
		public override FSharp.Control.FSharpAsync<IEnumerable<T>> Invoke(F.Connection connection) {
			return Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IEnumerable<T>>((Core.FSharpFunc<Core.Unit, FSharp.Control.FSharpAsync<IEnumerable<T>>>)new GraphPathQueryAsync<T>(this.Executor, connection));
		}
	}
	
	[Serializable]
	internal sealed class TableToStep<T> : Core.FSharpFunc<F.Table<T>, TaskBuilder.Step<IEnumerable<T>>> {
		
		[global::System.Diagnostics.DebuggerNonUserCode]
		internal TableToStep() {
		}
		
		/// <summary>
		/// Final step of the Task chain: returns the table, cast to IEnumerable&lt;T&gt;, as the
		/// task's result.
		/// </summary>
		public override TaskBuilder.Step<IEnumerable<T>> Invoke(F.Table<T> _arg4) {
			return TaskBuilder.Step<IEnumerable<T>>.NewReturn((IEnumerable<T>)_arg4);
		}
	}
	
	[Serializable]
	internal sealed class TaskQueryStep<T> : Core.FSharpFunc<Core.Unit, TaskBuilder.Step<IEnumerable<T>>> {
		public F.GraphCommandExecutor Executor;
		/// <summary>
		/// This token, which may be None, is passed only to the main query's ExecuteAsync. The path
		/// query in TaskGraphPathStep receives a null option instead.
		/// </summary>
		public Core.FSharpOption<System.Threading.CancellationToken> cancellationToken;
		public F.Connection Connection;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal TaskQueryStep(F.GraphCommandExecutor executor, Core.FSharpOption<System.Threading.CancellationToken> cancellationToken, F.Connection connection) {
			this.Executor = executor;
			this.cancellationToken = cancellationToken;
			this.Connection = connection;
		}
		
		public override TaskBuilder.Step<IEnumerable<T>> Invoke(Core.Unit _arg3) {
			// bindTask waits for ExecuteAsync to produce the Table<T>, then continues with
			// TableToStep to finish the task.
			return TaskBuilder.bindTask<F.Table<T>, IEnumerable<T>>(this.Connection.ExecuteAsync<F.Table<T>>(this.Executor.text, this.Executor.parameters, Core.FSharpOption<F.TypeConverterConfiguration>.Some(this.Executor.config), this.cancellationToken), (Core.FSharpFunc<F.Table<T>, TaskBuilder.Step<IEnumerable<T>>>)new TableToStep<T>());
		}
	}
	
	[Serializable]
	internal sealed class TaskGraphPathStep<T> : Core.FSharpFunc<Core.Unit, TaskBuilder.Step<IEnumerable<T>>> {
		public F.GraphCommandExecutor Executor;
		public Core.FSharpOption<System.Threading.CancellationToken> cancellationToken;
		public F.Connection Connection;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal TaskGraphPathStep(F.GraphCommandExecutor executor, Core.FSharpOption<System.Threading.CancellationToken> cancellationToken, F.Connection connection) {
			this.Executor = executor;
			this.cancellationToken = cancellationToken;
			this.Connection = connection;
		}
		
		public override TaskBuilder.Step<IEnumerable<T>> Invoke(Core.Unit unitVar) {
			// The path query gets an empty parameter list, a null config option and a null
			// cancellation option. Once its Unit task completes, bindTask moves on to
			// TaskQueryStep with the same executor, token and connection.
			return TaskBuilder.bindTask<Core.Unit, IEnumerable<T>>(this.Connection.ExecuteAsync<Core.Unit>(this.Executor.graphPathQuery, (IEnumerable<F.Parameter>)FSharp.Collections.FSharpList<F.Parameter>.Empty, (Core.FSharpOption<F.TypeConverterConfiguration>)null, (Core.FSharpOption<System.Threading.CancellationToken>)null), (Core.FSharpFunc<Core.Unit, TaskBuilder.Step<IEnumerable<T>>>)new TaskQueryStep<T>(this.Executor, this.cancellationToken, this.Connection));
		}
	}
	
	[Serializable]
	internal sealed class RunTaskQuery<T> : Core.FSharpFunc<F.Connection, System.Threading.Tasks.Task<IEnumerable<T>>> {
		public F.GraphCommandExecutor Executor;
		public Core.FSharpOption<System.Threading.CancellationToken> cancellationToken;

		[global::System.Diagnostics.DebuggerNonUserCode]
		internal RunTaskQuery(F.GraphCommandExecutor executor, Core.FSharpOption<System.Threading.CancellationToken> cancellationToken) {
			this.Executor = executor;
			this.cancellationToken = cancellationToken;
		}
		
		/// <summary>
		/// TaskBuilder.run starts the step chain when Invoke is called, so the path query is issued
		/// immediately rather than when the Task is awaited. Unlike DelayedGraphQuery, each call to
		/// Invoke produces one running execution.
		/// </summary>
		public override System.Threading.Tasks.Task<IEnumerable<T>> Invoke(F.Connection connection) {
			return TaskBuilder.run<IEnumerable<T>>((Core.FSharpFunc<Core.Unit, TaskBuilder.Step<IEnumerable<T>>>)new TaskGraphPathStep<T>(this.Executor, this.cancellationToken, connection));
		}
	}
}
}
