/*
 * Empty class that NodeWithEmptyValidator names in its HasNodeValidator attribute and in its
 * descriptor.
 */
namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestValidators;

public class EmptyValidator
{
}
