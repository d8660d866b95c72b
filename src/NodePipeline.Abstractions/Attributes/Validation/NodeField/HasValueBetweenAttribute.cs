/*
 * Property attribute keeping a typed Min and Max pair exactly as passed, without comparing or
 * reordering them.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class HasValueBetweenAttribute<T>(T min, T max) : Attribute
{
    public T Min { get; } = min;
    public T Max { get; } = max;
}
