/// The keywords of the library's computation expressions. F# reads the custom operations of a
/// builder only from F# members, so the builders' C# methods get their keywords here.
[<AutoOpen>]
module FSharp.Data.AgensGraph.DslKeywords

type VertexConfigurationBuilder with
    member b.Yield(_: unit) = b.Zero()
    [<CustomOperation("name")>] member b.NameOp(config, name) = b.Name(config, name)
    [<CustomOperation("createIfNotExists")>] member b.CreateIfNotExistsOp(config) = b.CreateIfNotExists(config)
    [<CustomOperation("inherits")>] member b.InheritsOp(config, parent) = b.Inherits(config, parent)
    [<CustomOperation("index")>] member b.IndexOp(config, index) = b.Index(config, index)

type EdgeConfigurationBuilder with
    member b.Yield(_: unit) = b.Zero()
    [<CustomOperation("name")>] member b.NameOp(config, name) = b.Name(config, name)
    [<CustomOperation("startVertex")>] member b.StartVertexOp(config, vertex) = b.StartVertex(config, vertex)
    [<CustomOperation("endVertex")>] member b.EndVertexOp(config, vertex) = b.EndVertex(config, vertex)
    [<CustomOperation("bidirectional")>] member b.BidirectionalOp(config) = b.Bidirectional(config)
    [<CustomOperation("createIfNotExists")>] member b.CreateIfNotExistsOp(config) = b.CreateIfNotExists(config)
    [<CustomOperation("inherits")>] member b.InheritsOp(config, parent) = b.Inherits(config, parent)
    [<CustomOperation("index")>] member b.IndexOp(config, index) = b.Index(config, index)

type EventConfigurationBuilder with
    member b.Yield(_: unit) = b.Zero()
    [<CustomOperation("name")>] member b.NameOp(config, name) = b.Name(config, name)

type IndexBuilder with
    member b.Yield(_: unit) = b.Zero()
    [<CustomOperation("on")>] member b.OnOp(config, property) = b.On(config, property)
    [<CustomOperation("unique")>] member b.UniqueOp(config) = b.Unique(config)
    [<CustomOperation("nullsFirst")>] member b.NullsFirstOp(config) = b.NullsFirst(config)
    [<CustomOperation("nullsLast")>] member b.NullsLastOp(config) = b.NullsLast(config)
    [<CustomOperation("ascending")>] member b.AscendingOp(config) = b.Ascending(config)
    [<CustomOperation("descending")>] member b.DescendingOp(config) = b.Descending(config)
    [<CustomOperation("language")>] member b.LanguageOp(config, language) = b.Language(config, language)

let vlabel = Dsl.vlabel
let elabel = Dsl.elabel
let event = Dsl.event
let index = Dsl.index
