/*
 * Value-type key that identifies a port by node type name, port name and direction, with value
 * equality so it can index dictionaries and sets.
 */
using System;

namespace NodePipeline.Engine.Abstractions.Validation
{
    public readonly struct NodePortKey : IEquatable<NodePortKey>
    {
        public string NodeType { get; }
        public string PortName { get; }
        public bool Input { get; }

        public NodePortKey(string nodeType, string portName, bool input)
        {
            NodeType = nodeType;
            PortName = portName;
            Input = input;
        }

        /// <summary>
        /// Both strings are compared ordinally and case-sensitively, so "Add" and "add" are
        /// different keys, while two null names count as equal.
        /// </summary>
        public bool Equals(NodePortKey other)
        {
            return string.Equals(NodeType, other.NodeType, StringComparison.Ordinal) &&
                   string.Equals(PortName, other.PortName, StringComparison.Ordinal) &&
                   Input == other.Input;
        }

        public override bool Equals(object obj)
        {
            return obj is NodePortKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                // Combines the three fields with the 17/23 multiply-add scheme inside unchecked,
                // so overflow wraps instead of throwing. A null string adds 0, and the default
                // string hash is ordinal, which matches Equals.
                hash = hash * 23 + (NodeType?.GetHashCode() ?? 0);
                hash = hash * 23 + (PortName?.GetHashCode() ?? 0);
                hash = hash * 23 + Input.GetHashCode();
                return hash;
            }
        }

        public static bool operator ==(NodePortKey left, NodePortKey right) => left.Equals(right);
        public static bool operator !=(NodePortKey left, NodePortKey right) => !left.Equals(right);

        public override string ToString() => $"{NodeType}:{PortName}:{(Input ? "In" : "Out")}";
    }
}
