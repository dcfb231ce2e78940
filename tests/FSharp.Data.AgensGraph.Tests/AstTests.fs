module AstTests

open System.Text
open Xunit
open FSharp.Data.AgensGraph

let v name = Variable.NewVariable name :> AstNode
let label = Some << LabelName.NewLabelName
let prop name property = PropGet(v name, property) :> AstNode
let literal (x: obj) = Value.NewLiteral x :> AstNode
let vertex name l = PatternElement.NewVertexPattern(l, Some (v name), None)
let edge name l direction length = PatternElement.NewEdgePattern(l, Some (v name), None, direction, length)
let chain (a: PatternElement) (e: PatternElement) (b: PatternElement) = PatternElement.NewPatternChain(a, PatternElement.NewPatternChain(e, b))

let print pretty (node: AstNode) =
    let text = StringBuilder()
    node.Print(text, Some (PrintOptions(pretty, PrintOptionExtensions.DefaultPrintOptions().PrintValue)))
    text.ToString()

let readQuery =
    Query([ MatchClause(false, chain (vertex "a" (label "Person")) (edge "e" (label "knows") EdgeDirection.Outbound None) (vertex "b" (label "Person")))
            MatchClause(true, chain (vertex "a" None) (edge "r" (label "knows") EdgeDirection.Inbound (Some (EdgeLength.NewRange(Some 1, Some 3)))) (vertex "" None))
            WhereClause(BinaryExpr(BinaryExpr(prop "a" "age", Value.NewParam "minAge", BinaryOperator.GreaterExpr),
                                   UnaryExpr(UnaryOperator.NotExpr, FunctionCall("exists", [ prop "b" "email" ])), BinaryOperator.AndExpr))
            ProjectionClause.NewReturnClause(
                Projection(true,
                           [ ReturnItem.NewReturnItem(Cast(prop "a" "age", "numeric"), Some (Variable.NewVariable "age"))
                             ReturnItem.NewReturnItem(ListExpr([ literal 1; literal "x" ]), None)
                             ReturnItem.NewReturnItem(RecordExpr(Map [ "n", prop "b" "name"; "k", literal true ]), Some (Variable.NewVariable "m")) ],
                           Some (literal 2), Some (literal 10),
                           [ OrderByItem.NewOrderByItem(prop "a" "name", Some OrderByDirection.Descending) ])) ])

[<Fact>]
let ``a read query prints as Cypher, pretty and compact`` () =
    let head =
        "MATCH (\"a\":\"Person\")-[\"e\":\"knows\"]->(\"b\":\"Person\")\n" +
        "OPTIONAL MATCH (\"a\")<-[\"r\":\"knows\"*1..3]-()\n" +
        "WHERE ((\"a\".age > @minAge) AND NOT(exists(\"b\".email)))\n" +
        "RETURN  DISTINCT \"a\".age::\"numeric\" as \"age\",[1,'x'],{ 'k': true,'n': \"b\".name } as \"m\""
    Assert.Equal(head + "\nORDER BY \"a\".name DESC\nSKIP 2\nLIMIT 10\n\n", print true readQuery)
    Assert.Equal(head + " ORDER BY \"a\".name DESC SKIP 2 LIMIT 10 \n", print false readQuery)
    Assert.Equal("(2 ^ 3)", print false (BinaryExpr(literal 2, literal 3, BinaryOperator.ExponExpr)))
    Assert.Equal("'O''Neil'", print false (literal "O'Neil"))

[<Fact>]
let ``write clauses print as Cypher`` () =
    let write =
        Query([ UnwindClause(Variable.NewVariable "i", Value.NewParam "ids")
                CreateClause(PatternExpr([ PatternElement.NewVertexPattern(label "Person", Some (v "p"), Some (RecordExpr(Map [ "name", literal "ann" ]) :> AstNode)) ]))
                SetClause([ AssignmentStmt(AssignmentOperator.Assign, prop "p" "age", literal 3); AssignmentStmt(AssignmentOperator.Update, v "p", Value.NewParam "props") ])
                MergeClause(PatternExpr([ vertex "c" (label "City") ]),
                            [ AssignmentStmt(AssignmentOperator.Assign, prop "c" "n", literal 1) ],
                            [ AssignmentStmt(AssignmentOperator.Assign, prop "c" "n", BinaryExpr(prop "c" "n", literal 1, BinaryOperator.AddExpr)) ])
                DeleteClause(true, v "p") ])
    Assert.Equal(
        "UNWIND @ids AS \"i\" WITH \"i\"\n" +
        "CREATE (\"p\":\"Person\"{ 'name': 'ann' })\n" +
        "SET \"p\".age = 3,\"p\" += @props\n" +
        "MERGE (\"c\":\"City\") ON CREATE SET \"c\".n = 1 ON MATCH SET \"c\".n = (\"c\".n + 1)\n" +
        "DETACH DELETE \"p\"\n", print true write)
