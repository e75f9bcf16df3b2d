/*
 * Turns one row of a byte-keyed table into center, left and right arrays of nine button bytes
 * each.
 */
namespace LANRIVEX.Tables {
	public class UITargetPattern {
		/// <summary>
		/// The number of entries per button array; the constructor reads three times this many
		/// columns.
		/// </summary>
		public const byte BUTTON_MAX = 9;
		public const byte ZAKO_BUTTON_START = 3;

		public UITargetPattern(ParamHolder<byte> table, byte id) {
			this.tier_id = id;

			// Column 0 is the key, so columns 1-9 fill center_button, 10-18 fill left_button and
			// 19-27 fill right_button, which means the loops must stay in this order.
			int column = 1;

			this.center_button = new byte[BUTTON_MAX];
			for(int i = 0; i < BUTTON_MAX; i++) {
				this.center_button[i] = table.Param<byte>(tier_id, column++);
			}

			this.left_button = new byte[BUTTON_MAX];
			for(int i = 0; i < BUTTON_MAX; i++) {
				this.left_button[i] = table.Param<byte>(tier_id, column++);
			}

			this.right_button = new byte[BUTTON_MAX];
			for(int i = 0; i < BUTTON_MAX; i++) {
				this.right_button[i] = table.Param<byte>(tier_id, column++);
			}
		}

		public byte tier_id { get; protected set; }
		public byte[] center_button { get; protected set; }
		public byte[] left_button { get; protected set; }
		public byte[] right_button { get; protected set; }

		public override string ToString() {
			return string.Format("[UITargetPatternTable: tier_id={0}, center_button={1}, left_button={2}, right_button={3}]",
				this.tier_id, 
				this.center_button.ToString(), 
				this.left_button.ToString(), 
				this.right_button.ToString());
		}
	}
}
