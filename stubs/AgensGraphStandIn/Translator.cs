// Part of the stand-in for the AgensGraph server (see Program.cs): the rewriting of AgensGraph statements into SQL.
using System.Text.RegularExpressions;

namespace AgensGraphStandIn;

// Rewrites one statement: the AgensGraph statements become one SQL statement each, the catalog
// names pg_catalog.ag_label/ag_graph become the stand-in's tables, everything else is kept as it is.
static class Rewriter
{
    static readonly RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    const string Name = "(\"(?:[^\"]|\"\")*\"|'[^']*'|[A-Za-z_][A-Za-z0-9_$]*)";

    // Graph DDL returns no result set, as in AgensGraph: the call runs inside a DO block.
    static string Ddl(string call) => "DO $ag$ BEGIN PERFORM " + call + "; END $ag$";

    // Returns null when the statement is not changed.
    public static string Rewrite(string sql)
    {
        string s = sql.Trim().TrimEnd(';').Trim();
        Match m;
        // Here graph_path becomes the search_path, with the named graph placed before "$user" and
        // public, and graph_path itself is never set. In AgensGraph, graph_path is a separate
        // parameter from search_path.
        if ((m = Regex.Match(s, @"^set\s+graph_path\s*(?:=|\s+to\s+)\s*" + Name + "$", I)).Success)
            return "SET search_path = " + Sql.Q(Unquote(m.Groups[1].Value)) + ", \"$user\", public";
        if ((m = Regex.Match(s, @"^create\s+graph\s+(if\s+not\s+exists\s+)?" + Name + "$", I)).Success)
            return Ddl("public.ag_create_graph(" + Sql.Str(Unquote(m.Groups[2].Value)) + ", " + (m.Groups[1].Success ? "true" : "false") + ")");
        if ((m = Regex.Match(s, @"^create\s+(v|e)label\s+(if\s+not\s+exists\s+)?" + Name + @"\s*(?:inherits\s*\((.*)\))?$", I)).Success)
        {
            var parents = m.Groups[4].Success
                ? Regex.Matches(m.Groups[4].Value, Name).Select(x => Sql.Str(Unquote(x.Value))).ToList()
                : new List<string>();
            return Ddl("public.ag_create_label(" + Sql.Str(Unquote(m.Groups[3].Value)) + ", '" + m.Groups[1].Value.ToLowerInvariant()
                + "', ARRAY[" + string.Join(", ", parents) + "]::name[], " + (m.Groups[2].Success ? "true" : "false") + ")");
        }
        if (Regex.IsMatch(s, @"^(match|optional\s+match|merge(?!\s+into\b)|unwind|detach\s+delete|return)\b", I) || Regex.IsMatch(s, @"^create\s*\(", I))
        {
            try { return new Translator().Translate(Parser.Parse(s)); }
            catch (Exception e) { return "SELECT public.ag_raise(" + Sql.Str(e.Message) + ")"; }
        }
        if (Regex.IsMatch(s, @"\bag_(label|graph)\b", I))
            return Regex.Replace(sql, @"(?<![\w.""])(?:pg_catalog\.)?(ag_label|ag_graph)\b", "public.$1", I);
        // Statements such as DROP GRAPH, DROP VLABEL or DROP ELABEL reach this point and are
        // passed on unchanged in this stub. AgensGraph runs them as graph DDL.
        return null;
    }

    static string Unquote(string n) =>
        n.StartsWith('"') ? n[1..^1].Replace("\"\"", "\"") : n.StartsWith('\'') ? n[1..^1] : n;
}

static class Sql
{
    public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
    public static string Str(string s) => "'" + s.Replace("'", "''") + "'";
}

// The kind of a translated value: jsonb (properties and what is built from them), graphid, the
// graph types, boolean, Any (a parameter or literal whose SQL type PostgreSQL decides) or Sql (any
// other SQL value).
enum K { Json, Gid, Vertex, Edge, Edges, Path, Bool, Any, Sql }

// A translated value. J is the jsonb form of a literal. T is the table alias when the value is a
// row of a label table scanned by the current MATCH.
sealed class V
{
    public string S, J, T;
    public K K;
    public V(string s, K k, string j = null, string t = null) { S = s; K = k; J = j; T = t; }
}

sealed class Stage
{
    public string Sql;
    public List<(string Name, K Kind)> Cols = new();
}

// Translates a parsed Cypher query into one SELECT. Each clause wraps the previous stage (a SELECT
// whose columns are the variables in scope) in a new one: MATCH joins the label tables LATERAL,
// OPTIONAL MATCH the same with LEFT JOIN, variable-length edges are recursive CTEs, and the writing
// clauses call the functions of Support.cs in stages fenced with OFFSET 0.
sealed class Translator
{
    int n;
    string Alias(string p) => p + (++n);
    bool sawAgg;

