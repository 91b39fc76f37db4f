using System;

/// <summary>
/// Defines if the Class is Translated by the Translator for Automode
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class Translation : Attribute
{
    /// <summary>
    /// Public field so reflection can read it; defaults to false, leaving classes untranslated
    /// unless marked true.
    /// </summary>
    public bool Translate;

    public Translation(bool Translate = false)
    {
        this.Translate = Translate;
    }
}
