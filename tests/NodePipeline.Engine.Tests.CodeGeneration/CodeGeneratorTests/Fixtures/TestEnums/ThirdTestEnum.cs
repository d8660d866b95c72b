/*
 * An enum fixture of four modes, where Mode1 is 0 and Mode4 is 3.
 */
namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

public enum ThirdTestEnum
{
	Mode1,
	Mode2,
	Mode3,
	Mode4
}