    public string Translate(List<Clause> clauses)
    {
        var st = new Stage { Sql = "SELECT" };
        for (int i = 0; i < clauses.Count; i++)
        {
            switch (clauses[i])
            {
                case MatchC m: st = Match(st, m); break;
                case WhereC w: st = Filter(st, w.Cond); break;
                case UnwindC u: st = Unwind(st, u); break;
                case CreateC c: foreach (var path in c.Paths) st = Create(st, path); break;
                case SetC s: foreach (var a in s.Items) st = Set(st, a, null); break;
                case DeleteC d: foreach (var e in d.Items) st = Delete(st, e, d.Detach); break;
                case MergeC m: st = Merge(st, m); break;
                case ProjC pc:
                    st = Project(st, pc);
                    if (!pc.IsWith)
                    {
                        if (i != clauses.Count - 1) throw new Exception("cypher: RETURN must be the last clause");
                        return st.Sql;
                    }
                    break;
            }
        }
        // A query without RETURN gives no rows; the count makes every row (and its writes) happen.
        return "SELECT FROM (SELECT count(*) AS n FROM (" + st.Sql + ") AS z) AS c WHERE c.n < 0";
    }

    // ---- scopes and stages ----

    static Dictionary<string, V> ScopeOf(Stage st, string a) =>
        st.Cols.ToDictionary(c => c.Name, c => new V(a + "." + Sql.Q(c.Name), c.Kind));

    static string ColList(Stage st, string a, string except = null) =>
        string.Join(", ", st.Cols.Where(c => c.Name != except).Select(c => a + "." + Sql.Q(c.Name) + " AS " + Sql.Q(c.Name)));

    static string Join(params string[] parts) => string.Join(", ", parts.Where(x => !string.IsNullOrEmpty(x)));

    // Adds (or replaces) one column computed from the previous stage; fenced so it runs once a row.
    Stage AddCol(Stage st, string name, K kind, Func<Dictionary<string, V>, string> f)
    {
        string a = Alias("s");
        var sc = ScopeOf(st, a);
        var ns = new Stage { Sql = "SELECT " + Join(ColList(st, a, name), f(sc) + " AS " + Sql.Q(name)) + " FROM (" + st.Sql + ") AS " + a + " OFFSET 0" };
        ns.Cols.AddRange(st.Cols.Where(c => c.Name != name));
        ns.Cols.Add((name, kind));
        return ns;
    }

    Stage Filter(Stage st, Expr cond)
    {
        string a = Alias("s");
        var sc = ScopeOf(st, a);
        var ns = new Stage { Sql = "SELECT " + ColList(st, a) + " FROM (" + st.Sql + ") AS " + a + " WHERE " + Bool(E(cond, sc)) };
        ns.Cols.AddRange(st.Cols);
        return ns;
    }

    static string Field(V v, string f)
    {
        string q = f == "end" ? "\"end\"" : f;
        return v.T != null ? v.T + "." + q : "(" + v.S + ")." + q;
    }

    static string VertexRow(string t) => "ROW(" + t + ".id, " + t + ".properties, " + t + ".ctid)::public.vertex";
    static string EdgeRow(string t) => "ROW(" + t + ".id, " + t + ".start, " + t + ".\"end\", " + t + ".properties, " + t + ".ctid)::public.edge";

    // ---- MATCH ----

    Stage Match(Stage st, MatchC m)
    {
        string a = Alias("s");
        var sc = ScopeOf(st, a);
        var (inner, outs) = MatchQuery(m, sc);
        string ma = Alias("m");
        var ns = new Stage
        {
            Sql = "SELECT " + Join(ColList(st, a), string.Join(", ", outs.Select(o => ma + "." + Sql.Q(o) + " AS " + Sql.Q(o))))
                + " FROM (" + st.Sql + ") AS " + a + (m.Optional ? " LEFT" : "") + " JOIN LATERAL (" + inner + ") AS " + ma + " ON true"
        };
        ns.Cols.AddRange(st.Cols);
        ns.Cols.AddRange(outs.Select(o => (o, sc[o].K)));
        return ns;
    }

