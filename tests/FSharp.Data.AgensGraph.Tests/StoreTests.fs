module StoreTests

open System
open Xunit
open Npgsql
open FSharp.Data.AgensGraph
open FSharp.Data.AgensGraph.Json
open Common

type Person = { Name: string; Age: int }

[<Fact>]
let ``SQL text with parameters reads back as records, tuples and JSON`` () =
    let store = StoreFactory.Create(postgres ())
    use connection = store.OpenConnection()
    let people =
        connection.Execute<Rows<Person>>("select 'ann' as name, 30 as age union all select @name, @age",
                                         [ Parameter<string>("name", "bob"); Parameter<int>("age", 41) ])
        |> List.ofSeq
    Assert.Equal<Person list>([ { Name = "ann"; Age = 30 }; { Name = "bob"; Age = 41 } ], people)
    let pairs = connection.Execute<Rows<string * int64>>("select 'x', 5::bigint", []) |> List.ofSeq
    Assert.Equal<(string * int64) list>([ ("x", 5L) ], pairs)
    let json = connection.Execute<Rows<JsonValue>>("select '{\"a\": [1, 2.5, \"x\"]}'::jsonb", []) |> Seq.exactlyOne
    Assert.Equal("""{"a":[1,2.5,"x"]}""", json.ToString(JsonSaveOptions.DisableFormatting))
    Assert.Equal<JsonValue option list>([ None ], connection.Execute<Rows<JsonValue option>>("select null::jsonb", []) |> List.ofSeq)
    Assert.Equal<int list>([ 1; 2 ], connection.Execute<Rows<ResizeArray<int>>>("select array[1, 2]", []) |> Seq.exactlyOne |> List.ofSeq)

[<Fact>]
let ``a record parameter goes as jsonb with camel-case keys, through the async forms`` () =
    let store = StoreFactory.Create(postgres ())
    async {
        use! connection = store.AsyncOpenConnection()
        let! names = connection.AsyncExecute<Rows<string>>("select @p->>'name'", [ Parameter<Person>("p", { Name = "cy"; Age = 2 }) ])
        let! ages = connection.ExecuteAsync<Rows<int>>("select (@p->>'age')::int", [ Parameter<Person>("p", { Name = "cy"; Age = 2 }) ]) |> Async.AwaitTask
        Assert.Equal<string list>([ "cy" ], List.ofSeq names)
        Assert.Equal<int list>([ 2 ], List.ofSeq ages)
    } |> Async.RunSynchronously

[<Fact>]
let ``options go as values or NULL and read back as Some or None`` () =
    let store = StoreFactory.Create(postgres ())
    use connection = store.OpenConnection()
    let read = connection.Execute<Rows<int option>>("select @a union all select @b", [ Parameter<int option>("a", Some 7); Parameter<int option>("b", None) ])
    Assert.Equal<int option list>([ Some 7; None ], List.ofSeq read)

[<Fact>]
let ``a column read into a type it can't hold gives the library's error`` () =
    let store = StoreFactory.Create(postgres ())
    use connection = store.OpenConnection()
    Assert.Throws<TypeConverterException>(fun () -> connection.Execute<Rows<int>>("select 'text'", []) |> ignore) |> ignore

[<Fact>]
let ``a failing command raises the server's error`` () =
    let store = StoreFactory.Create(postgres ())
    use connection = store.OpenConnection()
    let e = Assert.Throws<PostgresException>(fun () -> connection.Execute<Rows<int>>("select * from no_such_table", []) |> ignore)
    Assert.Equal("42P01", e.SqlState)

[<Fact>]
let ``JSON numbers keep their size and text round-trips`` () =
    let parse text = JsonValueModule.JsonParser(text, None, false).Parse()
    match parse """{"i": 1, "l": 3000000000, "d": 1.5, "s": "a\"b", "n": null, "b": true}""" with
    | :? JsonValue.Record as r ->
        let kinds = [ for KeyValue(k, v) in dict r.properties -> k, v.Tag ]
        Assert.Equal<(string * int) list>(
            [ "i", JsonValue.Tags.Int; "l", JsonValue.Tags.Long; "d", JsonValue.Tags.Number
              "s", JsonValue.Tags.String; "n", JsonValue.Tags.Null; "b", JsonValue.Tags.Boolean ], kinds)
        Assert.Equal("""{"i":1,"l":3000000000,"d":1.5,"s":"a\"b","n":null,"b":true}""", r.ToString(JsonSaveOptions.DisableFormatting))
    | other -> failwithf "not a record: %O" other

type Shape = Circle of radius: float | Square of side: float | Empty
type Box = { Label: string; Items: int list; Note: string option; Shape: Shape }

[<Fact>]
let ``the type manager writes records, lists, options and unions as JSON and reads them back`` () =
    let converter = (StoreFactory.Create(postgres ())).TypeManager.GetConverter<Box>()
    let box = { Label = "a"; Items = [ 1; 2 ]; Note = None; Shape = Square 2.5 }
    let json = converter.ToJson(box, TypeConverterConfiguration.Default)
    Assert.Equal("""{"label":"a","items":[1,2],"note":null,"shape":{"side":2.5,"type":"Square"}}""", json.ToString(JsonSaveOptions.DisableFormatting))
    Assert.Equal(box, converter.Read(json, TypeConverterConfiguration.Default))
