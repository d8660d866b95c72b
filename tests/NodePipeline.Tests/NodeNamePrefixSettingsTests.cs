/*
 * Tests NodeNamePrefixSettings.TrimNodeName against prefixes set through static state. That state
 * persists across tests and with Program.cs's own prefix, and the trimming only happens at a dot
 * boundary.
 */
using NodePipeline.Engine.Abstractions;
using Xunit;

namespace NodePipeline.Tests;

public class NodeNamePrefixSettingsTests
{
    [Fact]
    public void TrimsAKnownPrefixInAnyOfItsForms()
    {
        NodeNamePrefixSettings.SetNodePrefix("Prefix.Plain");
        NodeNamePrefixSettings.SetNodePrefixes(["global::Prefix.Global", "Prefix.Dotted."]);

        Assert.Equal("Node", NodeNamePrefixSettings.TrimNodeName("Prefix.Plain.Node"));
        Assert.Equal("Node", NodeNamePrefixSettings.TrimNodeName("Prefix.Global.Node"));
        // Only the matched prefix is removed, so the inner segment is kept.
        Assert.Equal("Inner.Node", NodeNamePrefixSettings.TrimNodeName("Prefix.Dotted.Inner.Node"));
    }

    [Fact]
    public void LeavesANameWithoutAKnownPrefix()
    {
        NodeNamePrefixSettings.SetNodePrefix("Prefix.Other");

        // "Prefix.Other" is not trimmed here because it is not followed by a dot.
        Assert.Equal("Prefix.OtherNode", NodeNamePrefixSettings.TrimNodeName("Prefix.OtherNode"));
        Assert.Equal("Unknown.Node", NodeNamePrefixSettings.TrimNodeName("Unknown.Node"));
        NodeNamePrefixSettings.SetNodePrefix("Unknown");
        Assert.Equal("Node", NodeNamePrefixSettings.TrimNodeName("Unknown.Node"));
    }
}
