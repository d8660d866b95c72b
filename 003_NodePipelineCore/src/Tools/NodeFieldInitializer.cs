/*
 * Sets the Name and Code of each field object on a freshly created node; NodeRegistry.Create calls
 * it.
 */
using NodePipeline.Core.Abstractions;
using NodePipeline.Core.Attributes;
using NodePipeline.Core.Services;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace NodePipeline.Core.Tools;

public static partial class NodeFieldInitializer
{
    public static void AutoFillFields(object node, string nodeId)
    {
        Type nodeType = node.GetType();
        foreach (NodeFieldMeta meta in GetMeta(nodeType))
        {
            // Null properties are skipped, so a node has to create its own field objects to get
            // them named.
            if (meta.GetField(node) is not { } field) continue;

            Type fieldType = field.GetType();
            fieldType.GetProperty(nameof(INodeField<object>.Name))?.SetValue(field, meta.Attribute.Name);
            // Code joins _codePrefix, the node id (or _nodeIdFallback when it is null),
            // _codeSeparator, the attribute name and _codeSuffix.
            fieldType.GetProperty(nameof(INodeField<object>.Code))?.SetValue(field, $"{_codePrefix}{nodeId ?? _nodeIdFallback}{_codeSeparator}{meta.Attribute.Name}{_codeSuffix}");
        }
    }
}
