module Common

open System

/// The connection strings .ci/run hands over: plain PostgreSQL, and the AgensGraph stand-in.
let private setting name =
    match Environment.GetEnvironmentVariable name with
    | null | "" -> failwithf "%s is not set: start PostgreSQL and the stand-in as the README says" name
    | value -> value

let postgres () = setting "AGENSGRAPH_PG"
let agensGraph () = setting "AGENSGRAPH_CONNECTION"

/// A name no earlier run has used, for graphs and event stores.
let uniqueName (prefix: string) = prefix + "_" + Guid.NewGuid().ToString("N").Substring(0, 8)
