/*
 * Registers, on an Npgsql connection, a type handler for graphid and composite mappings for
 * vertex, edge, graphpath and event, so results come back as the Raw classes below. MapGraphTypes
 * adds a resolver factory to the connection's type mapper, then maps each composite in turn and
 * skips any that the database lacks. Npgsql asks the factory for one GraphIdResolver per
 * connector. That resolver builds a GraphIdHandler once the server's catalogue has a graphid type,
 * and reuses it after that. The handler reads and writes graphid in the binary composite format,
 * and its checked casts throw OverflowException for values outside ushort and ulong.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Npgsql;
using Npgsql.BackendMessages;
using Npgsql.Internal;
using Npgsql.Internal.TypeHandling;
using Npgsql.PostgresTypes;
using NpgsqlTypes;

namespace FSharp.Data.AgensGraph
{
    /// <summary>
    /// The driver-level forms of the graph and event types, and their mapping on a connection.
    /// graphid is the composite (labid integer, locid bigint); vertex, edge, graphpath and event
    /// are composites whose fields match the Raw types below.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TypeHandling
    {
        public sealed class RawVertex
        {
            public GraphId id;
            public NpgsqlTid tid;
            public string properties;
        }

        public sealed class RawEdge
        {
            public GraphId id;
            public NpgsqlTid tid;
            public GraphId start;
            public GraphId end;
            public string properties;
        }

        public sealed class RawPath
        {
            public RawVertex[] vertices;
            public RawEdge[] edges;
        }

        /// <summary>
        /// Npgsql matches these public fields to the composite's fields by name through the
        /// mapper's name translator, which by default uses snake_case, so streamName pairs with
        /// stream_name and globalPosition with global_position.
        /// </summary>
        public sealed class RawEvent
        {
            public string id;
            public string streamName;
            public string type;
            public long position;
            public long globalPosition;
            public string data;
            public string metadata;
            public DateTime time;
        }

        /// <summary>
        /// Maps those of the graph and event types that the database has; a plain PostgreSQL
        /// database without them is left as it is.
        /// </summary>
        internal static void MapGraphTypes(NpgsqlConnection connection)
        {
            var mapper = connection.TypeMapper;
            mapper.AddTypeResolverFactory(new GraphIdResolverFactory());
            TryMap<RawVertex>(mapper, "vertex");
            TryMap<RawEdge>(mapper, "edge");
            TryMap<RawPath>(mapper, "graphpath");
            TryMap<RawEvent>(mapper, "event");
        }

        /// <summary>
        /// Only ArgumentException is caught, so any other failure propagates out of MapGraphTypes
        /// and leaves the types mapped before it in place.
        /// </summary>
        static void TryMap<T>(Npgsql.TypeMapping.INpgsqlTypeMapper mapper, string name)
        {
            try
            {
                mapper.MapComposite<T>(name);
            }
            catch (ArgumentException)
            {
                // the database has no such type
            }
        }

        sealed class GraphIdHandler : NpgsqlSimpleTypeHandler<GraphId>
        {
            internal GraphIdHandler(PostgresType postgresType) : base(postgresType) { }

            // The binary composite: field count, then oid, length and value of labid and locid.
            public override GraphId Read(NpgsqlReadBuffer buf, int len, FieldDescription fieldDescription = null)
            {
                // The field count, both oids and both lengths are read and discarded, so the wire
                // layout is taken to be exactly one integer followed by one bigint.
                buf.ReadInt32();
                buf.ReadUInt32();
                buf.ReadInt32();
                int labid = buf.ReadInt32();
                buf.ReadUInt32();
                buf.ReadInt32();
                long locid = buf.ReadInt64();
                // labid must lie between 0 and 65535 and locid must not be negative, or the
                // checked conversion throws OverflowException; for example, labid 70000 fails
                // here.
                return GraphId.NewGraphId(checked((ushort)labid), checked((ulong)locid));
            }

            /// <summary>
            /// Always 32 bytes, whatever the value: 4 for the field count, 8 for oid and length
            /// plus 4 for labid, then 8 for oid and length plus 8 for locid.
            /// </summary>
            public override int ValidateAndGetLength(GraphId value, NpgsqlParameter parameter) => 4 + 8 + 4 + 8 + 8;

            public override void Write(GraphId value, NpgsqlWriteBuffer buf, NpgsqlParameter parameter)
            {
                // Two fields; 23 and 20 are the PostgreSQL oids of integer and bigint, which gives
                // the layout that Read expects.
                buf.WriteInt32(2);
                buf.WriteUInt32(23);
                buf.WriteInt32(4);
                buf.WriteInt32(value.Item1);
                buf.WriteUInt32(20);
                buf.WriteInt32(8);
                // A locid above long.MaxValue throws OverflowException here instead of being
                // written.
                buf.WriteInt64(checked((long)value.Item2));
            }

            public override int ValidateObjectAndGetLength(object value, ref NpgsqlLengthCache lengthCache, NpgsqlParameter parameter)
                => ValidateAndGetLength((GraphId)value, parameter);

            /// <summary>
            /// Any value that is not a GraphId, null included, is written through the DBNull path,
            /// that is, as SQL NULL.
            /// </summary>
            public override Task WriteObjectWithLength(object value, NpgsqlWriteBuffer buf, NpgsqlLengthCache lengthCache, NpgsqlParameter parameter, bool async, CancellationToken cancellationToken = default)
                => value is GraphId id
                    ? WriteWithLength(id, buf, lengthCache, parameter, async, cancellationToken)
                    : WriteWithLength(DBNull.Value, buf, lengthCache, parameter, async, cancellationToken);
        }

        sealed class GraphIdResolver : TypeHandlerResolver
        {
            readonly NpgsqlConnector connector;
            GraphIdHandler handler;

            internal GraphIdResolver(NpgsqlConnector connector) { this.connector = connector; }

            /// <summary>
            /// Built lazily on first use. While the server has no graphid type, this returns null
            /// each time and repeats the catalogue lookup on the next call.
            /// </summary>
            GraphIdHandler Handler()
            {
                if (handler == null && connector.DatabaseInfo.TryGetPostgresTypeByName("graphid", out PostgresType type))
                    handler = new GraphIdHandler(type);
                return handler;
            }

            /// <summary>
            /// Both the bare name and the schema-qualified name resolve here, while
            /// GetMappingByDataTypeName answers only for the bare name.
            /// </summary>
            public override NpgsqlTypeHandler ResolveByDataTypeName(string typeName)
                => typeName == "graphid" || typeName == "public.graphid" ? Handler() : null;

            public override NpgsqlTypeHandler ResolveByClrType(Type type) => type == typeof(GraphId) ? Handler() : null;

            public override TypeMappingInfo GetMappingByDataTypeName(string dataTypeName) => GraphIdResolverFactory.Mapping(dataTypeName);
        }

        sealed class GraphIdResolverFactory : TypeHandlerResolverFactory
        {
            internal static TypeMappingInfo Mapping(string dataTypeName)
                => dataTypeName == "graphid" ? new TypeMappingInfo(NpgsqlDbType.Unknown, "graphid", typeof(GraphId)) : null;

            public override TypeHandlerResolver Create(NpgsqlConnector connector) => new GraphIdResolver(connector);
            public override string GetDataTypeNameByClrType(Type type) => type == typeof(GraphId) ? "graphid" : null;
            public override TypeMappingInfo GetMappingByDataTypeName(string dataTypeName) => Mapping(dataTypeName);
        }
    }
}
