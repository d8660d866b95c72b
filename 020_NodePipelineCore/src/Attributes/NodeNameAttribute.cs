/*
 * Gives a node class an explicit registry type name instead of a derived one.
 */
namespace NodePipeline.Core.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class NodeNameAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}
