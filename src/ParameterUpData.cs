/// <summary>
/// Pairs a parameter-up type with an unsigned 16-bit amount.
/// </summary>
public class ParameterUpData
{
	public ParameterUpData ()
	{
	}

	public ePARAM_UP_TYPE type{ get; set; }

	public ushort value{ get; set; }
}
