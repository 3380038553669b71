namespace TordaNex.Utilities.Localization
{
    /// <summary>Priority of a translation table entry; written to and parsed from the table by name.</summary>
    public enum LocalizationPriority
    {
        Standard
    }
}
