/*
 * Holds one battle result message: per-position skill commands, PrivaVan combo effects, a cancel
 * byte, boss commands with optional charge and tier skills, boss counters, damage over time,
 * guards, shield events, zako passive skills and a faint damage value. Unpack reads these in a
 * fixed order through private helpers. Most of those helpers share one layout: an entry count,
 * then for each entry a position byte, an item count and the items. Pack writes the same fields in
 * that same order, so the two must change together. ToString renders part of the data for logging.
 */
using System.Text;
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
	/// <summary>
	/// 戦闘データ
	/// </summary>
	public class ProtocolDamageInfo
	{
		// コマンド
		public Dictionary<byte, List<ProtocolSkillDamage>> commands ;

		// トリリンクアクティブスキルが二人とも打てるときの演出
		public Dictionary<byte, ProtocolEffectDamage> privavanCombo ;

		// 強制キャンセル
		public byte cancel ;

		// ボススキル
		public Dictionary<byte, ProtocolSkillDamage> bossCommands ;

		// ボスチャージタメスキル
		public ProtocolSkillDamage bossChargeCommand;

		// ボス連携技
		public ProtocolSkillDamage bossTierCommand;

		// カウンタースキル
		public Dictionary<byte, List<ProtocolSkillDamage>> bossCounterCommands ;

		// 継続ダメージ
		public Dictionary<byte, List<ProtocolDotAndHotDamage>> dotAndHotDamages ;

		// ガード
		public Dictionary<byte, List<ProtocolGuardDamage>> guardDamages ;

		// シールド
		public Dictionary<byte, List<ProtocolShieldEnd>> shieldEnds ;
		/// <summary>
		/// Like shieldEnds, these four map a position byte to that position's shield events in wire
		/// order.
		/// </summary>
		public Dictionary<byte, List<ProtocolShieldCounter>> shieldCounters ;
		public Dictionary<byte, List<ProtocolShieldHeal>> shieldHeals ;
		public Dictionary<byte, List<ProtocolShieldRebirth>> shieldRebirths ;
		public Dictionary<byte, List<ProtocolShieldStun>> shieldStuns ;
		/// <summary>
		/// 弱キャラのパッシブスキルデータ
		/// キー：陣地情報(味方が４、味方が12、敵が４、敵が12)
		/// </summary>
		public Dictionary<byte, List<ProtocolSkillDamage>> zakoCommands;

		// 滅亡ボールダメージ
		public uint faintDamage ;

		// コンストラクタ
		public ProtocolDamageInfo(){}

		// UNPACK
		public void Unpack( BinaryUnpacker unpack )
		{
			// The order of these calls is the wire order; moving any of them misreads every field
			// after it.
			UnpackCommands( unpack ) ;

			// Privavan combo entries follow the command block directly, one effect per position.
			UnpackPrivavanCombo( unpack ) ;

			// コマンドキャンセル
			cancel = unpack.GetU8() ;

			// UnpackBossCommands also consumes the charge and tier flags, so it must run before
			// UnpackBossCounterCommands.
			UnpackBossCommands( unpack ) ;
			UnpackBossCounterCommands( unpack ) ;

			UnpackDotAndHots( unpack ) ;

			UnpackGuardDamages( unpack ) ;

			UnpackShieldEnds( unpack ) ;
			// Shield ends come before the four other shield lists, matching Pack.
			UnpackShields( unpack ) ;
			UnpackZakoCommands( unpack );
			// 強制滅亡ダメージ
			faintDamage = unpack.GetU32() ;
		}
		/// <summary>
		/// Every dictionary is read here, so all of them must be set first. Counts are cast to
		/// ushort and must stay at or below 65535.
		/// </summary>
		public void Pack( BinaryPacker pack )
		{
			PackDictionary( pack, commands, damage => damage.Pack( pack ) ) ;
			// privavanCombo and bossCommands hold one item per key, so they write a single count
			// rather than PackDictionary's per-key item counts.
			pack.PackVVal( (ushort)privavanCombo.Count ) ;
			foreach( var pair in privavanCombo )
			{
				pack.PackU8( pair.Key ) ;
				pair.Value.Pack( pack ) ;
			}
			pack.PackU8( cancel ) ;
			pack.PackVVal( (ushort)bossCommands.Count ) ;
			foreach( var pair in bossCommands )
			{
				pack.PackU8( pair.Key ) ;
				pair.Value.Pack( pack ) ;
			}
			// A bool flag precedes each optional boss skill, so Unpack can tell a present skill
			// from null.
			pack.PackBool( bossChargeCommand != null ) ;
			if( bossChargeCommand != null ) bossChargeCommand.Pack( pack ) ;
			pack.PackBool( bossTierCommand != null ) ;
			if( bossTierCommand != null ) bossTierCommand.Pack( pack ) ;
			PackDictionary( pack, bossCounterCommands, damage => damage.Pack( pack ) ) ;
			PackDictionary( pack, dotAndHotDamages, damage => damage.Pack( pack ) ) ;
			PackDictionary( pack, guardDamages, damage => damage.Pack( pack ) ) ;
			PackDictionary( pack, shieldEnds, shield => shield.Pack( pack ) ) ;
			PackDictionary( pack, shieldCounters, shield => shield.Pack( pack ) ) ;
			PackDictionary( pack, shieldHeals, shield => shield.Pack( pack ) ) ;
			PackDictionary( pack, shieldRebirths, shield => shield.Pack( pack ) ) ;
			PackDictionary( pack, shieldStuns, shield => shield.Pack( pack ) ) ;
			PackDictionary( pack, zakoCommands, damage => damage.Pack( pack ) ) ;
			// faintDamage closes the message as a 32-bit value, read last by Unpack.
			pack.PackU32( faintDamage ) ;
		}
		/// <summary>
		/// Writes the shared layout that UnpackDictionary and the list readers expect. Example:
		/// {4:[a,b]} becomes entry count 1, key 4, item count 2, then a and b.
		/// </summary>
		private void PackDictionary<T>( BinaryPacker pack, Dictionary<byte, List<T>> dict, System.Action<T> packItem )
		{
			pack.PackVVal( (ushort)dict.Count ) ;
			foreach( var pair in dict )
			{
				pack.PackU8( pair.Key ) ;
				pack.PackVVal( (ushort)pair.Value.Count ) ;
				foreach( T item in pair.Value )
				{
					packItem( item ) ;
				}
			}
		}

		// シールド
		private void UnpackShieldCounters( BinaryUnpacker unpack )
		{
			shieldCounters = new Dictionary<byte,List<ProtocolShieldCounter>>() ;
			// Each key rebuilds its list, so a key repeated on the wire keeps only its last list.
			ushort num = unpack.GetVVal() ;
			for( ushort i = 0 ; i < num ; ++i )
			{
				byte pos = unpack.GetU8() ;
				shieldCounters[pos]	= new List<ProtocolShieldCounter>() ;
				ushort dnum = unpack.GetVVal();
				for(ushort j = 0; j < dnum; ++j) {
					ProtocolShieldCounter psc = new ProtocolShieldCounter();
					psc.Unpack(unpack);
					shieldCounters[pos].Add(psc);
				}
			}
		}

		// シールド
		private void UnpackShieldHeals( BinaryUnpacker unpack )
		{
			shieldHeals = new Dictionary<byte,List<ProtocolShieldHeal>>() ;
			ushort num = unpack.GetVVal() ;
			for( ushort i = 0 ; i < num ; ++i )
			{
				byte pos = unpack.GetU8() ;
				shieldHeals[pos]	= new List<ProtocolShieldHeal>() ;
				ushort dnum = unpack.GetVVal();
				for(ushort j = 0; j < dnum; ++j) {
					ProtocolShieldHeal psh = new ProtocolShieldHeal();
					psh.Unpack(unpack);
					shieldHeals[pos].Add(psh);
				}
			}
		}


		private void UnpackShieldRebirths( BinaryUnpacker unpack )
		{
			shieldRebirths = new Dictionary<byte,List<ProtocolShieldRebirth>>() ;
			ushort num = unpack.GetVVal() ;
			for( ushort i = 0 ; i < num ; ++i )
			{
				byte pos = unpack.GetU8() ;
				shieldRebirths[pos]	= new List<ProtocolShieldRebirth>() ;
				ushort dnum = unpack.GetVVal();
				for(ushort j = 0; j < dnum; ++j) {
					ProtocolShieldRebirth psr = new ProtocolShieldRebirth();
					psr.Unpack(unpack);
					shieldRebirths[pos].Add(psr);
				}
			}
		}


		// シールド
		private void UnpackShieldStuns( BinaryUnpacker unpack )
		{
			shieldStuns = new Dictionary<byte,List<ProtocolShieldStun>>() ;
			ushort num = unpack.GetVVal() ;
			for( ushort i = 0 ; i < num ; ++i )
			{
				byte pos = unpack.GetU8() ;
				shieldStuns[pos]	= new List<ProtocolShieldStun>() ;

				ushort dnum = unpack.GetVVal();
				for(ushort j = 0; j < dnum; ++j) {
					ProtocolShieldStun pss = new ProtocolShieldStun();
					pss.Unpack(unpack);
					shieldStuns[pos].Add(pss);
				}
			}
		}


		/// <summary>
		/// Fixed order: counters, heals, rebirths, stuns, mirroring Pack.
		/// </summary>
		private void UnpackShields( BinaryUnpacker unpack )
		{
			UnpackShieldCounters( unpack ) ;
			UnpackShieldHeals( unpack ) ;
			UnpackShieldRebirths( unpack ) ;
			UnpackShieldStuns( unpack ) ;
		}

		// シールド
		private void UnpackShieldEnds( BinaryUnpacker unpack )
		{
			shieldEnds = new Dictionary<byte,List<ProtocolShieldEnd>>() ;
			// 連想配列の数リスト
			ushort num = unpack.GetVVal() ;
			for(ushort i = 0; i < num; ++i){
				// 位置
				byte pos = unpack.GetU8() ;
				// An item count of zero still leaves an empty list for that position.
				shieldEnds[pos]	= new List<ProtocolShieldEnd>() ;

				// 各Pos用のProtocolリスト
				ushort dnum = unpack.GetVVal();
				for(ushort j = 0; j < dnum; ++j) {
					ProtocolShieldEnd pse = new ProtocolShieldEnd();
					pse.Unpack(unpack);
					shieldEnds[pos].Add(pse);
				}
			}
		}


		private void UnpackGuardDamages( BinaryUnpacker unpack )
		{
			guardDamages = new Dictionary<byte,List<ProtocolGuardDamage>>() ;
			// The outer count goes into an int here, and it loops the same way as the ushort loops
			// of the shield readers.
			int num = unpack.GetVVal() ;
			for( int i = 0 ; i < num ; ++i )
			{
				byte pos = unpack.GetU8() ;
				guardDamages[pos]	= new List<ProtocolGuardDamage>() ;

				ushort dnum = unpack.GetVVal();
				for(ushort j = 0; j < dnum; ++j) {
					ProtocolGuardDamage pgd = new ProtocolGuardDamage();
					pgd.Unpack(unpack);
					guardDamages[pos].Add(pgd);
				}
			}
		}

		// UNPACK HOT
		private void UnpackDotAndHots( BinaryUnpacker unpack )
		{
			dotAndHotDamages = new Dictionary<byte,List<ProtocolDotAndHotDamage>>() ;
			// Counts down from the count it has read, so a count of zero reads no entries.
			for( int i = unpack.GetVVal() ; i > 0 ; --i )
			{
				byte position = unpack.GetU8() ;
				dotAndHotDamages[position] = new List<ProtocolDotAndHotDamage>();

				for( int j = unpack.GetVVal() ; j > 0 ; --j ){
					ProtocolDotAndHotDamage dst = new ProtocolDotAndHotDamage() ;
					dst.Unpack( unpack ) ; 
					dotAndHotDamages[position].Add(dst);
				}
			}
		}

		// ボスカウンター
		private void UnpackBossCounterCommands( BinaryUnpacker unpack )
		{
			bossCounterCommands = new Dictionary<byte,List<ProtocolSkillDamage>>() ;
			UnpackDictionary( unpack, bossCounterCommands ) ;
		}

		// ボスコマンド
		private void UnpackBossCommands( BinaryUnpacker unpack )
		{
			bossCommands = new Dictionary<byte,ProtocolSkillDamage>() ;
			for( int i = unpack.GetVVal() ; i > 0 ; --i )
			{
				byte position = unpack.GetU8() ;
				ProtocolSkillDamage dst = new ProtocolSkillDamage() ;
				dst.Unpack( unpack ) ;
				// Add throws on a repeated position, whereas the list readers overwrite it.
				bossCommands.Add( position, dst ) ;
			}

			// False leaves the field null rather than keeping a value from an earlier Unpack.
			if(unpack.GetBool()) {
				bossChargeCommand = new ProtocolSkillDamage();
				bossChargeCommand.Unpack(unpack);
			} else {
				bossChargeCommand = null;
			}

			if(unpack.GetBool() ){
				bossTierCommand = new ProtocolSkillDamage();
				bossTierCommand.Unpack(unpack);
			}else{
				bossTierCommand = null;
			}
		}

		// 共通アンパック
		private void UnpackDictionary(BinaryUnpacker unpack,Dictionary<byte,List<ProtocolSkillDamage>> dict)
		{
			// Shared by commands, boss counters and zako commands.
			for (int i = unpack.GetVVal(); i > 0; --i) {
				byte position = unpack.GetU8();
				dict[position] = new List<ProtocolSkillDamage>();

				int num = unpack.GetVVal();
				for( int j = 0 ; j < num ; ++j ){
					ProtocolSkillDamage dst = new ProtocolSkillDamage();
					dst.Unpack( unpack );
					dict[position].Add(dst);
				}
			}
		}

		// コマンド
		private void UnpackCommands( BinaryUnpacker unpack )
		{
			commands = new Dictionary<byte,List<ProtocolSkillDamage>>() ;
			UnpackDictionary( unpack, commands ) ;
		}

		// トリリンク発動時のコンボ演出
		private void UnpackPrivavanCombo( BinaryUnpacker unpack)
		{
			privavanCombo = new Dictionary<byte,ProtocolEffectDamage>();
			for(int i = unpack.GetVVal(); i > 0; --i ) {
				byte position = unpack.GetU8();
				ProtocolEffectDamage dst = new ProtocolEffectDamage();
				dst.Unpack(unpack);
				// Uses Add like bossCommands, so a duplicate position throws.
				privavanCombo.Add(position, dst);
			}
		}

		// 弱キャラのパッシブスキルアンパック
		private void UnpackZakoCommands( BinaryUnpacker unpack )
		{
			zakoCommands = new Dictionary<byte, List<ProtocolSkillDamage>>();
			UnpackDictionary(unpack, zakoCommands);
		}
	
		//------------------------------
		// 文字列表現
		//------------------------------
		public override string ToString()
		{
			// Assumes Unpack has run; commands, guardDamages, privavanCombo, bossCommands and
			// zakoCommands would be null otherwise and the loops would throw.
			StringBuilder sb = new StringBuilder() ;
			// For commands {4:[d]} the output starts "[ProtocolDamageInfo commands={4:{d,},".
			// Guard entries, combo effects, boss commands, the tier skill and zako commands
			// follow. Dot/hot, shield, cancel, charge and faint data are not shown.
			sb.Append("[ProtocolDamageInfo commands={") ;
			foreach( KeyValuePair<byte,List<ProtocolSkillDamage>> pair in commands )
			{
				sb.Append( pair.Key ) ;
				sb.Append(":{");
				foreach(ProtocolSkillDamage damage in pair.Value)
				{
					sb.Append( damage ) ;
					sb.Append(",") ;
				}
				sb.Append("},");
			}

			foreach(KeyValuePair< byte, List<ProtocolGuardDamage> > pair in guardDamages)
			{
				sb.Append("guard key=");
				sb.Append(pair.Key);
				foreach(ProtocolGuardDamage damage in pair.Value)
				{
					sb.Append(" damage=");
					sb.Append(damage.ToString());
				}
			}

			sb.Append("privavanCombo={");
			foreach(KeyValuePair<byte,ProtocolEffectDamage> pair in privavanCombo)
			{
				sb.Append(pair.Key);
				sb.Append(":{");
				sb.Append(pair.Value.ToString());
				sb.Append("},");
			}
			sb.Append("}]");
			sb.Append("boss commands=");
			// Boss entries print as key,value with no separator between entries.
			foreach( KeyValuePair<byte,ProtocolSkillDamage> cmd in bossCommands )
			{
				sb.Append( cmd.Key + "," + cmd.Value.ToString() );
			}
			if(bossTierCommand != null)
			{
				sb.Append( "boss tierskill=" );
				sb.Append( bossTierCommand.ToString() );
			}
			
			sb.Append( "zako commands={" ) ;
			foreach( KeyValuePair<byte,List<ProtocolSkillDamage>> pair in zakoCommands )
			{
				sb.Append( pair.Key ) ;
				sb.Append(":{");
				foreach(ProtocolSkillDamage damage in pair.Value)
				{
					sb.Append( damage ) ;
					sb.Append(",") ;
				}
				sb.Append("},");
			}
			sb.Append("}]");
			return sb.ToString() ;
		}
	}
}
