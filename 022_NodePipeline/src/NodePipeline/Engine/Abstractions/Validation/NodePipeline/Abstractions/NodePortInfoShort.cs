/*
 * Immutable name, type and nullability of a port; a null name or type is rejected when the port is
 * constructed.
 */
using System;

namespace NodePipeline.Engine.Abstractions.Validation.NodePipeline.Abstractions
{
    /// <summary>
    /// Represents a port (input or output) of a node type.
    /// </summary>
    public sealed class NodePortInfoShort
    {
        public NodePortInfoShort(string name, Type type, bool isNullable)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            IsNullable = isNullable;
        }

        public string Name { get; }
        public Type Type { get; }
        public bool IsNullable { get; }

        public override string ToString()
        {
            // Formats as the name, a colon, the CLR type name and a trailing "?" when nullable,
            // e.g. "Value:Int32?".
            return $"{Name}:{Type.Name}{(IsNullable ? "?" : "")}";
        }
    }
}
