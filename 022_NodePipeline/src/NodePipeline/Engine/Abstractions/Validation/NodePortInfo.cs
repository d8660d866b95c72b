/*
 * Immutable description of one node port: its name, type and nullability, plus whether it is
 * required, whether nullable values may feed it and whether it is an input or an output. Name and
 * type must be non-null.
 */
using System;

namespace NodePipeline.Engine.Abstractions.Validation
{
    /// <summary>
    /// Represents a port (input or output) of a node type.
    /// </summary>
    public sealed class NodePortInfo
    {
        public NodePortInfo(string name, Type type, bool isNullable, bool required, bool disallowNullableInput, bool input)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Type = type ?? throw new ArgumentNullException(nameof(type));
            IsNullable = isNullable;
            Required = required;
            DisallowNullableInput = disallowNullableInput;
            Input = input;
        }

        public string Name { get; }
        public Type Type { get; }
        public bool IsNullable { get; }
        public bool Required { get; }
        public bool DisallowNullableInput { get; }
        public bool Input { get; }

        public override string ToString()
        {
            // Example output: "In:Int32?, Req=True, DisallowNull=False, Input".
            return $"{Name}:{Type.Name}{(IsNullable ? "?" : "")}, Req={Required}, DisallowNull={DisallowNullableInput}, {(Input ? "Input" : "Output")}";
        }
    }
}
