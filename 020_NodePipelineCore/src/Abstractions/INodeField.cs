/*
 * A node's typed field: identity strings, direction, a settable value, and binding to a source
 * field.
 */
namespace NodePipeline.Core.Abstractions;

public interface INodeField<T>
{
    string Name { get; }
    string Description { get; }
    string Code { get; }
    T Value { get; set; }
    FieldDirection Direction { get; }
    void BindTo(INodeField<T> source);
}
