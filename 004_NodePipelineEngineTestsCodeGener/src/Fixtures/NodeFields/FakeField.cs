/*
 * Minimal INodeField implementation: its get-only properties are never assigned and keep their
 * defaults, and both bind methods ignore their arguments, so only Value keeps what is set.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.NodeFields;

public class FakeField<T> : INodeField<T?>
{
    public INodeField<T?> BoundTo { get; }

    public Func<T?> RuntimeGetter { get; }

    public string Name { get; }

    public string Description { get; }

    public string Code { get; }

    public T? Value { get; set; }

    public FieldDirection Direction { get; }

    public void BindStatic(INodeField<T?> from)
    {
    }

    public void BindRuntime(Func<T?> getter, Action<T?> setter)
    {
    }
}
