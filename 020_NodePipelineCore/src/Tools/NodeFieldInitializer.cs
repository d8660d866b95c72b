/*
 * Replaces each NodeField-attributed public property of a node with a new NodeField<T>. The field
 * is named from the trimmed attribute name or the property name, and carries the direction plus a
 * code built from the node id. The steps are identical to NodeRegistry's own field filling.
 */
using System.Reflection;
using NodePipeline.Core.Attributes;

namespace NodePipeline.Core.Tools;

public static class NodeFieldInitializer
{
    public static void AutoFillFields(object node, string nodeId)
    {
        var properties = node.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetCustomAttribute<NodeFieldAttribute>() != null);

        foreach (var prop in properties)
        {
            var attr = prop.GetCustomAttribute<NodeFieldAttribute>()!;
            // The property type must be generic, with the value type as its first argument.
            var fieldType = typeof(NodeField<>).MakeGenericType(prop.PropertyType.GenericTypeArguments[0]);
            var instance = Activator.CreateInstance(fieldType)!;

            // Example: attribute name " Sum " as Output on node "n1" gives name "Sum" and code
            // "OUT_n1.Sum".
            var name = (string.IsNullOrWhiteSpace(attr.Name) ? prop.Name : attr.Name).Trim();
            fieldType.GetProperty(nameof(NodeField<int>.Name))?.SetValue(instance, name);
            fieldType.GetProperty(nameof(NodeField<int>.Direction))?.SetValue(instance, attr.Direction);

            var code = NodeField<int>.MakeCode(nodeId, name, attr.Direction);
            fieldType.GetProperty(nameof(NodeField<int>.Code))?.SetValue(instance, code);

            prop.SetValue(node, instance);
        }
    }
}
