/// <summary>
/// エフェクトの大きさ
/// </summary>
public enum EffectScale : byte
{
    SCALE_XS     = 1,
    SCALE_S      = 2,
    SCALE_M      = 3,
    SCALE_L      = 4,
    /// <summary>
    /// SCALE_NORMAL shares value 3 with SCALE_M, so once stored the two are equal and cannot be
    /// told apart.
    /// </summary>
    SCALE_NORMAL = 3,
}
