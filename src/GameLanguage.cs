namespace Solvenex
{
	/// <summary>
	/// Saved settings and GameSettingUI's language index store the number: English 0, SimplifiedChinese
	/// 1. None is the "not yet known" value.
	/// </summary>
	public enum GameLanguage
	{
		English = 0,
		SimplifiedChinese = 1,
		None
	}
}
