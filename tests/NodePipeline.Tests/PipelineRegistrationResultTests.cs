/*
 * Builds one PipelineRegistrationResult from four hand-made node results and checks its error and
 * warning counts and its filtered views over nodes, parameters and ports. Create takes only the
 * treatWarningsAsErrors switch, so the last test reads the same node results once leniently and
 * once strictly.
 */
using NodePipeline.Abstractions;
using NodePipeline.Abstractions.Models.Validation;
using Xunit;

namespace NodePipeline.Tests;

public class PipelineRegistrationResultTests
{
    private static readonly NodeFieldValidationResult Error = new(ValidationResult.HasErrors, "error");
    private static readonly NodeFieldValidationResult Warning = new(ValidationResult.HasWarnings, "warning");
    private static readonly NodeFieldValidationResult Valid = new(ValidationResult.Valid, null);

    /// <summary>
    /// Builds a node result whose own message is null only when the result is Valid; the field maps
    /// are wrapped read-only before being passed in.
    /// </summary>
    private static NodeValidationResult Node(ValidationResult result, Dictionary<string, List<NodeFieldValidationResult>> parameters, Dictionary<string, List<NodeFieldValidationResult>> ports)
        => new(result, result == ValidationResult.Valid ? null : "node", parameters.AsReadOnly(), ports.AsReadOnly());

    // A has parameter and port errors and a parameter warning, B only a parameter warning, C an
    // error of its own node validator with valid fields, D is valid.
    private static PipelineRegistrationResult Create(bool treatWarningsAsErrors) => new("p", false, new Dictionary<string, NodeValidationResult>
    {
        ["A"] = Node(ValidationResult.HasErrors, new() { ["p1"] = [Error, Valid], ["p2"] = [Warning] }, new() { ["in"] = [Error] }),
        ["B"] = Node(ValidationResult.HasWarnings, new() { ["p"] = [Warning] }, new()),
        ["C"] = Node(ValidationResult.HasErrors, new() { ["x"] = [Valid] }, new()),
        ["D"] = Node(ValidationResult.Valid, new() { ["x"] = [Valid] }, new() { ["in"] = [Valid] }),
    }, treatWarningsAsErrors);

    [Fact]
    public void CountsFieldResultsAndNodeLevelResults()
    {
        var result = Create(false);

        // The expected 3 is A's two field errors (p1 and in) plus C's node-level error, so A's own
        // HasErrors adds nothing beyond its fields, just as B's HasWarnings adds nothing to the
        // two field warnings.
        Assert.Equal(3, result.ErrorsCount);
        Assert.Equal(2, result.WarningsCount);
    }

    [Fact]
    public void ErrorAndWarningViewsKeepOnlyTheMatchingResults()
    {
        var result = Create(false);

        Assert.Equal(["A", "C"], result.NodeErrors.Keys.Order());
        Assert.Equal(["B"], result.NodeWarnings.Keys);
        // Valid entries are dropped: A's p1 holds Error and Valid, but this view holds only Error,
        // and p2, which has only a warning, is left out.
        Assert.Equal(["p1"], result.ErrorParameters["A"].Keys);
        Assert.Equal([Error], result.ErrorParameters["A"]["p1"]);
        Assert.Equal([Error], result.ErrorPorts["A"]["in"]);
        Assert.Equal(["p2"], result.WarningParameters["A"].Keys);
        Assert.Empty(result.WarningPorts["B"]);
        // Every node that is not valid gets an entry, even C with no warnings at all; D, being
        // valid, gets none.
        Assert.Equal(["A", "B", "C"], result.WarningParameters.Keys.Order());
        Assert.Equal(["A", "B", "C"], result.GetNotValidNodes().Keys.Order());
    }

    [Fact]
    public void InvalidViewsFollowTreatWarningsAsErrors()
    {
        var lenient = Create(false);
        var strict = Create(true);

        Assert.Equal(["A", "C"], lenient.InvalidNodes.Keys.Order());
        Assert.Equal(["p1"], lenient.InvalidParameters["A"].Keys);
        Assert.Equal(["A", "B", "C"], strict.InvalidNodes.Keys.Order());
        Assert.Equal(["p1", "p2"], strict.InvalidParameters["A"].Keys.Order());
        Assert.Equal(["in"], strict.InvalidPorts["A"].Keys);
    }
}
