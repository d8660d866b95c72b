/*
 * Attribute giving a property a field name and a field direction.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public class NodeFieldAttribute : Attribute
{
    public string Name { get; }
    public Interfaces.Nodes.FieldDirection Direction { get; }
}
