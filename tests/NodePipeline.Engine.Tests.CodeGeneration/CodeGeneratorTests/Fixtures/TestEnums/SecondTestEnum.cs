/*
 * An enum fixture whose four stages take implicit values 0 to 3.
 */
namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

public enum SecondTestEnum
{
	Stage1,
	Stage2,
	Stage3,
	Stage4
}
