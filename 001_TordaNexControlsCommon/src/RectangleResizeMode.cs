namespace TordaNex.Controls.Common
{
	using System;
	
	/// <summary>
	/// RectanleResizeMode.
	/// </summary>
	[Flags]
	public enum RectangleResizeMode
	{
		/// <summary>
		/// Nothing.
		/// </summary>
		None = 0x0,
		/// <summary>
		/// TopLeft.
		/// </summary>
		TopLeft = 0x1,
		/// <summary>
		/// TopRight.
		/// </summary>
		TopRight = 0x2,
		/// <summary>
		/// BottomLeft.
		/// </summary>
		BottomLeft = 0x4,
		/// <summary>
		/// BottomRight.
		/// </summary>
		BottomRight = 0x8,
		/// <summary>
		/// Left.
		/// </summary>
		Left = 0x10,
		/// <summary>
		/// Right.
		/// </summary>
		Right = 0x20,
		/// <summary>
		/// Top.
		/// </summary>
		Top = 0x40,
		/// <summary>
		/// Bottom.
		/// </summary>
		Bottom = 0x80,
		/// <summary>
		/// Center.
		/// </summary>
		Center = 0x100,
		/// <summary>
		/// Corners.
		/// </summary>
		Corners = 0xf,
		/// <summary>
		/// Edges.
		/// </summary>
		Edges = 0xf0,
		/// <summary>
		/// CenterCorners.
		/// </summary>
		CornersCenter = 0x10f,
		/// <summary>
		/// CenterEdges.
		/// </summary>
		EdgesCenter = 0x1f0,
		/// <summary>
		/// All.
		/// </summary>
		All = 0x1ff
	}
}
