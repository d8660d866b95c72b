/*
 * Lists the three roles a node field can play: input, output or parameter.
 */
namespace NodePipeline.Core.Abstractions;

public enum FieldDirection
{
    Input, Output, Parameter
}
