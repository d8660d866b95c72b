/*
 * Holds a port value either locally or through delegates bound at runtime; PortConnector binds a
 * target field so that it reads and writes its source field's value.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.Utils;

namespace NodePipeline.Engine.NodeFields;

public class NodeField<T> : INodeField<T>
{
    public string Name { get; init; }
    public string Description { get; init; }
    public string Code { get; init; }
    public FieldDirection Direction { get; init; }

    private T? _value;
    private Func<T>? _getter;
    private Action<T>? _setter;

    public T Value
    {
        // After BindRuntime, reads and writes go through the delegates and the local value is no
        // longer used.
        get => _getter is null ? _value! : _getter();
        set
        {
            if (_setter is null)
                _value = value;
            else
                _setter(value);
        }
    }

    /// <summary>
    /// Always throws: InvalidOperationException for a field that is not an input,
    /// NotSupportedException for an input.
    /// </summary>
    public void BindStatic(INodeField<T> outputPort)
    {
        if (Direction != FieldDirection.Input)
            throw new InvalidOperationException("BindStatic can only be called on input ports.");
        throw new NotSupportedException(
            "NodeField<T>.BindStatic is not supported. Use PortConnector.ConnectStatic<NodeField> for static ports.");
    }

    public void BindRuntime(
        Func<T> getter,
        Action<T> setter)
    {
        _getter = getter;
        _setter = setter;
    }
}
