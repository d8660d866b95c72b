/*
 * Wires output fields to input fields of the same value across nullable and non-nullable types,
 * then checks that writing an input writes its source field, so both sides read the same value.
 */
using NodePipeline.Engine.NodeFields;
using Xunit;

namespace NodePipeline.Tests;

public class PortConnectorTests
{
    [Fact]
    public void WritingAWiredInput_GoesIntoTheSourceField()
    {
        NodeField<int> strictOut = new(), strictIn = new();
        NodeField<int?> nullableOut = new(), nullableIn = new();
        NodeField<string> classOut = new(), classIn = new();
        PortConnector.ConnectRuntimeToNullableStruct(strictOut, nullableIn);
        PortConnector.ConnectRuntimeFromNullableStruct(nullableOut, strictIn, "in", "Input", "out", "Output");
        PortConnector.ConnectRuntimeFromNullableClass(classOut, classIn, "in", "Input", "out", "Output");

        (nullableIn.Value, strictIn.Value, classIn.Value) = (1, 2, "3");

        // Each source field holds the value written through its input.
        Assert.Equal((1, 2, "3"), (strictOut.Value, nullableOut.Value!.Value, classOut.Value));
        Assert.Equal((1, 2, "3"), (nullableIn.Value!.Value, strictIn.Value, classIn.Value));
    }
}
