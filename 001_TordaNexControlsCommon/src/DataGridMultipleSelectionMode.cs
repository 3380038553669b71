namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Kiválasztott elemek lehetséges korlátozásai.
	/// </summary>
	public enum DataGridMultipleSelectionMode
	{
		/// <summary>
		/// Letiltja többszörös elemek kiválasztását.
		/// </summary>
		Off = 0,
		/// <summary>
		/// Lehetettlen több elemet kiválasztální (csak 1).
		/// </summary>
		Single,
		/// <summary>
		/// Több elemet is kiválasztellható egyszerre.
		/// </summary>
		Range
	}
}
