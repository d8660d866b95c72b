using NodePipeline.Abstractions.Attributes.Nodes;
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Utils
{
    /// <summary>
    /// Provides methods for generating C# source code snippets for node fields.
    /// </summary>
    public static class NodeFieldCodeGenerator
    {
        /// <summary>
        /// Generates C# code for a node field based on its properties.
        /// </summary>
        /// <param name="nodeId">The node ID.</param>
        /// <param name="name">The field name.</param>
        /// <param name="direction">The field direction (input or output).</param>
        /// <returns>A string containing the C# code for the field variable and properties attribute.</returns>
        public static string GenerateFieldCode(string nodeId, string name, FieldDirection direction)
        {
            // An empty name becomes a fixed non-empty port id, so the attribute never carries an
            // empty Id.
            string portName = name == string.Empty ? "成功" : name;
            // 字段變數名需移除中文字與特殊符號，只保留英文與數字
            string fieldVarName = System.Text.RegularExpressions.Regex.Replace(portName, "[^a-zA-Z0-9_]", "");
            // A name with nothing left after filtering is named from its character codes instead,
            // e.g. "成功" gives "Port_6210529F", so the property always has an identifier.
            if (fieldVarName.Length == 0)
                fieldVarName = "Port_" + string.Concat(portName.Select(c => ((int)c).ToString("X4")));
            // The attribute keeps the unfiltered port name as Id, while the property name below is
            // filtered.
            string attr = $"[PortProperties(Id = \"{portName}\", NodeId = \"{nodeId}\", Direction = NodePipeline.Abstractions.Enums.FieldDirection.{direction})]";

            // Every generated field is typed NodeField<int>, whatever the port's data type.
            string field = $"public NodeField<int> {fieldVarName} {{ get; }} = new();";

            // Attribute and property are joined by a newline and four spaces so the property sits
            // one indent level in.
            return $"{attr}\n    {field}";
        }
    }
}
