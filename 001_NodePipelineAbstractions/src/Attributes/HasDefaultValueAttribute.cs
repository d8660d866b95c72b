/*
 * Attribute that attaches a typed default value to a property.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class HasDefaultValueAttribute<T>(T value) : Attribute
{
    public T Value { get; } = value;
}
