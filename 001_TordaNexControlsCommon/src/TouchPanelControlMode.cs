using TordaNex.Utilities.Localization;
namespace TordaNex.Controls.Common
{
	/// <summary>
	/// Érintőpanel mód kapcsoló állapota.
	/// </summary>
	[Localizable]
	public enum TouchPanelControlMode
	{
		/// <summary>
		/// Letiltva (ki van kapcsolva)
		/// </summary>
		[LocalizableEnumValue("Off", FullKey = "~~~Off")]
		Off = 0,
		/// <summary>
		/// Engedélyezve (be van kapcsolva).
		/// </summary>
		[LocalizableEnumValue("On", FullKey = "~~~On")]
		On = 1
	}
}
