/*
 * Holds a connection string, a list of known schemas, a cache of graph schemas and callbacks
 * registered per context name. RegisterContextTypes runs the callbacks stored under a context's
 * name and then the unbounded ones, returning the same context. GetGraphSchema loads a schema only
 * on a cache miss. InstallEventSchema refuses a name that the schema list marks as a graph schema.
 */
using Microsoft.FSharp.Collections;
using System;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace FSharp.Data.AgensGraph
{

  [Serializable()]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  sealed partial class SchemaManager
  {
    internal string connectionString;
    /// <summary>
    /// Read only by InstallEventSchema, to learn whether a name is a graph schema.
    /// </summary>
    internal IEnumerable<ConnectionUtils.SchemaInfo> schemas;
    /// <summary>
    /// Cache keyed by schema name; GetOrAdd may run the factory more than once under contention,
    /// but only one value is kept.
    /// </summary>
    internal ConcurrentDictionary<string, IGraphSchema> table;
    /// <summary>
    /// Keyed by context name; a name with no entry yields an empty list through
    /// getGraphRegistrations.
    /// </summary>
    internal FSharpMap<string, FSharpList<FSharpFunc<GraphContext, Unit>>> graphRegistrationTable;
    internal FSharpMap<string, FSharpList<FSharpFunc<EventContext, Unit>>> eventRegistrationTable;
    /// <summary>
    /// Run for every graph context, after the callbacks registered under its name.
    /// </summary>
    internal FSharpList<FSharpFunc<GraphContext, Unit>> unboundedGraphRegistrations;
    internal FSharpList<FSharpFunc<EventContext, Unit>> unboundedEventRegistrations;

    internal GraphContext RegisterContextTypes(GraphContext context)
    {
      var @this = this;

      // Named callbacks run first, then the unbounded ones, each list in its own order.
      var regs = @this.getGraphRegistrations(context.Name);
      ListModule.Iterate(FuncConvert.FromFunc<FSharpFunc<GraphContext, Unit>, Unit>(a => a.Invoke(context)), regs);
      ListModule.Iterate(FuncConvert.FromFunc<FSharpFunc<GraphContext, Unit>, Unit>(a => a.Invoke(context)), unboundedGraphRegistrations);
      return context;
    }

    internal EventContext RegisterContextTypes(EventContext context)
    {
      var @this = this;
      var regs = @this.getEventRegistrations(context.Name);
      ListModule.Iterate(FuncConvert.FromFunc<FSharpFunc<EventContext, Unit>, Unit>(a => a.Invoke(context)), regs);
      ListModule.Iterate(FuncConvert.FromFunc<FSharpFunc<EventContext, Unit>, Unit>(a => a.Invoke(context)), unboundedEventRegistrations);
      return context;
    }

    /// <summary>
    /// findSchema runs only on a miss, and if it throws, nothing is cached, so the next call tries
    /// again.
    /// </summary>
    internal IGraphSchema GetGraphSchema(string name) => table.GetOrAdd(name, n => ConnectionExtensions.findSchema(name, connectionString));

    internal void InstallEventSchema(string schema)
    {
      var @this = this;

      // An F# None is null here, so a name absent from schemas goes straight to
      // installEventSchema.
      var sOpt = SeqModule.TryFind(FuncConvert.FromFunc<ConnectionUtils.SchemaInfo, bool>(a => a.schema_name == schema), schemas);
      if (sOpt == null)
      {
        @this.installEventSchema(schema);
      }
      else
      {
        FSharpOption<ConnectionUtils.SchemaInfo> sInfoOpt = sOpt;
        ConnectionUtils.SchemaInfo sInfo = sInfoOpt.Value;
        // If the schema is a graph schema, we should throw.
        // can't have events in graph schema.
        if (!sInfo.isGraph)
        {
          @this.installEventSchema(schema);
        }
        else
        {
          throw new InvalidOperationException(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Graph schemas cannot contain events. Schema : '%s'")).Invoke(schema));
        }
      }
    }

    internal FSharpList<FSharpFunc<GraphContext, Unit>> getGraphRegistrations(string name)
    {
      // A name with no entry yields the empty list, so RegisterContextTypes then runs only the
      // unbounded callbacks.
      return OptionModule.DefaultValue<FSharpList<FSharpFunc<GraphContext, Unit>>>(FSharpList<FSharpFunc<GraphContext, Unit>>.Empty, MapModule.TryFind(name, graphRegistrationTable));
    }

    internal FSharpList<FSharpFunc<EventContext, Unit>> getEventRegistrations(string name)
    {
      return OptionModule.DefaultValue<FSharpList<FSharpFunc<EventContext, Unit>>>(FSharpList<FSharpFunc<EventContext, Unit>>.Empty, MapModule.TryFind(name, eventRegistrationTable));
    }
  }
}
