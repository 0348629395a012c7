using System;

/// <summary>
/// Marks a serialized reference that the prefab must fill; the attribute carries no data and
/// changes nothing at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class NullCheckAttribute : Attribute
{
}
