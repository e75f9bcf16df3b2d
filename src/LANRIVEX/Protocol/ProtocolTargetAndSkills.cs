/*
 * Groups one target-and-skill entry per lane, written and read in the order center, left, right
 * with no count, so the receiver must use the same order.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
	public class ProtocolTargetAndSkills
	{
		public ProtocolTargetAndSkill center;
		public ProtocolTargetAndSkill left;
		public ProtocolTargetAndSkill right;
		public ProtocolTargetAndSkills()
		{
			// Pre-created so Pack can run before any Unpack.
			this.center = new ProtocolTargetAndSkill();
			this.left = new ProtocolTargetAndSkill();
			this.right = new ProtocolTargetAndSkill();
		}
		public void Pack(BinaryPacker pack)
		{
			this.center.Pack(pack);
			this.left.Pack(pack);
			this.right.Pack(pack);
		}
		public void Unpack(BinaryUnpacker unpack)
		{
			this.center = new ProtocolTargetAndSkill();
			this.center.Unpack(unpack);
			this.left = new ProtocolTargetAndSkill();
			this.left.Unpack(unpack);
			this.right = new ProtocolTargetAndSkill();
			this.right.Unpack(unpack);
		}
	}
}
