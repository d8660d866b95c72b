namespace NodePipeline.Core.Configuration;

/// <summary>
/// Case options for naming convention
/// </summary>
public enum CaseOptions {
    /// <summary>
    /// Value zero, so default or unset values resolve to None.
    /// </summary>
    None,
    CamelCase,
    PascalCase,
    KebabCase,
    KebabCaseUpper,
    SnakeCase,
    SnakeCaseUpper
}
