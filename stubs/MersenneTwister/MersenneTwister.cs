// Stand-in for the MersenneTwister random class (global namespace) that the battle code and
// Damage.CompatibleRandom call: the MT19937 generator itself is MathNet.Numerics'.

public class MersenneTwister
{
	readonly MathNet.Numerics.Random.MersenneTwister m_generator;

	public MersenneTwister() { m_generator = new MathNet.Numerics.Random.MersenneTwister(); }

	public MersenneTwister(int seed) { m_generator = new MathNet.Numerics.Random.MersenneTwister(seed); }

	/// <summary>From minValue up to but not including maxValue; minValue when maxValue is not above it (Next(0, 0) is 0).</summary>
	public int Next(int minValue, int maxValue) { return maxValue <= minValue ? minValue : m_generator.Next(minValue, maxValue); }

	/// <summary>From 0.0 up to but not including 1.0.</summary>
	public double NextDouble() { return m_generator.NextDouble(); }
}
