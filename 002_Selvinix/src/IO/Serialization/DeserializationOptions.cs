using System.Collections.Generic;

using Selvinix.Core;

namespace Selvinix.IO.Serialization;

/// <summary>
/// Options are compared by value, so two instances with the same AllowPartial are equal.
/// </summary>
internal class DeserializationOptions : ValueObject
{
    /// <summary>
    /// Determines whether the deserializer tries to gather as much data as possible, even if the full DTO cannot be formed.
    /// Any missing values will be set to their default values.
    /// </summary>
    internal bool AllowPartial { get; set; } = false;

    /// <summary>
    /// Every option that changes behaviour has to be yielded here, or differing options would
    /// compare equal.
    /// </summary>
    protected override IEnumerable<object> GetEqualityComponents()
    {
        yield return AllowPartial;
    }
}
