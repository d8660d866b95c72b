/*
 * Attaches a name string to a node class.
 */
namespace NodePipeline.Core.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class NodeNameAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}