    // The rows of a MATCH pattern as one SELECT over the label tables, correlated with the
    // variables of sc (which gains the pattern's new variables); outs are its columns. A path
    // given as shortestpath(...) keeps one shortest path for each pair of end vertices,
    // allshortestpaths(...) every path of the shortest length. In dijkstra(...) each edge of the
    // pattern stands for paths of such edges; the paths come with their total weight (the weight
    // expression summed over their edges), lightest first.
    (string Sql, List<string> Outs) MatchQuery(MatchC m, Dictionary<string, V> sc)
    {
        var from = new List<string>();
        var conds = new List<string>();
        var outs = new List<string>();
        var edges = new List<string>();
        var order = new List<string>();

        V Node(NodeP np)
        {
            V b;
            if (np.Var != null && sc.TryGetValue(np.Var, out b))
            {
                if (b.K != K.Vertex && b.K != K.Any) throw new Exception("cypher: " + np.Var + " is not a vertex");
                if (np.Label != null)
                    conds.Add("EXISTS (SELECT 1 FROM " + Sql.Q(np.Label) + " AS x WHERE x.id = " + Field(b, "id") + ")");
            }
            else
            {
                string t = Alias("t");
                from.Add(Sql.Q(np.Label ?? "ag_vertex") + " AS " + t);
                b = new V(VertexRow(t), K.Vertex, null, t);
                if (np.Var != null) { sc[np.Var] = b; outs.Add(np.Var); }
            }
            if (np.Props != null) conds.AddRange(PropConds(Field(b, "properties"), np.Props, sc));
            return b;
        }

        foreach (var path in m.Paths)
        {
            bool dijkstra = path.Fn == "dijkstra";
            var weights = new List<string>();
            var prev = Node(path.Nodes[0]);
            var verts = new List<string> { "ARRAY[" + prev.S + "]::public.vertex[]" };
            var es = new List<string> { "ARRAY[]::public.edge[]" };
            for (int i = 0; i < path.Rels.Count; i++)
            {
                var r = path.Rels[i];
                var next = Node(path.Nodes[i + 1]);
                string p = Field(prev, "id"), q = Field(next, "id");
                if (!r.Vle && !dijkstra)
                {
                    V b;
                    if (r.Var != null && sc.TryGetValue(r.Var, out b))
                    {
                        if (b.K != K.Edge) throw new Exception("cypher: " + r.Var + " is not an edge");
                    }
                    else
                    {
                        string t = Alias("e");
                        from.Add(Sql.Q(r.Label ?? "ag_edge") + " AS " + t);
                        foreach (var other in edges) conds.Add(other + ".id <> " + t + ".id");
                        edges.Add(t);
                        b = new V(EdgeRow(t), K.Edge, null, t);
                        if (r.Var != null) { sc[r.Var] = b; outs.Add(r.Var); }
                    }
                    string s = Field(b, "start"), e = Field(b, "end");
                    conds.Add(r.Dir > 0 ? s + " = " + p + " AND " + e + " = " + q
                        : r.Dir < 0 ? e + " = " + p + " AND " + s + " = " + q
                        : "((" + s + " = " + p + " AND " + e + " = " + q + ") OR (" + e + " = " + p + " AND " + s + " = " + q + "))");
                    if (r.Props != null) conds.AddRange(PropConds(Field(b, "properties"), r.Props, sc));
                    verts.Add("ARRAY[" + next.S + "]::public.vertex[]");
                    es.Add("ARRAY[" + b.S + "]::public.edge[]");
                }
                else
                {
                    // Paths of edges of the label starting at prev, no edge twice, Min..Max long.
                    string w = Alias("r");
                    string step = r.Dir > 0 ? "x.start = w.cur" : r.Dir < 0 ? "x.\"end\" = w.cur" : "(x.start = w.cur OR x.\"end\" = w.cur)";
                    string nxt = r.Dir > 0 ? "x.\"end\"" : r.Dir < 0 ? "x.start" : "CASE WHEN x.start = w.cur THEN x.\"end\" ELSE x.start END";
                    string extra = (r.Max != null ? " AND cardinality(w.ids) < " + r.Max : "")
                        + (r.Props != null ? " AND " + string.Join(" AND ", PropConds("x.properties", r.Props, sc)) : "");
                    // The weight of a dijkstra path adds the weight of each edge x, read as the
                    // pattern's edge variable.
                    string wt = "w.wt";
                    if (dijkstra)
                    {
                        var xs = new Dictionary<string, V>(sc);
                        if (r.Var != null) xs[r.Var] = new V(EdgeRow("x"), K.Edge, null, "x");
                        var v = E(path.Weight, xs);
                        wt = "w.wt + " + (v.K == K.Json ? "(" + v.S + ")::numeric" : v.S);
                        weights.Add(w + ".wt");
                    }
                    from.Add("LATERAL (WITH RECURSIVE w(cur, ids, vids, es, wt) AS (SELECT " + p
                        + ", ARRAY[]::public.graphid[], ARRAY[]::public.graphid[], ARRAY[]::public.edge[], 0::numeric UNION ALL SELECT " + nxt
                        + ", w.ids || x.id, w.vids || " + nxt + ", w.es || " + EdgeRow("x") + ", " + wt + " FROM w JOIN " + Sql.Q(r.Label ?? "ag_edge")
                        + " AS x ON " + step + " WHERE NOT x.id = ANY(w.ids)" + extra
                        + ") SELECT w.cur, w.vids, w.es, w.wt FROM w WHERE cardinality(w.ids) >= " + (r.Vle ? r.Min : 1) + ") AS " + w);
                    conds.Add(w + ".cur = " + q);
                    if (r.Var != null) { sc[r.Var] = new V(w + ".es", K.Edges); outs.Add(r.Var); }
                    verts.Add("ARRAY(SELECT " + VertexRow("y") + " FROM generate_series(1, cardinality(" + w + ".vids)) AS i JOIN ag_vertex AS y ON y.id = " + w + ".vids[i] ORDER BY i)");
                    es.Add(w + ".es");
                }
                prev = next;
            }
            if (path.Var != null)
            {
                sc[path.Var] = new V("ROW(" + string.Join(" || ", verts) + ", " + string.Join(" || ", es) + ")::public.graphpath", K.Path);
                outs.Add(path.Var);
            }
            if (dijkstra)
            {
                order.Add(string.Join(" + ", weights));
                if (path.WeightVar != null) { sc[path.WeightVar] = new V("to_jsonb(" + order[^1] + ")", K.Json); outs.Add(path.WeightVar); }
            }
        }
        if (m.Where != null) conds.Add(Bool(E(m.Where, sc)));

        string inner = "SELECT " + string.Join(", ", outs.Select(o => sc[o].S + " AS " + Sql.Q(o)))
            + (from.Count > 0 ? " FROM " + string.Join(", ", from) : "")
            + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "")
            + (order.Count > 0 ? " ORDER BY " + string.Join(", ", order) : "");
        var shortest = m.Paths.FirstOrDefault(x => x.Fn is "shortestpath" or "allshortestpaths");
        if (shortest != null)
        {
            if (m.Paths.Count > 1 || shortest.Var == null) throw new Exception("cypher: " + shortest.Fn + " must be the one named path of its MATCH");
            string pv = sc[shortest.Var].S, z = Alias("z"), r = Alias("r");
            string Cols(string t) => string.Join(", ", outs.Select(o => t + "." + Sql.Q(o) + " AS " + Sql.Q(o)));
            string body = "SELECT " + string.Join(", ", outs.Select(o => sc[o].S + " AS " + Sql.Q(o)))
                + ", ((" + pv + ").vertices[1]).id AS \" s\", ((" + pv + ").vertices[cardinality((" + pv + ").vertices)]).id AS \" e\", cardinality((" + pv + ").edges) AS \" n\""
                + (from.Count > 0 ? " FROM " + string.Join(", ", from) : "") + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "");
            inner = shortest.Fn == "shortestpath"
                ? "SELECT DISTINCT ON (" + z + ".\" s\", " + z + ".\" e\") " + Cols(z) + " FROM (" + body + ") AS " + z + " ORDER BY " + z + ".\" s\", " + z + ".\" e\", " + z + ".\" n\""
                : "SELECT " + Cols(r) + " FROM (SELECT " + z + ".*, rank() OVER (PARTITION BY " + z + ".\" s\", " + z + ".\" e\" ORDER BY " + z + ".\" n\") AS \" rank\" FROM (" + body + ") AS " + z + ") AS " + r + " WHERE " + r + ".\" rank\" = 1";
        }
        return (inner, outs);
    }

    IEnumerable<string> PropConds(string props, Expr map, Dictionary<string, V> sc)
    {
        if (map is MapE me) return me.Items.Select(kv => "(" + props + " -> " + Sql.Str(kv.K) + ") = " + Json(E(kv.V, sc)));
        return new[] { "public.ag_props_match(" + props + ", " + Json(E(map, sc)) + ")" };
    }

    // ---- UNWIND, CREATE, SET, DELETE, MERGE ----

    Stage Unwind(Stage st, UnwindC u)
    {
        string a = Alias("s"), ua = Alias("u");
        var v = E(u.E, ScopeOf(st, a));
        string fn = v.K == K.Json ? "jsonb_array_elements(" + v.S + ")" : "public.ag_unwind(" + v.S + ")";
        var ns = new Stage { Sql = "SELECT " + Join(ColList(st, a, u.Var), ua + ".x AS " + Sql.Q(u.Var)) + " FROM (" + st.Sql + ") AS " + a + " CROSS JOIN LATERAL (SELECT " + fn + " AS x) AS " + ua };
        ns.Cols.AddRange(st.Cols.Where(c => c.Name != u.Var));
        ns.Cols.Add((u.Var, v.K == K.Json ? K.Json : K.Any));
        return ns;
    }

    string PropsJson(Expr props, Dictionary<string, V> sc) => props == null ? "'{}'::jsonb" : Json(E(props, sc));

    Stage Create(Stage st, PathP path)
    {
        var names = new List<string>();
        foreach (var np in path.Nodes)
        {
            string name = np.Var ?? " anon" + (++n);
            names.Add(name);
            if (st.Cols.Any(c => c.Name == name)) continue;
            st = AddCol(st, name, K.Vertex, sc => "public.ag_create_vertex(" + Sql.Str(np.Label ?? "ag_vertex") + ", " + PropsJson(np.Props, sc) + ")");
        }
        for (int i = 0; i < path.Rels.Count; i++)
        {
            var r = path.Rels[i];
            string from = names[r.Dir < 0 ? i + 1 : i], to = names[r.Dir < 0 ? i : i + 1];
            st = AddCol(st, r.Var ?? " anon" + (++n), K.Edge, sc => "public.ag_create_edge(" + Sql.Str(r.Label ?? "ag_edge") + ", "
                + Field(sc[from], "id") + ", " + Field(sc[to], "id") + ", " + PropsJson(r.Props, sc) + ")");
        }
        return st;
    }

    // One SET item; guard (a boolean column) limits it to ON CREATE / ON MATCH rows of a MERGE.
    Stage Set(Stage st, Assign asg, string guard)
    {
        string target, mode;
        Func<Dictionary<string, V>, string> value;
        if (asg.L is Prop pr && pr.Target is Var pv)
        {
            target = pv.Name;
            mode = "merge";
            value = sc =>
            {
                var r = Json(E(asg.R, sc));
                if (asg.Op != "=") r = (asg.Op == "+=" ? "public.ag_add(" : "public.ag_sub(") + Json(E(pr, sc)) + ", " + r + ")";
                return "jsonb_build_object(" + Sql.Str(pr.Name) + ", " + r + ")";
            };
        }
        else if (asg.L is Var v)
        {
            target = v.Name;
            mode = asg.Op == "=" ? "replace" : asg.Op == "+=" ? "merge" : "remove";
            value = sc => Json(E(asg.R, sc));
        }
        else throw new Exception("cypher: cannot SET " + asg.L.Key);
        var kind = st.Cols.FirstOrDefault(c => c.Name == target).Kind;
        if (kind != K.Vertex && kind != K.Edge) throw new Exception("cypher: " + target + " is not a vertex or an edge");
        return AddCol(st, target, kind, sc =>
        {
            string json = "public.ag_set_props(" + sc[target].S + ", " + value(sc) + ", '" + mode + "')";
            return guard == null ? json : "CASE WHEN " + sc[guard].S + " THEN " + json + " ELSE " + sc[target].S + " END";
        });
    }

    Stage Delete(Stage st, Expr e, bool detach)
    {
        string a = Alias("s");
        var v = E(e, ScopeOf(st, a));
        if (v.K != K.Vertex && v.K != K.Edge) throw new Exception("cypher: can only DELETE vertices and edges");
        var ns = new Stage { Sql = "SELECT " + Join(ColList(st, a), "public.ag_delete(" + v.S + ", " + (detach ? "true" : "false") + ") AS \" deleted\"") + " FROM (" + st.Sql + ") AS " + a + " OFFSET 0" };
        ns.Cols.AddRange(st.Cols);
        return ns;
    }

    Stage Merge(Stage st, MergeC m)
    {
        var path = m.Path;
        string a = Alias("s"), ma = Alias("mm"), flag = " created" + n;
        var sc = ScopeOf(st, a);
        string name, call;
        K kind;
        if (path.Rels.Count == 0)
        {
            var np = path.Nodes[0];
            name = np.Var ?? " anon" + n;
            kind = K.Vertex;
            call = "public.ag_merge_vertex(" + Sql.Str(np.Label ?? "ag_vertex") + ", " + PropsJson(np.Props, sc) + ")";
        }
        else if (path.Rels.Count == 1 && !path.Rels[0].Vle && path.Nodes.All(x => x.Var != null && sc.ContainsKey(x.Var)))
        {
            var r = path.Rels[0];
            var (s, e) = r.Dir < 0 ? (path.Nodes[1], path.Nodes[0]) : (path.Nodes[0], path.Nodes[1]);
            name = r.Var ?? " anon" + n;
            kind = K.Edge;
            call = "public.ag_merge_edge(" + Sql.Str(r.Label ?? "ag_edge") + ", " + Field(sc[s.Var], "id") + ", " + Field(sc[e.Var], "id") + ", " + PropsJson(r.Props, sc) + ")";
        }
        else throw new Exception("cypher: MERGE supports a vertex, or an edge between bound vertices");
        var ns = new Stage
        {
            Sql = "SELECT " + Join(ColList(st, a, name), ma + ".v AS " + Sql.Q(name), ma + ".c AS " + Sql.Q(flag))
                + " FROM (" + st.Sql + ") AS " + a + " CROSS JOIN LATERAL " + call + " AS " + ma + "(v, c)"
        };
        ns.Cols.AddRange(st.Cols.Where(c => c.Name != name));
        ns.Cols.Add((name, kind));
        ns.Cols.Add((flag, K.Bool));
        st = ns;
        foreach (var asg in m.OnCreate) st = Set(st, asg, flag);
        if (m.OnMatch.Count > 0)
        {
            string notFlag = " matched" + n;
            st = AddCol(st, notFlag, K.Bool, sc2 => "NOT " + sc2[flag].S);
            foreach (var asg in m.OnMatch) st = Set(st, asg, notFlag);
        }
        return st;
    }

    // ---- RETURN and WITH ----

    Stage Project(Stage st, ProjC pc)
    {
        string a = Alias("s");
        var sc = ScopeOf(st, a);
        var items = new List<(V V, string Name, bool Agg, Expr E)>();
        for (int i = 0; i < pc.Items.Count; i++)
        {
            var (e, alias) = pc.Items[i];
            sawAgg = false;
            var v = E(e, sc);
            string name = alias ?? (e is Var vr ? vr.Name : e is Prop pr ? pr.Name : e is Call c ? c.Name : pc.IsWith ? " col" + i : null);
            items.Add((v, name, sawAgg, e));
        }
        string sql = "SELECT " + (pc.Distinct ? "DISTINCT " : "")
            + string.Join(", ", items.Select(x => x.V.S + (x.Name != null ? " AS " + Sql.Q(x.Name) : "")))
            + " FROM (" + st.Sql + ") AS " + a;
        if (items.Any(x => x.Agg) && items.Any(x => !x.Agg))
            sql += " GROUP BY " + string.Join(", ", items.Select((x, i) => (x, i)).Where(y => !y.x.Agg).Select(y => (y.i + 1).ToString()));
        if (pc.Order.Count > 0)
            sql += " ORDER BY " + string.Join(", ", pc.Order.Select(o =>
            {
                int idx = items.FindIndex(x => x.E.Key == o.E.Key || (o.E is Var ov && x.Name == ov.Name));
                return (idx >= 0 ? (idx + 1).ToString() : E(o.E, sc).S) + (o.Desc ? " DESC" : "");
            }));
        if (pc.Skip != null) sql += " OFFSET " + Number(E(pc.Skip, sc));
        if (pc.Limit != null) sql += " LIMIT " + Number(E(pc.Limit, sc));
        var ns = new Stage { Sql = sql };
        ns.Cols.AddRange(items.Where(x => x.Name != null).Select(x => (x.Name, x.V.K)));
        return pc.Where != null ? Filter(ns, pc.Where) : ns;
    }

    static string Number(V v) => v.K == K.Json ? "(" + v.S + ")::bigint" : v.S;

    // ---- expressions ----

    static string Json(V v) => v.K switch
    {
        K.Json => v.S,
        K.Any => v.J ?? "public.ag_jsonb(" + v.S + ")",
        _ => "to_jsonb(" + v.S + ")",
    };

    static string Bool(V v) => v.K == K.Json ? "(" + v.S + ")::boolean" : v.S;

    static string Text(V v) => v.K switch
    {
        K.Json => "(" + v.S + " #>> '{}')",
        K.Any => v.J != null ? v.S : "(public.ag_jsonb(" + v.S + ") #>> '{}')",
        _ => "(" + v.S + ")::text",
    };

    V E(Expr x, Dictionary<string, V> sc)
    {
        switch (x)
        {
            case Var v:
                if (!sc.TryGetValue(v.Name, out var b)) throw new Exception("cypher: variable " + v.Name + " is not defined");
                return b;
            case Prop p:
            {
                var t = E(p.Target, sc);
                string props = t.K == K.Vertex || t.K == K.Edge ? Field(t, "properties") : Json(t);
                return new V("(" + props + " -> " + Sql.Str(p.Name) + ")", K.Json);
            }
            case Lit l:
                if (l.Kind == T.Num) return new V(l.Text, K.Any, Sql.Str(l.Text) + "::jsonb");
                if (l.Kind == T.Str) return new V(Sql.Str(l.Text), K.Any, "to_jsonb(" + Sql.Str(l.Text) + "::text)");
                return l.Text == "null" ? new V("NULL", K.Any, "NULL::jsonb") : new V(l.Text, K.Any, Sql.Str(l.Text) + "::jsonb");
            case Par p: return new V("$" + p.N, K.Any);
            case Star: return new V("*", K.Sql);
            case Call c: return Call(c, sc);
            case Un u:
            {
                var e = E(u.E, sc);
                switch (u.Op)
                {
                    case "NOT": return new V("(NOT " + Bool(e) + ")", K.Bool);
                    case "IS NULL": return new V("(" + e.S + " IS NULL)", K.Bool);
                    case "IS NOT NULL": return new V("(" + e.S + " IS NOT NULL)", K.Bool);
                    case "-": return e.K == K.Json ? new V("public.ag_mul(" + e.S + ", '-1'::jsonb)", K.Json) : new V("(-" + e.S + ")", e.K, e.J != null ? "public.ag_mul(" + e.J + ", '-1'::jsonb)" : null);
                    default: return new V("(~" + (e.K == K.Json ? "(" + e.S + ")::bigint" : e.S) + ")", K.Sql);
                }
            }
            case Bin bn: return Binary(bn, sc);
            case ListE le:
            {
                var items = le.Items.Select(i => E(i, sc)).ToList();
                if (items.Count > 0 && items.All(i => i.K == K.Vertex || i.K == K.Edge))
                    return new V("ARRAY[" + string.Join(", ", items.Select(i => i.S)) + "]", K.Sql);
                return new V("jsonb_build_array(" + string.Join(", ", items.Select(Json)) + ")", K.Json);
            }
            case MapE me:
                return new V("jsonb_build_object(" + string.Join(", ", me.Items.Select(kv => Sql.Str(kv.K) + ", " + Json(E(kv.V, sc)))) + ")", K.Json);
            case CastE ce: return new V("(" + E(ce.E, sc).S + ")::" + ce.Type, K.Sql);
            case CaseE ca:
            {
                var arms = ca.Arms.Select(w => (Bool(E(w.When, sc)), E(w.Then, sc))).ToList();
                var els = ca.Else != null ? E(ca.Else, sc) : new V("NULL", K.Any, "NULL::jsonb");
                bool json = arms.Any(w => w.Item2.K == K.Json) || els.K == K.Json;
                Func<V, string> f = json ? Json : v2 => v2.S;
                return new V("CASE " + string.Join(" ", arms.Select(w => "WHEN " + w.Item1 + " THEN " + f(w.Item2))) + " ELSE " + f(els) + " END",
                    json ? K.Json : arms.Count > 0 ? arms[0].Item2.K : els.K);
            }
        }
        throw new Exception("cypher: unsupported expression " + x.Key);
    }

    V Call(Call c, Dictionary<string, V> sc)
    {
        string name = c.Name.ToLowerInvariant();
        if (c.Args.Count > 0 && c.Args[0] is PatE pe)
        {
            // A pattern as an expression: a correlated subquery over a copy of the scope.
            var path = pe.Path;
            switch (name)
            {
                case "exists":
                {
                    var (q, _) = MatchQuery(new MatchC { Paths = new List<PathP> { path } }, new Dictionary<string, V>(sc));
                    return new V("EXISTS (" + q + ")", K.Bool);
                }
                case "shortestpath":
                case "allshortestpaths":
                {
                    string pv = " path" + (++n);
                    var named = new PathP { Var = pv, Fn = name, Nodes = path.Nodes, Rels = path.Rels };
                    var (q, _) = MatchQuery(new MatchC { Paths = new List<PathP> { named } }, new Dictionary<string, V>(sc));
                    string x = Alias("x");
                    return name == "shortestpath"
                        ? new V("(SELECT " + x + "." + Sql.Q(pv) + " FROM (" + q + ") AS " + x + " LIMIT 1)", K.Path)
                        : new V("ARRAY(SELECT " + x + "." + Sql.Q(pv) + " FROM (" + q + ") AS " + x + ")", K.Sql);
                }
            }
            throw new Exception("cypher: " + c.Name + " of a pattern is not supported");
        }
        var args = c.Args.Select(a => E(a, sc)).ToList();
        var a0 = args.Count > 0 ? args[0] : null;
        switch (name)
        {
            case "id":
                return new V(a0.K == K.Vertex || a0.K == K.Edge ? Field(a0, "id") : "(" + a0.S + ").id", K.Gid);
            case "nodes":
                return new V("(" + a0.S + ").vertices", K.Sql);
            case "relationships":
                return new V("(" + a0.S + ").edges", K.Sql);
            case "startnode":
            case "endnode":
            {
                string x = Alias("x");
                return new V("(SELECT " + VertexRow(x) + " FROM ag_vertex AS " + x + " WHERE " + x + ".id = " + Field(a0, name == "startnode" ? "start" : "end") + ")", K.Vertex);
            }
            case "label":
            case "labels":
            {
                string label = "(SELECT l.labname::text FROM public.ag_label AS l JOIN public.ag_graph AS g ON g.oid = l.graphid WHERE g.graphname = current_schema() AND l.labid = (" + Field(a0, "id") + ").labid)";
                return name == "label" ? new V(label, K.Sql) : new V("jsonb_build_array(" + label + ")", K.Json);
            }
            case "textlike":
                return new V("(" + Text(a0) + " LIKE " + Text(args[1]) + ")", K.Bool);
            case "ltrim":
            case "rtrim":
                return new V("to_jsonb(" + name + "(" + Text(a0) + "))", K.Json);
            case "to_json":
                // In AgensGraph a value made JSON is jsonb, which is what the reader parses; a
                // graphid becomes its text "labid.locid".
                if (a0.K == K.Gid) return new V("to_jsonb((" + a0.S + ").labid::text || '.' || (" + a0.S + ").locid::text)", K.Json);
                return new V(Json(a0), K.Json);
            case "count":
                sawAgg = true;
                return new V("count(" + a0.S + ")", K.Sql);
            case "sum": case "avg": case "stdev": case "stdevp":
            {
                sawAgg = true;
                string fn = name == "stdev" ? "stddev_samp" : name == "stdevp" ? "stddev_pop" : name;
                // A null property (jsonb null) is left out, as SQL NULL is.
                return a0.K == K.Json ? new V("to_jsonb(" + fn + "(nullif(" + a0.S + ", 'null'::jsonb)::numeric))", K.Json) : new V(fn + "(" + a0.S + ")", K.Sql);
            }
            case "min": case "max":
                sawAgg = true;
                if (a0.K == K.Json)
                    return new V("(array_agg(" + a0.S + " ORDER BY " + a0.S + (name == "max" ? " DESC" : "") + ") FILTER (WHERE nullif(" + a0.S + ", 'null'::jsonb) IS NOT NULL))[1]", K.Json);
                return new V(name + "(" + a0.S + ")", a0.K == K.Any ? K.Sql : a0.K);
            case "collect":
                sawAgg = true;
                if (a0.K is K.Vertex or K.Edge or K.Gid or K.Path)
                    return new V("coalesce(array_agg(" + a0.S + ") FILTER (WHERE " + a0.S + " IS NOT NULL), '{}')", K.Sql);
                return new V("coalesce(jsonb_agg(" + Json(a0) + ") FILTER (WHERE " + a0.S + " IS NOT NULL), '[]'::jsonb)", K.Json);
        }
        return new V(c.Name + "(" + string.Join(", ", args.Select(a => a.S)) + ")", K.Sql);
    }

    V Binary(Bin b, Dictionary<string, V> sc)
    {
        var l = E(b.L, sc);
        var r = E(b.R, sc);
        switch (b.Op)
        {
            case "AND": case "OR": return new V("(" + Bool(l) + " " + b.Op + " " + Bool(r) + ")", K.Bool);
            case "XOR": return new V("(" + Bool(l) + " <> " + Bool(r) + ")", K.Bool);
            case "=": case "<>": case "<": case ">": case "<=": case ">=":
            {
                if ((l.K is K.Vertex or K.Edge) && (r.K is K.Vertex or K.Edge)) return new V("(" + Field(l, "id") + " " + b.Op + " " + Field(r, "id") + ")", K.Bool);
                bool json = l.K == K.Json || r.K == K.Json;
                return new V("(" + (json ? Json(l) : l.S) + " " + b.Op + " " + (json ? Json(r) : r.S) + ")", K.Bool);
            }
            case "IN":
                if (b.R is ListE le)
                {
                    var items = le.Items.Select(i => E(i, sc)).ToList();
                    if (items.Count == 0) return new V("false", K.Bool);
                    bool json = l.K == K.Json || items.Any(i => i.K == K.Json);
                    return new V("(" + (json ? Json(l) : l.S) + " IN (" + string.Join(", ", items.Select(i => json ? Json(i) : i.S)) + "))", K.Bool);
                }
                if (r.K == K.Json) return new V("public.ag_in(" + Json(l) + ", " + r.S + ")", K.Bool);
                return new V("public.ag_in(" + (l.K == K.Any && l.J != null ? l.J : l.S) + ", " + r.S + ")", K.Bool);
            case "STARTS WITH": return new V("starts_with(" + Text(l) + ", " + Text(r) + ")", K.Bool);
            case "ENDS WITH": return new V("(right(" + Text(l) + ", length(" + Text(r) + ")) = " + Text(r) + ")", K.Bool);
            case "CONTAINS": return new V("(strpos(" + Text(l) + ", " + Text(r) + ") > 0)", K.Bool);
            case "=~": return new V("(" + Text(l) + " ~ ('^(?:' || " + Text(r) + " || ')$'))", K.Bool);
            case "@@": return new V("(" + l.S + " @@ " + r.S + ")", K.Bool);
            case "+": case "-": case "*": case "/": case "%":
                if (l.K == K.Json || r.K == K.Json)
                {
                    string fn = b.Op switch { "+" => "add", "-" => "sub", "*" => "mul", "/" => "div", _ => "mod" };
                    return new V("public.ag_" + fn + "(" + Json(l) + ", " + Json(r) + ")", K.Json);
                }
                return new V("(" + l.S + " " + b.Op + " " + r.S + ")", K.Sql);
            default: // | & # << >>
            {
                string Int(V v) => v.K == K.Json ? "(" + v.S + ")::bigint" : v.S;
                return new V("(" + Int(l) + " " + b.Op + " " + Int(r) + ")", K.Sql);
            }
        }
    }
}
