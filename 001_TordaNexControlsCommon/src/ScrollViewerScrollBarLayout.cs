namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Az ScrollViewer görgetősávainak, milyen oldalra kerülhetését adja meg.
	/// </summary>
	public enum ScrollViewerScrollBarLayout
	{
		/// <summary>
		/// Jobb és alsó oldalra kerülnek, ez az alapértelmezet elhelyezésük.
		/// </summary>
		RightBottom = 0,

		/// <summary>
		/// Bal és alsó oldalra kerülnek.
		/// </summary>
		LeftBottom,

		/// <summary>
		/// Bal és felsől odalra kerülnek.
		/// </summary>
		LeftTop,

		/// <summary>
		/// Jobb és felső oldalra kerülnek.
		/// </summary>
		RightTop
	}
}
