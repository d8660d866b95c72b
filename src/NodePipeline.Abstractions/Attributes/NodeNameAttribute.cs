/*
 * Class attribute that keeps the single name string given at construction.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class NodeNameAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}
