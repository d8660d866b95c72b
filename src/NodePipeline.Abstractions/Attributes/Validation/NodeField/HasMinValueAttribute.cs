/*
 * Property attribute, at most one per property, keeping a typed minimum value as given.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasMinValueAttribute<T>(T value) : Attribute
{
    public T Value { get; } = value;
}
