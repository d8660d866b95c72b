/*
 * Defines the concrete field type and a registry that maps type names to node factories. Register
 * stores a factory under a name, AutoRegisterAllNodes scans assemblies for concrete INode classes
 * and passes each to AutoRegisterNode, and Create looks up the config's Type, builds the node,
 * then sets its fields' Name and Code through NodeFieldInitializer. Node types must be registered
 * before PipelineBuilder creates nodes.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace NodePipeline.Core;
public class NodeField<T> : Abstractions.INodeField<T>
{
    public string Name { get; init; }

    public string Description { get; init; }

    public string Code { get; set; }

    public Abstractions.FieldDirection Direction { get; init; }

    public T Value { get; set; }

    public void BindTo(Abstractions.INodeField<T> source)
    {
        // Copies the value the source holds at bind time; a later assignment to source.Value does
        // not reach this field.
        Value = source.Value;
    }
}
public static partial class NodeRegistry
{
    public static void Register<T>(string typeName, Func<Configuration.NodeConfig, T> factory)
        where T : Abstractions.INode
    {
        // Wraps the typed factory to fit the map's INode-returning signature; registering the same
        // name again replaces the earlier entry.
        _map[typeName] = cfg => factory(cfg);
    }
    public static void Register<T>(string typeName = null)
        where T : Abstractions.INode, new()
    {
        typeName ??= typeof(T).Name;
        _map[typeName] = _ => new T();
    }
    public static void AutoRegisterAllNodes(params (Assembly asm, string ns)[] sources)
    {
        foreach ((Assembly asm, string ns) in sources)
        {
            asm.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(Abstractions.INode).IsAssignableFrom(t))
                .Where(t => string.IsNullOrWhiteSpace(ns) || (t.Namespace?.StartsWith(ns) ?? false))
                .ToList()
                .ForEach(AutoRegisterNode);
        }
    }
    public static Abstractions.INode Create(Configuration.NodeConfig nodeConfig)
    {
        if (!_map.TryGetValue(nodeConfig.Type, out Func<Configuration.NodeConfig,Abstractions.INode> ctor))
        {
            throw new InvalidOperationException($"No registered node type '{nodeConfig.Type}'.");
        }
        Abstractions.INode node = ctor(nodeConfig);
        if (node==null)
        {
            throw new InvalidOperationException($"Failed to create node of type '{nodeConfig.Type}'.");
        }
        Tools.NodeFieldInitializer.AutoFillFields(node,nodeConfig.Id);
        return node;
    }
}
