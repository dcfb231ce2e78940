namespace FSharp.Data.AgensGraph

open System.Collections.Generic

/// The gql { } custom operations and the query operators. F# takes custom operations and
/// operators only from F# code, so they are declared here over the C# builder and markers;
/// the quotations still call the builder's own members, which the translator binds.
/// The functions of QueryOperators (count, collect, exists, shortestPath, parameter, ...) are
/// used as they are: open type QueryOperators.
[<AutoOpen>]
module GraphQueryOperations =

    type GraphQueryBuilder with
        [<CustomOperation("where", MaintainsVariableSpace = true)>]
        member this.Where(source: Source<'T>, [<ProjectionParameter>] predicate: 'T -> bool) : Source<'T> =
            this.Where(source, predicate)

        [<CustomOperation("select")>]
        member this.Select(source: Source<'T>, [<ProjectionParameter>] projection: 'T -> 'R) : Source<'R> =
            this.Select(source, projection)

        [<CustomOperation("constrain", MaintainsVariableSpace = true)>]
        member this.Constrain(source: Source<'T>, [<ProjectionParameter>] pattern: 'T -> Pattern<'R>) : Source<'T> =
            this.Constrain(source, pattern)

        [<CustomOperation("skip", MaintainsVariableSpace = true)>]
        member this.Skip(source: Source<'T>, count: int) : Source<'T> = this.Skip(source, count)

        [<CustomOperation("limit", MaintainsVariableSpace = true)>]
        member this.Limit(source: Source<'T>, count: int) : Source<'T> = this.Limit(source, count)

        [<CustomOperation("orderBy", MaintainsVariableSpace = true)>]
        member this.OrderBy(source: Source<'T>, [<ProjectionParameter>] key: 'T -> 'K) : Source<'T> =
            this.OrderBy(source, key)

        [<CustomOperation("orderByDesc", MaintainsVariableSpace = true)>]
        member this.OrderByDesc(source: Source<'T>, [<ProjectionParameter>] key: 'T -> 'K) : Source<'T> =
            this.OrderByDesc(source, key)

        [<CustomOperation("distinct", MaintainsVariableSpace = true)>]
        member this.Distinct(source: Source<'T>) : Source<'T> = this.Distinct(source)

        [<CustomOperation("set", MaintainsVariableSpace = true)>]
        member this.Set(source: Source<'T>, [<ProjectionParameter>] key: 'T -> 'R, [<ProjectionParameter>] value: 'T -> 'R) : Source<'T> =
            this.Set(source, key, value)

        [<CustomOperation("delete", MaintainsVariableSpace = true)>]
        member this.Delete(source: Source<'T>, [<ProjectionParameter>] item: 'T -> 'R) : Source<'T> = this.Delete(source, item)

        [<CustomOperation("detachDelete", MaintainsVariableSpace = true)>]
        member this.DetachDelete(source: Source<'T>, [<ProjectionParameter>] item: 'T -> 'R) : Source<'T> =
            this.DetachDelete(source, item)

        [<CustomOperation("relate", MaintainsVariableSpace = true)>]
        member this.Relate(source: Source<'T>, [<ProjectionParameter>] pattern: 'T -> Pattern<'R>) : Source<'T> =
            this.Relate(source, pattern)

        [<CustomOperation("exactlyOne", MaintainsVariableSpace = true)>]
        member this.ExactlyOne(source: Source<'T>) : Source<'T> = this.ExactlyOne(source)

        [<CustomOperation("exactlyOneOrNone")>]
        member this.ExactlyOneOrNone(source: Source<'T>) : Source<'T option> = this.ExactlyOneOrNone(source)

        [<CustomOperation("first", MaintainsVariableSpace = true)>]
        member this.First(source: Source<'T>) : Source<'T> = this.First(source)

        [<CustomOperation("firstOrNone")>]
        member this.FirstOrNone(source: Source<'T>) : Source<'T option> = this.FirstOrNone(source)

    /// The query builder: gql { for v in people do where (...) select ... }.
    let gql = Dsl.gql

    // Path patterns: a --> b, a <-- b, a -- b (an edge of any label), and
    // a -| e |-> b, a <-| e |- b, a -| e |- b (through the edge e).
    let (-->) (a: 'a) (b: 'b) : Pattern<'a * 'b> = QueryOperators.unreachable ()
    let (<--) (a: 'a) (b: 'b) : Pattern<'a * 'b> = QueryOperators.unreachable ()
    let (--) (a: 'a) (b: 'b) : Pattern<'a * 'b> = QueryOperators.unreachable ()
    let ( -| ) (a: 'a) (edge: 'e) : PartialPattern<'a * 'e> = QueryOperators.unreachable ()
    let ( <-| ) (a: 'a) (edge: 'e) : PartialPattern<'a * 'e> = QueryOperators.unreachable ()
    let ( |-> ) (p: PartialPattern<'p>) (b: 'b) : Pattern<'p * 'b> = QueryOperators.unreachable ()
    let ( |- ) (p: PartialPattern<'p>) (b: 'b) : Pattern<'p * 'b> = QueryOperators.unreachable ()

    /// x |=| list: x IN list.
    let ( |=| ) (a: 'T) (s: seq<'T>) : bool = QueryOperators.op_BarEqualsBar (a, s)
    /// s =~ regex: the whole of s matches the regular expression.
    let (=~) (subject: string) (regex: string) : bool = QueryOperators.op_EqualsTwiddle (subject, regex)
    /// s =% filter: s matches the LIKE filter.
    let (=%) (subject: string) (filter: string) : bool = QueryOperators.op_EqualsPercent (subject, filter)
    /// toTsVector x @@ toTsQuery q: full-text match.
    let (@@) (vector: TsVector) (query: TsQuery) : bool = QueryOperators.op_AtAt (vector, query)
    /// !? source: an OPTIONAL MATCH over the source.
    let (!?) (source: GraphSource<'T>) : GraphSource<'T option> = QueryOperators.op_BangQmark source
    /// for (p, w) in dijkstra (a -| e |-> b) e.Properties.Weight do: the paths of the pattern in
    /// order of their total weight, each with that weight.
    let dijkstra (pattern: Pattern<'T>) (weight: 'Weight) : (Path * 'Weight) list = QueryOperators.unreachable ()
