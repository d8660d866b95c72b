using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Engine.Utils;

namespace NodePipeline.Engine.NodeFields;

public static class PortConnector
{
    /// <summary>
    /// Соединяет две статические ноды (INodeField<T>)
    /// </summary>
    public static void ConnectStatic<T>(INodeField<T> from, INodeField<T> to)
    {
        // Copies the value once at connect time, so later changes to the source are not seen.
        to.Value = from.Value;
    }

    /// <summary>
    /// Соединяет две статические ноды (NodeField<T>)
    /// </summary>
    public static void ConnectStatic<T>(NodeField<T> from, NodeField<T> to)
    {
        to.Value = from.Value;
    }

    /// <summary>
    /// Соединяет статический порт (INodeField<T>) и порт из скомпилированной ноды (NodeField<T>)
    /// </summary>
    public static void ConnectStatic<T>(INodeField<T> from, NodeField<T> to)
    {
        to.Value = from.Value;
    }

    /// <summary>
    /// Соединяет порт из скомпилированной ноды (NodeField<T>) и статический порт (INodeField<T>)
    /// </summary>
    public static void ConnectStatic<T>(NodeField<T> from, INodeField<T> to)
    {
        to.Value = from.Value;
    }

    /// <summary>
    /// Соединяет два динамических порта.
    /// </summary>
    public static void ConnectRuntime<T>(INodeField<T> from, INodeField<T> to)
    {
        // Binding happens only when the target is a NodeField; any other INodeField implementation
        // is left unconnected, with no error.
        if (to is NodeField<T> directField)
        {
            // Writes to the target go back to the source, so both ports share one value.
            directField.BindRuntime(() => from.Value, v => from.Value = v);
            return;
        }
    }

    /// <summary>
    /// Соединяет динамические порты оба из которых имеют Nullable<struct>. <see langword="Пример:"/> public <see langword="double?"/> Opacity 
    /// </summary>
    public static void ConnectRuntimeBothNullable<T>(INodeField<T?> from, INodeField<T?> to) where T : struct
    {
        if (to is NodeField<T?> direct)
            direct.BindRuntime(() => from.Value, v => from.Value = v);
    }

    /// <summary>
    /// Соединяет динамические порты оба из которых имеют тип Class (Primitive). <see langword="Пример:"/> public <see langword="string?"/> Message
    /// </summary>
    public static void ConnectRuntimeBothNullable<T>(INodeField<T> from, INodeField<T> to) where T : class
    {
        if (to is NodeField<T> direct)
            direct.BindRuntime(() => from.Value, v => from.Value = v);
    }

    /// <summary>
    /// Соединяет динамические порты оба из которых имеют тип Primitive, но от кого идёт Nullable. <see langword="Пример:"/> public <see langword="double"/> Threshold
    /// </summary>
    public static void ConnectRuntimeToNullableStruct<T>(INodeField<T> from, INodeField<T?> to) where T : struct
    {
        if (to is NodeField<T?> direct)
            direct.BindRuntime(() => from.Value, v => from.Value = v.GetValueOrDefault());
    }

    /// <summary>
    /// Соединяет динамические порты оба из которых имеют тип Class (Primitive), но от кого идёт Nullable. <see langword="Пример:"/> public <see langword="string"/> Message
    /// </summary>
    public static void ConnectRuntimeToNullableClass<T>(INodeField<T> from, INodeField<T> to) where T : class
    {
        if (to is NodeField<T> direct)
            direct.BindRuntime(() => from.Value, v => from.Value = v);
    }

    /// <summary>
    /// Соединяет динамические порты оба из которых имеют тип Primitive, но кому идёт Nullable. <see langword="Пример:"/> public <see langword="double?"/> Opacity
    /// </summary>
    public static void ConnectRuntimeFromNullableStruct<T>(INodeField<T?> from, INodeField<T> to, string currentNodeId, string inputPortName, string sourceNodeId, string outputPortName) where T : struct
    {
        // A null source is replaced with the input port's default before binding. Wiring fails if
        // no default of type T exists.
        if (from.Value is null)
            if (ColorHelpers.GetParameterDefaultValue(currentNodeId, inputPortName) is not T defaultValue)
                throw new InvalidOperationException($"No default value for input port '{inputPortName}' in node '{currentNodeId}'");
            else
                from.Value = defaultValue;
        switch (to)
        {
            case NodeField<T> direct:
                // The null check runs on every read, because the source can be set to null again
                // after wiring.
                direct.BindRuntime(() => from.Value ?? throw new InvalidOperationException($"Input port '{inputPortName}' value is null and no default value is set"), v => from.Value = v);
                break;
        }
    }

    /// <summary>
    /// Соединяет динамические порты оба из которых имеют тип Class (Primitive), но кому идёт Nullable. <see langword="Пример:"/> public <see langword="string?"/> Message
    /// </summary>
    public static void ConnectRuntimeFromNullableClass<T>(INodeField<T?> from, INodeField<T> to, string currentNodeId, string inputPortName, string sourceNodeId, string outputPortName) where T : class
    {
        // Same default fallback as the struct overload: a null source gets the port default, or
        // wiring throws.
        if (from.Value is null)
            if (ColorHelpers.GetParameterDefaultValue(currentNodeId, inputPortName) is not T defaultValue)
                throw new InvalidOperationException($"No default value for input port '{inputPortName}' in node '{currentNodeId}'");
            else
                from.Value = defaultValue;
        switch (to)
        {
            case NodeField<T> direct:
                direct.BindRuntime(() => from.Value ?? throw new InvalidOperationException($"Input port '{inputPortName}' value is null and no default value is set"), v => from.Value = v);
                break;
        }
    }
}
