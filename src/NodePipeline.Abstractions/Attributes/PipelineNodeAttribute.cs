/*
 * Class-level marker attribute with no members; only its presence on a class can matter.
 */
namespace NodePipeline.Abstractions.Attributes;

[AttributeUsage(AttributeTargets.Class)]
public class PipelineNodeAttribute : Attribute;
