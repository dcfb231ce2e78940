// Part of the stand-in for the AgensGraph server (see Program.cs).
namespace AgensGraphStandIn;

// The objects the stand-in installs into the upstream database before it listens. The script is
// idempotent: types are created only when missing, tables and sequences with IF NOT EXISTS, and
// functions with CREATE OR REPLACE.
//
// Storage: a graph is a schema holding the tables ag_vertex and ag_edge; a label is a table in that
// schema inheriting ag_vertex or ag_edge (or the parents named in INHERITS). The default of a
// label's id column carries the label's id, so every graphid in a label's table starts with it.
// public.ag_graph and public.ag_label are the catalogs; the graph in use is the first schema of
// search_path that is a graph (set graph_path sets search_path).
static class Support
{
    /// <summary>
    /// Here graphid is a composite of labid and locid, so ids compare and print as PostgreSQL rows
    /// such as (3,1); AgensGraph's own graphid is a scalar type printed as 3.1.
    /// </summary>
    public const string Script = """
DO $$ BEGIN
  IF to_regtype('public.graphid') IS NULL THEN
    CREATE TYPE public.graphid AS (labid integer, locid bigint);
  END IF;
  IF to_regtype('public.vertex') IS NULL THEN
    CREATE TYPE public.vertex AS (id public.graphid, properties jsonb, tid tid);
  END IF;
  IF to_regtype('public.edge') IS NULL THEN
    CREATE TYPE public.edge AS (id public.graphid, start public.graphid, "end" public.graphid, properties jsonb, tid tid);
  END IF;
  IF to_regtype('public.graphpath') IS NULL THEN
    CREATE TYPE public.graphpath AS (vertices public.vertex[], edges public.edge[]);
  END IF;
END $$;

CREATE SEQUENCE IF NOT EXISTS public.ag_locid_seq;
CREATE TABLE IF NOT EXISTS public.ag_graph (oid oid PRIMARY KEY, graphname name NOT NULL UNIQUE, nspid oid NOT NULL);
CREATE TABLE IF NOT EXISTS public.ag_label (
  labname name NOT NULL, graphid oid NOT NULL, labid integer NOT NULL, relid oid NOT NULL, labkind "char" NOT NULL,
  UNIQUE (graphid, labname), UNIQUE (graphid, labid));

-- The graph in use: the first schema of search_path that is a graph.
CREATE OR REPLACE FUNCTION public.ag_graph() RETURNS name LANGUAGE plpgsql STABLE AS $$
DECLARE g name;
BEGIN
  SELECT gr.graphname INTO g FROM unnest(current_schemas(false)) WITH ORDINALITY AS s(n, i)
    JOIN public.ag_graph gr ON gr.graphname = s.n ORDER BY s.i LIMIT 1;
  IF g IS NULL THEN RAISE EXCEPTION 'graph_path is not set to an existing graph' USING ERRCODE = '3F000'; END IF;
  RETURN g;
END $$;

CREATE OR REPLACE FUNCTION public.ag_raise(msg text) RETURNS void LANGUAGE plpgsql AS $$
BEGIN RAISE EXCEPTION '%', msg USING ERRCODE = '42601'; END $$;

CREATE OR REPLACE FUNCTION public.ag_create_graph(g name, if_not_exists boolean) RETURNS void LANGUAGE plpgsql AS $$
DECLARE ns oid;
BEGIN
  IF if_not_exists AND EXISTS (SELECT 1 FROM public.ag_graph WHERE graphname = g) THEN RETURN; END IF;
  -- Creations of one graph are serialised: a racing CREATE waits here, then sees the other's graph.
  PERFORM pg_advisory_xact_lock(hashtext('ag_create_graph ' || g));
  IF EXISTS (SELECT 1 FROM public.ag_graph WHERE graphname = g) THEN
    IF if_not_exists THEN RETURN; END IF;
    RAISE EXCEPTION 'graph "%" already exists', g USING ERRCODE = '42P06';
  END IF;
  EXECUTE format('CREATE SCHEMA %I', g);
  SELECT oid INTO ns FROM pg_namespace WHERE nspname = g;
  INSERT INTO public.ag_graph VALUES (ns, g, ns);
  EXECUTE format('CREATE TABLE %I.ag_vertex (id public.graphid NOT NULL DEFAULT ROW(1, nextval(''public.ag_locid_seq''))::public.graphid, properties jsonb NOT NULL DEFAULT ''{}'')', g);
  EXECUTE format('CREATE TABLE %I.ag_edge (id public.graphid NOT NULL DEFAULT ROW(2, nextval(''public.ag_locid_seq''))::public.graphid, start public.graphid NOT NULL, "end" public.graphid NOT NULL, properties jsonb NOT NULL DEFAULT ''{}'')', g);
  EXECUTE format('CREATE INDEX ON %I.ag_vertex (id); CREATE INDEX ON %I.ag_edge (id); CREATE INDEX ON %I.ag_edge (start); CREATE INDEX ON %I.ag_edge ("end")', g, g, g, g);
  INSERT INTO public.ag_label VALUES
    ('ag_vertex', ns, 1, format('%I.ag_vertex', g)::regclass, 'v'),
    ('ag_edge', ns, 2, format('%I.ag_edge', g)::regclass, 'e');
END $$;

CREATE OR REPLACE FUNCTION public.ag_create_label(lab name, kind "char", parents name[], if_not_exists boolean) RETURNS void LANGUAGE plpgsql AS $$
DECLARE g name := public.ag_graph(); gid oid; lid integer; ps text;
BEGIN
  SELECT oid INTO gid FROM public.ag_graph WHERE graphname = g;
  IF if_not_exists AND EXISTS (SELECT 1 FROM public.ag_label WHERE graphid = gid AND labname = lab) THEN RETURN; END IF;
  -- Label DDL of one graph is serialised: a racing CREATE waits here, then sees the other's label.
  PERFORM 1 FROM public.ag_graph WHERE oid = gid FOR UPDATE;
  IF EXISTS (SELECT 1 FROM public.ag_label WHERE graphid = gid AND labname = lab) THEN
    IF if_not_exists THEN RETURN; END IF;
    RAISE EXCEPTION 'label "%" already exists', lab USING ERRCODE = '42P07';
  END IF;
  IF cardinality(parents) = 0 THEN
    parents := ARRAY[(CASE kind WHEN 'v' THEN 'ag_vertex' ELSE 'ag_edge' END)::name];
  END IF;
  IF EXISTS (SELECT 1 FROM unnest(parents) p WHERE NOT EXISTS
      (SELECT 1 FROM public.ag_label l WHERE l.graphid = gid AND l.labname = p AND l.labkind = kind)) THEN
    RAISE EXCEPTION 'parent label of "%" does not exist', lab USING ERRCODE = '42P01';
  END IF;
  SELECT string_agg(format('%I.%I', g, p), ', ') INTO ps FROM unnest(parents) p;
  SELECT max(labid) + 1 INTO lid FROM public.ag_label WHERE graphid = gid;
  EXECUTE format('CREATE TABLE %I.%I () INHERITS (%s)', g, lab, ps);
  EXECUTE format('ALTER TABLE %I.%I ALTER COLUMN id SET DEFAULT ROW(%s, nextval(''public.ag_locid_seq''))::public.graphid', g, lab, lid);
  EXECUTE format('CREATE INDEX ON %I.%I (id)', g, lab);
  IF kind = 'e' THEN EXECUTE format('CREATE INDEX ON %I.%I (start); CREATE INDEX ON %I.%I ("end")', g, lab, g, lab); END IF;
  INSERT INTO public.ag_label VALUES (lab, gid, lid, format('%I.%I', g, lab)::regclass, kind);
END $$;

-- CREATE of a vertex or an edge; like AgensGraph, a missing label is created first.
CREATE OR REPLACE FUNCTION public.ag_create_vertex(lab name, props jsonb) RETURNS public.vertex LANGUAGE plpgsql AS $$
DECLARE g name := public.ag_graph(); r public.vertex;
BEGIN
  PERFORM public.ag_create_label(lab, 'v', '{}', true);
  EXECUTE format('INSERT INTO %I.%I (properties) VALUES ($1) RETURNING id, properties, ctid', g, lab)
    USING coalesce(props, '{}') INTO r;
  RETURN r;
END $$;

CREATE OR REPLACE FUNCTION public.ag_create_edge(lab name, s public.graphid, e public.graphid, props jsonb) RETURNS public.edge LANGUAGE plpgsql AS $$
DECLARE g name := public.ag_graph(); r public.edge;
BEGIN
  PERFORM public.ag_create_label(lab, 'e', '{}', true);
  EXECUTE format('INSERT INTO %I.%I (start, "end", properties) VALUES ($1, $2, $3) RETURNING id, start, "end", properties, ctid', g, lab)
    USING s, e, coalesce(props, '{}') INTO r;
  RETURN r;
END $$;

-- Property maps: top-level JSON nulls are dropped, as a property set to null is removed.
CREATE OR REPLACE FUNCTION public.ag_strip(j jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE AS $$
  SELECT coalesce(jsonb_object_agg(key, value), '{}') FROM jsonb_each(coalesce(j, '{}')) WHERE jsonb_typeof(value) <> 'null' $$;

CREATE OR REPLACE FUNCTION public.ag_props_update(old jsonb, p jsonb, mode text) RETURNS jsonb LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE mode
    WHEN 'replace' THEN public.ag_strip(p)
    WHEN 'merge' THEN public.ag_strip(old || coalesce(p, '{}'))
    ELSE CASE jsonb_typeof(p)
      WHEN 'object' THEN old - ARRAY(SELECT jsonb_object_keys(p))
      WHEN 'array' THEN old - ARRAY(SELECT jsonb_array_elements_text(p))
      ELSE old - (p #>> '{}') END
  END $$;

-- A property map of a pattern matches when every key of m has an equal value in props.
CREATE OR REPLACE FUNCTION public.ag_props_match(props jsonb, m jsonb) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$
  SELECT NOT EXISTS (SELECT 1 FROM jsonb_each(coalesce(m, '{}')) kv WHERE props -> kv.key IS DISTINCT FROM kv.value) $$;

-- SET: update the stored row and return the new value.
CREATE OR REPLACE FUNCTION public.ag_set_props(x public.vertex, p jsonb, mode text) RETURNS public.vertex LANGUAGE plpgsql AS $$
DECLARE r public.vertex;
BEGIN
  IF (x).id IS NULL THEN RETURN NULL; END IF;
  EXECUTE format('UPDATE %I.ag_vertex SET properties = public.ag_props_update(properties, $2, $3) WHERE id = $1 RETURNING id, properties, ctid', public.ag_graph())
    USING (x).id, p, mode INTO r;
  RETURN r;
END $$;

CREATE OR REPLACE FUNCTION public.ag_set_props(x public.edge, p jsonb, mode text) RETURNS public.edge LANGUAGE plpgsql AS $$
DECLARE r public.edge;
BEGIN
  IF (x).id IS NULL THEN RETURN NULL; END IF;
  EXECUTE format('UPDATE %I.ag_edge SET properties = public.ag_props_update(properties, $2, $3) WHERE id = $1 RETURNING id, start, "end", properties, ctid', public.ag_graph())
    USING (x).id, p, mode INTO r;
  RETURN r;
END $$;

-- DELETE and DETACH DELETE.
CREATE OR REPLACE FUNCTION public.ag_delete(x public.vertex, detach boolean) RETURNS void LANGUAGE plpgsql AS $$
DECLARE g name := public.ag_graph(); has boolean;
BEGIN
  IF (x).id IS NULL THEN RETURN; END IF;
  IF detach THEN
    EXECUTE format('DELETE FROM %I.ag_edge WHERE start = $1 OR "end" = $1', g) USING (x).id;
  ELSE
    EXECUTE format('SELECT EXISTS (SELECT 1 FROM %I.ag_edge WHERE start = $1 OR "end" = $1)', g) USING (x).id INTO has;
    IF has THEN RAISE EXCEPTION 'vertex % still has edges; use DETACH DELETE', (x).id USING ERRCODE = '23503'; END IF;
  END IF;
  EXECUTE format('DELETE FROM %I.ag_vertex WHERE id = $1', g) USING (x).id;
END $$;

CREATE OR REPLACE FUNCTION public.ag_delete(x public.edge, detach boolean) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
  IF (x).id IS NULL THEN RETURN; END IF;
  EXECUTE format('DELETE FROM %I.ag_edge WHERE id = $1', public.ag_graph()) USING (x).id;
END $$;

-- MERGE: every vertex (edge) of the label whose properties match, or a new one.
CREATE OR REPLACE FUNCTION public.ag_merge_vertex(lab name, props jsonb) RETURNS TABLE (mv public.vertex, mc boolean) LANGUAGE plpgsql AS $$
BEGIN
  IF to_regclass(format('%I.%I', public.ag_graph(), lab)) IS NOT NULL THEN
    RETURN QUERY EXECUTE format('SELECT ROW(id, properties, ctid)::public.vertex, false FROM %I.%I WHERE public.ag_props_match(properties, $1)', public.ag_graph(), lab) USING props;
    IF FOUND THEN RETURN; END IF;
  END IF;
  RETURN QUERY SELECT public.ag_create_vertex(lab, props), true;
END $$;

CREATE OR REPLACE FUNCTION public.ag_merge_edge(lab name, s public.graphid, e public.graphid, props jsonb) RETURNS TABLE (me public.edge, mc boolean) LANGUAGE plpgsql AS $$
BEGIN
  IF to_regclass(format('%I.%I', public.ag_graph(), lab)) IS NOT NULL THEN
    RETURN QUERY EXECUTE format('SELECT ROW(id, start, "end", properties, ctid)::public.edge, false FROM %I.%I WHERE start = $1 AND "end" = $2 AND public.ag_props_match(properties, $3)', public.ag_graph(), lab) USING s, e, props;
    IF FOUND THEN RETURN; END IF;
  END IF;
  RETURN QUERY SELECT public.ag_create_edge(lab, s, e, props), true;
END $$;

-- A value of any type as jsonb (jsonb stays as it is; an untyped literal is text).
CREATE OR REPLACE FUNCTION public.ag_jsonb(jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE OR REPLACE FUNCTION public.ag_jsonb(text) RETURNS jsonb LANGUAGE sql IMMUTABLE AS 'SELECT to_jsonb($1)';
CREATE OR REPLACE FUNCTION public.ag_jsonb(anyelement) RETURNS jsonb LANGUAGE sql IMMUTABLE AS 'SELECT to_jsonb($1)';

-- UNWIND of a jsonb array or of an SQL array.
CREATE OR REPLACE FUNCTION public.ag_unwind(jsonb) RETURNS SETOF jsonb LANGUAGE sql IMMUTABLE AS 'SELECT jsonb_array_elements($1)';
CREATE OR REPLACE FUNCTION public.ag_unwind(anyarray) RETURNS SETOF anyelement LANGUAGE sql IMMUTABLE AS 'SELECT unnest($1)';

-- x IN list, for a list given as jsonb or as an SQL array.
CREATE OR REPLACE FUNCTION public.ag_in(anyelement, anyarray) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ANY($2)';
CREATE OR REPLACE FUNCTION public.ag_in(jsonb, jsonb) RETURNS boolean LANGUAGE sql IMMUTABLE AS
  'SELECT EXISTS (SELECT 1 FROM jsonb_array_elements($2) x WHERE x = $1)';
CREATE OR REPLACE FUNCTION public.ag_in(jsonb, anyarray) RETURNS boolean LANGUAGE sql IMMUTABLE AS
  'SELECT $1 = ANY (ARRAY(SELECT to_jsonb(x) FROM unnest($2) x))';

-- Arithmetic over jsonb values: numbers, string concatenation, list and map concatenation.
CREATE OR REPLACE FUNCTION public.ag_add(a jsonb, b jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT CASE
    WHEN jsonb_typeof(a) = 'number' AND jsonb_typeof(b) = 'number' THEN to_jsonb(a::numeric + b::numeric)
    WHEN jsonb_typeof(a) IN ('array', 'object') OR jsonb_typeof(b) = 'array' THEN a || b
    ELSE to_jsonb((a #>> '{}') || (b #>> '{}')) END $$;
CREATE OR REPLACE FUNCTION public.ag_sub(a jsonb, b jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE STRICT AS
  'SELECT to_jsonb(a::numeric - b::numeric)';
CREATE OR REPLACE FUNCTION public.ag_mul(a jsonb, b jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE STRICT AS
  'SELECT to_jsonb(a::numeric * b::numeric)';
CREATE OR REPLACE FUNCTION public.ag_div(a jsonb, b jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE STRICT AS $$
  SELECT to_jsonb(CASE WHEN scale(a::numeric) = 0 AND scale(b::numeric) = 0 THEN div(a::numeric, b::numeric)
                       ELSE a::numeric / b::numeric END) $$;
CREATE OR REPLACE FUNCTION public.ag_mod(a jsonb, b jsonb) RETURNS jsonb LANGUAGE sql IMMUTABLE STRICT AS
  'SELECT to_jsonb(mod(a::numeric, b::numeric))';
""";
}
