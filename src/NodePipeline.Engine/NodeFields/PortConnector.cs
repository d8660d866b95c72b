/*
 * Links an output field of one node to an input field of another. Static connections pass the
 * source field to the target's BindStatic; runtime connections give the target a getter and setter
 * that read and write the source field on every access, so the target sees the source's current
 * value rather than a value captured at bind time. The nullable variants adapt between T and T? on
 * either side, and the From-nullable ones turn a null from the source into an exception naming
 * both ports and both nodes.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Engine.NodeFields;

public static class PortConnector
{
    /// <summary>
    /// Four overloads cover each mix of interface and concrete NodeField arguments, and each calls
    /// the target's BindStatic.
    /// </summary>
    public static void ConnectStatic<T>(INodeField<T> from, INodeField<T> to)
    {
        to.BindStatic(from);
    }
    
    public static void ConnectStatic<T>(NodeField<T> from, NodeField<T> to)
    {
        to.BindStatic(from);
    }
    
    public static void ConnectStatic<T>(INodeField<T> from, NodeField<T> to)
    {
        to.BindStatic(from);
    }
    
    public static void ConnectStatic<T>(NodeField<T> from, INodeField<T> to)
    {
        to.BindStatic(from);
    }
    
    public static void ConnectRuntime<T>(INodeField<T> from, INodeField<T> to)
    {
        to.BindRuntime(
            getter: () => from.Value,
            setter: v => from.Value = v
        );
    }
    
    /// <summary>
    /// Both sides are Nullable&lt;T&gt;, so null passes through unchanged in either direction.
    /// </summary>
    public static void ConnectRuntimeBothNullable<T>(INodeField<T?> from, INodeField<T?> to) where T : struct
    {
        to.BindRuntime(
            getter: () => from.Value,
            setter: v => from.Value = v
        );
    }
    
    /// <summary>
    /// For reference types T? and T share one runtime type, so this binds just like ConnectRuntime
    /// and null passes straight through.
    /// </summary>
    public static void ConnectRuntimeBothNullable<T>(INodeField<T> from, INodeField<T> to) where T : class
    {
        to.BindRuntime(
            getter: () => from.Value,
            setter: v => from.Value = v
        );
    }
    
    /// <summary>
    /// As in ConnectRuntime, a write on the target side goes into the source field.
    /// </summary>
    public static void ConnectRuntimeToNullableStruct<T>(
        INodeField<T> from,
        INodeField<T?> to) where T : struct
    {
        // Reading wraps the source value, so the target never sees null; writing null through the
        // target fails at v!.Value with InvalidOperationException.
        to.BindRuntime(
            getter: () => from.Value,
            setter: v => from.Value = v!.Value
        );
    }
    
    public static void ConnectRuntimeToNullableClass<T>(
        INodeField<T> from,
        INodeField<T> to) where T : class
    {
        // Same binding as ConnectRuntime; only the constraint limits T to reference types.
        to.BindRuntime(
            getter: () => from.Value,
            setter: v => from.Value = v
        );
    }
    
    public static void ConnectRuntimeFromNullableStruct<T>(
        INodeField<T?> from,
        INodeField<T> to,
        string currentNodeId,
        string inputPortName,
        string sourceNodeId,
        string outputPortName) where T : struct
    {
        // Reads throw when the source holds null, while writes from the target convert T to T? and
        // store it in the source.
        to.BindRuntime(
            getter: () => GetValueFromNullableStruct(from.Value, currentNodeId, inputPortName, sourceNodeId, outputPortName),
            setter: v => from.Value = v
        );
    }
    
    public static void ConnectRuntimeFromNullableClass<T>(
        INodeField<T?> from,
        INodeField<T> to,
        string currentNodeId,
        string inputPortName,
        string sourceNodeId,
        string outputPortName) where T : class
    {
        to.BindRuntime(
            getter: () => GetValueFromNullableClass(from.Value, currentNodeId, inputPortName, sourceNodeId, outputPortName),
            setter: v => from.Value = v
        );
    }
    
    /// <summary>
    /// Called on every read of the target, so a null source fails during execution rather than when
    /// ports are connected; the message names the input port, its node, the output port and the
    /// source node.
    /// </summary>
    private static T GetValueFromNullableStruct<T>(T? value, string currentNodeId, string inputPortName, string sourceNodeId, string outputPortName) where T : struct
    {
        if (value.HasValue)
        {
            return value.Value;
        }
        
        throw new Exception($"Input port [{inputPortName}] of node [{currentNodeId}] does not allow a null value received from output port [{outputPortName}] of [{sourceNodeId}] node");
    }
    
    /// <summary>
    /// Reference-type counterpart of GetValueFromNullableStruct with the same message.
    /// </summary>
    private static T GetValueFromNullableClass<T>(T? value, string currentNodeId, string inputPortName, string sourceNodeId, string outputPortName) where T : class
    {
        if (value != null)
        {
            return value;
        }
        
        throw new Exception($"Input port [{inputPortName}] of node [{currentNodeId}] does not allow a null value received from output port [{outputPortName}] of [{sourceNodeId}] node");
    }
}
