/*
 * Generic property attribute that keeps one typed value exactly as passed to its constructor.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class HasDefaultValueAttribute<T>(T value) : Attribute
{
    public T Value { get; } = value;
}
