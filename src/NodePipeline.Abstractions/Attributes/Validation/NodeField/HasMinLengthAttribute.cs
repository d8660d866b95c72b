/*
 * Marks a property with one minimum length; each property allows at most one.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasMinLengthAttribute : Attribute
{
    public HasMinLengthAttribute(int value) => Value = value;
    public int Value { get; }
}
