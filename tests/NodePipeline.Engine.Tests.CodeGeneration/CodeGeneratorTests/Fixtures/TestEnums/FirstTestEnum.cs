/*
 * A four-member enum fixture whose values default to 0 through 3, so Level3 equals 2.
 */
namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

public enum FirstTestEnum
{
	Level1,
	Level2,
	Level3,
	Level4
}
