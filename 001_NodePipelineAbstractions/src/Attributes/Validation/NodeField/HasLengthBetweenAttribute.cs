/*
 * Attribute holding optional lower and upper length bounds for a property; either bound may be
 * left null.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasLengthBetweenAttribute(int? min = null, int? max = null) : Attribute
{
    public int? Min { get; } = min;
    public int? Max { get; } = max;
}
