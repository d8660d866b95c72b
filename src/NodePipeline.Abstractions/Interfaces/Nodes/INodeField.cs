/*
 * Typed node field: its identifying texts, a value and a direction, bound either to an output port
 * field or to getter and setter delegates.
 */
namespace NodePipeline.Abstractions.Interfaces.Nodes;

public enum FieldDirection
{
    Input,
    Output,
    Parameter
}

public interface INodeField<T>
{
    string Name { get; }
    string Description { get; }
    string Code { get; }

    T Value { get; set; }

    FieldDirection Direction { get; }

    void BindStatic(INodeField<T> outputPort);
    void BindRuntime(Func<T> getter, Action<T> setter);
}
