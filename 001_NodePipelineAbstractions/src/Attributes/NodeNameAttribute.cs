/*
 * Attribute giving a class a name through its Name property.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class NodeNameAttribute : Attribute
{
    public string Name { get; }
}
