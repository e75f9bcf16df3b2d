// Stand-in for the game server's inventory, item, jewel and character endpoints: the player's items,
// jewels and stacked items, enhance, evolve, sell, guard, jewel equip/release/enhance/sell, the
// characters' equipment, leader change and equipment sets. A new player gets a starting kit; all
// of it lives in memory for the server's lifetime, one record per login code. Gold and stacked
// items are the ones area info reports (the player's Progress).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	/// <summary>An item the player owns; Sockets maps a socket (from 1) to the jewel in it.</summary>
	public class OwnedItem
	{
		public ulong Id;
		public int MasterItemId;
		public int Level = 1;
		public int Exp;
		public int SkillLevel = 1;
		public int Evolution;
		public bool Guard;
		public SortedDictionary<int, ulong> Sockets = new SortedDictionary<int, ulong>();
	}

	public class OwnedJewel
	{
		public ulong Id;
		public int MasterJewelId;
		public int Level = 1;
		public int Sub;
	}

	/// <summary>One piece worn: region and slot as the client numbers them, and the item.</summary>
	public class Worn
	{
		public int Region;
		public int Slot;
		public ulong ItemId;
	}

	public class OwnedCharacter
	{
		public int Id;
		public int ClassCode;
		public string Name;
		public List<Worn> Equipment = new List<Worn>();
	}

	class EquipmentSetRecord
	{
		public int CharacterId;
		public int GroupNumber;
		public string Name = string.Empty;
		public List<Worn> Equipment = new List<Worn>();
	}

	class Belongings
	{
		public ulong NextId = 1;
		public List<OwnedItem> Items = new List<OwnedItem>();
		public List<OwnedJewel> Jewels = new List<OwnedJewel>();
		public List<OwnedCharacter> Characters = new List<OwnedCharacter>();
		public List<EquipmentSetRecord> EquipmentSets = new List<EquipmentSetRecord>();
	}

	/// <summary>Stacked item id of the material every evolution takes, and how many.</summary>
	public const int EvolveMaterialId = 16220192;
	public const int EvolveMaterialCount = 2;

	/// <summary>Items (master id, level) each new player starts with; tests may change it before the first call.</summary>
	public readonly List<int[]> StartItems = new List<int[]>
	{
		new[] { 4096, 1 }, new[] { 8192, 1 }, new[] { 12288, 1 }, new[] { 16384, 30 }, new[] { 6819840, 1 }, new[] { 12058624, 1 },
	};
	/// <summary>
	/// What each class starts wearing (class code, weapon and body master ids): a character always
	/// wears a weapon in slot 1 and a body in slot 1.
	/// </summary>
	public readonly List<int[]> StartEquipment = new List<int[]>
	{
		new[] { 1, 20480, 6819840 }, new[] { 2, 2101248, 7868416 }, new[] { 3, 4198400, 8916992 },
	};
	/// <summary>The body region as the client's equipment regions count it (the weapon is 0, RegionWeapon).</summary>
	const int RegionBody = 2;
	/// <summary>Jewel master ids each new player starts with.</summary>
	public readonly List<int> StartJewels = new List<int> { 1, 2, 3 };
	public int StartGold = 100000;
	/// <summary>Stacked items (master id, count) each new player starts with; tests may add to it before the player's first call.</summary>
	public readonly List<int[]> StartStackedItems = new List<int[]>();

	readonly Dictionary<string, Belongings> m_belongings = new Dictionary<string, Belongings>();

	void AddItemHandlers()
	{
		Handle("inventory/items", request => new Dictionary<string, object> { { "items", PlayerBelongings(request).Items.Select(ItemMap).ToList() } });
		Handle("inventory/jewels", request => new Dictionary<string, object> { { "jewels", PlayerBelongings(request).Jewels.Select(JewelMap).ToList() } });
		Handle("inventory/stacked_items", StackedItems);
		Handle("item/enhance", ItemEnhance);
		Handle("item/evolve", ItemEvolve);
		Handle("item/sell", ItemSell);
		Handle("item/guard", ItemGuard);
		Handle("item/equip_jewel", ItemEquipJewel);
		Handle("item/release_jewel", ItemReleaseJewel);
		Handle("jewel/enhance", JewelEnhance);
		Handle("jewel/sell", JewelSell);
		Handle("character/list", request => new Dictionary<string, object> { { "characters", PlayerBelongings(request).Characters.Select(CharacterMap).ToList() } });
		Handle("character/equip", CharacterEquip);
		Handle("character/equip_all", CharacterEquipAll);
		Handle("character/change_leader", ChangeLeader);
		Handle("equipment_set/list", request => new Dictionary<string, object> { { "equipment_sets", PlayerBelongings(request).EquipmentSets.Select(EquipmentSetMap).ToList() } });
		Handle("equipment_set/register", EquipmentSetRegister);
		Handle("equipment_set/equip", EquipmentSetEquip);
		Handle("equipment_set/name", EquipmentSetName);
	}

	/// <summary>Test switch: the player's next call starts again from the starting kit and gold.</summary>
	public void RenewStartingKit(string loginCode)
	{
		lock (m_lock)
		{
			m_belongings.Remove(loginCode ?? string.Empty);
		}
	}

	Belongings PlayerBelongings(Request request)
	{
		return PlayerBelongings(request.Header("X-OSG-LOGIN-CODE") ?? string.Empty);
	}

	Belongings PlayerBelongings(string loginCode)
	{
		Belongings b;
		if (!m_belongings.TryGetValue(loginCode, out b))
		{
			b = new Belongings();
			foreach (int[] start in StartItems) b.Items.Add(new OwnedItem { Id = b.NextId++, MasterItemId = start[0], Level = start[1] });
			foreach (int master in StartJewels) b.Jewels.Add(new OwnedJewel { Id = b.NextId++, MasterJewelId = master });
			foreach (int[] start in StartEquipment)
			{
				var character = new OwnedCharacter { Id = start[0], ClassCode = start[0], Name = "chara" + start[0] };
				var weapon = new OwnedItem { Id = b.NextId++, MasterItemId = start[1] };
				var body = b.Items.FirstOrDefault(i => i.MasterItemId == start[2] && !IsEquipped(b, i.Id)) ?? new OwnedItem { Id = b.NextId++, MasterItemId = start[2] };
				b.Items.Add(weapon);
				if (!b.Items.Contains(body)) b.Items.Add(body);
				character.Equipment.Add(new Worn { Region = RegionWeapon, Slot = 1, ItemId = weapon.Id });
				character.Equipment.Add(new Worn { Region = RegionBody, Slot = 1, ItemId = body.Id });
				b.Characters.Add(character);
			}
			Progress p = PlayerProgress(loginCode);
			p.Gold = StartGold;
			p.StackedItems[EvolveMaterialId] = EvolveMaterialCount;
			foreach (int[] stacked in StartStackedItems) p.StackedItems[stacked[0]] = stacked[1];
			m_belongings[loginCode] = b;
		}
		return b;
	}

	static readonly Dictionary<string, List<Dictionary<string, string>>> s_tables = new Dictionary<string, List<Dictionary<string, string>>>();

	/// <summary>
	/// The rows of a table the client ships (Resources/Data/{path}.csv), each by its header's names;
	/// a first column headed "//" is "id", a header "//rarity" is "rarity".
	/// </summary>
	static List<Dictionary<string, string>> TableRows(string path)
	{
		lock (s_tables)
		{
			List<Dictionary<string, string>> rows;
			if (!s_tables.TryGetValue(path, out rows))
			{
				string[] lines = System.IO.File.ReadAllLines(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources/Data/" + path + ".csv"));
				string[] names = lines[0].Split(',').Select(n => n.TrimStart('/')).ToArray();
				if (names[0].Length == 0) names[0] = "id";
				rows = lines.Skip(1).Where(l => l.Length > 0 && !l.StartsWith("//")).Select(l => l.Split(','))
					.Select(cols => names.Zip(cols, (n, c) => new KeyValuePair<string, string>(n, c)).GroupBy(pair => pair.Key).ToDictionary(g => g.Key, g => g.First().Value)).ToList();
				s_tables[path] = rows;
			}
			return rows;
		}
	}

	/// <summary>The row of the table whose column (its id unless named) holds the value, or null.</summary>
	static Dictionary<string, string> TableRow(string path, int value, string column = "id")
	{
		return TableRows(path).FirstOrDefault(r => r.ContainsKey(column) && r[column] == value.ToString());
	}

	/// <summary>A number of a table row; 0 where there is no row.</summary>
	static int TableInt(Dictionary<string, string> row, string column)
	{
		return row == null ? 0 : int.Parse(row[column]);
	}

	/// <summary>An item's skill is its master's skill1, read from the item table the client ships.</summary>
	static int MasterSkillId(int masterItemId)
	{
		return TableInt(TableRow("Tables/itemdata", masterItemId), "skill1");
	}

	static Dictionary<string, object> ItemMap(OwnedItem item)
	{
		return new Dictionary<string, object>
		{
			{ "id", item.Id }, { "master_item_id", item.MasterItemId }, { "level", item.Level }, { "exp", item.Exp },
			{ "master_skill_id", MasterSkillId(item.MasterItemId) }, { "skill_level", item.SkillLevel }, { "evolution", item.Evolution }, { "guard", item.Guard },
			{ "normal_sockets", item.Sockets.Select(s => (object)new Dictionary<string, object> { { "jewel_id", s.Value }, { "slot", s.Key } }).ToList() },
			{ "random_sockets", new List<object>() },
			{ "created_at", 0 },
		};
	}

	static Dictionary<string, object> JewelMap(OwnedJewel jewel)
	{
		return new Dictionary<string, object> { { "id", jewel.Id }, { "master_jewel_id", jewel.MasterJewelId }, { "level", jewel.Level }, { "sub", jewel.Sub }, { "created_at", 0 } };
	}

	static List<object> EquipmentList(List<Worn> equipment)
	{
		return equipment.Select(e => (object)new Dictionary<string, object> { { "region", e.Region }, { "slot", e.Slot }, { "item_id", e.ItemId } }).ToList();
	}

	static Dictionary<string, object> CharacterMap(OwnedCharacter c)
	{
		return new Dictionary<string, object>
		{
			{ "id", c.Id }, { "name", c.Name }, { "class_code", c.ClassCode }, { "hair_code", 0 }, { "face_code", 0 },
			{ "equipment", EquipmentList(c.Equipment) },
		};
	}

	static Dictionary<string, object> EquipmentSetMap(EquipmentSetRecord set)
	{
		return new Dictionary<string, object>
		{
			{ "character_id", set.CharacterId }, { "group_number", set.GroupNumber }, { "name", set.Name }, { "equipment", EquipmentList(set.Equipment) },
		};
	}

	object StackedItems(Request request)
	{
		PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		var list = p.StackedItems.Select(s => (object)new Dictionary<string, object> { { "master_stacked_item_id", s.Key }, { "count", s.Value } }).ToList();
		return new Dictionary<string, object> { { "stacked_items", list } };
	}

	OwnedItem FindItem(Belongings b, ulong id, string error)
	{
		OwnedItem item = b.Items.FirstOrDefault(i => i.Id == id);
		if (item == null) throw new ApiError(ErrorCode(error), "item " + id + " not found");
		return item;
	}

	OwnedJewel FindJewel(Belongings b, ulong id)
	{
		OwnedJewel jewel = b.Jewels.FirstOrDefault(j => j.Id == id);
		if (jewel == null) throw new ApiError(ErrorCode("jewel_not_found"), "jewel " + id + " not found");
		return jewel;
	}

	static bool IsEquipped(Belongings b, ulong itemId)
	{
		return b.Characters.Any(c => c.Equipment.Any(e => e.ItemId == itemId));
	}

	void Pay(Progress p, int cost)
	{
		if (p.Gold < cost) throw new ApiError(ErrorCode("lack_of_gold"), "lack of gold");
		p.Gold -= cost;
	}

	/// <summary>Level cap of each evolution stage: 30, 50, 70, 90.</summary>
	static int LevelCap(OwnedItem item)
	{
		return 30 + 20 * item.Evolution;
	}

	static List<ulong> Ids(object value)
	{
		var ids = new List<ulong>();
		var list = value as System.Collections.IEnumerable;
		if (list != null && !(value is string))
		{
			foreach (object id in list) ids.Add(Convert.ToUInt64(id));
		}
		return ids;
	}

	static object Field(Request request, string key)
	{
		object value;
		return request.Body.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>
	/// Each material gives the exp the client's enhance screen counts (ItemInfoExtentions.GetExperience:
	/// its rarity's ratio in configparam, 61602 on or 61609 on for an enhancement material, grown 8%
	/// a level, half as much again for a material of the base's kind); a level takes its next_exp of
	/// itemexpdata, up to the cap of the item's evolution. Costs the base's level's cost (itemexpdata)
	/// per material, as the client prices it (ItemTaskUtils.CalcItemEnhancePrice); materials and their
	/// jewels are used up.
	/// </summary>
	object ItemEnhance(Request request)
	{
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		OwnedItem baseItem = FindItem(b, (ulong)request.Long("base_item_id"), "invalid_base_item");
		List<ulong> materialIds = Ids(Field(request, "material_item_ids"));
		if (materialIds.Count == 0) throw new ApiError(ErrorCode("invalid_material_item"), "no materials");
		if (materialIds.Contains(baseItem.Id)) throw new ApiError(ErrorCode("base_item_include_material_items"), "base item in materials");
		List<OwnedItem> materials = materialIds.Select(id => FindItem(b, id, "invalid_material_item")).ToList();
		if (materials.Any(m => IsEquipped(b, m.Id))) throw new ApiError(ErrorCode("material_items_include_equipping_item"), "equipped material");
		if (baseItem.Level >= LevelCap(baseItem)) throw new ApiError(ErrorCode("cannot_enhancable_for_max_level"), "max level");
		int rarity = TableInt(TableRow("Tables/itemdata", baseItem.MasterItemId), "rarity");
		Func<int, Dictionary<string, string>> expRow = level => TableRows("Tables/itemexpdata").FirstOrDefault(r => r["rarity"] == rarity.ToString() && r["level"] == level.ToString());
		int cost = TableInt(expRow(baseItem.Level), "cost") * materials.Count;
		Pay(p, cost);

		baseItem.Exp += materials.Sum(m => EnhanceExp(baseItem, m));
		while (baseItem.Level < LevelCap(baseItem) && expRow(baseItem.Level) != null && baseItem.Exp >= TableInt(expRow(baseItem.Level), "next_exp"))
		{
			baseItem.Exp -= TableInt(expRow(baseItem.Level), "next_exp");
			baseItem.Level++;
		}
		foreach (OwnedItem m in materials)
		{
			b.Items.Remove(m);
			b.Jewels.RemoveAll(j => m.Sockets.ContainsValue(j.Id));
		}
		return new Dictionary<string, object> { { "excellent", false }, { "item", ItemMap(baseItem) }, { "cost", cost }, { "gold", p.Gold } };
	}

	int EnhanceExp(OwnedItem baseItem, OwnedItem material)
	{
		Dictionary<string, string> master = TableRow("Tables/itemdata", material.MasterItemId);
		int rarity = TableInt(master, "rarity");
		bool enhancementMaterial = TableInt(master, "item_type") == int.Parse(Constant("item.main_category.enhancement_material"));
		double ratio = TableInt(TableRow("Tables/configparam", (enhancementMaterial ? 61609 : 61602) + Math.Min(rarity, 7) - 1), "value");
		double bonus = FakeItemType(baseItem.MasterItemId) == FakeItemType(material.MasterItemId) ? 1.5 : 1.0;
		return (int)Math.Floor((ratio + ratio * 0.08 * material.Level) * bonus);
	}

	/// <summary>The kind of an item as the client's Item.FakeItemType reads its id: the sub category, or an enhancement material's (23) model.</summary>
	static int FakeItemType(int masterItemId)
	{
		int sub = masterItemId >> 19;
		return sub == 23 ? (masterItemId >> 12) & 127 : sub;
	}

	/// <summary>
	/// An item at its cap moves to the next stage (up to four), for the evolve materials and 1000 gold
	/// times the stage times its rarity's ratio in configparam, as the client prices it
	/// (ItemInfoExtentions.CalcEvolvePrice): 61624 to 61627 for SR, L, LL and unknown, else 61623.
	/// </summary>
	object ItemEvolve(Request request)
	{
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		OwnedItem item = FindItem(b, (ulong)request.Long("item_id"), "item_not_found");
		if (item.Evolution >= 3) throw new ApiError(ErrorCode("not_exist_next_evolution_stage"), "no next stage");
		if (item.Level < LevelCap(item)) throw new ApiError(ErrorCode("cannot_evolve_for_not_max_level"), "not max level");
		int held;
		p.StackedItems.TryGetValue(EvolveMaterialId, out held);
		if (held < EvolveMaterialCount) throw new ApiError(ErrorCode("lack_of_materials"), "lack of materials");
		string rarity = TableRow("Tables/itemdata", item.MasterItemId)["rarity"];
		int ratioKey = 61624 + Array.FindIndex(new[] { "sr", "l", "ll", "unknown" }, grade => Constant("item.rarity." + grade) == rarity);
		int cost = 1000 * (item.Evolution + 1) * TableInt(TableRow("Tables/configparam", ratioKey), "value");
		Pay(p, cost);
		p.StackedItems[EvolveMaterialId] = held - EvolveMaterialCount;
		item.Evolution++;
		return new Dictionary<string, object> { { "cost", cost }, { "gold", p.Gold } };
	}

	/// <summary>Each item sold pays its cost (itemdata), as the sell screen shows it; equipped or guarded items cannot be sold.</summary>
	object ItemSell(Request request)
	{
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		List<ulong> ids = Ids(Field(request, "item_ids"));
		if (ids.Count == 0) throw new ApiError(ErrorCode("invalid_parameters"), "nothing to sell");
		List<OwnedItem> items = ids.Select(id => FindItem(b, id, "item_not_found")).ToList();
		if (items.Any(i => IsEquipped(b, i.Id) || i.Guard)) throw new ApiError(ErrorCode("invalid_parameters"), "equipped or guarded item");
		foreach (OwnedItem item in items)
		{
			p.Gold += TableInt(TableRow("Tables/itemdata", item.MasterItemId), "cost");
			b.Items.Remove(item);
			b.Jewels.RemoveAll(j => item.Sockets.ContainsValue(j.Id));
		}
		return new Dictionary<string, object> { { "gold", p.Gold } };
	}

	object ItemGuard(Request request)
	{
		Belongings b = PlayerBelongings(request);
		OwnedItem item = FindItem(b, (ulong)request.Long("item_id"), "item_not_found");
		object guarded = Field(request, "guarded");
		item.Guard = guarded != null && Convert.ToBoolean(guarded);
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// A jewel goes in its own socket (jewelitem's socket) of an equipment item; it leaves any item
	/// that held it and replaces what was in the socket.
	/// </summary>
	object ItemEquipJewel(Request request)
	{
		Belongings b = PlayerBelongings(request);
		OwnedItem item = FindItem(b, (ulong)request.Long("item_id"), "item_not_found");
		OwnedJewel jewel = FindJewel(b, (ulong)request.Long("jewel_id"));
		int socket = (int)request.Long("socket");
		Dictionary<string, string> master = TableRow("Tables/itemdata", item.MasterItemId);
		if (socket != TableInt(TableRow("Tables/jewelitem", jewel.MasterJewelId), "socket") || master == null
			|| TableInt(master, "item_type") > int.Parse(Constant("item.main_category.equipment"))) throw new ApiError(ErrorCode("invalid_jewel_socket"), "invalid socket");
		foreach (OwnedItem other in b.Items)
		{
			foreach (int s in other.Sockets.Where(x => x.Value == jewel.Id).Select(x => x.Key).ToList()) other.Sockets.Remove(s);
		}
		item.Sockets[socket] = jewel.Id;
		return new Dictionary<string, object> { { "item", ItemMap(item) } };
	}

	/// <summary>Taking a jewel out costs its rarity's jewel.releasing_cost constant; it goes back to the jewel inventory.</summary>
	object ItemReleaseJewel(Request request)
	{
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		OwnedItem item = FindItem(b, (ulong)request.Long("item_id"), "item_not_found");
		int socket = (int)request.Long("socket");
		if (!item.Sockets.ContainsKey(socket)) throw new ApiError(ErrorCode("invalid_jewel_socket"), "empty socket");
		string rarity = JewelRarity(FindJewel(b, item.Sockets[socket])).ToString();
		string grade = new[] { "n", "hn", "r", "sr", "l", "ll", "unknown" }.First(g => Constant("jewel.rarity." + g) == rarity);
		Pay(p, int.Parse(Constant("jewel.releasing_cost." + grade)));
		item.Sockets.Remove(socket);
		return new Dictionary<string, object> { { "item", ItemMap(item) }, { "gold", p.Gold } };
	}

	/// <summary>A level costs what jewelenhancementdata gives the jewel's rarity and level; level 15 is the top.</summary>
	object JewelEnhance(Request request)
	{
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		OwnedJewel jewel = FindJewel(b, (ulong)request.Long("jewel_id"));
		if (jewel.Level >= 15) throw new ApiError(ErrorCode("cannot_enhancable_for_max_level"), "max level");
		int cost = TableInt(TableRows("Tables/jewelenhancementdata").FirstOrDefault(r => r["rarity"] == JewelRarity(jewel).ToString() && r["level"] == jewel.Level.ToString()), "cost");
		Pay(p, cost);
		jewel.Level++;
		return new Dictionary<string, object> { { "result", true }, { "cost", cost }, { "gold", p.Gold } };
	}

	/// <summary>Each jewel pays its rarity's price in gemSellPriceLogicParams (0 past its end), as the client shows it; a jewel in a socket cannot be sold.</summary>
	object JewelSell(Request request)
	{
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		List<ulong> ids = Ids(Field(request, "jewel_ids"));
		if (ids.Count == 0) throw new ApiError(ErrorCode("invalid_parameters"), "nothing to sell");
		List<OwnedJewel> jewels = ids.Select(id => FindJewel(b, id)).ToList();
		if (jewels.Any(j => b.Items.Any(i => i.Sockets.ContainsValue(j.Id)))) throw new ApiError(ErrorCode("equipped_jewel"), "equipped jewel");
		string json = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources/Logic/gemSellPriceLogicParams.json"));
		int[] prices = System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("rarity_prices").EnumerateArray().Select(price => int.Parse(price.GetString())).ToArray();
		foreach (OwnedJewel jewel in jewels)
		{
			p.Gold += JewelRarity(jewel) < prices.Length ? prices[JewelRarity(jewel)] : 0;
			b.Jewels.Remove(jewel);
		}
		return new Dictionary<string, object> { { "gold", p.Gold } };
	}

	static int JewelRarity(OwnedJewel jewel)
	{
		return TableInt(TableRow("Tables/jewelitem", jewel.MasterJewelId), "rarity");
	}

	/// <summary>Reads "equipment" entries of a request map into the worn list; every item must be owned.</summary>
	List<Worn> ReadEquipment(Belongings b, object value)
	{
		var equipment = new List<Worn>();
		var list = value as System.Collections.IEnumerable;
		if (list == null) return equipment;
		foreach (object entry in list)
		{
			var map = entry as System.Collections.IDictionary;
			if (map == null) continue;
			ulong itemId = Convert.ToUInt64(map["item_id"]);
			if (itemId != 0) FindItem(b, itemId, "item_not_found");
			equipment.Add(new Worn { Region = Convert.ToInt32(map["region"]), Slot = Convert.ToInt32(map["slot"]), ItemId = itemId });
		}
		return equipment;
	}

	void Equip(Belongings b, object characterEquipment)
	{
		var map = characterEquipment as System.Collections.IDictionary;
		if (map == null) throw new ApiError(ErrorCode("invalid_parameters"), "no character equipment");
		int characterId = Convert.ToInt32(map["character_id"]);
		OwnedCharacter c = b.Characters.FirstOrDefault(x => x.Id == characterId);
		if (c == null) throw new ApiError(ErrorCode("invalid_parameters"), "character not found");
		c.Equipment = ReadEquipment(b, map["equipment"]);
	}

	object CharacterEquip(Request request)
	{
		Equip(PlayerBelongings(request), Field(request, "character_equipment"));
		return new Dictionary<string, object>();
	}

	object CharacterEquipAll(Request request)
	{
		Belongings b = PlayerBelongings(request);
		var list = Field(request, "character_equipments") as System.Collections.IEnumerable;
		if (list != null)
		{
			foreach (object entry in list) Equip(b, entry);
		}
		return new Dictionary<string, object>();
	}

	/// <summary>The leader is the class of one of the player's characters; area info and the player's avatar show it.</summary>
	object ChangeLeader(Request request)
	{
		int job = (int)request.Long("job_code");
		if (!PlayerBelongings(request).Characters.Any(c => c.ClassCode == job)) throw new ApiError(ErrorCode("invalid_parameters"), "no character of the class");
		Me(request).JobCode = job;
		return new Dictionary<string, object>();
	}

	EquipmentSetRecord FindSet(Belongings b, Request request)
	{
		int characterId = (int)request.Long("character_id");
		int group = (int)request.Long("group_number");
		EquipmentSetRecord set = b.EquipmentSets.FirstOrDefault(s => s.CharacterId == characterId && s.GroupNumber == group);
		if (set == null)
		{
			set = new EquipmentSetRecord { CharacterId = characterId, GroupNumber = group };
			b.EquipmentSets.Add(set);
		}
		return set;
	}

	/// <summary>Stores what the character wears now as the set.</summary>
	object EquipmentSetRegister(Request request)
	{
		Belongings b = PlayerBelongings(request);
		EquipmentSetRecord set = FindSet(b, request);
		OwnedCharacter c = b.Characters.FirstOrDefault(x => x.Id == set.CharacterId);
		if (c == null) throw new ApiError(ErrorCode("invalid_parameters"), "character not found");
		set.Equipment = new List<Worn>(c.Equipment);
		return new Dictionary<string, object>();
	}

	/// <summary>The character puts on the set, leaving out pieces no longer owned.</summary>
	object EquipmentSetEquip(Request request)
	{
		Belongings b = PlayerBelongings(request);
		EquipmentSetRecord set = FindSet(b, request);
		OwnedCharacter c = b.Characters.FirstOrDefault(x => x.Id == set.CharacterId);
		if (c == null) throw new ApiError(ErrorCode("invalid_parameters"), "character not found");
		c.Equipment = set.Equipment.Where(e => b.Items.Any(i => i.Id == e.ItemId)).ToList();
		return new Dictionary<string, object> { { "character", CharacterMap(c) } };
	}

	object EquipmentSetName(Request request)
	{
		Belongings b = PlayerBelongings(request);
		FindSet(b, request).Name = request.String("name") ?? string.Empty;
		return new Dictionary<string, object>();
	}
}
