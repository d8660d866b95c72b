/*
 * Keeps a static map from node type names to factories that build a node and then replace each
 * NodeField-attributed property with a new field holding its name, direction and code. Types are
 * registered one at a time or found by scanning assemblies, and scanned types are named from
 * NodeName or from a namespace-relative type name. After scanning, field metadata is preloaded.
 * Create looks up the config's Type and throws if no factory matches.
 */
using System.Reflection;
using NodePipeline.Core.Abstractions;
using NodePipeline.Core.Attributes;
using NodePipeline.Core.Configuration;
using NodePipeline.Core.Services;

namespace NodePipeline.Core;

public static class NodeRegistry
{
    private static readonly Dictionary<string, Func<NodeConfig, INode>> _factories = new();

    public static void Register<T>(string typeName, Func<NodeConfig, T> factory) where T : INode
    {
        // Indexer assignment overwrites any factory already under this name; AutoFillFields runs
        // after the user factory, so any fields the factory set are replaced.
        _factories[typeName] = nodeConfig =>
        {
            var node = factory(nodeConfig);
            AutoFillFields(node, nodeConfig.Id);
            return node;
        };
    }

    /// <summary>
    /// 注册节点类型
    /// </summary>
    /// <param name="typeName">节点类型名称，为空则使用类名</param>
    public static void Register<T>(string? typeName = null) where T : INode, new()
    {
        // 使用类名作为默认键
        typeName ??= typeof(T).Name;
        // Each Create builds a new T; the default key is the bare class name, so "AddNode" stays
        // "AddNode", while scanning gives "Add".
        _factories[typeName] = nodeConfig =>
        {
            var node = new T();
            AutoFillFields(node, nodeConfig.Id);
            return node;
        };
    }

    public static void AutoRegisterAllNodes(params (Assembly assembly, string? trimPrefix)[] sources)
    {
        var registeredTypes = new List<Type>(); // 保存已注册的类型

        // 使用反射获取泛型 Register 方法
        var registerMethod = typeof(NodeRegistry).GetMethods()
            .First(m => m is { Name: "Register", IsGenericMethodDefinition: true } && m.GetParameters().Length == 1);

        foreach (var (assembly, trimPrefix) in sources)
        {
            // Only concrete INode types with a public parameterless constructor qualify, as the
            // new() constraint of the one-argument Register<T> requires.
            var nodes = assembly.GetTypes()
                .Where(t => typeof(INode).IsAssignableFrom(t) && !t.IsAbstract &&
                            t.GetConstructor(Type.EmptyTypes) != null);

            foreach (var type in nodes)
            {
                var nodeName = GetNodeName(type, trimPrefix);

                // 泛型方法绑定
                var genericRegister = registerMethod.MakeGenericMethod(type);
                genericRegister.Invoke(null, new object[] { nodeName });

                registeredTypes.Add(type); // 记录类型
            }
        }

        // 注册完成后预加载字段元数据（只做一次反射）
        PipelineMetaRegistry.Preload(registeredTypes);
    }

    /// <summary>
    /// Lookup is case-sensitive; an unregistered Type throws InvalidOperationException.
    /// </summary>
    public static INode Create(NodeConfig nodeConfig)
    {
        if (_factories.TryGetValue(nodeConfig.Type, out var factory))
            return factory(nodeConfig);

        throw new InvalidOperationException($"Unknown node type: {nodeConfig.Type}");
    }

    /// <summary>
    /// Example: prefix "MyApp" and type MyApp.Nodes.Math.AddNode give "Nodes_Math_Add"; with no
    /// prefix, or a full name outside "MyApp.", the result is "Add". NodeName wins over both.
    /// </summary>
    private static string GetNodeName(Type type, string? trimPrefix)
    {
        // 先看有没有 NodeName 特性
        var attr = type.GetCustomAttribute<NodeNameAttribute>();
        if (attr != null)
            return attr.Name;

        // 没有特性 → 自动生成
        var typeName = type.Name.TrimEnd("Node");

        if (string.IsNullOrEmpty(trimPrefix))
            return typeName;

        var fullName = type.FullName ?? typeName; // e.g. MyApp.Nodes.Math.Add
        if (!fullName.StartsWith(trimPrefix + "."))
            return typeName;

        var relative = fullName[(trimPrefix.Length + 1)..]; // Nodes.Math.Add
        return relative.Replace(".", "_").TrimEnd("Node");
    }

    private static void AutoFillFields(object node, string nodeId)
    {
        var properties = node.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetCustomAttribute<NodeFieldAttribute>() != null);

        foreach (var prop in properties)
        {
            var attr = prop.GetCustomAttribute<NodeFieldAttribute>()!;
            // The property type must be generic, with the value type as its first argument, or
            // indexing GenericTypeArguments throws.
            var fieldType = typeof(NodeField<>).MakeGenericType(prop.PropertyType.GenericTypeArguments[0]);
            var instance = Activator.CreateInstance(fieldType)!;

            // This is the same name rule as PipelineBuilder.GetFieldName, so the codes built here
            // and at build time agree.
            var name = (string.IsNullOrWhiteSpace(attr.Name) ? prop.Name : attr.Name).Trim();
            fieldType.GetProperty(nameof(NodeField<int>.Name))?.SetValue(instance, name);
            fieldType.GetProperty(nameof(NodeField<int>.Direction))?.SetValue(instance, attr.Direction);

            var code = NodeField<int>.MakeCode(nodeId, name, attr.Direction);
            fieldType.GetProperty(nameof(NodeField<int>.Code))?.SetValue(instance, code);

            prop.SetValue(node, instance);
        }
    }

    /// <summary>
    /// Removes one trailing occurrence, so "AddNode" becomes "Add" and "Node" becomes an empty
    /// string.
    /// </summary>
    private static string TrimEnd(this string source, string value)
    {
        return source.EndsWith(value) ? 
            source.Remove(source.LastIndexOf(value, StringComparison.Ordinal)) 
            : source;
    }
}
