/*
 * Stores a node field's value locally until the field is bound, after which every read and write
 * is forwarded to a source field. MakeCode builds the string that PipelineBuilder and NodeRegistry
 * use to key a field by direction, node id and field name.
 */
using NodePipeline.Core.Abstractions;

namespace NodePipeline.Core;

public class NodeField<T> : INodeField<T>
{
    public string Name { get; init; } = "";
    public string? Description { get; init; }
    public string Code { get; set; } = "";

    private T _value = default!;
    private Func<T>? _getter;
    private Action<T>? _setter;

    public T Value
    {
        get => _getter != null ? _getter() : _value;
        set
        {
            if (_setter != null)
                _setter(value);
            else
                _value = value;
        }
    }

    public FieldDirection Direction { get; init; }

    /// <summary>
    /// The source object is captured, not its value, so reads always see the source's current value
    /// and writes change the source; binding again replaces the earlier source.
    /// </summary>
    public void BindTo(INodeField<T> source)
    {
        _getter = () => source.Value;
        _setter = v => source.Value = v;
    }

    internal static string MakeCode(string nodeId, string name, FieldDirection direction)
    {
        var fieldType = direction switch
        {
            FieldDirection.Input => "in",
            FieldDirection.Output => "out",
            FieldDirection.Parameter => "param",
            _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null)
        };
        // Example: node "n1", field "Sum" and Output give "OUT_n1.Sum".
        return $"{fieldType.ToUpper()}_{nodeId}.{name}";
    }
}
