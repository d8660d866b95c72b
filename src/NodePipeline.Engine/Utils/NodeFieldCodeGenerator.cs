/*
 * Builds a text code that identifies a node field from its direction, node id and field name.
 */
using NodePipeline.Abstractions.Interfaces.Nodes;

namespace NodePipeline.Engine.Utils;

public static class NodeFieldCodeGenerator
{
    public static string GenerateFieldCode(string nodeId, string name, FieldDirection direction)
    {
        var dir = FieldDirectionToString(direction);
        // The direction prefix is upper-cased and joined to nodeId.name; for example node n1,
        // field value and Output give OUT_n1.value.
        return $"{dir.ToUpper()}_{nodeId}.{name}";
    }
        
    /// <summary>
    /// Any direction outside Input, Output and Parameter throws instead of producing a code.
    /// </summary>
    private static string FieldDirectionToString(FieldDirection direction)
    {
        return direction switch
        {
            FieldDirection.Input => "in",
            FieldDirection.Output => "out",
            FieldDirection.Parameter => "param",
            _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null)
        };
    }
}
