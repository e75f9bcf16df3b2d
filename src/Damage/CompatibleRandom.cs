
/*
 * Static random helpers sharing one MersenneTwister. rand(min, max) scales rand(): with min 2, max
 * 6 and a draw of 0.5, it returns 4.
 */
namespace Damage
{
	[NotConvertRuby]
	public class CompatibleRandom
	{
		public CompatibleRandom ()
		{
		}

		static MersenneTwister generator = new MersenneTwister ();
		public static double rand( ){ 
			return generator.NextDouble();
		}

		public static int rand(int max){
			return generator.Next( 0, max);
		}

		public static double rand (double min, double max){
			return min + (max - min) * rand ();
		}
	}
}
