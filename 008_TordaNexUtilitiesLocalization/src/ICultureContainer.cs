using System.Globalization;

namespace TordaNex.Utilities.Localization
{
    /// <summary>An object whose culture the localizer sets when the language changes.</summary>
    public interface ICultureContainer
    {
        CultureInfo Culture { get; set; }
    }
}
