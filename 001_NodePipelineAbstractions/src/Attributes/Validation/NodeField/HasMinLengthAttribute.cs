/*
 * Attribute holding a single minimum length for a property, applied at most once.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasMinLengthAttribute(int value) : Attribute
{
    public int Value { get; } = value;
}
