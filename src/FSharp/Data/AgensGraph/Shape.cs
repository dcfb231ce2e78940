/*
 * Lets generic code reach the type arguments of the library's graph types through a visitor, in
 * the same way TypeShape's own shapes do. A Shape.TryGet… function checks a TypeShape shape's
 * runtime type against one library type and, on a match, returns Some of a small shape object
 * closed over that type's arguments; any other type gives None. A caller then hands a visitor to
 * that object's Accept, which calls the visitor's Visit with those arguments as its own generic
 * parameters. For example, a shape of Edge<A,B,C> yields ShapeEdge3<A,B,C>, and its Accept runs
 * visitor.Visit<A,B,C>().
 */
using System;
using Microsoft.FSharp.Core;
using TypeShape;

namespace FSharp.Data.AgensGraph
{
    // The library's own shapes: graph entities, events, rows and sources. Each shape hands its
    // type arguments to a visitor, as TypeShape's shapes do.

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeVertex1 { R Accept<R>(VertexVisitor1<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeVertex { R Accept<R>(ITypeShapeVisitor<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface EdgeVisitor3<R> { R Visit<VS, E, VE>() where VS : Vertex where VE : Vertex; }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeEdge3 { R Accept<R>(EdgeVisitor3<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface EdgeVisitor1<R> { R Visit<T>(); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeEdge1 { R Accept<R>(EdgeVisitor1<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeEdge { R Accept<R>(ITypeShapeVisitor<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IEventVisitor1<R> { R Visit<T>(); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeEvent1 { R Accept<R>(IEventVisitor1<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeEvent { R Accept<R>(ITypeShapeVisitor<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IRowsVisitor<R> { R Visit<T>(); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeRows { R Accept<R>(IRowsVisitor<R> visitor); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface ISourceCollectionVisitor<R> { R Visit<T>(); }

    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal interface IShapeSourceCollection { R Accept<R>(ISourceCollectionVisitor<R> visitor); }

    /// <summary>
    /// Each class only forwards its own type parameters to the visitor; it holds no state, so the
    /// instance Make creates has no purpose but to carry the closed type.
    /// </summary>
    internal sealed class ShapeVertex1<T> : IShapeVertex1 { public R Accept<R>(VertexVisitor1<R> visitor) => visitor.Visit<T>(); }
    /// <summary>
    /// The non-generic shapes have no type arguments to pass on, so they visit the base type itself
    /// through TypeShape's plain visitor.
    /// </summary>
    internal sealed class ShapeVertex : IShapeVertex { public R Accept<R>(ITypeShapeVisitor<R> visitor) => visitor.Visit<Vertex>(); }
    internal sealed class ShapeEdge3<VS, E, VE> : IShapeEdge3 where VS : Vertex where VE : Vertex { public R Accept<R>(EdgeVisitor3<R> visitor) => visitor.Visit<VS, E, VE>(); }
    internal sealed class ShapeEdge1<T> : IShapeEdge1 { public R Accept<R>(EdgeVisitor1<R> visitor) => visitor.Visit<T>(); }
    internal sealed class ShapeEdge : IShapeEdge { public R Accept<R>(ITypeShapeVisitor<R> visitor) => visitor.Visit<Edge>(); }
    internal sealed class ShapeEvent1<T> : IShapeEvent1 { public R Accept<R>(IEventVisitor1<R> visitor) => visitor.Visit<T>(); }
    internal sealed class ShapeEvent : IShapeEvent { public R Accept<R>(ITypeShapeVisitor<R> visitor) => visitor.Visit<Event>(); }
    internal sealed class ShapeRows<T> : IShapeRows { public R Accept<R>(IRowsVisitor<R> visitor) => visitor.Visit<T>(); }
    internal sealed class ShapeSourceCollection<T> : IShapeSourceCollection { public R Accept<R>(ISourceCollectionVisitor<R> visitor) => visitor.Visit<T>(); }

    /// <summary>
    /// Recognises the library's types on a TypeShape shape. Vertex, Edge, Event and Rows shapes
    /// match those interface types exactly; a source collection is Source&lt;T&gt; or a type that
    /// implements it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Shape
    {
        /// <summary>
        /// Closes the open generic shape class over the matched type's arguments and creates it
        /// through its parameterless constructor; the argument count must equal the class's
        /// parameter count, or MakeGenericType throws.
        /// </summary>
        static FSharpOption<S> Make<S>(Type shape, Type[] arguments)
        {
            return FSharpOption<S>.Some((S)Activator.CreateInstance(shape.MakeGenericType(arguments)));
        }

        /// <summary>
        /// Compares generic definitions, so a non-generic type, or one built on a different
        /// definition, gives false without throwing.
        /// </summary>
        static bool IsGeneric(Type type, Type definition)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == definition;
        }

        /// <summary>
        /// Each TryGet returns null, which F# reads as None, when the type does not match, so
        /// callers can try the functions one after another.
        /// </summary>
        internal static FSharpOption<IShapeVertex1> TryGetGenericVertexShape(TypeShapeBase shape)
            => IsGeneric(shape.Type, typeof(Vertex<>)) ? Make<IShapeVertex1>(typeof(ShapeVertex1<>), shape.Type.GetGenericArguments()) : null;

        internal static FSharpOption<IShapeVertex> TryGetVertexShape(TypeShapeBase shape)
            => shape.Type == typeof(Vertex) ? FSharpOption<IShapeVertex>.Some(new ShapeVertex()) : null;

        /// <summary>
        /// Matches the three-argument Edge&lt;VS,E,VE&gt;, whose arguments are the start vertex,
        /// edge and end vertex types; the one-argument Edge&lt;T&gt; is TryGetGenericEdgeShape's
        /// case.
        /// </summary>
        internal static FSharpOption<IShapeEdge3> TryGetVertexEdgeShape(TypeShapeBase shape)
            => IsGeneric(shape.Type, typeof(Edge<,,>)) ? Make<IShapeEdge3>(typeof(ShapeEdge3<,,>), shape.Type.GetGenericArguments()) : null;

        internal static FSharpOption<IShapeEdge1> TryGetGenericEdgeShape(TypeShapeBase shape)
            => IsGeneric(shape.Type, typeof(Edge<>)) ? Make<IShapeEdge1>(typeof(ShapeEdge1<>), shape.Type.GetGenericArguments()) : null;

        internal static FSharpOption<IShapeEdge> TryGetEdgeShape(TypeShapeBase shape)
            => shape.Type == typeof(Edge) ? FSharpOption<IShapeEdge>.Some(new ShapeEdge()) : null;

        internal static FSharpOption<IShapeEvent1> TryGetGenericEventShape(TypeShapeBase shape)
            => IsGeneric(shape.Type, typeof(Event<>)) ? Make<IShapeEvent1>(typeof(ShapeEvent1<>), shape.Type.GetGenericArguments()) : null;

        internal static FSharpOption<IShapeEvent> TryGetEventShape(TypeShapeBase shape)
            => shape.Type == typeof(Event) ? FSharpOption<IShapeEvent>.Some(new ShapeEvent()) : null;

        internal static FSharpOption<IShapeRows> TryGetRowsShape(TypeShapeBase shape)
            => IsGeneric(shape.Type, typeof(Rows<>)) ? Make<IShapeRows>(typeof(ShapeRows<>), shape.Type.GetGenericArguments()) : null;

        internal static FSharpOption<IShapeSourceCollection> TryGetSourceCollectionShape(TypeShapeBase shape)
        {
            // The type itself is tried first; otherwise the first Source<> among the interfaces
            // GetInterfaces returns is taken, and Array.Find gives null when no interface matches.
            Type source = IsGeneric(shape.Type, typeof(Source<>))
                ? shape.Type
                : Array.Find(shape.Type.GetInterfaces(), i => IsGeneric(i, typeof(Source<>)));
            // The shape's T is the Source<T> argument, not the argument of the collection type, so
            // a class implementing Source<Person> gives ShapeSourceCollection<Person>.
            return source != null ? Make<IShapeSourceCollection>(typeof(ShapeSourceCollection<>), source.GetGenericArguments()) : null;
        }
    }
}
