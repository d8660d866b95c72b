using System;

namespace NodePipeline.Engine.Abstractions.Validation
{
    /// <summary>
    /// Identifies a unique port on a specific node type.
    ///
    /// Thread-safe, immutable value type. Designed for use as dictionary key.
    ///
    /// Uniqueness determined by all three fields (node type, port name, direction).
    /// Generic constructor allows any string node type without coupling to base class.
    /// </summary>
    public readonly struct NodePortKey : IEquatable<NodePortKey>
    {
        /// <summary>
        /// NodeType and PortName are not validated and may be null; equality and hashing both treat
        /// two null values as equal.
        /// </summary>
        public string NodeType { get; }
        public string PortName { get; }
        public bool Input { get; }

        /// <summary>
        /// Creates a port key identifier.
        /// </summary>
        /// <param name="nodeType">The type name of the node that owns the port. Typically typeof(MyNode).Name.</param>
        /// <param name="portName">The name of the port as specified in the node's TryConfigure() method.</param>
        /// <param name="input">True if this is an input port, false if output port.</param>
        public NodePortKey(string nodeType, string portName, bool input)
        {
            NodeType = nodeType;
            PortName = portName;
            Input = input;
        }

        /// <summary>
        /// Determines equality by comparing all three fields using ordinal comparison.
        /// </summary>
        public bool Equals(NodePortKey other)
        {
            // Ordinal comparison makes keys case-sensitive and culture-independent, so "Input" and
            // "input" are different ports.
            return string.Equals(NodeType, other.NodeType, StringComparison.Ordinal) &&
                   string.Equals(PortName, other.PortName, StringComparison.Ordinal) &&
                   Input == other.Input;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // A boxed key of another type, or null, is never equal; this keeps lookups through
            // non-generic collections consistent with the typed overload.
            return obj is NodePortKey other && Equals(other);
        }

        /// <summary>
        /// Combines hash codes of all three fields for dictionary distribution.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplying by 23 can overflow int; unchecked lets it wrap instead of throwing when
            // the project enables overflow checks.
            unchecked
            {
                var hash = 17;
                // A null string contributes 0, matching Equals, where two null names compare
                // equal.
                hash = hash * 23 + (NodeType?.GetHashCode() ?? 0);
                hash = hash * 23 + (PortName?.GetHashCode() ?? 0);
                // Direction is mixed in last, so the input and output ports of the same name
                // usually land in different buckets.
                hash = hash * 23 + Input.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Determines structural equality of two keys.
        /// </summary>
        public static bool operator ==(NodePortKey left, NodePortKey right) => left.Equals(right);

        /// <summary>
        /// Determines structural inequality of two keys.
        /// </summary>
        public static bool operator !=(NodePortKey left, NodePortKey right) => !left.Equals(right);

        /// <summary>
        /// Human-readable representation for debugging. Format: "[NodeType]:[PortName]:[In/Out]"
        /// </summary>
        public override string ToString()
        {
            return $"{NodeType}:{PortName}:{(Input ? "In" : "Out")}";
        }
    }
}
