module GraphTests

open System
open System.Reflection
open Xunit
open FSharp.Data.AgensGraph
open Common

type Person = { Name: string; Age: int }
type Knows = { Since: int }

[<GraphContext("social")>]
module Social =
    let person : VertexConfiguration<Vertex<Person>> = vlabel { name "Person"; createIfNotExists }
    let employee : VertexConfiguration<Vertex<Person>> = vlabel { name "Employee"; inherits person; createIfNotExists }
    let knows : EdgeConfiguration<Edge<Vertex<Person>, Knows, Vertex<Person>>> =
        elabel { name "knows"; startVertex person; endVertex person; createIfNotExists }

let store () = StoreFactory.Create(agensGraph (), assemblies = Some [ Assembly.GetExecutingAssembly() ])

let names (vertices: seq<Vertex<Person>>) = vertices |> Seq.map (fun v -> v.Properties.Name) |> Seq.sort |> List.ofSeq

[<Fact>]
let ``bind labels, create vertices and edges in every form and read them back`` () =
    let graph = (store ()).Graphs.GetGraph(uniqueName "g", Some true)
    let people = graph.Bind Social.person
    let employees = graph.Bind Social.employee
    let knows = graph.Bind Social.knows
    let ann = people.Create { Name = "ann"; Age = 30 }
    let bob = employees.CreateAsync({ Name = "bob"; Age = 40 }).Result
    let cy = people.AsyncCreate { Name = "cy"; Age = 25 } |> Async.RunSynchronously
    let annKnowsBob = knows.Create({ Since = 2020 }, ann, bob)
    let bobKnowsCy = knows.AsyncCreate({ Since = 2021 }, bob, cy) |> Async.RunSynchronously
    let cyKnowsAnn = knows.CreateAsync({ Since = 2022 }, cy, ann).Result
    Assert.Equal<string list>([ "ann"; "bob"; "cy" ], names people)
    Assert.Equal<string list>([ "bob" ], names employees)
    Assert.Equal((ann.Id, bob.Id, 2020), (annKnowsBob.Start, annKnowsBob.End, annKnowsBob.Properties.Since))
    let edges = knows |> Seq.map (fun e -> e.Properties.Since) |> Seq.sort |> List.ofSeq
    Assert.Equal<int list>([ 2020; 2021; 2022 ], edges)
    let twoHops = knows.[2] |> Seq.map (List.map (fun e -> e.Id)) |> Set.ofSeq
    Assert.Equal<Set<GraphId list>>(set [ [ annKnowsBob.Id; bobKnowsCy.Id ]; [ bobKnowsCy.Id; cyKnowsAnn.Id ]; [ cyKnowsAnn.Id; annKnowsBob.Id ] ], twoHops)
    Assert.Equal(6, knows.GetSlice(Some 1, Some 2) |> Seq.length)
    Assert.Equal(3, graph.Vertex |> Seq.length)
    Assert.Equal(3, graph.Edge |> Seq.length)

[<Fact>]
let ``labels are known by name and by id, with the graph's own ag_vertex and ag_edge`` () =
    let graph = (store ()).Graphs.GetGraphAsync(uniqueName "g", Some true).Result
    graph.Bind Social.employee |> ignore
    graph.Bind Social.knows |> ignore
    let person = graph.GetLabel "Person"
    Assert.Equal(person, graph.GetLabel person.Id)
    Assert.True((graph.GetLabel "knows").Kind.IsELabel)
    Assert.Equal<string list>([ "Employee"; "Person"; "ag_edge"; "ag_vertex"; "knows" ], [ for l in graph.Labels -> l.Name ] |> List.sort)
    Assert.Equal(None, graph.TryGetLabel "Company")

[<Fact>]
let ``a graph that does not exist is not opened unless asked to create it`` () =
    let graphs = (store ()).Graphs
    let name = uniqueName "g"
    let e = Assert.Throws<Exception>(fun () -> graphs.GetGraph(name) |> ignore)
    Assert.Equal(sprintf "Graph '%s' does not exist" name, e.Message)
    Assert.Equal(name, (graphs.AsyncGetGraph(name, Some true) |> Async.RunSynchronously).Name)

[<Fact>]
let ``a [GraphContext] graph binds its labels when it is opened`` () =
    let graph = (store ()).Graphs.GetGraph("social", Some true)
    let people = graph.["Person"] :?> TypedVertices<Person>
    let v = people.Create { Name = uniqueName "p"; Age = 1 }
    Assert.Equal("Person", (graph.GetLabel v.Id.Item1).Name)
