/// Creates a store, runs a query, appends and reads events, and binds labels to a graph.
/// Needs AGENSGRAPH_PG (PostgreSQL) and AGENSGRAPH_CONNECTION (the AgensGraph stand-in); see the README.
module Example

open System
open System.Reflection
open FSharp.Data.AgensGraph

type Person = { Name: string; Age: int }
type Knows = { Since: int }
type Registered = { Name: string }

[<GraphContext("example")>]
module Social =
    let person : VertexConfiguration<Vertex<Person>> = vlabel { name "Person"; createIfNotExists }
    let knows : EdgeConfiguration<Edge<Vertex<Person>, Knows, Vertex<Person>>> =
        elabel { name "knows"; startVertex person; endVertex person; createIfNotExists }

[<EntryPoint>]
let main _ =
    // A store and a query read as typed rows.
    let store = StoreFactory.Create(Environment.GetEnvironmentVariable "AGENSGRAPH_PG")
    use connection = store.OpenConnection()
    for p in connection.Execute<Rows<Person>>("select @name as name, 30 as age", [ Parameter<string>("name", "ann") ]) do
        printfn "row: %s is %d" p.Name p.Age

    // An event store: an append and a read.
    let events = store.EventStores.GetEventStore("example_events", Some true)
    let version = events.Append("user-1", { Registered.Name = "ann" }, "registered")
    for e in events.GetStreamEvents("user-1") do
        printfn "event %d of %s: %s (version %d)" e.Position e.StreamName e.Type version

    // A graph: bind the labels, create two vertices and an edge, and read them.
    let graphs = StoreFactory.Create(Environment.GetEnvironmentVariable "AGENSGRAPH_CONNECTION", assemblies = Some [ Assembly.GetExecutingAssembly() ])
    let graph = graphs.Graphs.GetGraph("example", Some true)
    let people = graph.Bind Social.person
    let knows = graph.Bind Social.knows
    let ann = people.Create { Name = "ann"; Age = 30 }
    let bob = people.Create { Name = "bob"; Age = 40 }
    knows.Create({ Since = 2020 }, ann, bob) |> ignore
    for v in people do printfn "vertex %O: %s" v.Id v.Properties.Name
    for e in knows do printfn "edge %O -> %O since %d" e.Start e.End e.Properties.Since
    // A typed query: the people of 18 and over, oldest first.
    let adults = gql { for p in people do
                       where (p.Properties.Age >= 18)
                       orderByDesc p.Properties.Age
                       select (p.Properties.Name, p.Properties.Age) }
    for name, age in adults do printfn "%s is %d" name age
    0
