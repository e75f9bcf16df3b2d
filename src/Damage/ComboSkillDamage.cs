/*
 * Holds one combo skill hit, set once in the constructor, and flattens it for output as a
 * five-element list: caster id, damage, action count, boss body damage, options.
 */
using System.Collections;

namespace Damage
{
	public class ComboSkillDamage
	{
		public ComboSkillDamage(byte casterLocalNpcId,
			uint damage,
			byte actionCount,
			uint bossBodyDamage)
		{
			this.casterLocalNpcId = casterLocalNpcId;
			Damage = damage;
			this.actionCount = actionCount;
			this.bossBodyDamage = bossBodyDamage;
		}

		private static readonly ArrayList EMPTY_OPTIONS = new ArrayList(); 

		private readonly byte casterLocalNpcId;
		public uint Damage{ get; private set;}
		readonly byte actionCount;
		readonly uint bossBodyDamage;


		public ArrayList ToA()
		{
			var output = new ArrayList( );
			output.Add( casterLocalNpcId);
			output.Add( Damage);
			output.Add(actionCount);
			output.Add( bossBodyDamage);
			// The same static list instance goes into every output, so anything added to it
			// appears in all of them.
			output.Add( EMPTY_OPTIONS);
			return output;

		}




	}
}
