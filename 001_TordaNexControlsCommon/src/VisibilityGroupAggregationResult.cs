namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Aggregation result for VisibilityGroup.
	/// </summary>
	public enum VisibilityGroupAggregationResult
	{
		/// <summary>
		/// Not set.
		/// </summary>
		Unset = 0,

		/// <summary>
		/// All are invisible.
		/// </summary>
		Invisible,

		/// <summary>
		/// At least one visible.
		/// </summary>
		Visible
	}
}
