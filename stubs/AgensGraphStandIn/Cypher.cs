// Part of the stand-in for the AgensGraph server (see Program.cs): the parser of the Cypher the library prints.
using System.Text;

namespace AgensGraphStandIn;

// Tokenizer, syntax tree and recursive-descent parser for the Cypher that the library sends: the
// text of its printer (double-quoted names, fully parenthesised binary expressions, 'k': v maps)
// and the two create templates (unquoted names, $n property maps).

enum T { Ident, QIdent, Str, Num, Param, Sym, End }

sealed record Tok(T Kind, string Text);

static class Lexer
{
    static readonly string[] Syms2 = { "<>", "<=", ">=", "=~", "::", "..", "+=", "-=", "<<", ">>", "@@" };

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '"' || c == '\'')
            {
                var sb = new StringBuilder();
                i++;
                while (true)
                {
                    if (i >= s.Length) throw new Exception("unterminated quoted text");
                    if (s[i] == c)
                    {
                        if (i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i += 2; continue; }
                        i++;
                        break;
                    }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(c == '"' ? T.QIdent : T.Str, sb.ToString()));
                continue;
            }
            if (char.IsDigit(c))
            {
                int j = i;
                while (j < s.Length && char.IsDigit(s[j])) j++;
                if (j + 1 < s.Length && s[j] == '.' && char.IsDigit(s[j + 1]))
                {
                    j++;
                    while (j < s.Length && char.IsDigit(s[j])) j++;
                }
                if (j + 1 < s.Length && (s[j] == 'e' || s[j] == 'E') && (char.IsDigit(s[j + 1]) || s[j + 1] == '-' || s[j + 1] == '+'))
                {
                    j += 2;
                    while (j < s.Length && char.IsDigit(s[j])) j++;
                }
                r.Add(new Tok(T.Num, s[i..j]));
                // F# literal suffixes (5L, 5M, 7uy) that the printer's %A leaves on numbers.
                while (j < s.Length && "LMuUylsfmn".Contains(s[j])) j++;
                i = j;
                continue;
            }
            if (c == '$' && i + 1 < s.Length && char.IsDigit(s[i + 1]))
            {
                int j = i + 1;
                while (j < s.Length && char.IsDigit(s[j])) j++;
                r.Add(new Tok(T.Param, s[(i + 1)..j]));
                i = j;
                continue;
            }
            if (char.IsLetter(c) || c == '_')
            {
                int j = i;
                while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_')) j++;
                r.Add(new Tok(T.Ident, s[i..j]));
                i = j;
                continue;
            }
            string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
            if (two != null && Array.IndexOf(Syms2, two) >= 0) { r.Add(new Tok(T.Sym, two)); i += 2; continue; }
            r.Add(new Tok(T.Sym, c.ToString()));
            i++;
        }
        r.Add(new Tok(T.End, ""));
        return r;
    }
}

// Expressions. Key is the expression's token text, used to match ORDER BY terms with items.
abstract class Expr { public string Key; }
sealed class Var : Expr { public string Name; }
sealed class Prop : Expr { public Expr Target; public string Name; }
sealed class Lit : Expr { public T Kind; public string Text; } // Kind: Num, Str, or Ident for true/false/null
sealed class Par : Expr { public int N; }
sealed class Call : Expr { public string Name; public List<Expr> Args; }
sealed class Bin : Expr { public string Op; public Expr L, R; }
sealed class Un : Expr { public string Op; public Expr E; }
sealed class ListE : Expr { public List<Expr> Items; }
sealed class MapE : Expr { public List<(string K, Expr V)> Items; }
sealed class CastE : Expr { public Expr E; public string Type; }
sealed class CaseE : Expr { public List<(Expr When, Expr Then)> Arms; public Expr Else; }
sealed class Star : Expr { }

