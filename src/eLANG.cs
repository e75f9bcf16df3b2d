/// <summary>
/// Language column of the strings table: column 1 holds the Japanese text.
/// </summary>
public enum eLANG : byte
{
    JAPANESE = 1,
}
