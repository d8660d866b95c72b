/*
 * Tags a node property as a field; its name pairs outputs with inputs when nodes connect.
 */
namespace NodePipeline.Core.Attributes;
using Core.Abstractions;

[AttributeUsage(AttributeTargets.Property)]
public class NodeFieldAttribute(string name, FieldDirection dir) : Attribute
{
    public string Name { get; } = name;
    public FieldDirection Direction { get; } = dir;
}
