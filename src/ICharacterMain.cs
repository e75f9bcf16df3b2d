using LANRIVEX.Units;

/// <summary>
/// @~Japanese
/// @brief キャラクターをメインとした表示をしているUIの共通インターフェイス
/// @~Japanese
/// </summary>
public interface ICharacterMain
{
	/// <summary>
	/// キャラクターをメインとした表示をするUIの更新用
	/// </summary>
	/// <param name="model">表示更新ネタ</param>
	void UpdateCharacterMain( PlayerModel model);
}
