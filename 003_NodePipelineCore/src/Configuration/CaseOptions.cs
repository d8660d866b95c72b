/*
 * Naming styles: none, camel, Pascal, and lower or upper kebab and snake.
 */
namespace NodePipeline.Core.Configuration;

public enum CaseOptions
{
    None,
    CamelCase,
    PascalCase,
    KebabCase,
    KebabCaseUpper,
    SnakeCase,
    SnakeCaseUpper
}
