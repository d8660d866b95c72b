using System;

namespace NodePipeline.Engine.Abstractions.Validation
{
    /// <summary>
    /// Describes one port for validators.
    /// </summary>
    public sealed class NodePortInfo
    {
        public NodePortInfo(
               string name,
               Type type,
               bool isNullable,
               bool required,
               bool disallowNullableInput,
               bool input)
        {
            // Name and type must be non-null; the flags are taken as given.
            Name                  = name          ?? throw new ArgumentNullException(nameof(name));
            Type                  = type          ?? throw new ArgumentNullException(nameof(type));
            IsNullable            = isNullable;
            Required              = required;
            DisallowNullableInput = disallowNullableInput;
            Input                 = input;
        }

        /// <summary>Port/field name.</summary>
        public string Name { get; }

        /// <summary>CLR type of the port value (<c>T</c> in <c>NodeField&lt;T&gt;</c>).</summary>
        public Type Type { get; }

        /// <summary>Whether the value type itself is nullable (<c>T?</c>).</summary>
        public bool IsNullable { get; }

        /// <summary>Whether the port has no default and must be connected / set.</summary>
        public bool Required { get; }

        /// <summary>When <see langword="true"/>, a nullable value type behaves as non-nullable at this port.</summary>
        public bool DisallowNullableInput { get; }

        /// <summary>Input port vs output.</summary>
        public bool Input { get; }

        /// <summary>
        /// Example output: "Count:Int32?, Req=True, DisallowNull=False, Input".
        /// </summary>
        public override string ToString()
            => $"{Name}:{Type.Name}{(IsNullable ? "?" : "")}, Req={Required}, DisallowNull={DisallowNullableInput}, {(Input ? "Input" : "Output")}";
    }
}
