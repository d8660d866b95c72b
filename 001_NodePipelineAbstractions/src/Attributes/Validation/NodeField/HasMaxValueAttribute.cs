/*
 * Attribute holding a typed maximum value for a property, applied at most once.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasMaxValueAttribute<T>(T value) : Attribute
{
    public T Value { get; } = value;
}
