/*
 * Marks a property with one maximum length; each property allows at most one.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasMaxLengthAttribute : Attribute
{
    public HasMaxLengthAttribute(int value) => Value = value;
    public int Value { get; }
}
