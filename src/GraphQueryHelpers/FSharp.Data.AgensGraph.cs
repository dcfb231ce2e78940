/*
 * Builds the closures that run a graph query on a GraphCommandExecutor's connection and return its
 * rows as an IEnumerable, in an F# Async form and a Task form. Both forms first run the executor's
 * graphPathQuery with no parameters. They then run the caller's text and parameters under the
 * configuration from mkConfig, and finally unwrap the Result: an Error is rethrown and an Ok table
 * becomes the sequence. Each closure keeps its inputs as fields and gives the next closure to the
 * builder's bind, so the steps run strictly in that order. Separate closures wrap curried
 * formatters over ushort, uint and ulong, and one logger ignores every command.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using FSharp.Control.Tasks;
using Npgsql;
using FSharp.Data.AgensGraph;

namespace GraphQueryHelpers
{
  /// <summary>
  /// The entry points are ExecuteGraphQueryAsync for the F# Async form and ExecuteGraphQueryTask
  /// for the Task form. The other classes are the steps those two chain together.
  /// </summary>
  static class GraphQueryAsync
  {
    /// <summary>
    /// Async body that completes at once: it passes the stored sequence to the activation's success
    /// continuation.
    /// </summary>
    [Serializable]
    internal sealed class ReturnEnumerable<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<T> value;

      [DebuggerNonUserCode]
      internal ReturnEnumerable(IEnumerable<T> value)
      {
        this.value = value;
      }
      public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Behaves the same as ReturnEnumerable. UnwrapTableResult builds this one as the last step of
    /// the Async chain.
    /// </summary>
    [Serializable]
    internal sealed class ReturnEnumerableAsync<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<T> value;

      [DebuggerNonUserCode]
      internal ReturnEnumerableAsync(IEnumerable<T> value)
      {
        this.value = value;
      }
      public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Binder that runs after the query attempt. It turns the Result into either a thrown exception
    /// or an Async that yields the table.
    /// </summary>
    [Serializable]
    internal sealed class UnwrapTableResult<T> : FSharpFunc<FSharpResult<Table<T>, Exception>, FSharpAsync<IEnumerable<T>>>
    {
      [DebuggerNonUserCode]
      internal UnwrapTableResult()
      {
      }
      public override FSharpAsync<IEnumerable<T>> Invoke(FSharpResult<Table<T>, Exception> result)
      {
        // Tag 1 is the Error case of an F# Result. Throwing inside the bind makes the captured
        // exception fail the whole Async instead of flowing on as a value.
        if (result.Tag == 1)
        {
          Exception errorValue = result.ErrorValue;
          throw errorValue;
        }
        IEnumerable<T> value;
        // The Ok table is passed on as the IEnumerable<T> result.
        Table<T> table = result.ResultValue;
        value = table;

        return AsyncPrimitives.MakeAsync<IEnumerable<T>>(new GraphQueryHelpers.GraphQueryAsync.ReturnEnumerableAsync<T>(value));
      }
    }

    /// <summary>
    /// Async body that runs computation and, once it succeeds, passes its Result to binder. In this
    /// chain, binder is UnwrapTableResult.
    /// </summary>
    [Serializable]
    internal sealed class BindTableResult<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpResult<Table<T>, Exception>> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpResult<Table<T>, Exception>, FSharpAsync<IEnumerable<T>>> binder;

      [DebuggerNonUserCode]
      internal BindTableResult(FSharpAsync<FSharpResult<Table<T>, Exception>> computation, FSharpFunc<FSharpResult<Table<T>, Exception>, FSharpAsync<IEnumerable<T>>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
      {
        return AsyncPrimitives.Bind<IEnumerable<T>, FSharpResult<Table<T>, Exception>>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Second step of the Async chain. It runs only after graphPathQuery has finished.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteGraphQuery<T> : FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>>
    {
      public GraphCommandExecutor Executor;
      public string text;
      public IEnumerable<Parameter> parameters;
      public FSharpOption<TypeConverterConfiguration> configuration;

      [DebuggerNonUserCode]
      internal ExecuteGraphQuery(GraphCommandExecutor executor, string text, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
      {
        this.Executor = executor;
        this.text = text;
        this.parameters = parameters;
        this.configuration = configuration;
      }
      public override FSharpAsync<IEnumerable<T>> Invoke(Unit unit)
      {
        // AsyncTryExecute returns the outcome as a Result instead of raising. The caller's
        // optional configuration goes through mkConfig and is always sent as Some.
        FSharpAsync<FSharpResult<Table<T>, Exception>> computation = ConnectionExtensions.AsyncTryExecute<Table<T>>(this.Executor.connection, this.text, this.parameters, FSharpOption<TypeConverterConfiguration>.Some(this.Executor.mkConfig(this.configuration)));
        FSharpFunc<FSharpResult<Table<T>, Exception>, FSharpAsync<IEnumerable<T>>> binder = new GraphQueryAsync.UnwrapTableResult<T>();

        // Wraps the bind in a new Async, so nothing executes until that Async is started.
        return AsyncPrimitives.MakeAsync<IEnumerable<T>>(new GraphQueryHelpers.GraphQueryAsync.BindTableResult<T>(computation, binder));
      }
    }

    /// <summary>
    /// Async body that waits for the unit-returning graphPathQuery, then calls binder to start the
    /// main query.
    /// </summary>
    [Serializable]
    internal sealed class BindUnitThenQuery<T> : FSharpFunc<AsyncActivation<IEnumerable<T>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> binder;

      [DebuggerNonUserCode]
      internal BindUnitThenQuery(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<IEnumerable<T>> ctxt)
      {
        return AsyncPrimitives.Bind<IEnumerable<T>, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Entry closure for the Async form. Invoking it with unit returns an Async that runs
    /// graphPathQuery and then the caller's query.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteGraphQueryAsync<T> : FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>>
    {
      public GraphCommandExecutor Executor;
      public string text;
      public IEnumerable<Parameter> parameters;
      public FSharpOption<TypeConverterConfiguration> configuration;

      [DebuggerNonUserCode]
      internal ExecuteGraphQueryAsync(GraphCommandExecutor executor, string text, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
      {
        this.Executor = executor;
        this.text = text;
        this.parameters = parameters;
        this.configuration = configuration;
      }
      public override FSharpAsync<IEnumerable<T>> Invoke(Unit unit)
      {
        // Runs graphPathQuery with an empty F# parameter list and with null for the configuration,
        // which F# reads as None. Its result is unit and is discarded.
        FSharpAsync<Unit> computation = this.Executor.connection.AsyncExecute<Unit>(this.Executor.graphPathQuery, ListModule.Empty<Parameter>(), null);
        // The executor, text, parameters and configuration are handed to the next closure, which
        // builds the main query only after the first command completes.
        FSharpFunc<Unit, FSharpAsync<IEnumerable<T>>> binder = new GraphQueryHelpers.GraphQueryAsync.ExecuteGraphQuery<T>(this.Executor, this.text, this.parameters, this.configuration);

        return AsyncPrimitives.MakeAsync<IEnumerable<T>>(new GraphQueryHelpers.GraphQueryAsync.BindUnitThenQuery<T>(computation, binder));
      }
    }

    /// <summary>
    /// Task counterpart of UnwrapTableResult. It rethrows an Error result; otherwise it ends the
    /// task with the table.
    /// </summary>
    [Serializable]
    internal sealed class UnwrapTableResultTask<T> : FSharpFunc<FSharpResult<Table<T>, Exception>, TaskBuilder.Step<IEnumerable<T>>>
    {
      [DebuggerNonUserCode]
      internal UnwrapTableResultTask()
      {
      }
      public override TaskBuilder.Step<IEnumerable<T>> Invoke(FSharpResult<Table<T>, Exception> result)
      {
        if (result.Tag == 1)
        {
          Exception errorValue = result.ErrorValue;
          throw errorValue;
        }
        Table<T> table = result.ResultValue;

        // NewReturn ends the task builder's chain of steps with the table as its value.
        return TaskBuilder.Step<IEnumerable<T>>.NewReturn(table);
      }
    }

    /// <summary>
    /// Second step of the Task chain. It binds the Result of TryExecuteAsync to
    /// UnwrapTableResultTask.
    /// </summary>
    [Serializable]
    internal sealed class BindTableQueryTask<T> : FSharpFunc<Unit, TaskBuilder.Step<IEnumerable<T>>>
    {
      public GraphCommandExecutor Executor;
      public string text;
      public IEnumerable<Parameter> parameters;
      public FSharpOption<TypeConverterConfiguration> configuration;

      [DebuggerNonUserCode]
      internal BindTableQueryTask(GraphCommandExecutor executor, string text, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
      {
        this.Executor = executor;
        this.text = text;
        this.parameters = parameters;
        this.configuration = configuration;
      }
      public override TaskBuilder.Step<IEnumerable<T>> Invoke(Unit unit)
      {
        // Mirrors ExecuteGraphQuery: the configuration is built by mkConfig and always wrapped in
        // Some.
        return TaskBuilder.bindTask<FSharpResult<Table<T>, Exception>, IEnumerable<T>>(ConnectionExtensions.TryExecuteAsync<Table<T>>(this.Executor.connection, this.text, this.parameters, FSharpOption<TypeConverterConfiguration>.Some(this.Executor.mkConfig(this.configuration))), new GraphQueryHelpers.GraphQueryAsync.UnwrapTableResultTask<T>());
      }
    }

    /// <summary>
    /// Entry closure for the Task form. It binds ExecuteAsync of graphPathQuery to
    /// BindTableQueryTask, so the main query starts only once graphPathQuery completes.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteGraphQueryTask<T> : FSharpFunc<Unit, TaskBuilder.Step<IEnumerable<T>>>
    {
      public GraphCommandExecutor Executor;
      public string text;
      public IEnumerable<Parameter> parameters;
      public FSharpOption<TypeConverterConfiguration> configuration;

      [DebuggerNonUserCode]
      internal ExecuteGraphQueryTask(GraphCommandExecutor executor, string text, IEnumerable<Parameter> parameters, FSharpOption<TypeConverterConfiguration> configuration)
      {
        this.Executor = executor;
        this.text = text;
        this.parameters = parameters;
        this.configuration = configuration;
      }
      public override TaskBuilder.Step<IEnumerable<T>> Invoke(Unit unit)
      {
        return TaskBuilder.bindTask<Unit, IEnumerable<T>>(this.Executor.connection.ExecuteAsync<Unit>(this.Executor.graphPathQuery, ListModule.Empty<Parameter>(), null), new GraphQueryHelpers.GraphQueryAsync.BindTableQueryTask<T>(this.Executor, this.text, this.parameters, this.configuration));
      }
    }
  }
}
namespace GraphQueryHelpers
{
  /// <summary>
  /// Adapters around curried F# functions. Each one forwards to its inner function and wraps any
  /// partial result in the next adapter.
  /// </summary>
  static class FormatterClosures
  {
    [Serializable]
    internal sealed class UInt64ToStringClosure : FSharpFunc<ulong, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<ulong, string> Inner;
      [DebuggerNonUserCode]
      internal UInt64ToStringClosure(FSharpFunc<ulong, string> inner)
      {
        this.Inner = inner;
      }

      public override string Invoke(ulong value)
      {
        return this.Inner.Invoke(value);
      }
    }

    /// <summary>
    /// Applying a ushort returns a ulong-to-string function wrapped in UInt64ToStringClosure. For
    /// example, applying 3 and then 7 calls Inner with 3, then calls the function it returned with
    /// 7.
    /// </summary>
    [Serializable]
    internal sealed class UInt16ToStringCurried : FSharpFunc<ushort, FSharpFunc<ulong, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<ushort, FSharpFunc<ulong, string>> Inner;
      [DebuggerNonUserCode]
      internal UInt16ToStringCurried(FSharpFunc<ushort, FSharpFunc<ulong, string>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<ulong, string> Invoke(ushort value)
      {
        FSharpFunc<ulong, string> _result = this.Inner.Invoke(value);

        return new GraphQueryHelpers.FormatterClosures.UInt64ToStringClosure(_result);
      }
    }
    [Serializable]
    internal sealed class UInt16ToStringClosure : FSharpFunc<ushort, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<ushort, string> Inner;
      [DebuggerNonUserCode]
      internal UInt16ToStringClosure(FSharpFunc<ushort, string> inner)
      {
        this.Inner = inner;
      }
      public override string Invoke(ushort value)
      {
        return this.Inner.Invoke(value);
      }
    }

    /// <summary>
    /// The same pattern one level up: applying a uint returns a ushort-to-string function wrapped
    /// in UInt16ToStringClosure.
    /// </summary>
    [Serializable]
    internal sealed class UInt32ToStringCurried : FSharpFunc<uint, FSharpFunc<ushort, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<uint, FSharpFunc<ushort, string>> Inner;
      [DebuggerNonUserCode]
      internal UInt32ToStringCurried(FSharpFunc<uint, FSharpFunc<ushort, string>> inner)
      {
        this.Inner = inner;
      }
      public override FSharpFunc<ushort, string> Invoke(uint value)
      {
        FSharpFunc<ushort, string> _result = this.Inner.Invoke(value);

        return new GraphQueryHelpers.FormatterClosures.UInt16ToStringClosure(_result);
      }
    }

    /// <summary>
    /// Logger whose LogCommand has an empty body, so any command text and parameters passed to it
    /// are dropped.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    internal sealed class NoOpLogger : Logger
    {
        void Logger.LogCommand(string command, IEnumerable<Parameter> parameters)
        {
        }
    }
  }
}
