module GqlTests

open System
open System.Text
open Xunit
open FSharp.Data.AgensGraph
open type FSharp.Data.AgensGraph.QueryOperators
open Common

type Person = { Name: string; Age: int }
type Knows = { Since: int }
type NameAge = { Who: string; Years: int }

/// A graph of Alice 34, Bob 27, Carol 41 and Dave 19, where Alice knows Bob (2010) and Dave (2020)
/// and Bob knows Carol (2015).
let seed () =
    let store = StoreFactory.Create(agensGraph ())
    let graph = store.Graphs.GetGraph(uniqueName "q", Some true)
    let people = graph.Bind(vlabel { name "Person"; createIfNotExists } : VertexConfiguration<Vertex<Person>>)
    let knows = graph.Bind(elabel { name "knows"; createIfNotExists } : EdgeConfiguration<Edge<Vertex<Person>, Knows, Vertex<Person>>>)
    let create name age = people.Create { Name = name; Age = age }
    let alice, bob, carol, dave = create "Alice" 34, create "Bob" 27, create "Carol" 41, create "Dave" 19
    knows.Create({ Since = 2010 }, alice, bob) |> ignore
    knows.Create({ Since = 2015 }, bob, carol) |> ignore
    knows.Create({ Since = 2020 }, alice, dave) |> ignore
    store, graph, people, knows

