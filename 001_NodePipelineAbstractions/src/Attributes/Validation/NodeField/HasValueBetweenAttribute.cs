/*
 * Attribute holding a typed minimum and maximum value for a property, applied at most once per
 * property.
 */
namespace NodePipeline.Abstractions.Attributes.Validation.NodeField
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class HasValueBetweenAttribute<T>(T min, T max) : Attribute
    {
        public T Min { get; } = min;
        public T Max { get; } = max;
    }
}
