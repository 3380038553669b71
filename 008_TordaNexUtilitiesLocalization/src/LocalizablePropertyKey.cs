namespace TordaNex.Utilities.Localization
{
    /// <summary>A registered property (a DependencyProperty or a PropertyInfo) with its key and default text.</summary>
    public class LocalizablePropertyKey
    {
        public object Property { get; set; }

        public string Key { get; set; }

        public string DefaultValue { get; set; }
    }
}