let cypher (query: Source<'T>) =
    let text = StringBuilder()
    (query :?> SourceWithContext<Graph, QueryConfiguration>).Configuration.Query.Print(text, None)
    text.ToString()

[<Fact>]
let ``a filter with a captured value and parameter<T>, selecting a tuple and a record`` () =
    let store, graph, people, _ = seed ()
    let minAge = 25
    let pairs = gql { for p in people do
                      where (p.Properties.Age > minAge && p.Properties.Age < parameter<int> "maxAge")
                      orderBy p.Properties.Name
                      select (p.Properties.Name, p.Properties.Age) }
    let serialized = QuerySerializer.Serialize pairs
    Assert.Equal(typeof<string * int>, serialized.ReturnType)
    let captured =
        [ for p in serialized.Parameters ->
            match p.Value with
            | Some (:? SurrogateParameterValue.Int as value) -> Parameter<int>(p.Name, value.Item) :> Parameter
            | other -> failwithf "unexpected %A" other ]
    use connection = store.OpenConnection()
    connection.Execute<unit>(sprintf "set graph_path=\"%s\"" graph.Name, [])
    let rows = connection.Execute<Rows<string * int>>(cypher pairs, captured @ [ Parameter<int>("maxAge", 40) ])
    Assert.Equal<(string * int) list>([ "Alice", 34; "Bob", 27 ], List.ofSeq rows)
    let records = gql { for p in people do
                        where (p.Properties.Age > minAge)
                        orderBy p.Properties.Age
                        select { Who = p.Properties.Name; Years = p.Properties.Age } }
    Assert.Equal<NameAge list>([ { Who = "Bob"; Years = 27 }; { Who = "Alice"; Years = 34 }; { Who = "Carol"; Years = 41 } ], List.ofSeq records)

[<Fact>]
let ``an edge pattern with constrain, and a named path`` () =
    let _, _, people, knows = seed ()
    let recent = gql { for a in people do
                       for e in knows do
                       for b in people do
                       constrain (a -| e |-> b)
                       where (e.Properties.Since > 2012)
                       select (a.Properties.Name, e.Properties.Since, b.Properties.Name) }
    Assert.Equal<Set<string * int * string>>(set [ "Alice", 2020, "Dave"; "Bob", 2015, "Carol" ], Set.ofSeq recent)
    let paths = gql { for a in people do
                      for e in knows do
                      for b in people do
                      for p in (a -| e |-> b) do
                      where (a.Properties.Name = "Bob")
                      select p }
    let path = Seq.exactlyOne paths
    Assert.Equal<string list>([ "Bob"; "Carol" ], [ for v in path.Vertices -> (v :?> Vertex<Person>).Properties.Name ])
    Assert.Equal(1, path.Edges.Length)

[<Fact>]
let ``ordering descending with skip and limit, run blocking, async and as a task`` () =
    let _, _, people, _ = seed ()
    let query = gql { for p in people do
                      orderByDesc p.Properties.Age
                      skip 1
                      limit 2
                      select p.Properties.Name }
    Assert.Contains("ORDER BY \"p\".age DESC", cypher query)
    Assert.Equal<string list>([ "Alice"; "Bob" ], List.ofSeq (query.Execute()))
    Assert.Equal<string list>([ "Alice"; "Bob" ], List.ofSeq (query.AsyncExecute() |> Async.RunSynchronously))
    Assert.Equal<string list>([ "Alice"; "Bob" ], List.ofSeq (query.ExecuteAsync().Result))

[<Fact>]
let ``a quotation the translator can't translate raises QueryTranslationException`` () =
    let _, _, people, _ = seed ()
    Assert.Throws<QueryTranslationException>(fun () ->
        gql { for p in people do
              where (p.Properties.Name.GetHashCode() = 3)
              select p } |> ignore) |> ignore

[<Fact>]
let ``aggregates grouped by a vertex, and over all rows`` () =
    let _, _, people, knows = seed ()
    let grouped = gql { for a in people do
                        for e in knows do
                        for b in people do
                        constrain (a -| e |-> b)
                        select (a.Properties.Name, count b, collect b.Properties.Name) }
    let rows = [ for (name, n, names) in grouped -> name, n, List.sort names ]
    Assert.Equal<(string * int * string list) list>([ "Alice", 2, [ "Bob"; "Dave" ]; "Bob", 1, [ "Carol" ] ], List.sortBy (fun (n, _, _) -> n) rows)
    let average = gql { for p in people do select (avg (float p.Properties.Age)) } |> Seq.exactlyOne
    Assert.Equal(30.25, average, 6)
    Assert.Equal(121, gql { for p in people do select (sumOptional (Some p.Properties.Age)) } |> Seq.exactlyOne)

[<Fact>]
let ``exists in a where, label of a vertex, and an optional match that finds nothing`` () =
    let _, _, people, knows = seed ()
    let older = gql { for a in people do
                      for b in people do
                      where (exists (a --> b) && a.Properties.Age > b.Properties.Age)
                      select (a.Properties.Name, b.Properties.Name) }
    Assert.Equal<Set<string * string>>(set [ "Alice", "Bob"; "Alice", "Dave" ], Set.ofSeq older)
    Assert.Equal("Person", gql { for p in people do limit 1
                                                    select (label p) } |> Seq.exactlyOne)
    let optional = gql { for a in people do
                         for e in !? knows do
                         for b in !? people do
                         constrain (a -| e |-> b)
                         select (a.Properties.Name, b) }
    let unknown = [ for (name, b) in optional do if b.IsNone then name ] |> List.sort
    Assert.Equal<string list>([ "Carol"; "Dave" ], unknown)
    let known = gql { for a in people do
                      for e in !? knows do
                      for b in !? people do
                      constrain (a -| e |-> b)
                      select (a.Properties.Name, b.Value.Properties.Name) }
    Assert.Equal<Set<string * string>>(set [ "Alice", "Bob"; "Alice", "Dave"; "Bob", "Carol"; "Carol", null; "Dave", null ], Set.ofSeq known)

type City = { Name: string }
type Road = { Weight: float }

[<Fact>]
let ``shortestPath and dijkstra between two vertices, with the vertices and edges of the path`` () =
    let graph = (StoreFactory.Create(agensGraph ())).Graphs.GetGraph(uniqueName "roads", Some true)
    let cities = graph.Bind(vlabel { name "City"; createIfNotExists } : VertexConfiguration<Vertex<City>>)
    let roads = graph.Bind(elabel { name "road"; createIfNotExists } : EdgeConfiguration<Edge<Vertex<City>, Road, Vertex<City>>>)
    let city = dict [ for name in [ "A"; "B"; "C"; "D" ] -> name, cities.Create { Name = name } ]
    for from, to', weight in [ "A", "B", 1.0; "B", "C", 1.5; "A", "C", 5.0; "C", "D", 0.5; "A", "D", 10.0 ] do
        roads.Create({ Weight = weight }, city.[from], city.[to']) |> ignore
    let names (vertices: Vertex list) = [ for v in vertices -> (v :?> Vertex<City>).Properties.Name ]
    let fewestHops = gql { for x in cities do
                           for e in roads.[1..3] do
                           for y in cities do
                           for p in shortestPath (x -| e |-> y) do
                           where (x.Properties.Name = "A" && y.Properties.Name = "D")
                           select (vertices p, edges p) }
    let vs, es = Seq.exactlyOne fewestHops
    Assert.Equal<string list>([ "A"; "D" ], names vs)
    Assert.Equal(1, es.Length)
    let lightest = gql { for x in cities do
                         for e in roads do
                         for y in cities do
                         for (p, w) in dijkstra (x -| e |-> y) e.Properties.Weight do
                         where (x.Properties.Name = "A" && y.Properties.Name = "D")
                         select (vertices p, w) }
    Assert.Equal<(string list * float) list>([ [ "A"; "B"; "C"; "D" ], 3.0; [ "A"; "C"; "D" ], 5.5; [ "A"; "D" ], 10.0 ],
                                             [ for (vs, w) in lightest -> names vs, w ])

[<Fact>]
let ``text search, LIKE and regex filters, and unwinding a captured list`` () =
    let _, _, people, _ = seed ()
    let found = gql { for p in people do
                      where (toTsVector p.Properties.Name @@ toTsQuery "alice | carol")
                      select p.Properties.Name }
    Assert.Equal<Set<string>>(set [ "Alice"; "Carol" ], Set.ofSeq found)
    let matched = gql { for p in people do
                        where (p.Properties.Name =~ "B.*" || p.Properties.Name =% "%av%")
                        select p.Properties.Name }
    Assert.Equal<Set<string>>(set [ "Bob"; "Dave" ], Set.ofSeq matched)
    Assert.Empty(gql { for p in people do
                       where (p.Properties.Name = "O'Neil")
                       select p.Properties.Name })
    let limits = [ 20; 30 ]
    let younger = gql { for n in limits do
                        for p in people do
                        where (p.Properties.Age < n)
                        select (n, p.Properties.Name) }
    Assert.Equal<Set<int * string>>(set [ 20, "Dave"; 30, "Dave"; 30, "Bob" ], Set.ofSeq younger)

[<Fact>]
let ``create, relate, set, delete and detach delete, reading the graph after each`` () =
    let _, _, people, knows = seed ()
    let names () = gql { for p in people do select p.Properties.Name } |> Set.ofSeq
    let eve = gql { for a in people do
                    where (a.Properties.Name = "Alice")
                    let eve = create (people, { Name = "Eve"; Age = 22 })
                    let since = create (knows, { Since = 2024 })
                    relate (a -| since |-> eve)
                    select eve } |> Seq.exactlyOne
    Assert.Equal("Eve", eve.Properties.Name)
    Assert.Equal<int list>([ 2024 ], [ for e in knows do if e.End = eve.Id then e.Properties.Since ])
    let bump = 1
    gql { for p in people do
          where (p.Properties.Name = "Eve")
          set p.Properties.Age (p.Properties.Age + bump)
          select p.Properties } |> Seq.iter ignore
    Assert.Equal(23, gql { for p in people do
                           where (p.Properties.Name = "Eve")
                           select p.Properties.Age } |> Seq.exactlyOne)
    gql { for a in people do
          for e in knows do
          for b in people do
          constrain (a -| e |-> b)
          where (b.Properties.Name = "Eve")
          delete e } |> Seq.iter ignore
    Assert.Equal(3, knows |> Seq.length)
    gql { for p in people do
          where (p.Properties.Name = "Alice")
          detachDelete p } |> Seq.iter ignore
    Assert.Equal<Set<string>>(set [ "Bob"; "Carol"; "Dave"; "Eve" ], names ())
    Assert.Equal(1, knows |> Seq.length)

[<Fact>]
let ``read modes: exactly one, zero or one, first and first or none`` () =
    let _, _, people, _ = seed ()
    Assert.Equal(41, gql { for p in people do
                           where (p.Properties.Name = "Carol")
                           select p.Properties.Age
                           exactlyOne } |> Seq.exactlyOne)
    Assert.Equal<int option list>([ None ], gql { for p in people do
                                                  where (p.Properties.Name = "Nobody")
                                                  select p.Properties.Age
                                                  exactlyOneOrNone } |> List.ofSeq)
    Assert.Equal<string list>([ "Dave" ], gql { for p in people do
                                                 orderBy p.Properties.Age
                                                 select p.Properties.Name
                                                 first } |> List.ofSeq)
    let several = gql { for p in people do
                        select p.Properties.Name
                        exactlyOne }
    let e = Assert.Throws<InvalidOperationException>(fun () -> several |> Seq.iter ignore)
    Assert.Equal("Sequence contains multiple elements", e.Message)
