/*
 * Property attribute recording a FieldDirection and an optional name; Name stays null when the
 * constructor argument is left out.
 */
namespace NodePipeline.Abstractions.Attributes;

using Interfaces.Nodes;

[AttributeUsage(AttributeTargets.Property)]
public class NodeFieldAttribute(FieldDirection direction, string? name = null) : Attribute
{
    public string? Name { get; } = name;

    public FieldDirection Direction { get; } = direction;
}
