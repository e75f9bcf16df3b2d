using System.Collections.Generic;

namespace Damage
{
	/// <summary>
	/// Selector
	/// </summary>
	internal abstract class Selector
	{
		/// <summary>
		/// 存命かで絞り込む Option.
		/// </summary>
		public const byte FILTER_KEY_ALIVE = 1;

		/// <summary>
		/// 絞り込み対象のLocalNpcIdオプション
		/// </summary>
		public const byte FILTER_KEY_LOCAL_NPC_ID = 2;
		
		/// <summary>
		/// HP割合オプション
		/// </summary>
		public const byte FILTER_KEY_HP_RATIO = 3;

		/// <summary>
		/// Lane指定のOption.
		/// </summary>
		public const byte FILTER_KEY_LANE = 4;

		/// <summary>
		/// ClassCode指定のOption.
		/// </summary>
		public const byte FILTER_KEY_CLASS_CODE = 5;
		
		/// <summary>
		/// 守護Player、非守護Playerで絞り込むOption。
		/// </summary>
		public const byte FILTER_KEY_GUARDING = 6;
		
		/// <summary>
		/// 排除対象
		/// </summary>
		public const byte FILTER_KEY_EXCLUDE = 7;

		/// <summary>
		/// 到達Laneで絞り込む 1,2,3.
		/// </summary>
		public const byte FILTER_KEY_REACH_LANE = 8;
		
		/// <summary>
		/// Boss絞り込み
		/// </summary>
		public const byte FILTER_KEY_BOSS = 9;
		
		/// <summary>
		/// 対象絞り込み
		/// </summary>
		public const byte FILTER_KEY_TARGETABLE = 10;

		/// <summary>
		/// 取得済みリザーブ指定
		/// </summary>
		public const byte FILTER_KEY_RESERVES = 11;

		/// <summary>
		/// スタン優先
		/// </summary>
		public const byte FILTER_KEY_STUN = 12;
		
		/// <summary>
		/// Lesserで絞り込む Option.
		/// </summary>
		public const byte FILTER_KEY_LESSER = 13;
		
		/// <summary>
		/// Filter で使用するNpcIdはreservesは含まない
		/// </summary>
		public const byte FILTER_KEY_IGNORE_FILTER_RESERVES = 14;
		
		/// <summary>
		/// スタン優先フラグ
		/// </summary>
		protected bool priorStun;
		
		/// <summary>
		/// 予め決まっているターゲットのリスト
		/// </summary>
		protected List<UnitParameter> reserves;
		
		abstract public List<UnitParameter> Population();
		
		abstract public void InitializeReserves();

		public Selector(byte maxHit, IDictionary<byte, object> options)
		{
			MaxHit = maxHit;
			Options = options;
			// Stun priority is on whenever the key is present, whatever its value, even false.
			this.priorStun = options.ContainsKey(FILTER_KEY_STUN);
			this.reserves = new List<UnitParameter>();
		}
		
		public byte MaxHit { get; private set; }

		public IDictionary<byte, object> Options { get; private set; }
		
		/// <summary>
		/// 選択
		/// </summary>
		public IList<UnitParameter> Select()
		{
			// Reserves are rebuilt on every call and appended to the same list each time, so
			// calling Select again on one instance can pile up duplicate reserves.
			InitializeReserves();
			
			// reservesに固定されている人数を指定
			if (MaxHit == reserves.Count)
			{
				return this.reserves;
			}
			
			// 指定数 < reserve
			// reserveを無作為に指定数抽出
			if (MaxHit < reserves.Count)
			{
				// HpRatioの場合は上から
				if (Options.ContainsKey(FILTER_KEY_HP_RATIO))
				{
					// With the HP ratio option the lowest HP ratios are taken first, since Sort
					// orders ascending.
					return Sort(reserves).GetRange(0, MaxHit);
				}
				// Random removes what it picks from the list it is given, so reserves shrinks
				// here.
				return Random(this.reserves, MaxHit);
			}

			// Population作成
			List<UnitParameter>  selecteds = Population();

			// Filter
			foreach(var pair in Options)
			{
				// Filters run in the dictionary's enumeration order; each one narrows the output
				// of the one before.
				selecteds = Filter(selecteds, pair.Key, pair.Value);
			}
			
			// 指定数 < selecteds
			// selecteds を無作為抽出
			int num = MaxHit - reserves.Count;
			if (num < selecteds.Count)
			{
				if (Options.ContainsKey(FILTER_KEY_HP_RATIO))
				{
					selecteds = Sort(selecteds).GetRange(0, num);
				}
				else
				{
					selecteds = Random(selecteds, num);
				}
			}
			
			// Reserves always come last in the result. If fewer candidates than num survive
			// filtering, all of them are kept and the result is shorter than MaxHit.
			selecteds.AddRange(this.reserves);
			
			return selecteds;
		}
		
