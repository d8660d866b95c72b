/*
 * A typed node port with a value, naming metadata, a direction and BindTo for linking to a source
 * field.
 */
using NodePipeline.Core.Abstractions;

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
