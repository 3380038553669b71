namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Role to be associated with VisibilityGroup to be evaluated in case of visible member.
	/// </summary>
	public enum VisibilityGroupRole
	{
		/// <summary>
		/// Unset, actual role is taken from object, role must be set.
		/// </summary>
		Unset = 0,

		/// <summary>
		/// This member is invisible.
		/// </summary>
		Invisible,

		/// <summary>
		/// This member is visible and is the only visible one.
		/// </summary>
		OnlyVisible,

		/// <summary>
		/// This member is the first visible member.
		/// </summary>
		FirstVisible,

		/// <summary>
		/// This member is the last visible member.
		/// </summary>
		LastVisible,

		/// <summary>
		/// This member is in the middle visible member.
		/// </summary>
		MiddleVisible
	}
}
