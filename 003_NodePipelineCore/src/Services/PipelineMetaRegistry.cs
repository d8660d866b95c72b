/*
 * Copies values from one node's output fields into another node's input fields of the same name.
 * Connect gets field metadata from GetMeta for each node's type and splits it into inputs and
 * outputs. It pairs the source's outputs with the target's inputs by attribute name and calls the
 * generic PortConnector.Connect through reflection, closed over the field's value type.
 * NodeFieldMeta holds the reflection data for each property: the property, its attribute, its
 * value type and its accessor delegates.
 */
using System.Collections.Concurrent;
using System.Reflection;
using NodePipeline.Core.Abstractions;
using NodePipeline.Core.Attributes;

namespace NodePipeline.Core.Services;

internal static partial class PipelineMetaRegistry
{
    public static void Connect(object from, object to)
    {
        (NodeFieldMeta[], NodeFieldMeta[]) DirectedMeta(object node) => GetMeta(node.GetType())
            .Where(m => m.Attribute.Direction is FieldDirection.Input or FieldDirection.Output)
            .GroupBy(m => m.Attribute.Direction)
            .ToDictionary(g => g.Key, g => g.ToArray()) is Dictionary<FieldDirection, NodeFieldMeta[]>dict
            ? (dict.TryGetValue(FieldDirection.Input, out var inputs) ? inputs : [],
                dict.TryGetValue(FieldDirection.Output, out var outputs) ? outputs : [])
            : ([], []);

        (NodeFieldMeta[] inMeta, NodeFieldMeta[] outMeta) fromMeta = DirectedMeta(from);
        (NodeFieldMeta[] inMeta, NodeFieldMeta[] outMeta) toMeta = DirectedMeta(to);

        foreach (NodeFieldMeta fromMetaItem in fromMeta.outMeta)
        {
            // A null field property is skipped, so that port stays unconnected.
            if (fromMetaItem.GetField(from) is not { } outNodeField) continue;

            foreach (NodeFieldMeta toMetaItem in toMeta.inMeta
                .Where(
                    m => m.Attribute.Name == fromMetaItem.Attribute.Name))
            {
                if (toMetaItem.GetField(to) is not { } inNodeField) continue;
                Type type = outNodeField.GetType();
                // The runtime types must match exactly; NodeField<int> feeding NodeField<long>
                // throws instead of converting.
                if (type != inNodeField.GetType())
                    throw new InvalidOperationException($"The input type {inNodeField.GetType().Name} does not match the output type {type.Name}.");
                // A field object that implements no INodeField<T> is skipped without error.
                if (type.GetInterfaces()
                        .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(INodeField<>))
                    is not { } fieldInterface) continue;
                // T is known only at run time, so Connect<T> is closed over the field's value
                // argument and invoked; it returns nothing.
                _ = typeof(PortConnector).GetMethod(nameof(PortConnector.Connect))!
                    .MakeGenericMethod(fieldInterface.GetGenericArguments()[0])
                    .Invoke(null, [outNodeField, inNodeField]);
            }
        }
    }
}

internal class NodeFieldMeta
{
    public PropertyInfo Property { get; set; }
    public NodeFieldAttribute Attribute { get; set; }
    public Type ValueType { get; set; }
    public Func<object, object> GetField { get; set; }
    public Action<object, string> SetValue { get; set; }
}
