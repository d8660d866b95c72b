/*
 * Test double for INodeField<T> that records bindings rather than acting on them. BindStatic
 * stores the source field in BoundTo, while BindRuntime keeps only the getter in RuntimeGetter and
 * drops the setter.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.NodeFields;

public class FakeField<T> : INodeField<T>
{
    public INodeField<T>? BoundTo { get; private set; }
    public Func<T>? RuntimeGetter { get; private set; }
    public string Name { get; }
    public string Description { get; }
    public string? Code { get; }

    public T Value { get; set; } = default!;
    
    public FieldDirection Direction { get; }

    public void BindStatic(INodeField<T> from) => BoundTo = from;
    public void BindRuntime(Func<T> getter, Action<T> setter) => RuntimeGetter = getter;
}
