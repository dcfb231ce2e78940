/*
 * Opens Npgsql connections and runs commands on them in two styles: F# Async workflows that take
 * their cancellation token from the running workflow, and Task-returning functions built with
 * TaskBuilder that take an optional token and fall back to CancellationToken.None. Both open paths
 * apply TypeHandling.MapGraphTypes after OpenAsync succeeds and before the connection is handed
 * back. The command helpers create an NpgsqlCommand inside a using scope, add the given parameters
 * in enumeration order, and only then execute, so the command is disposed once the reader or row
 * count has been obtained. getDatabaseSchemasAsync chains these pieces: it opens a connection,
 * runs a fixed catalog query through asyncExecuteReader, and reads the rows into SchemaInfo
 * records through the shared type manager, disposing the reader and the connection afterwards.
 * Each nested closure class holds the captured values for one step of these chains and either
 * binds one computation to the next or returns a value.
 */
using System.Diagnostics;

namespace FSharp.Data.AgensGraph
{
    [global::Microsoft.FSharp.Core.AutoOpen()]
    [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags.Module))]
    internal static partial class ConnectionUtils
    {
        /// <summary>
        /// Read-only property with no backing field of its own: each access returns
        /// AgensGraphHelpers.ReaderClosures.DefaultTypeManager, so ReadSchemaInfos and any other
        /// reader here work against that one shared manager. mkParams does not use it and takes its
        /// type manager as an argument instead.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags.Value))]
        internal static TypeManager typeManager
        {
            get
            {
                return global::AgensGraphHelpers.ReaderClosures.DefaultTypeManager;
            }
        }

        /// <summary>
        /// Returns a cold Async, so nothing happens until the workflow is run. Each run goes
        /// through OpenConnectionStep, which builds a new NpgsqlConnection from connectionString,
        /// opens it with the workflow's own cancellation token and maps graph types on it. The
        /// caller owns the returned open connection and must dispose it. getDatabaseSchemasAsync
        /// does this through UsingSchemaConnection.
        /// </summary>
        internal static global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> asyncOpenConnection(string connectionString) => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Npgsql.NpgsqlConnection>(new OpenConnectionStep(connectionString));

        /// <summary>
        /// Task counterpart of asyncOpenConnection. A None cancellationToken becomes
        /// CancellationToken.None inside OpenConnectionTask, and that token can never be cancelled.
        /// TaskBuilder.run drives the step that OpenConnectionTask returns. If OpenAsync completes
        /// synchronously, that step is already a finished Return; otherwise the remaining work runs
        /// in AwaitOpenConnection when the open task completes. The caller owns and disposes the
        /// connection.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static global::System.Threading.Tasks.Task<global::Npgsql.NpgsqlConnection> openConnectionAsync(string connectionString, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken) => global::FSharp.Control.Tasks.TaskBuilder.run<global::Npgsql.NpgsqlConnection>(new OpenConnectionTask(connectionString, cancellationToken));

        /// <summary>
        /// Converts each Parameter to an NpgsqlParameter through one ParameterConverter that holds
        /// typeManager and config. Seq.map is lazy, so no conversion happens here. Conversion runs
        /// when the result is enumerated, for example by the For loop in AddParametersAndExecute or
        /// by forLoop in AddParametersTask, and it runs again on every new enumeration. An empty
        /// input yields an empty sequence, and the command then runs with no parameters.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal static global::System.Collections.Generic.IEnumerable<global::Npgsql.NpgsqlParameter> mkParams(TypeManager typeManager, TypeConverterConfiguration config, global::System.Collections.Generic.IEnumerable<Parameter> parameters) => global::Microsoft.FSharp.Collections.SeqModule.Map<Parameter, global::Npgsql.NpgsqlParameter>(new ParameterConverter(typeManager, config), parameters);

        /// <summary>
        /// Builds a delayed workflow. When run, it creates a command for commandText on connection,
        /// adds every parameter and executes the command as a reader with the workflow's
        /// cancellation token. This code never opens or closes the connection, so the connection
        /// must already be open when the workflow runs. The command lives in a use scope that ends
        /// once the reader has been obtained. The reader itself is returned to the caller, who must
        /// dispose it, as ReadSchemaInfosUsing does.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal static global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> asyncExecuteReader<TParameter>(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters) where TParameter : global::Npgsql.NpgsqlParameter => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Npgsql.NpgsqlDataReader>(new UsingCommandReader<TParameter>(connection, commandText, parameters));

        /// <summary>
        /// Task counterpart of asyncExecuteReader, with an explicit optional token.
        /// ExecuteReaderTaskUsing turns None into CancellationToken.None once, before the command
        /// is built, and that same token is passed to ExecuteReaderAsync. TaskBuilder.using
        /// disposes the command after the reader has been produced, and the caller owns the
        /// returned reader.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static global::System.Threading.Tasks.Task<global::Npgsql.NpgsqlDataReader> executeReaderAsync<TParameter>(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> ct) where TParameter : global::Npgsql.NpgsqlParameter => global::FSharp.Control.Tasks.TaskBuilder.run<global::Npgsql.NpgsqlDataReader>(new ExecuteReaderTaskUsing<TParameter>(connection, commandText, parameters, ct));

        /// <summary>
        /// Creates a command, adds the parameters in order, then runs ExecuteNonQueryAsync and
        /// yields the integer it reports for affected rows. Unlike executeReaderAsync, the token
        /// option is carried down to ExecuteNonQueryStep and turned into CancellationToken.None
        /// only there, just before execution. asyncExecuteNonQuery is built on top of this function
        /// instead of having a separate command pipeline.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        internal static global::System.Threading.Tasks.Task<int> executeNonQueryAsync<TParameter>(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken) where TParameter : global::Npgsql.NpgsqlParameter => global::FSharp.Control.Tasks.TaskBuilder.run<int>(new NonQueryUsingCommand<TParameter>(connection, commandText, parameters, cancellationToken));

        /// <summary>
        /// When run, reads the workflow's cancellation token and passes it as Some(token) to
        /// executeNonQueryAsync, then awaits the resulting Task. Because the token always arrives
        /// as Some, the None default in ExecuteNonQueryStep is never taken on this path. Cancelling
        /// the workflow therefore reaches ExecuteNonQueryAsync directly.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal static global::Microsoft.FSharp.Control.FSharpAsync<int> asyncExecuteNonQuery<TParameter>(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters) where TParameter : global::Npgsql.NpgsqlParameter => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<int>(new ExecuteNonQueryAsyncStep<TParameter>(connection, commandText, parameters));

        /// <summary>
        /// Delayed workflow. Each run opens its own connection from connectionString, runs the
        /// catalog query in QuerySchemaInfo and converts the rows into SchemaInfo records.
        /// Everything it opens is disposed before the result is returned: ReadSchemaInfosUsing
        /// disposes the reader and UsingSchemaConnection disposes the connection. The returned
        /// sequence therefore must not rely on either of them staying open.
        /// </summary>
        internal static global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>> getDatabaseSchemasAsync(string connectionString) => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::System.Collections.Generic.IEnumerable<SchemaInfo>>(new GetDatabaseSchemasStep(connectionString));

        /// <summary>
        /// Immutable record of a name and a graph flag, with structural equality and ordering.
        /// Equality, ordering and hashing all use both fields and compare names ordinally
        /// (case-sensitive and culture-free), so CompareTo returns 0 exactly when Equals returns
        /// true. The comparer arguments of the IStructuralEquatable and IStructuralComparable
        /// overloads are ignored.
        /// </summary>
        [global::System.Serializable()]
        [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation))]
        internal sealed class SchemaInfo : global::System.IEquatable<SchemaInfo>, global::System.Collections.IStructuralEquatable, global::System.IComparable<SchemaInfo>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing field for Name. Only the constructor sets it, and it accepts null without a
            /// check. A null name works in every member: it hashes as 0, equals only another null
            /// name and sorts before any non-null name under CompareOrdinal.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string schemaName;
            /// <summary>
            /// Backing field for Graph. It is the second sort key, and false orders before true.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isGraph;
            /// <summary>
            /// The sequence numbers 0 on Name and 1 on Graph give the field order that F#
            /// reflection sees. It is also the order in which the %+A format in ToString prints the
            /// fields.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags.Field), 0)]
            internal string Name
            {
                get
                {
                    return schemaName;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMapping((global::Microsoft.FSharp.Core.SourceConstructFlags.Field), 1)]
            internal bool Graph
            {
                get
                {
                    return isGraph;
                }
            }
            /// <summary>
            /// Stores both arguments as given, with no validation. Any string is accepted,
            /// including null or empty.
            /// </summary>
            internal SchemaInfo(string name, bool graph)
            {
                schemaName = name;
                isGraph = graph;
            }

            /// <summary>
            /// Formats with F#'s %+A, which prints the record structurally with its field names
            /// using reflection. It is meant for display and debugging rather than hot paths.
            /// </summary>
            public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<SchemaInfo, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<SchemaInfo, string>, global::Microsoft.FSharp.Core.Unit, string, string, SchemaInfo>("%+A")).Invoke(this);

            /// <summary>
            /// Orders by name first with string.CompareOrdinal, then by the graph flag. A null
            /// argument returns 1, so null sorts before this instance. Example: ("a", true) against
            /// ("a", false) has equal names, then true.CompareTo(false) gives 1, so a graph entry
            /// comes after a non-graph entry of the same name. ("B", false) against ("a", true) is
            /// negative because 'B' (66) precedes 'a' (97) ordinally, so case decides before the
            /// flag is looked at.
            /// </summary>
            public int CompareTo(SchemaInfo obj)
            {
                if (obj is null)
                {
                    return 1;
                }
                int nameOrder = string.CompareOrdinal(schemaName, obj.schemaName);
                if (nameOrder != 0)
                {
                    return nameOrder;
                }
                // Reached only when the names are equal. bool.CompareTo ranks false below true.
                return isGraph.CompareTo(obj.isGraph);
            }

            /// <summary>
            /// The cast throws InvalidCastException for any object that is not a SchemaInfo. A null
            /// object casts to a null SchemaInfo and returns 1.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((SchemaInfo)obj);

            /// <summary>
            /// The comparer is never consulted. This behaves exactly like CompareTo(object),
            /// including the cast and its exception.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp) => CompareTo((SchemaInfo)obj);

            /// <summary>
            /// Mixes the flag and the name's hash with a fixed constant and shifts; the comparer
            /// argument is ignored. It starts from the constant plus 1 for a graph entry (0
            /// otherwise). It then adds to the constant the name's hash (0 for null) plus that
            /// start value shifted left by 6 and right by 2. Equal records have equal strings and
            /// so get equal results. string.GetHashCode is randomized per process on .NET Core, so
            /// these values must not be stored or compared across processes.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                int hash = -1640531527 + (isGraph ? 1 : 0);
                // hash >> 2 is an arithmetic shift on int, so a negative value stays negative. In
                // the default unchecked context the additions and the left shift wrap around
                // silently instead of throwing.
                hash = -1640531527 + ((schemaName != null ? schemaName.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            /// <summary>
            /// Routes through the structural overload. The GenericEqualityComparer passed in plays
            /// no part in the result.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// The type pattern makes a null or non-SchemaInfo argument return false instead of
            /// throwing. string.Equals compares ordinally, so "Graph" and "graph" give different
            /// records.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) => obj is SchemaInfo other && string.Equals(schemaName, other.schemaName) && isGraph == other.isGraph;

            /// <summary>
            /// The explicit null check returns false for a null argument. Otherwise it applies the
            /// same two-field test as the structural overload, so all Equals overloads agree.
            /// </summary>
            public bool Equals(SchemaInfo obj) => !(obj is null) && string.Equals(schemaName, obj.schemaName) && isGraph == obj.isGraph;

            /// <summary>
            /// Delegates to the typed Equals after the same type test, so the object, typed and
            /// structural overloads give the same answer for every input.
            /// </summary>
            public sealed override bool Equals(object obj) => obj is SchemaInfo other && Equals(other);
        }

        /// <summary>
        /// Final continuation of asyncOpenConnection. It hands the opened, graph-mapped connection
        /// to the workflow's success continuation without any further asynchronous work.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReturnConnectionContinuation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlConnection>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            public global::Npgsql.NpgsqlConnection connection;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnConnectionContinuation(global::Npgsql.NpgsqlConnection connection)
            {
                this.connection = connection;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlConnection> ctxt) => ctxt.OnSuccess(connection);
        }

        /// <summary>
        /// Binder that runs only after OpenAsync has finished successfully. If the open faulted or
        /// was cancelled, Bind passes that outcome on and this step never runs, so MapGraphTypes is
        /// applied only to connections that opened.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ConnectionReadyStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>>
        {
            public global::Npgsql.NpgsqlConnection connection;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ConnectionReadyStep(global::Npgsql.NpgsqlConnection connection)
            {
                this.connection = connection;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Mapping happens after the open and before the connection is returned, so no
                // caller of asyncOpenConnection receives a connection without it.
                // OpenConnectionTask and AwaitOpenConnection do the same on the Task path.
                TypeHandling.MapGraphTypes(connection);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlConnection>(new ReturnConnectionContinuation(connection));
            }
        }

        /// <summary>
        /// Runs computation (the awaited OpenAsync) and feeds its unit result to binder
        /// (ConnectionReadyStep). The outer continuation is passed through, so success, failure and
        /// cancellation all reach the caller of asyncOpenConnection.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindConnectionStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlConnection>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindConnectionStep(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlConnection> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Npgsql.NpgsqlConnection, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
        }

        /// <summary>
        /// Receives the workflow's cancellation token from BindCancellationToken and performs the
        /// actual open with it.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class OpenConnectionWithToken : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>>
        {
            public string connectionString;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal OpenConnectionWithToken(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> Invoke(global::System.Threading.CancellationToken token)
            {
                // The connection is created inside Invoke, not when asyncOpenConnection is called.
                // Each run of the workflow therefore gets a separate connection object.
                global::Npgsql.NpgsqlConnection connection = new global::Npgsql.NpgsqlConnection(connectionString);
                // OpenAsync starts here with the workflow's token. AwaitTask turns the Task into
                // an Async, so its completion, fault or cancellation continues the workflow.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask(connection.OpenAsync(token));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>> binder = new ConnectionReadyStep(connection);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlConnection>(new BindConnectionStep(computation, binder));
            }
        }

        /// <summary>
        /// Binds the token-fetching computation to OpenConnectionWithToken. It has the same bind
        /// shape as BindConnectionStep, but a CancellationToken flows between the two steps.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindCancellationToken : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlConnection>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindCancellationToken(global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlConnection> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Npgsql.NpgsqlConnection, global::System.Threading.CancellationToken>(ctxt, computation, binder);
        }

        /// <summary>
        /// Delayed body of asyncOpenConnection. Async.Delay invokes it each time the workflow
        /// starts, so nothing is shared between runs except connectionString.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class OpenConnectionStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>>
        {
            public string connectionString;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal OpenConnectionStep(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // FSharpAsync.CancellationToken yields the token the running workflow was started
                // with. Cancelling that workflow therefore also cancels OpenAsync.
                global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation = global::Microsoft.FSharp.Control.FSharpAsync.CancellationToken;
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection>> binder = new OpenConnectionWithToken(connectionString);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlConnection>(new BindCancellationToken(computation, binder));
            }
        }

        /// <summary>
        /// Continuation for the slow path of OpenConnectionTask. TaskBuilder runs it once the open
        /// task has completed. It must do the same post-open work as the fast path in
        /// OpenConnectionTask, so a change to one needs the same change in the other.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AwaitOpenConnection : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection>>
        {
            public global::Npgsql.NpgsqlConnection connection;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::System.Runtime.CompilerServices.TaskAwaiter awaiter;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AwaitOpenConnection(global::Npgsql.NpgsqlConnection connection, global::System.Runtime.CompilerServices.TaskAwaiter awaiter)
            {
                this.connection = connection;
                this.awaiter = awaiter;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // GetResult rethrows any fault or cancellation from OpenAsync, so the mapping
                // below runs only after a successful open.
                awaiter.GetResult();
                TypeHandling.MapGraphTypes(connection);
                return global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection>.NewReturn(connection);
            }
        }

        /// <summary>
        /// Step function behind openConnectionAsync. It holds the connection string and the
        /// optional token until TaskBuilder.run invokes it.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class OpenConnectionTask : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection>>
        {
            public string connectionString;
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal OpenConnectionTask(string connectionString, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken)
            {
                this.connectionString = connectionString;
                this.cancellationToken = cancellationToken;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // None becomes CancellationToken.None, which never cancels. Some(token) is used as
                // is.
                global::System.Threading.CancellationToken cancellationToken_ = global::Microsoft.FSharp.Core.Operators.DefaultArg<global::System.Threading.CancellationToken>(cancellationToken, global::System.Threading.CancellationToken.None);
                global::Npgsql.NpgsqlConnection connection = new global::Npgsql.NpgsqlConnection(connectionString);
                global::System.Threading.Tasks.Task openTask = connection.OpenAsync(cancellationToken_);
                global::System.Runtime.CompilerServices.TaskAwaiter awaiter = openTask.GetAwaiter();
                // Fast path: if OpenAsync has already finished, the result is taken here and a
                // Return step is produced without suspending. Otherwise an Await step hands the
                // awaiter and AwaitOpenConnection to TaskBuilder, which calls the continuation
                // after completion.
                if (awaiter.IsCompleted)
                {
                    // Rethrows a synchronous failure of OpenAsync before any graph mapping is
                    // attempted.
                    awaiter.GetResult();
                    TypeHandling.MapGraphTypes(connection);
                    return global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection>.NewReturn(connection);
                }
                else
                {
                    // TaskBuilder awaits this awaiter, and the continuation stores the same one,
                    // so AwaitOpenConnection reads the result of this very open call.
                    return global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlConnection>.NewAwait(awaiter, new AwaitOpenConnection(connection, awaiter));
                }
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ParameterConverter : global::Microsoft.FSharp.Core.FSharpFunc<Parameter, global::Npgsql.NpgsqlParameter>
        {
            /// <summary>
            /// Captured from mkParams. One converter instance carries these for every Parameter in
            /// the sequence, so all conversions from one mkParams call share the same typeManager
            /// and config.
            /// </summary>
            public TypeManager typeManager;
            public TypeConverterConfiguration config;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ParameterConverter(TypeManager typeManager, TypeConverterConfiguration config)
            {
                this.typeManager = typeManager;
                this.config = config;
            }
        }

        /// <summary>
        /// Body of the Async For loop in AddParametersAndExecute. It appends one parameter to the
        /// command and completes synchronously with unit.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AddParameterAsync<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<TParameter, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddParameterAsync(global::Npgsql.NpgsqlCommand command)
            {
                this.command = command;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(TParameter parameter)
            {
                // Parameters are appended in the order the input sequence yields them, so the
                // collection's order follows the enumeration order. Each element is passed to Add
                // unchanged.
                command.Parameters.Add(parameter);
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Success continuation that hands the data reader to the caller of asyncExecuteReader.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReturnReaderContinuation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlDataReader reader;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnReaderContinuation(global::Npgsql.NpgsqlDataReader reader)
            {
                this.reader = reader;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader> ctxt) => ctxt.OnSuccess(reader);
        }

        /// <summary>
        /// Identity binder. It lifts the reader from ExecuteReaderAsync back into an Async that
        /// just returns it, so the bind in BindReaderStep yields the reader unchanged.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReaderToAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReaderToAsync()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> Invoke(global::Npgsql.NpgsqlDataReader reader) => global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlDataReader>(new ReturnReaderContinuation(reader));
        }

        /// <summary>
        /// Binds the awaited ExecuteReaderAsync to ReaderToAsync. Errors from execution reach the
        /// caller through the shared continuation.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindReaderStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindReaderStep(global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Npgsql.NpgsqlDataReader, global::Npgsql.NpgsqlDataReader>(ctxt, computation, binder);
        }

        /// <summary>
        /// Runs the command as a reader with the workflow's token. It is reached only after every
        /// parameter has been added.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteReaderWithToken : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteReaderWithToken(global::Npgsql.NpgsqlCommand command)
            {
                this.command = command;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> Invoke(global::System.Threading.CancellationToken token)
            {
                // ExecuteReaderAsync starts here, inside the step, so it cannot run before
                // BindReaderParts has finished the parameter loop.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation = global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask<global::Npgsql.NpgsqlDataReader>(command.ExecuteReaderAsync(token));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder = new ReaderToAsync();
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlDataReader>(new BindReaderStep(computation, binder));
            }
        }

        /// <summary>
        /// Binds the workflow-token fetch to ExecuteReaderWithToken. This is the same shape as
        /// BindCancellationToken, but with a reader result.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindReaderToken : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindReaderToken(global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Npgsql.NpgsqlDataReader, global::System.Threading.CancellationToken>(ctxt, computation, binder);
        }

        /// <summary>
        /// Delayed execute part of AddParametersAndExecute. The token is read here, so it is the
        /// running workflow's token at execution time.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteReaderStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteReaderStep(global::Npgsql.NpgsqlCommand command)
            {
                this.command = command;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation = global::Microsoft.FSharp.Control.FSharpAsync.CancellationToken;
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder = new ExecuteReaderWithToken(command);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlDataReader>(new BindReaderToken(computation, binder));
            }
        }

        /// <summary>
        /// Binder that ignores the unit from the parameter loop and continues with the prebuilt,
        /// delayed execute computation. This is what makes "add parameters" come before "execute".
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReturnComputationStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnComputationStep(global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation)
            {
                this.computation = computation;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) => this.computation;
        }

        /// <summary>
        /// Runs the parameter loop, then ReturnComputationStep. If adding or converting a parameter
        /// throws, the execute computation never starts.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindReaderParts : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindReaderParts(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Npgsql.NpgsqlDataReader> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Body of the use binding in UsingCommandReader. It receives the new command and returns
        /// the combined add-then-execute workflow for it.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AddParametersAndExecute<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlCommand, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddParametersAndExecute(global::System.Collections.Generic.IEnumerable<TParameter> parameters)
            {
                this.parameters = parameters;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> Invoke(global::Npgsql.NpgsqlCommand command)
            {
                // The Async For enumerates parameters only when the workflow runs. A lazy sequence
                // from mkParams is converted at this point, and an exception from enumeration or
                // conversion skips execution.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> addParameters = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<TParameter>(this.parameters, new AddParameterAsync<TParameter>(command));
                // Delay keeps the execute from starting when this is built. It starts only after
                // addParameters has finished.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> executeReader = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Npgsql.NpgsqlDataReader>(new ExecuteReaderStep(command));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> binder = new ReturnComputationStep(executeReader);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Npgsql.NpgsqlDataReader>(new BindReaderParts(addParameters, binder));
            }
        }

        /// <summary>
        /// Delayed body of asyncExecuteReader. Each run creates a new command, so one workflow
        /// value can be run more than once.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class UsingCommandReader<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::Npgsql.NpgsqlConnection connection;
            public string commandText;
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal UsingCommandReader(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters)
            {
                this.connection = connection;
                this.commandText = commandText;
                this.parameters = parameters;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Using disposes the command when AddParametersAndExecute's workflow succeeds,
                // fails or is cancelled. The reader that workflow produced is passed out past the
                // end of that scope.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::Npgsql.NpgsqlCommand, global::Npgsql.NpgsqlDataReader>(new global::Npgsql.NpgsqlCommand(this.commandText, this.connection), new AddParametersAndExecute<TParameter>(this.parameters));
            }
        }

        /// <summary>
        /// TaskBuilder counterpart of AddParameterAsync, used by forLoop in AddParametersTask. It
        /// appends one parameter and returns the zero step, so no iteration suspends.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AddParameterStep<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<TParameter, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Microsoft.FSharp.Core.Unit>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddParameterStep(global::Npgsql.NpgsqlCommand command)
            {
                this.command = command;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Microsoft.FSharp.Core.Unit> Invoke(TParameter parameter)
            {
                command.Parameters.Add(parameter);
                return global::FSharp.Control.Tasks.TaskBuilder.zero;
            }
        }

        /// <summary>
        /// Turns the reader from ExecuteReaderAsync into a Return step, which becomes the final
        /// result of executeReaderAsync.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReturnReaderStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnReaderStep()
            {
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader> Invoke(global::Npgsql.NpgsqlDataReader reader) => global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader>.NewReturn(reader);
        }

        /// <summary>
        /// Execute part of executeReaderAsync. combine runs it only after the parameter loop's step
        /// has completed.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteReaderTask : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader>>
        {
            public global::System.Threading.CancellationToken cancellationToken;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteReaderTask(global::System.Threading.CancellationToken cancellationToken, global::Npgsql.NpgsqlCommand command)
            {
                this.cancellationToken = cancellationToken;
                this.command = command;
            }

            /// <summary>
            /// bindTask awaits ExecuteReaderAsync with the token already defaulted by
            /// ExecuteReaderTaskUsing, then applies ReturnReaderStep to the reader.
            /// </summary>
            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) => global::FSharp.Control.Tasks.TaskBuilder.bindTask<global::Npgsql.NpgsqlDataReader, global::Npgsql.NpgsqlDataReader>(command.ExecuteReaderAsync(this.cancellationToken), new ReturnReaderStep());
        }

        /// <summary>
        /// Body of TaskBuilder.using in ExecuteReaderTaskUsing. It builds the add-then-execute step
        /// for the fresh command.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AddParametersTask<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlCommand, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            public global::System.Threading.CancellationToken cancellationToken;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddParametersTask(global::System.Collections.Generic.IEnumerable<TParameter> parameters, global::System.Threading.CancellationToken cancellationToken)
            {
                this.parameters = parameters;
                this.cancellationToken = cancellationToken;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader> Invoke(global::Npgsql.NpgsqlCommand command)
            {
                // forLoop applies AddParameterStep to each element in enumeration order. An
                // exception from enumeration or conversion ends the step before ExecuteReaderTask
                // is reached.
                global::FSharp.Control.Tasks.TaskBuilder.Step<global::Microsoft.FSharp.Core.Unit> addParameters = global::FSharp.Control.Tasks.TaskBuilder.forLoop<TParameter>(this.parameters, new AddParameterStep<TParameter>(command));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader>> executeReader = new ExecuteReaderTask(this.cancellationToken, command);
                return global::FSharp.Control.Tasks.TaskBuilder.combine<global::Npgsql.NpgsqlDataReader>(addParameters, executeReader);
            }
        }

        /// <summary>
        /// Step function behind executeReaderAsync. It holds the connection, text, parameters and
        /// token option until TaskBuilder.run invokes it.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteReaderTaskUsing<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::Npgsql.NpgsqlConnection connection;
            public string commandText;
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> ct;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteReaderTaskUsing(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> ct)
            {
                this.connection = connection;
                this.commandText = commandText;
                this.parameters = parameters;
                this.ct = ct;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Npgsql.NpgsqlDataReader> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Defaulting happens once, before the command exists. AddParametersTask captures
                // the resulting token and uses it for execution.
                global::System.Threading.CancellationToken ct_ = global::Microsoft.FSharp.Core.Operators.DefaultArg<global::System.Threading.CancellationToken>(this.ct, global::System.Threading.CancellationToken.None);
                // TaskBuilder.using disposes the command when the inner step finishes or throws.
                // The reader leaves the scope as the task's result.
                return global::FSharp.Control.Tasks.TaskBuilder.@using<global::Npgsql.NpgsqlCommand, global::Npgsql.NpgsqlDataReader>(new global::Npgsql.NpgsqlCommand(this.commandText, this.connection), new AddParametersTask<TParameter>(this.parameters, ct_));
            }
        }

        /// <summary>
        /// Does the same work as AddParameterStep, for the non-query path in AddParametersNonQuery,
        /// where the loop feeds into a step that returns an int.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AddParameterTaskStep<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<TParameter, global::FSharp.Control.Tasks.TaskBuilder.Step<global::Microsoft.FSharp.Core.Unit>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddParameterTaskStep(global::Npgsql.NpgsqlCommand command)
            {
                this.command = command;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<global::Microsoft.FSharp.Core.Unit> Invoke(TParameter parameter)
            {
                command.Parameters.Add(parameter);
                return global::FSharp.Control.Tasks.TaskBuilder.zero;
            }
        }

        /// <summary>
        /// Final step of executeNonQueryAsync. It runs after all parameters are on the command.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteNonQueryStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<int>>
        {
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Npgsql.NpgsqlCommand command;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteNonQueryStep(global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken, global::Npgsql.NpgsqlCommand command)
            {
                this.cancellationToken = cancellationToken;
                this.command = command;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<int> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The option is defaulted here rather than earlier. None becomes
                // CancellationToken.None, while asyncExecuteNonQuery always arrives with
                // Some(token).
                global::System.Threading.CancellationToken cancellationToken_ = global::Microsoft.FSharp.Core.Operators.DefaultArg<global::System.Threading.CancellationToken>(this.cancellationToken, global::System.Threading.CancellationToken.None);
                // ReturnFrom hands the ExecuteNonQueryAsync task to TaskBuilder as the result. Its
                // count, fault or cancellation becomes the outcome of executeNonQueryAsync without
                // an extra continuation.
                return global::FSharp.Control.Tasks.TaskBuilder.Step<int>.NewReturnFrom(command.ExecuteNonQueryAsync(cancellationToken_));
            }
        }

        /// <summary>
        /// Body of the using scope in NonQueryUsingCommand. It adds the parameters, then runs
        /// ExecuteNonQueryStep through combine.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class AddParametersNonQuery<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlCommand, global::FSharp.Control.Tasks.TaskBuilder.Step<int>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AddParametersNonQuery(global::System.Collections.Generic.IEnumerable<TParameter> parameters, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken)
            {
                this.parameters = parameters;
                this.cancellationToken = cancellationToken;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<int> Invoke(global::Npgsql.NpgsqlCommand command)
            {
                // Enumerates parameters in order, adding each one. A failure here skips the
                // execute step and the error becomes the task's fault.
                global::FSharp.Control.Tasks.TaskBuilder.Step<global::Microsoft.FSharp.Core.Unit> addParameters = global::FSharp.Control.Tasks.TaskBuilder.forLoop<TParameter>(this.parameters, new AddParameterTaskStep<TParameter>(command));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<int>> executeNonQuery = new ExecuteNonQueryStep(this.cancellationToken, command);
                return global::FSharp.Control.Tasks.TaskBuilder.combine<int>(addParameters, executeNonQuery);
            }
        }

        /// <summary>
        /// Step function behind executeNonQueryAsync. TaskBuilder.using disposes the command it
        /// creates once the row count is known or execution fails.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class NonQueryUsingCommand<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.Tasks.TaskBuilder.Step<int>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::Npgsql.NpgsqlConnection connection;
            public string commandText;
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal NonQueryUsingCommand(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> cancellationToken)
            {
                this.connection = connection;
                this.commandText = commandText;
                this.parameters = parameters;
                this.cancellationToken = cancellationToken;
            }

            public override global::FSharp.Control.Tasks.TaskBuilder.Step<int> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) => global::FSharp.Control.Tasks.TaskBuilder.@using<global::Npgsql.NpgsqlCommand, int>(new global::Npgsql.NpgsqlCommand(this.commandText, this.connection), new AddParametersNonQuery<TParameter>(this.parameters, this.cancellationToken));
        }

        /// <summary>
        /// Bridge from the Async API to the Task API. It calls executeNonQueryAsync with the
        /// workflow's token and awaits its task, so both non-query entry points share one
        /// implementation.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteNonQueryWithToken<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<int>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::Npgsql.NpgsqlConnection connection;
            public string commandText;
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteNonQueryWithToken(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters)
            {
                this.connection = connection;
                this.commandText = commandText;
                this.parameters = parameters;
            }

            /// <summary>
            /// executeNonQueryAsync is called inside this step, so the command is built only when
            /// the workflow actually runs. AwaitTask then suspends the workflow until that task
            /// completes.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<int> Invoke(global::System.Threading.CancellationToken token) => global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask<int>(ConnectionUtils.executeNonQueryAsync<TParameter>(this.connection, this.commandText, this.parameters, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken>.Some(token)));
        }

        /// <summary>
        /// Binds the workflow-token fetch to ExecuteNonQueryWithToken, passing the outer
        /// continuation through unchanged.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindNonQueryToken : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<int>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<int>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindNonQueryToken(global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<int>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<int> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<int, global::System.Threading.CancellationToken>(ctxt, computation, binder);
        }

        /// <summary>
        /// Delayed body of asyncExecuteNonQuery. Each run reads the current workflow token and
        /// issues a new execution.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ExecuteNonQueryAsyncStep<TParameter> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<int>> where TParameter : global::Npgsql.NpgsqlParameter
        {
            public global::Npgsql.NpgsqlConnection connection;
            public string commandText;
            public global::System.Collections.Generic.IEnumerable<TParameter> parameters;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExecuteNonQueryAsyncStep(global::Npgsql.NpgsqlConnection connection, string commandText, global::System.Collections.Generic.IEnumerable<TParameter> parameters)
            {
                this.connection = connection;
                this.commandText = commandText;
                this.parameters = parameters;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<int> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                global::Microsoft.FSharp.Control.FSharpAsync<global::System.Threading.CancellationToken> computation = global::Microsoft.FSharp.Control.FSharpAsync.CancellationToken;
                global::Microsoft.FSharp.Core.FSharpFunc<global::System.Threading.CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<int>> binder = new ExecuteNonQueryWithToken<TParameter>(this.connection, this.commandText, this.parameters);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<int>(new BindNonQueryToken(computation, binder));
            }
        }

        /// <summary>
        /// Hands the converted schema sequence to the caller of getDatabaseSchemasAsync as the
        /// workflow's success value.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReturnSchemaContinuation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.Collections.Generic.IEnumerable<SchemaInfo>>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerable<SchemaInfo> value;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnSchemaContinuation(global::System.Collections.Generic.IEnumerable<SchemaInfo> value)
            {
                this.value = value;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.Collections.Generic.IEnumerable<SchemaInfo>> ctxt) => ctxt.OnSuccess(this.value);
        }

        /// <summary>
        /// Converts the whole result set with the shared type manager's converter for
        /// IEnumerable&lt;SchemaInfo&gt; and TypeConverterConfiguration.Default.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReadSchemaInfos : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReadSchemaInfos()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>> Invoke(global::Npgsql.NpgsqlDataReader reader)
            {
                // Read runs synchronously on the reader while the reader is still open.
                // ReadSchemaInfosUsing disposes the reader as soon as this workflow returns, so
                // the converter must take everything it needs from the reader inside Read.
                global::System.Collections.Generic.IEnumerable<SchemaInfo> value = ConnectionUtils.typeManager.GetConverter<global::System.Collections.Generic.IEnumerable<SchemaInfo>>().Read(reader, TypeConverterConfiguration.Default);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>(new ReturnSchemaContinuation(value));
            }
        }

        /// <summary>
        /// Puts the reader returned by asyncExecuteReader under a use binding, so it is disposed
        /// after conversion whether Read succeeds or throws.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReadSchemaInfosUsing : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReadSchemaInfosUsing()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>> Invoke(global::Npgsql.NpgsqlDataReader reader) => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::Npgsql.NpgsqlDataReader, global::System.Collections.Generic.IEnumerable<SchemaInfo>>(reader, new ReadSchemaInfos());
        }

        /// <summary>
        /// Binds the catalog query's reader to ReadSchemaInfosUsing. A failed query skips the
        /// conversion and propagates the error.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindSchemaReader : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.Collections.Generic.IEnumerable<SchemaInfo>>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindSchemaReader(global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.Collections.Generic.IEnumerable<SchemaInfo>> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::System.Collections.Generic.IEnumerable<SchemaInfo>, global::Npgsql.NpgsqlDataReader>(ctxt, computation, binder);
        }

        /// <summary>
        /// Runs the fixed catalog query on the connection that UsingSchemaConnection has opened and
        /// bound.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class QuerySchemaInfo : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlConnection, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal QuerySchemaInfo()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>> Invoke(global::Npgsql.NpgsqlConnection connection)
            {
                // The query lists every label in pg_catalog.ag_label together with its graph name
                // from ag_graph; the inner join drops labels with no matching graph. The left
                // joins through pg_inherits to a second ag_label add the parent label's id, which
                // is null for labels that inherit from none. The empty parameter list means the
                // loop in AddParametersAndExecute adds nothing.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlDataReader> computation = ConnectionUtils.asyncExecuteReader<global::Npgsql.NpgsqlParameter>(connection, "\nSELECT g.graphname as graph, l.labid as id, l.labname as name, l.labkind as kind, p.labId as parentId\nFROM pg_catalog.ag_label l\nINNER JOIN pg_catalog.ag_graph g on l.graphid = g.oid\nLEFT JOIN pg_inherits inh on inh.inhrelid =  l.relid\nLEFT JOIN ag_label AS p on p.relid = inh.inhparent;", global::Microsoft.FSharp.Collections.FSharpList<global::Npgsql.NpgsqlParameter>.Empty);
                global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlDataReader, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>> binder = new ReadSchemaInfosUsing();
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>(new BindSchemaReader(computation, binder));
            }
        }

        /// <summary>
        /// Binds the freshly opened connection with Using, so it is disposed after the schema query
        /// and conversion, including when either throws.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class UsingSchemaConnection : global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlConnection, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal UsingSchemaConnection()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>> Invoke(global::Npgsql.NpgsqlConnection connection) => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::Npgsql.NpgsqlConnection, global::System.Collections.Generic.IEnumerable<SchemaInfo>>(connection, new QuerySchemaInfo());
        }

        /// <summary>
        /// Binds the result of asyncOpenConnection to UsingSchemaConnection. A failed or cancelled
        /// open skips the query entirely.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class BindSchemaConnection : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.Collections.Generic.IEnumerable<SchemaInfo>>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlConnection, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>> binder;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindSchemaConnection(global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlConnection, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.Collections.Generic.IEnumerable<SchemaInfo>> ctxt) => global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::System.Collections.Generic.IEnumerable<SchemaInfo>, global::Npgsql.NpgsqlConnection>(ctxt, computation, binder);
        }

        /// <summary>
        /// Delayed body of getDatabaseSchemasAsync. Each run opens, queries and disposes its own
        /// connection.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class GetDatabaseSchemasStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>>
        {
            public string connectionString;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal GetDatabaseSchemasStep(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // asyncOpenConnection returns a cold workflow, so the connection is created and
                // opened only when this bind runs it.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Npgsql.NpgsqlConnection> computation = ConnectionUtils.asyncOpenConnection(connectionString);
                global::Microsoft.FSharp.Core.FSharpFunc<global::Npgsql.NpgsqlConnection, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>> binder = new UsingSchemaConnection();
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::System.Collections.Generic.IEnumerable<SchemaInfo>>(new BindSchemaConnection(computation, binder));
            }
        }
    }
}
