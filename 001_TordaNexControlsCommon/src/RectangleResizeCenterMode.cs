namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Mode to be used for handling center.
	/// </summary>
	public enum RectangleResizeCenterMode
	{
		/// <summary>
		/// Keep width and height an move left top and right bottom.
		/// </summary>
		Fill,

		/// <summary>
		/// Move all four edges.
		/// </summary>
		Centered
	}
}
