/*
 * Marks a node property as a field with a direction and an optional name override.
 */
using NodePipeline.Core.Abstractions;

namespace NodePipeline.Core.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class NodeFieldAttribute(FieldDirection direction, string? name = null) : Attribute
{
    public string? Name { get; } = name; // 唯一名称，用于 JSON
    public FieldDirection Direction { get; } = direction;
}
