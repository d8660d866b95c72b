using NodePipeline.Abstractions.Interfaces.Nodes;
using NodePipeline.Abstractions.Models;

namespace NodePipeline.Engine.NodeFields
{
    /// <summary>
    /// Provides helper methods to connect node ports between fields using secure NodeField objects.
    /// </summary>
    public static class PortConnector
    {
        /// <summary>
        /// Connects ports of the same type, supporting static field connection.
        /// </summary>
        /// <typeparam name="T">The type of the port value.</typeparam>
        /// <param name="from">The source node field.</param>
        /// <param name="to">The target node field.</param>
        public static void ConnectStatic<T>(INodeField<T> from, INodeField<T> to)
        {
            // Only static fields store the target; any other field kind is left unconnected here
            // and is handled by ConnectRuntime instead.
            if (from is INodeStaticField<T> staticField)
            {
                // Each call overwrites the target, so a static port keeps only its last
                // connection.
                staticField.PortImplementation.TargetStaticPort = to;
            }
        }
        /// <summary>
        /// This overload and the next two take the concrete NodeField type, so callers do not need
        /// casts to INodeField; each behaves like the interface version.
        /// </summary>
        public static void ConnectStatic<T>(NodeField<T> from, NodeField<T> to)
        {
            if (from is INodeStaticField<T> staticField)
            {
                staticField.PortImplementation.TargetStaticPort = to;
            }
        }
        public static void ConnectStatic<T>(INodeField<T> from, NodeField<T> to)
        {
            if (from is INodeStaticField<T> staticField)
            {
                staticField.PortImplementation.TargetStaticPort = to;
            }
        }
        public static void ConnectStatic<T>(NodeField<T> from, INodeField<T> to)
        {
            if (from is INodeStaticField<T> staticField)
            {
                staticField.PortImplementation.TargetStaticPort = to;
            }
        }

        /// <summary>
        /// Connects ports of the same type, supporting runtime field connection.
        /// </summary>
        /// <typeparam name="T">The type of the port value.</typeparam>
        /// <param name="from">The source node field.</param>
        /// <param name="to">The target node field.</param>
        public static void ConnectRuntime<T>(INodeField<T> from, INodeField<T> to)
        {
            // Runtime copying is skipped for static fields, which were already linked by
            // ConnectStatic; the value is copied once per call, not kept in sync.
            if (from is not INodeStaticField<T> staticField)
            {
                // The null-forgiving operator only silences the compiler; a null source value is
                // still passed on.
                to.SetValue(from.GetValue()!);
            }
        }

        /// <summary>
        /// Connects when both fields are nullable types.
        /// </summary>
        /// <typeparam name="T">The struct type used in nullable field.</typeparam>
        /// <param name="from">The source nullable node field.</param>
        /// <param name="to">The target nullable node field.</param>
        public static void ConnectRuntimeBothNullable<T>(INodeField<T?> from, INodeField<T?> to) where T : struct
        {
            // Both ends accept null, so a null value is copied without a check.
            if (from is not INodeStaticField<T?> staticField)
            {
                to.SetValue(from.GetValue());
            }
        }
        /// <summary>
        /// Class overload: the same rule for reference types, where T itself may hold null.
        /// </summary>
        public static void ConnectRuntimeBothNullable<T>(INodeField<T> from, INodeField<T> to) where T : class
        {
            if (from is not INodeStaticField<T> staticField)
            {
                to.SetValue(from.GetValue());
            }
        }

        /// <summary>
        /// Connects from non-nullable type to nullable field.
        /// </summary>
        /// <typeparam name="T">The struct type.</typeparam>
        /// <param name="from">The source non-nullable field.</param>
        /// <param name="to">The target nullable field.</param>
        public static void ConnectRuntimeToNullableStruct<T>(INodeField<T> from, INodeField<T?> to) where T : struct
        {
            // A non-nullable struct always has a value, so the copy into the nullable target never
            // carries null.
            if (from is not INodeStaticField<T> staticField)
            {
                to.SetValue(from.GetValue()!);
            }
        }
        /// <summary>
        /// The reference type has the same type on both ends, so the copy is passed as-is with no
        /// null check.
        /// </summary>
        public static void ConnectRuntimeToNullableClass<T>(INodeField<T> from, INodeField<T> to) where T : class
        {
            if (from is not INodeStaticField<T> staticField)
            {
                to.SetValue(from.GetValue()!);
            }
        }

        /// <summary>
        /// Connects from nullable type to non-nullable field with null check.
        /// </summary>
        /// <typeparam name="T">The struct type.</typeparam>
        /// <param name="from">The source nullable field.</param>
        /// <param name="to">The target non-nullable field.</param>
        /// <param name="currentNodeId">The current node ID for exception context.</param>
        /// <param name="inputPortName">The input port name for exception context.</param>
        /// <param name="sourceNodeId">The source node ID for exception context.</param>
        /// <param name="outputPortName">The output port name for exception context.</param>
        /// <exception cref="ArgumentNullException">Thrown when the nullable value is null.</exception>
        public static void ConnectRuntimeFromNullableStruct<T>(INodeField<T?> from, INodeField<T> to, string currentNodeId, string inputPortName, string sourceNodeId, string outputPortName) where T : struct
        {
            // Unlike the other runtime connectors, a null source here throws instead of reaching a
            // non-nullable input.
            if (from is not INodeStaticField<T?> staticField)
            {
                // The exception names the current node, the input port, the source node and the
                // output port, so the failing link can be found in the pipeline.
                var value = from.GetValue()
                    ?? throw new ArgumentNullException(
                        paramName: inputPortName,
                        message: $"'{currentNodeId}' 在設定輸入端點 '{inputPortName}' 的值時，來源端點 '{sourceNodeId}' 的 '{outputPortName}' 返回了空值。 " +
                                 $"請檢查來源輸出端口是否返回 null，並確保資料流完整。"
                    );
                // Reached only with a non-null value, so the target never receives null through
                // this method.
                to.SetValue(value);
            }
        }
        /// <summary>
        /// Reference-type version: the same null check before the value is written to the input.
        /// </summary>
        public static void ConnectRuntimeFromNullableClass<T>(INodeField<T> from, INodeField<T> to, string currentNodeId, string inputPortName, string sourceNodeId, string outputPortName) where T : class
        {
            if (from is not INodeStaticField<T> staticField)
            {
                var value = from.GetValue()
                    ?? throw new ArgumentNullException(
                        paramName: inputPortName,
                        message: $"'{currentNodeId}' 在設定輸入端點 '{inputPortName}' 的值時，來源端點 '{sourceNodeId}' 的 '{outputPortName}' 返回了空值。 " +
                                 $"請檢查來源輸出端口是否返回 null，並確保資料流完整。"
                    );
                to.SetValue(value);
            }
        }

    }
}
