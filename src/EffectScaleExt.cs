/// <summary>
/// Converts effect scale values to a short size code and reads a scale from a byte; both methods
/// log a warning and fall back to medium on unrecognised input.
/// </summary>
public static class EffectScaleExt {
	public static string ToShortCode( this EffectScale scale ) {
		switch( scale ) {
			case EffectScale.SCALE_XS: return "XS";
			case EffectScale.SCALE_S: return "S";
			case EffectScale.SCALE_M: return "M";
			case EffectScale.SCALE_L: return "L";
		}
		TriLogger.LogWarning( "effect scale out of range. scale:" + scale );
		return "M";
	}
	public static EffectScale FromByte( byte b ) {
		switch( b ) {
			// Byte 0 and byte 3 both give medium.
			case 0x00: return EffectScale.SCALE_M;
			case 0x01: return EffectScale.SCALE_XS;
			case 0x02: return EffectScale.SCALE_S;
			case 0x03: return EffectScale.SCALE_M;
			case 0x04: return EffectScale.SCALE_L;
		}
		TriLogger.LogWarning( "effect scale out of range. scale:" + b );
		return EffectScale.SCALE_M;
	}
}
