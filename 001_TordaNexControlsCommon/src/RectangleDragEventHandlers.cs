namespace TordaNex.Controls.Common
{
	/// <summary>
	/// RectangleDragDeltaEventHandler.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">RectangleDragDeltaEventArgs.</param>
	public delegate void RectangleDragDeltaEventHandler(object sender, RectangleDragDeltaEventArgs e);
	
	/// <summary>
	/// RectangleDragStartedEventHandler.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">RectangleDragStartedEventArgs.</param>
	public delegate void RectangleDragStartedEventHandler(object sender, RectangleDragStartedEventArgs e);
	
	/// <summary>
	/// RectangleDragCompletedEventHandler.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">RectangleDragCompletedEventArgs.</param>
	public delegate void RectangleDragCompletedEventHandler(object sender, RectangleDragCompletedEventArgs e);
}
