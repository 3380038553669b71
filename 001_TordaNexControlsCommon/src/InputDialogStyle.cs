namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Az InputDialog stílusa.
	/// </summary>
	public enum InputDialogStyle
	{
		/// <summary>
		/// Szöveg megadása.
		/// </summary>
		Text = 0,
		/// <summary>
		/// Egyetlen érték kiválasztása.
		/// </summary>
		SingleValueSelection = 1,
		/// <summary>
		/// Több érték kiválasztása.
		/// </summary>
		MultiValueSelection = 2,
		/// <summary>
		/// Jelszóbekérés.
		/// </summary>
		Password = 3
	}
}
