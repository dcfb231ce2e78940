module EventStoreTests

open System
open System.Reflection
open Xunit
open FSharp.Data.AgensGraph
open FSharp.Data.AgensGraph.Json
open Common

type Registered = { Name: string }
type Renamed = { NewName: string }

[<EventContext("auto_events", true)>]
module AutoEvents =
    let registered : EventConfiguration<Event<Registered>> = event { name "registered" }

let store () = StoreFactory.Create(postgres (), assemblies = Some [ Assembly.GetExecutingAssembly() ])

[<Fact>]
let ``append to streams and read a stream, a category and the last event`` () =
    let events = (store ()).EventStores.GetEventStore(uniqueName "events", Some true)
    let v0 = events.Append("user-1", { Name = "ann" }, "registered")
    let v1 = events.AppendAsync("user-1", { NewName = "anna" }, "renamed", expectedVersion = Some v0).Result
    events.Append("user-2", { Name = "bob" }, "registered") |> ignore
    events.Append("user-1", { NewName = "annie" }, "renamed") |> ignore
    events.Append("order-1", { Name = "o" }, "registered") |> ignore
    Assert.Equal((0L, 1L), (v0, v1))
    let stream = events.GetStreamEvents("user-1") |> List.ofSeq
    Assert.Equal<(string * int64) list>([ "registered", 0L; "renamed", 1L; "renamed", 2L ], [ for e in stream -> e.Type, e.Position ])
    let page = events.GetStreamEvents("user-1", position = Some 1L, size = Some 1L) |> List.ofSeq
    Assert.Equal<int64 list>([ 1L ], [ for e in page -> e.Position ])
    let category = events.GetCategoryEventsAsync("user").Result |> List.ofSeq
    Assert.Equal<string list>([ "user-1"; "user-1"; "user-2"; "user-1" ], [ for e in category -> e.StreamName ])
    let last = events.GetLastEvent("user-1")
    Assert.Equal(("renamed", 2L), (last.Type, last.Position))

[<Fact>]
let ``an append with a stale expected version raises OptimisticConcurrencyException`` () =
    let events = (store ()).EventStores.GetEventStore(uniqueName "events", Some true)
    let v = events.Append("user-1", { Name = "ann" }, "registered")
    events.Append("user-1", { NewName = "anna" }, "renamed", expectedVersion = Some v) |> ignore
    let e = Assert.Throws<OptimisticConcurrencyException>(fun () ->
        events.Append("user-1", { NewName = "x" }, "renamed", expectedVersion = Some v) |> ignore)
    Assert.Contains("Wrong expected version", e.message)
    Assert.Equal(2, events.GetStreamEvents("user-1") |> Seq.length)

[<Fact>]
let ``a bound event type appends with metadata and reads its own events`` () =
    let events = (store ()).EventStores.GetEventStore(uniqueName "events", Some true)
    let registered = events.Bind AutoEvents.registered
    registered.Append("user-1", { Name = "ann" }, metadata = Some (JsonValue.NewRecord [| "by", JsonValue.NewString "admin" |])) |> ignore
    registered.AsyncAppend("user-2", { Name = "bob" }) |> Async.RunSynchronously |> ignore
    events.Append("user-1", { NewName = "anna" }, "renamed") |> ignore
    let read = registered.Execute() |> List.ofSeq
    Assert.Equal<Registered list>([ { Name = "ann" }; { Name = "bob" } ], [ for e in read -> e.Data ])
    Assert.Equal<string list>([ """{"by":"admin"}"""; "{}" ], [ for e in read -> e.Metadata.ToString(JsonSaveOptions.DisableFormatting) ])
    Assert.Equal("registered", (events.GetConfiguration "registered").Name)

[<Fact>]
let ``an [EventContext] asking for it has its schema installed when opened`` () =
    let events = (store ()).EventStores.["auto_events"]
    let registered = events.Bind AutoEvents.registered
    let stream = uniqueName "user"
    registered.Append(stream, { Name = "ann" }) |> ignore
    Assert.Equal("registered", (events.GetLastEvent stream).Type)
