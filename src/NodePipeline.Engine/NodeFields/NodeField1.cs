/*
 * Stores a typed node field value locally, or after binding forwards reads and writes to another
 * field or to runtime delegates.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.NodeFields;

public class NodeField1<T> : INodeField<T>
{
    public string Name { get; init; } = "";
    public string Code { get; init; } = "";

    public string Description { get; init; }

    public FieldDirection Direction { get; init; }

    private Func<T>? _getter;
    private Action<T>? _setter;
    private T _value;
    public T Value
    {
        // Unbound reads return the local value.
        get => _getter is null ? _value! : _getter();
        set
        {
            if(_setter is not null)
            {
                _setter(value);
            }
            else
            {
                _value = value;
            }
        }
    }

    public void BindStatic(INodeField<T> outputPort)
    {
        // Both fields then share the output field's value.
        _getter = () => outputPort.Value;
        _setter = v => outputPort.Value = v;
    }

    public void BindRuntime(Func<T> getter, Action<T>? setter)
    {
        _getter = getter;
        // A null setter becomes a no-op, so writes are dropped, not stored locally.
        _setter = setter ?? (_ => { }); // runtime port setter
    }
}
