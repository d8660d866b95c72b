/*
 * Declares an empty sealed attribute that carries no data.
 */
using System;

#pragma warning disable 1591

namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : Attribute
{
    public EmbeddedAttribute()
    {

    }
}
