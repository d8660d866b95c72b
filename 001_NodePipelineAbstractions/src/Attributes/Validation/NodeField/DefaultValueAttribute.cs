/*
 * Attribute holding one untyped default value for a property; it may be applied at most once per
 * property.
 */
using NodePipeline.Abstractions.Interfaces.Validation;

namespace NodePipeline.Abstractions.Attributes.Validation.NodeField;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public sealed class DefaultValueAttribute(object value) : Attribute
{
    public object Value { get; } = value;
}
