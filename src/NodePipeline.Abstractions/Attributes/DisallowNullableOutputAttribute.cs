/*
 * Property-only marker attribute with no data; only its presence on a property can matter.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public sealed class DisallowNullableOutputAttribute() : Attribute;
