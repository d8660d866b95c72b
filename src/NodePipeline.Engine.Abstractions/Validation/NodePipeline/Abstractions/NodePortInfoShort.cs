using System;
using System.Collections.Generic;
using System.Linq;

namespace NodePipeline.Engine.Abstractions.Validation.NodePipeline.Abstractions
{
    /// <summary>
    /// Immutable reflection metadata about a single port.
    ///
    /// Captures static type information from TryConfigure() for use in reporting type conflicts
    /// and providing context for port resolution errors.
    /// </summary>
    public sealed class NodePortInfoShort
    {
        /// <summary>
        /// Initializes a new instance of <see cref="NodePortInfoShort"/>.
        /// </summary>
        /// <param name="name">The port's configured name, for example "Input". Must be non-null.</param>
        /// <param name="type">The port data type, for example typeof(int). Must be non-null.</param>
        /// <param name="isNullable">Whether the type includes nullability such as int? or string?.</param>
        /// <exception cref="ArgumentNullException">Thrown if name or type is null.</exception>
        public NodePortInfoShort(string name, Type type, bool isNullable)
        {
            // Both checks run before any field is read, so ToString can use Type.Name without a
            // null guard.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            // This flag is stored as given and never derived from type; for example, typeof(int)
            // with true prints "Int32?".
            IsNullable = isNullable;
        }

        /// <summary>
        /// Port name as configured in TryConfigure(), for example "Input" or "Result".
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Port type, for example typeof(int) or typeof(List&lt;string&gt;).
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// True if this port type includes nullability, for example int? or string?.
        /// </summary>
        public bool IsNullable { get; }

        /// <summary>
        /// Human-readable representation for debugging and error messages.
        /// Format: "[Name]:[Type]" or "[Name]:[Type]?" if nullable.
        /// </summary>
        /// <returns>String representation such as "Input:Int32" or "Result:String?".</returns>
        public override string ToString()
        {
            // Type.Name drops the namespace and generic arguments, so List<string> prints as
            // "List`1". Two different types can therefore share the same text.
            return $"{Name}:{Type.Name}{(IsNullable ? "?" : "")}";
        }
    }
}