// Patterns.
sealed class NodeP { public string Var, Label; public Expr Props; }
sealed class RelP { public string Var, Label; public Expr Props; public int Dir; public bool Vle; public int Min; public int? Max; }
// Fn is shortestpath or allshortestpaths for p = shortestpath(...), dijkstra for
// p, w = dijkstra(pattern, weight) (WeightVar w, Weight the weight of an edge), else null.
sealed class PathP { public string Var, Fn, WeightVar; public Expr Weight; public List<NodeP> Nodes = new(); public List<RelP> Rels = new(); }
// A pattern given as an argument: exists(pattern), shortestpath(pattern), ...
sealed class PatE : Expr { public PathP Path; }

// Clauses.
abstract class Clause { }
sealed class MatchC : Clause { public bool Optional; public List<PathP> Paths; public Expr Where; }
sealed class WhereC : Clause { public Expr Cond; }
sealed class UnwindC : Clause { public Expr E; public string Var; }
sealed class CreateC : Clause { public List<PathP> Paths; }
sealed class Assign { public Expr L; public string Op; public Expr R; }
sealed class SetC : Clause { public List<Assign> Items; }
sealed class DeleteC : Clause { public bool Detach; public List<Expr> Items; }
sealed class MergeC : Clause { public PathP Path; public List<Assign> OnCreate = new(), OnMatch = new(); }
sealed class ProjC : Clause
{
    public bool IsWith, Distinct;
    public List<(Expr E, string Alias)> Items = new();
    public List<(Expr E, bool Desc)> Order = new();
    public Expr Skip, Limit, Where;
}

sealed class Parser
{
    readonly List<Tok> t;
    int p;

    Parser(List<Tok> toks) { t = toks; }

    public static List<Clause> Parse(string text)
    {
        var ps = new Parser(Lexer.Lex(text));
        var r = new List<Clause>();
        while (ps.Peek().Kind != T.End && !ps.IsSym(";")) r.Add(ps.Clause());
        if (ps.IsSym(";")) ps.p++;
        if (ps.Peek().Kind != T.End) throw ps.Error();
        return r;
    }

    Tok Peek(int k = 0) => t[Math.Min(p + k, t.Count - 1)];
    bool IsKw(string kw, int k = 0) => Peek(k).Kind == T.Ident && string.Equals(Peek(k).Text, kw, StringComparison.OrdinalIgnoreCase);
    bool IsSym(string s, int k = 0) => Peek(k).Kind == T.Sym && Peek(k).Text == s;
    bool AcceptKw(string kw) { if (!IsKw(kw)) return false; p++; return true; }
    bool AcceptSym(string s) { if (!IsSym(s)) return false; p++; return true; }
    void ExpectKw(string kw) { if (!AcceptKw(kw)) throw Error(kw); }
    void ExpectSym(string s) { if (!AcceptSym(s)) throw Error(s); }
    Exception Error(string wanted = null) =>
        new Exception("cypher: unexpected '" + Peek().Text + "'" + (wanted != null ? ", expected " + wanted : "") + " at token " + p);

    string Name()
    {
        var k = Peek();
        if (k.Kind != T.Ident && k.Kind != T.QIdent) throw Error("a name");
        p++;
        return k.Text;
    }

    Clause Clause()
    {
        if (AcceptKw("OPTIONAL")) { ExpectKw("MATCH"); return Match(true); }
        if (AcceptKw("MATCH")) return Match(false);
        // A WHERE is accepted here as a clause of its own after any clause, such as CREATE or
        // RETURN. In Cypher, WHERE belongs only to MATCH, OPTIONAL MATCH and WITH, and in any
        // other place it is a syntax error.
        if (AcceptKw("WHERE")) return new WhereC { Cond = Expr() };
        if (AcceptKw("UNWIND"))
        {
            var e = Expr();
            ExpectKw("AS");
            return new UnwindC { E = e, Var = Name() };
        }
        if (AcceptKw("CREATE")) return new CreateC { Paths = Pattern() };
        if (AcceptKw("SET")) return new SetC { Items = Assigns() };
        if (AcceptKw("DETACH")) { ExpectKw("DELETE"); return Delete(true); }
        if (AcceptKw("DELETE")) return Delete(false);
        if (AcceptKw("MERGE"))
        {
            var m = new MergeC { Path = Path() };
            while (AcceptKw("ON"))
            {
                if (AcceptKw("CREATE")) { ExpectKw("SET"); m.OnCreate.AddRange(Assigns()); }
                else { ExpectKw("MATCH"); ExpectKw("SET"); m.OnMatch.AddRange(Assigns()); }
            }
            return m;
        }
        if (AcceptKw("WITH")) return Projection(true);
        if (AcceptKw("RETURN")) return Projection(false);
        throw Error("a clause");
    }

