/*
 * Classifies node fields; only Input and Output take part in connections.
 */
namespace NodePipeline.Core.Abstractions;

public enum FieldDirection
{
    Input,
    Output,
    Parameter
}