		/// <summary>
		/// HpRatioで昇順に並び替え
		/// 
		/// 挿入ソートで昇順に並べ替え
		/// 
		/// </summary>
		private List<UnitParameter> Sort(List<UnitParameter> targets)
		{
			// 挿入ソート
			var sorted = new List<UnitParameter>();
			// Insertion goes after every entry with an equal HP ratio, so ties keep their input
			// order. Cost is O(n^2), fine for small target lists.
			foreach(var target in targets)
			{
				int i = 0;
				foreach(var s in sorted)
				{
					// 挿入箇所見つけた
					if (s.HpRatio > target.HpRatio)
					{
						break;
					}
					i++;
				}
				sorted.Insert(i, target);
			}
			
			return sorted;
		}
		
		/// <summary>
		/// 複数ターゲットからランダムでtargetを指定数抽出する
		/// ※対象が返されると、対象から除外される。
		/// </summary>
		/// <param name="targets">Targets.</param>
		/// <param name="num">Number.</param>
		protected List<UnitParameter> Random(List<UnitParameter> targets, int num)
		{
			// num must not exceed targets.Count; otherwise the loop keeps drawing from an emptied
			// list.
			var selecteds = new List<UnitParameter>();

			while (selecteds.Count < num)
			{
				// ターゲットリストからランダムで一人抜き出す。
				UnitParameter j = targets[CompatibleRandom.rand(targets.Count)];

				// ターゲットの一人をセレクテッドリストに追加
				selecteds.Add(j);

				// ターゲットから除外
				targets.Remove(j);
			}

			return selecteds;
		}

		/// <summary>
		/// Filter
		/// </summary>
		/// <param name="targets"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected virtual List<UnitParameter> Filter(List<UnitParameter> targets, byte key, object value)
		{
			switch(key)
			{
			case FILTER_KEY_ALIVE:
				// An alive value of false selects the dead, so the key chooses between two
				// opposite filters rather than switching filtering off.
				return (!(bool)value) ? Dead(targets) : Alive(targets);
			case FILTER_KEY_LOCAL_NPC_ID:
				return LocalNpcId(targets, (byte)value);
			default:
				// Keys with no handler pass the list through unchanged, which lets subclasses add
				// keys.
				return targets;
			}
		}
		
		/// <summary>
		/// 存命対象絞り込み
		/// </summary>
		/// <param name="targets"></param>
		/// <returns></returns>
		private List<UnitParameter> Alive(List<UnitParameter> targets)
		{
			var selecteds = new List<UnitParameter>();
			foreach(var target in targets)
			{
				if (target.IsAlive())
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}
		
		/// <summary>
		/// 死亡者絞り込み
		/// </summary>
		/// <param name="targets"></param>
		/// <returns></returns>
		private List<UnitParameter> Dead(List<UnitParameter> targets)
		{
			var selecteds = new List<UnitParameter>();
			
			foreach(var target in targets)
			{
				if (target.IsDead())
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}

		/// <summary>
		/// LocalNpcId絞り込み
		/// </summary>
		/// <param name="targets"></param>
		/// <param name="localNpcId"></param>
		/// <returns></returns>
		private List<UnitParameter> LocalNpcId(List<UnitParameter> targets, byte localNpcId)
		{
			var selecteds = new List<UnitParameter>();
			foreach(var target in targets)
			{
				if (target.LocalNpcId == localNpcId)
				{
					selecteds.Add(target);
				}
			}
			
			return selecteds;
		}
	}
}
