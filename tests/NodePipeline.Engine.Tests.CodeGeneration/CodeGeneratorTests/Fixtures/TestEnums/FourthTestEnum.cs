/*
 * A four-member enum fixture with implicit values 0 to 3, where Tier4 equals 3.
 */
namespace NodePipeline.Engine.Tests.CodeGeneratorTests.Fixtures.TestEnums;

public enum FourthTestEnum
{
	Tier1,
	Tier2,
	Tier3,
	Tier4
}
