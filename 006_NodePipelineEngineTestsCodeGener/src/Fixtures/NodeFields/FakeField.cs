/*
 * Minimal INodeField<T> implementation in which Value is the only settable member. Every other
 * property keeps its type default, and both bind methods do nothing.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.NodeFields;

public class FakeField<T> : INodeField<T>
{
    public INodeField<T>? BoundTo { get; }

    public Func<T>? RuntimeGetter { get; }

    public string Name { get; }

    public string? Description { get; }

    public string? Code { get; }

    public T? Value { get; set; }

    public FieldDirection Direction { get; }
    
    public void BindStatic(INodeField<T> from) { }

    public void BindRuntime(Func<T>? getter, Action<T?>? setter) { }
}