    Clause Match(bool optional)
    {
        var m = new MatchC { Optional = optional, Paths = Pattern() };
        if (AcceptKw("WHERE")) m.Where = Expr();
        return m;
    }

    Clause Delete(bool detach)
    {
        var d = new DeleteC { Detach = detach, Items = new List<Expr>() };
        do d.Items.Add(Expr()); while (AcceptSym(","));
        return d;
    }

    List<Assign> Assigns()
    {
        var r = new List<Assign>();
        do
        {
            var l = Postfix();
            string op = AcceptSym("=") ? "=" : AcceptSym("+=") ? "+=" : AcceptSym("-=") ? "-=" : throw Error("=");
            r.Add(new Assign { L = l, Op = op, R = Expr() });
        } while (AcceptSym(","));
        return r;
    }

    Clause Projection(bool isWith)
    {
        var pc = new ProjC { IsWith = isWith, Distinct = AcceptKw("DISTINCT") };
        do
        {
            var e = Expr();
            pc.Items.Add((e, AcceptKw("AS") ? Name() : null));
        } while (AcceptSym(","));
        if (AcceptKw("ORDER"))
        {
            ExpectKw("BY");
            do
            {
                var e = Expr();
                bool desc = AcceptKw("DESC") || AcceptKw("DESCENDING");
                if (!desc && !AcceptKw("ASC")) AcceptKw("ASCENDING");
                pc.Order.Add((e, desc));
            } while (AcceptSym(","));
        }
        if (AcceptKw("SKIP")) pc.Skip = Expr();
        if (AcceptKw("LIMIT")) pc.Limit = Expr();
        if (isWith && AcceptKw("WHERE")) pc.Where = Expr();
        return pc;
    }

    List<PathP> Pattern()
    {
        var r = new List<PathP>();
        do r.Add(Path()); while (AcceptSym(","));
        return r;
    }

    PathP Path()
    {
        var path = new PathP();
        bool named = Peek().Kind == T.Ident || Peek().Kind == T.QIdent;
        if (named && IsSym("=", 1)) { path.Var = Name(); p++; }
        else if (named && IsSym(",", 1) && (Peek(2).Kind == T.Ident || Peek(2).Kind == T.QIdent) && IsSym("=", 3))
        {
            path.Var = Name();
            p++;
            path.WeightVar = Name();
            p++;
        }
        if ((IsKw("shortestpath") || IsKw("allshortestpaths") || IsKw("dijkstra")) && IsSym("(", 1))
        {
            string fn = t[p].Text.ToLowerInvariant();
            p += 2;
            var inner = Path();
            if (fn == "dijkstra") { ExpectSym(","); inner.Weight = Expr(); }
            ExpectSym(")");
            inner.Var = path.Var;
            inner.WeightVar = path.WeightVar;
            inner.Fn = fn;
            return inner;
        }
        path.Nodes.Add(Node());
        while (IsSym("-") || IsSym("<"))
        {
            path.Rels.Add(Rel());
            path.Nodes.Add(Node());
        }
        return path;
    }

    NodeP Node()
    {
        ExpectSym("(");
        var n = new NodeP();
        if (Peek().Kind == T.Ident || Peek().Kind == T.QIdent) n.Var = Name();
        if (AcceptSym(":")) n.Label = Name();
        if (IsSym("{") || Peek().Kind == T.Param) n.Props = Primary();
        ExpectSym(")");
        return n;
    }

