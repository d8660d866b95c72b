/*
 * Caches, for each node type, metadata about its NodeField properties, along with compiled
 * delegates that fetch a field from a node and set its Value from a raw string. Connect binds one
 * field to another while taking plain objects, through one typed connector that is built and
 * cached per value type. Both caches are static dictionaries, filled by Preload or lazily on first
 * use.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using NodePipeline.Core.Abstractions;
using NodePipeline.Core.Configuration;
using NodePipeline.Core.Tools;

namespace NodePipeline.Core.Services;

internal static class PipelineMetaRegistry
{
    private static readonly Dictionary<Type, List<NodeFieldMeta>> _fieldMetaCache = new();
    /// <summary>
    /// Keyed by field value type; each delegate calls ConnectTyped&lt;T&gt; for that type.
    /// </summary>
    private static readonly Dictionary<Type, Action<object, object>> _portConnections = new();

    internal static void Preload(IEnumerable<Type> nodeTypes)
    {
        foreach (var type in nodeTypes)
        {
            // Types already cached are skipped, so repeated preloads don't rebuild metadata.
            if (!_fieldMetaCache.ContainsKey(type))
                _fieldMetaCache[type] = BuildMetadata(type);
        }
    }

    /// <summary>
    /// Types that were never preloaded, such as manually registered ones, are built and cached here
    /// on first request.
    /// </summary>
    internal static List<NodeFieldMeta> GetFields(Type nodeType)
    {
        if (_fieldMetaCache.TryGetValue(nodeType, out var metaList))
            return metaList;
        var newMetaList = BuildMetadata(nodeType); 
        _fieldMetaCache[nodeType] = newMetaList;
        return newMetaList;
    }

    public static void Connect(object from, object to)
    {
        // T is read from the INodeField<T> the source implements; a NodeField<int> gives int.
        var valueType = from.GetType().GetInterface("INodeField`1")?.GenericTypeArguments[0];
        if (valueType == null)
        {
            throw new InvalidOperationException("Cannot determine value type for " + from.GetType().Name);
        }

        if (!_portConnections.TryGetValue(valueType, out var connector))
        {
            var method = typeof(PipelineMetaRegistry)
                .GetMethod("ConnectTyped", BindingFlags.Static | BindingFlags.NonPublic)!
                .MakeGenericMethod(valueType);

            // The target is a static generic method, so the delegate takes both objects directly
            // and is reused for every later connection of this type.
            connector = (Action<object, object>)Delegate.CreateDelegate(typeof(Action<object, object>), method);
            _portConnections[valueType] = connector;
        }

        connector(from, to);
    }
    
    private static void ConnectTyped<T>(object from, object to)
    {
        // The casts throw if the target field's value type differs; PipelineBuilder checks types
        // before calling.
        PortConnector.Connect<T>((INodeField<T>)from, (INodeField<T>)to);
    }

    /// <summary>
    /// Collects only public instance properties typed exactly NodeField&lt;T&gt;.
    /// INodeField&lt;T&gt; or non-generic subclasses are skipped, and a NodeField property lacking
    /// NodeFieldAttribute throws.
    /// </summary>
    private static List<NodeFieldMeta> BuildMetadata(Type nodeType)
    {
        var list = new List<NodeFieldMeta>();
        var props = nodeType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

        foreach (var prop in props)
        {
            if (!prop.PropertyType.IsGenericType ||
                prop.PropertyType.GetGenericTypeDefinition() != typeof(NodeField<>))
                continue;

            var attr = prop.GetCustomAttribute<Attributes.NodeFieldAttribute>();
            if (attr == null)
                throw new InvalidOperationException($"NodeField '{prop.Name}' in '{nodeType.Name}' missing NodeFieldAttribute.");

            var fieldType = prop.PropertyType;
            var valueType = fieldType.GenericTypeArguments[0];

            var getFieldFunc = CompileGetter(prop);
            var setValueFunc = CompileSetter(fieldType.GetProperty("Value")!);

            list.Add(new NodeFieldMeta
            {
                Property = prop,
                Attribute = attr,
                ValueType = valueType,
                GetField = getFieldFunc,
                SetValue = setValueFunc
            });
        }

        return list;
    }

    /// <summary>
    /// Compiles node =&gt; (object)((DeclaringType)node).Prop, which returns the field object
    /// itself, not its value.
    /// </summary>
    private static Func<object, object> CompileGetter(PropertyInfo prop)
    {
        var param = Expression.Parameter(typeof(object), "node");
        var cast = Expression.Convert(param, prop.DeclaringType!);
        var access = Expression.Property(cast, prop);
        var objAccess = Expression.Convert(access, typeof(object));
        var lambda = Expression.Lambda<Func<object, object>>(objAccess, param);
        return lambda.Compile();
    }

    /// <summary>
    /// Compiles (field, raw) =&gt; field.Value = converted raw, where prop is the
    /// NodeField&lt;T&gt; Value property and its type is T.
    /// </summary>
    private static Action<object, string> CompileSetter(PropertyInfo prop)
    {
        var type = prop.PropertyType;
        // The converter is resolved once and embedded in the compiled delegate as a constant.
        var converter = TypeDescriptor.GetConverter(type);

        var paramObj = Expression.Parameter(typeof(object), "field");
        var paramStr = Expression.Parameter(typeof(string), "raw");

        var propAccess = Expression.Property(Expression.Convert(paramObj, prop.DeclaringType!), prop);

        // converter.CanConvertFrom(typeof(string))
        var canConvertCall = Expression.Call(
            Expression.Constant(converter),
            nameof(TypeConverter.CanConvertFrom),
            Type.EmptyTypes,
            Expression.Constant(typeof(string))
        );

        // converter.ConvertFromInvariantString(raw)
        var convertFromInvariantString = Expression.Call(
            Expression.Constant(converter),
            nameof(TypeConverter.ConvertFromInvariantString),
            Type.EmptyTypes,
            paramStr
        );

        // Selects JsonSerializer.Deserialize<T>(string, JsonSerializerOptions); passing null
        // options means default settings.
        var deserializeMethod =
            typeof(JsonSerializer).GetMethods()
                .First(m =>
                    m.Name == nameof(JsonSerializer.Deserialize) &&
                    m.IsGenericMethodDefinition &&
                    m.GetParameters().Length == 2 &&
                    m.GetParameters()[0].ParameterType == typeof(string) &&
                    m.GetParameters()[1].ParameterType == typeof(JsonSerializerOptions));

        var deserializeGeneric = deserializeMethod.MakeGenericMethod(type);

        var deserializeCall = Expression.Call(
            deserializeGeneric,
            paramStr,
            Expression.Constant(null, typeof(JsonSerializerOptions))
        );

        // convert or fallback to JSON
        var convertedExpr = Expression.Condition(
            canConvertCall,
            Expression.Convert(convertFromInvariantString, type),
            Expression.Convert(deserializeCall, type)
        );

        // At call time, a converter that accepts strings is used with the invariant culture, so
        // "3.5" becomes 3.5 for double; otherwise raw is parsed as JSON. A raw value that neither
        // path accepts throws.
        var assign = Expression.Assign(propAccess, convertedExpr);

        var lambda = Expression.Lambda<Action<object, string>>(assign, paramObj, paramStr);
        return lambda.Compile();
    }
    
}

internal class NodeFieldMeta
{
    public PropertyInfo Property { get; set; } = null!;
    public Attributes.NodeFieldAttribute Attribute { get; set; } = null!;
    public Type? ValueType { get; set; } = null!;
    public Func<object, object> GetField { get; set; } = null!;
    public Action<object, string> SetValue { get; set; } = null!;
}
