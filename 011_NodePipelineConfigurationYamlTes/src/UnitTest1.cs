/*
 * Placeholder xUnit test whose empty body runs and asserts nothing.
 */
using NodePipeline.Configuration.Yaml;
using Xunit;

namespace NodePipeline.Configuration.Yaml.Tests;

public class UnitTest1
{
    [Fact]
    public void Test1()
    {

    }
}