    RelP Rel()
    {
        var r = new RelP();
        bool left = AcceptSym("<");
        ExpectSym("-");
        ExpectSym("[");
        if (Peek().Kind == T.Ident || Peek().Kind == T.QIdent) r.Var = Name();
        if (AcceptSym(":")) r.Label = Name();
        while (!IsSym("]"))
        {
            if (IsSym("{") || Peek().Kind == T.Param) { r.Props = Primary(); continue; }
            ExpectSym("*");
            r.Vle = true;
            int? a = Peek().Kind == T.Num ? int.Parse(t[p++].Text) : null;
            if (AcceptSym(".."))
            {
                r.Min = a ?? 1;
                r.Max = Peek().Kind == T.Num ? int.Parse(t[p++].Text) : null;
            }
            else { r.Min = a ?? 1; r.Max = a; }
        }
        ExpectSym("]");
        ExpectSym("-");
        bool right = AcceptSym(">");
        r.Dir = right ? 1 : left ? -1 : 0;
        return r;
    }

    // Expressions, loosest binding first. The printer parenthesises every binary expression; the
    // precedence matters only for the template's "@startId = id(a) and @endId = id(b)".
    Expr Expr() => Or();

    Expr Keyed(int start, Expr e)
    {
        e.Key ??= string.Join(" ", t.Skip(start).Take(p - start).Select(k => k.Kind + ":" + k.Text));
        return e;
    }

    Expr Or()
    {
        int s = p;
        var l = Xor();
        while (AcceptKw("OR")) l = Keyed(s, new Bin { Op = "OR", L = l, R = Xor() });
        return l;
    }

    Expr Xor()
    {
        int s = p;
        var l = And();
        while (AcceptKw("XOR")) l = Keyed(s, new Bin { Op = "XOR", L = l, R = And() });
        return l;
    }

    Expr And()
    {
        int s = p;
        var l = Not();
        while (AcceptKw("AND")) l = Keyed(s, new Bin { Op = "AND", L = l, R = Not() });
        return l;
    }

    Expr Not()
    {
        int s = p;
        if (AcceptKw("NOT")) return Keyed(s, new Un { Op = "NOT", E = Not() });
        return Cmp();
    }

    static readonly string[] CmpOps = { "=", "<>", "<", ">", "<=", ">=", "=~", "@@" };

    Expr Cmp()
    {
        int s = p;
        var l = Other();
        while (true)
        {
            string op = null;
            if (Peek().Kind == T.Sym && Array.IndexOf(CmpOps, Peek().Text) >= 0) op = t[p++].Text;
            else if (AcceptKw("IN")) op = "IN";
            else if (IsKw("STARTS") && IsKw("WITH", 1)) { p += 2; op = "STARTS WITH"; }
            else if (IsKw("ENDS") && IsKw("WITH", 1)) { p += 2; op = "ENDS WITH"; }
            else if (AcceptKw("CONTAINS")) op = "CONTAINS";
            else if (AcceptKw("IS"))
            {
                bool not = AcceptKw("NOT");
                ExpectKw("NULL");
                l = Keyed(s, new Un { Op = not ? "IS NOT NULL" : "IS NULL", E = l });
                continue;
            }
            if (op == null) return l;
            l = Keyed(s, new Bin { Op = op, L = l, R = Other() });
        }
    }

    Expr Other()
    {
        int s = p;
        var l = Add();
        while (IsSym("|") || IsSym("&") || IsSym("#") || IsSym("<<") || IsSym(">>"))
        {
            string op = t[p++].Text;
            l = Keyed(s, new Bin { Op = op, L = l, R = Add() });
        }
        return l;
    }

    Expr Add()
    {
        int s = p;
        var l = Mul();
        while (IsSym("+") || IsSym("-"))
        {
            string op = t[p++].Text;
            l = Keyed(s, new Bin { Op = op, L = l, R = Mul() });
        }
        return l;
    }

