/// <summary>
/// インターフェイス
/// </summary>
public interface IJewelBonus
{
    /// <summary>
    /// 会心のジュエルかどうか
    /// </summary>
    /// <returns>The critical.</returns>
    /// <param name="type">Jewel type.</param>
    bool Check( byte type );

    /// <summary>
    /// 会心のジュエルだった場合に、ボーナスステータスを計算する
    /// </summary>
    /// <returns>The bonus.</returns>
    /// <param name="status">More status.</param>
    /// <param name="info">Jewel info.</param>
    LANRIVEX.Tables.ItemBattleStatus CalcBonus( LANRIVEX.Tables.ItemBattleStatus status, JewelInfo info );

    /// <summary>
    /// 会心のジュエルだった場合に、ボーナスステータスを計算する
    /// </summary>
    /// <returns>The bonus.</returns>
    /// <param name="status">More status.</param>
    /// <param name="jewelType">Jewel type.</param>
    /// <param name="power">Power.</param>
    LANRIVEX.Tables.ItemBattleStatus CalcBonus( LANRIVEX.Tables.ItemBattleStatus status, byte jewelType, ushort power );
}