    Expr Mul()
    {
        int s = p;
        var l = Unary();
        while (IsSym("*") || IsSym("/") || IsSym("%"))
        {
            string op = t[p++].Text;
            l = Keyed(s, new Bin { Op = op, L = l, R = Unary() });
        }
        return l;
    }

    Expr Unary()
    {
        int s = p;
        if (AcceptSym("-")) return Keyed(s, new Un { Op = "-", E = Unary() });
        if (AcceptSym("+")) return Unary();
        if (AcceptSym("~")) return Keyed(s, new Un { Op = "~", E = Unary() });
        return Postfix();
    }

    Expr Postfix()
    {
        int s = p;
        var e = Primary();
        while (true)
        {
            if (AcceptSym(".")) e = Keyed(s, new Prop { Target = e, Name = Name() });
            else if (AcceptSym("::"))
            {
                var k = Peek();
                string type = k.Kind == T.QIdent ? "\"" + Name().Replace("\"", "\"\"") + "\"" : Name();
                e = Keyed(s, new CastE { E = e, Type = type });
            }
            else return e;
        }
    }

    Expr Primary()
    {
        int s = p;
        var k = Peek();
        switch (k.Kind)
        {
            case T.Num: p++; return Keyed(s, new Lit { Kind = T.Num, Text = k.Text });
            case T.Str: p++; return Keyed(s, new Lit { Kind = T.Str, Text = k.Text });
            case T.Param: p++; return Keyed(s, new Par { N = int.Parse(k.Text) });
            case T.QIdent: p++; return Keyed(s, new Var { Name = k.Text });
            case T.Ident:
                if (IsKw("NULL") || IsKw("TRUE") || IsKw("FALSE"))
                {
                    p++;
                    return Keyed(s, new Lit { Kind = T.Ident, Text = k.Text.ToLowerInvariant() });
                }
                if (AcceptKw("CASE"))
                {
                    var c = new CaseE { Arms = new() };
                    while (AcceptKw("WHEN"))
                    {
                        var w = Expr();
                        ExpectKw("THEN");
                        c.Arms.Add((w, Expr()));
                    }
                    if (AcceptKw("ELSE")) c.Else = Expr();
                    ExpectKw("END");
                    return Keyed(s, c);
                }
                p++;
                if (AcceptSym("("))
                {
                    var call = new Call { Name = k.Text, Args = new() };
                    // The path functions take a pattern first.
                    if (new[] { "exists", "shortestpath", "allshortestpaths", "dijkstra" }.Contains(k.Text.ToLowerInvariant()))
                    {
                        int ps = p;
                        call.Args.Add(Keyed(ps, new PatE { Path = Path() }));
                        if (!AcceptSym(","))
                        {
                            ExpectSym(")");
                            return Keyed(s, call);
                        }
                    }
                    if (!IsSym(")"))
                        do call.Args.Add(IsSym("*") && IsSym(")", 1) ? Keyed(p++, new Star()) : Expr()); while (AcceptSym(","));
                    ExpectSym(")");
                    return Keyed(s, call);
                }
                return Keyed(s, new Var { Name = k.Text });
            case T.Sym:
                if (AcceptSym("("))
                {
                    var e = Expr();
                    ExpectSym(")");
                    return e;
                }
                if (AcceptSym("["))
                {
                    var l = new ListE { Items = new() };
                    if (!IsSym("]")) do l.Items.Add(Expr()); while (AcceptSym(","));
                    ExpectSym("]");
                    return Keyed(s, l);
                }
                if (AcceptSym("{"))
                {
                    var m = new MapE { Items = new() };
                    if (!IsSym("}"))
                        do
                        {
                            var key = Peek().Kind == T.Str ? t[p++].Text : Name();
                            ExpectSym(":");
                            m.Items.Add((key, Expr()));
                        } while (AcceptSym(","));
                    ExpectSym("}");
                    return Keyed(s, m);
                }
                if (AcceptSym("*")) return Keyed(s, new Star());
                break;
        }
        throw Error("an expression");
    }
}
