// Stand-in for the game server's draw, store, exchange and profile endpoints: the draws on offer
// and their pickups, a draw paid in free stones that adds the drawn items to the player's items,
// the stone products (listed and validated only: with the billing stand-in nothing is ever paid,
// so no product is delivered), the exchange lineups and an exchange paid in a stacked item, the
// stamina refill paid in free stones, the running campaigns, and the player's name, comment and
// profile. All of it lives in memory for the server's lifetime.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServer
{
	/// <summary>
	/// A draw on offer: its price in free stones, the master item ids it draws from and those it
	/// features (shown on the players' characters, so a featured draw needs them loaded).
	/// </summary>
	public class Gacha
	{
		public int Id;
		public int GachaType;
		public int ViewType;
		public int Price;
		public List<int> Pool = new List<int>();
		public List<int> Pickup = new List<int>();
	}

	/// <summary>A stone product of the platform store.</summary>
	public class StoneProduct
	{
		public string ProductCode;
		public int ProductVersion = 1;
		public string Name;
		public int StoreCategory;
		public int Price;
		public int Charged;
	}

	/// <summary>An exchange lineup: the item given (a master item id) for Cost of a stacked item.</summary>
	public class Lineup
	{
		public int LineupId;
		public int StoreCategory;
		public int MasterItemId;
		public int CurrencyId;
		public int Cost;
		public int Remaining = -1;
	}

	/// <summary>A campaign running on the server: its type (the server's campaign.* constants) and effect rate, on any day.</summary>
	public class Campaign
	{
		public int Id;
		public int Type;
		public int EffectRate;
	}

	/// <summary>The campaigns running now, each from an hour ago to a day ahead; none unless a test adds one.</summary>
	public readonly List<Campaign> Campaigns = new List<Campaign>();

	/// <summary>Draws, products and lineups on offer; tests may change them before the first call. A stone
	/// draw gives rare (R) items and up: the client plays no result for a lesser one.</summary>
	public readonly List<Gacha> Gachas = new List<Gacha>
	{
		new Gacha { Id = 1, GachaType = 1, ViewType = 1, Price = 5, Pool = { 4096, 16384 } },
	};
	public readonly List<StoneProduct> Products = new List<StoneProduct>
	{
		new StoneProduct { ProductCode = "stone_10", Name = "Stone x10", StoreCategory = 1, Price = 120, Charged = 10 },
		new StoneProduct { ProductCode = "stone_50", Name = "Stone x50", StoreCategory = 1, Price = 600, Charged = 50 },
	};
	public readonly List<Lineup> Lineups = new List<Lineup>
	{
		new Lineup { LineupId = 1, StoreCategory = 1, MasterItemId = 16384, CurrencyId = EvolveMaterialId, Cost = 1, Remaining = 1 },
	};

	readonly Dictionary<string, string> m_comments = new Dictionary<string, string>();
	readonly Random m_random = new Random();

	void AddStoreHandlers()
	{
		Handle("gacha/list", request => new Dictionary<string, object> { { "gachas", Gachas.Select(GachaMap).ToList() } });
		Handle("gacha/pickup", GachaPickup);
		Handle("gacha/lot", GachaLot);
		Handle("product/list", request => new Dictionary<string, object> { { "products", Products.Where(p => !request.Body.ContainsKey("store_category") || request.Body["store_category"] == null || p.StoreCategory == request.Long("store_category")).Select(ProductMap).ToList() } });
		Handle("product/validate", ProductValidate);
		Handle("exchange_store/lineups", request => new Dictionary<string, object> { { "exchange_store_lineups", Lineups.Where(l => !request.Body.ContainsKey("store_category") || request.Body["store_category"] == null || l.StoreCategory == request.Long("store_category")).Select(LineupMap).ToList() } });
		Handle("exchange_store/exchange", Exchange);
		Handle("stamina/heal", StaminaHeal);
		Handle("campaign/list", request => new Dictionary<string, object> { { "campaigns", Campaigns.Select(CampaignMap).ToList() } });
		Handle("user/name", request => { Me(request).Name = request.String("name"); return Empty(); });
		Handle("user/comment", request => { m_comments[Me(request).FriendCode] = request.String("comment"); return Empty(); });
		Handle("user/profile", UserProfile);
	}

	/// <summary>Test switch: gives the signed-up player with this friend code free stones.</summary>
	public void AddFreeStones(string friendCode, int count)
	{
		lock (m_lock) m_users.Values.First(u => u.FriendCode == friendCode).FreeStone += count;
	}

	/// <summary>The player's free stones, as the server keeps them.</summary>
	public int FreeStones(string friendCode)
	{
		lock (m_lock) return m_users.Values.First(u => u.FriendCode == friendCode).FreeStone;
	}

	/// <summary>The link token the player registered, as the server keeps it.</summary>
	public string LinkAuthTokenOf(string friendCode)
	{
		lock (m_lock) return m_users.Values.First(u => u.FriendCode == friendCode).LinkAuthToken;
	}

	/// <summary>The player's name and comment, as the server keeps them.</summary>
	public string[] Profile(string friendCode)
	{
		lock (m_lock)
		{
			string comment;
			m_comments.TryGetValue(friendCode, out comment);
			return new[] { PlayerOf(friendCode).Name, comment };
		}
	}

	Dictionary<string, object> GachaMap(Gacha g)
	{
		return new Dictionary<string, object>
		{
			{ "id", g.Id }, { "gacha_type", g.GachaType }, { "view_type", g.ViewType }, { "start_at", Now() - 3600 }, { "end_at", Now() + 86400 },
			{ "consume_item", MasterItem("stacked_item", int.Parse(Constant("stacked_item.master_id.free_stone")), g.Price) },
			{ "limit_type", int.Parse(Constant("store.limit_type.unlimited")) }, { "tab_code", "tab" + g.GachaType }, { "banner_code", "banner" + g.GachaType },
		};
	}

	object GachaPickup(Request request)
	{
		var items = Gachas.Where(g => g.GachaType == request.Long("gacha_type") && g.Pickup.Count > 0)
			.Select(g => (object)new Dictionary<string, object> { { "pickup_order", 1 }, { "job", 1 }, { "master_item_ids", g.Pickup.Cast<object>().ToList() } }).ToList();
		return new Dictionary<string, object> { { "pickup_items", items } };
	}

	static object CampaignMap(Campaign c)
	{
		return new Dictionary<string, object>
		{
			{ "id", c.Id }, { "type", c.Type }, { "start_at", Now() - 3600 }, { "end_at", Now() + 86400 }, { "day_of_weeks", new List<object>() },
			{ "effect_rate", c.EffectRate }, { "rate_numerator", null }, { "rate_denominator", null }, { "target_ids", null },
		};
	}

	/// <summary>
	/// Takes the draw's price per draw from the player's free stones and draws that many items from
	/// its pool, gacha.multiple_num items a draw for a 10x lineup (view type multiple10, which the
	/// client draws once).
	/// </summary>
	object GachaLot(Request request)
	{
		Gacha gacha = Gachas.FirstOrDefault(g => g.Id == request.Long("gacha_id"));
		int times = (int)request.Long("times");
		if (gacha == null || times <= 0) throw new ApiError(ErrorCode("invalid_parameters"), "no such draw");
		User user = SignedInUser(request);
		if (user.FreeStone < gacha.Price * times) throw new ApiError(ErrorCode("lack_of_stone"), "lack of stone");
		user.FreeStone -= gacha.Price * times;

		Belongings b = PlayerBelongings(request);
		var result = new List<object>();
		if (gacha.ViewType == int.Parse(Constant("gacha.view_type.multiple10"))) times *= int.Parse(Constant("gacha.multiple_num"));
		for (int i = 0; i < times; i++)
		{
			var item = new OwnedItem { Id = b.NextId++, MasterItemId = gacha.Pool[m_random.Next(gacha.Pool.Count)] };
			b.Items.Add(item);
			result.Add(AbstractItem(new List<object> { ItemMap(item) }, null));
		}
		return new Dictionary<string, object>
		{
			{ "gacha_lineup", GachaMap(gacha) },
			{ "currency_item", AbstractItem(new List<object>(), StackedItem(int.Parse(Constant("stacked_item.master_id.free_stone")), user.FreeStone)) },
			{ "stones", StonesMap(user) },
			{ "result", result },
		};
	}

	Dictionary<string, object> ProductMap(StoneProduct p)
	{
		return new Dictionary<string, object>
		{
			{ "product_code", p.ProductCode }, { "product_version", p.ProductVersion }, { "name", p.Name }, { "description", p.Name },
			{ "store_category", p.StoreCategory }, { "price", p.Price }, { "charged", p.Charged }, { "free", 0 }, { "bonus_items", new List<object>() },
			{ "icon_code", p.ProductCode }, { "icon_background", 1 },
			{ "limit_type", int.Parse(Constant("store.limit_type.unlimited")) }, { "limit_count", 0 }, { "remaining_count", 0 }, { "updated_at", 0 },
		};
	}

	/// <summary>A product is valid when its code is on offer at that version. Enums travel as their snake_case names.</summary>
	object ProductValidate(Request request)
	{
		bool found = Products.Any(p => p.ProductCode == request.String("product_code") && p.ProductVersion == request.Long("product_version"));
		return new Dictionary<string, object> { { "succeeded", found }, { "failure_type", found ? null : "product_not_found" } };
	}

	Dictionary<string, object> LineupMap(Lineup l)
	{
		return new Dictionary<string, object>
		{
			{ "lineup_id", l.LineupId }, { "store_category", l.StoreCategory },
			{ "item", MasterItem("item", l.MasterItemId, 1) },
			{ "currency_item", MasterItem("stacked_item", l.CurrencyId, l.Cost) },
			{ "limit_type", int.Parse(Constant(l.Remaining < 0 ? "store.limit_type.unlimited" : "store.limit_type.total")) },
			{ "limit_count", Math.Max(l.Remaining, 0) }, { "remaining_count", Math.Max(l.Remaining, 0) }, { "updated_at", 0 },
		};
	}

	/// <summary>Takes the lineup's cost from the player's stacked items and adds its item to the player's items.</summary>
	object Exchange(Request request)
	{
		Lineup lineup = Lineups.FirstOrDefault(l => l.LineupId == request.Long("lineup_id"));
		if (lineup == null) throw new ApiError(ErrorCode("invalid_parameters"), "no such lineup");
		if (lineup.Remaining == 0) throw new ApiError(ErrorCode("limit_exchange"), "sold out");
		Belongings b = PlayerBelongings(request);
		Progress p = PlayerProgress(request);
		int have;
		p.StackedItems.TryGetValue(lineup.CurrencyId, out have);
		if (have < lineup.Cost) throw new ApiError(ErrorCode("lack_of_amount"), "lack of amount");
		p.StackedItems[lineup.CurrencyId] = have - lineup.Cost;
		if (lineup.Remaining > 0) lineup.Remaining--;
		b.Items.Add(new OwnedItem { Id = b.NextId++, MasterItemId = lineup.MasterItemId });
		return new Dictionary<string, object>
		{
			{ "exchange_store_lineup", LineupMap(lineup) },
			{ "currency_item", AbstractItem(new List<object>(), StackedItem(lineup.CurrencyId, have - lineup.Cost)) },
			{ "stones", StonesMap(SignedInUser(request)) },
		};
	}

	/// <summary>
	/// The player's profile card from the player's state: level, the last stage cleared, guild, the
	/// characters with their attributes and equipment, the items and jewels they hold, the bags.
	/// </summary>
	object UserProfile(Request request)
	{
		Me(request);
		Player player = PlayerOf(request.String("friend_code"));
		string comment;
		m_comments.TryGetValue(player.FriendCode, out comment);
		string loginCode = m_users.Values.First(u => u.FriendCode == player.FriendCode).LoginCode;
		Belongings b = PlayerBelongings(loginCode);
		Progress p = PlayerProgress(loginCode);
		GuildRecord guild;
		m_guilds.TryGetValue(player.GuildId, out guild);
		return new Dictionary<string, object>
		{
			{ "login_code", string.Empty }, { "friend_code", player.FriendCode }, { "name", player.Name }, { "comment", comment ?? string.Empty },
			{ "last_master_stage_id", p.Stages.Where(s => s.Value > 0).Select(s => s.Key).DefaultIfEmpty(0).Max() },
			{ "level", p.Level }, { "guild_id", guild == null ? (object)null : guild.Id }, { "guild_name", guild == null ? null : guild.Name },
			{ "character_attribute_infos", b.Characters.Select(c => (object)new Dictionary<string, object> { { "character", CharacterMap(c) }, { "attribute_info", CharacterAttributes(p.Level, c.ClassCode) } }).ToList() },
			{ "items", b.Items.Select(ItemMap).ToList() },
			{ "jewels", b.Jewels.Select(JewelMap).ToList() },
			{ "bags", p.StackedItems.Select(s => (object)StackedItem(s.Key, s.Value)).ToList() },
		};
	}

	/// <summary>
	/// Refills the player's stamina to the maximum of the player's level (userbasedata) for the free
	/// stones the client's config asks (4098, the quest recovery stones).
	/// </summary>
	object StaminaHeal(Request request)
	{
		User user = SignedInUser(request);
		int cost = TableInt(TableRow("Tables/config", 4098), "value");
		if (user.FreeStone < cost) throw new ApiError(ErrorCode("lack_of_stone"), "lack of stone");
		user.FreeStone -= cost;
		Progress p = PlayerProgress(request);
		p.Stamina = TableInt(TableRow("Tables/userbasedata", p.Level), "max_stamina");
		return new Dictionary<string, object>
		{
			{ "stones", StonesMap(user) },
			{ "stamina", new Dictionary<string, object> { { "value", p.Stamina }, { "updated_at", Now() } } },
		};
	}

	/// <summary>The client's AbstractItem: items, jewels and at most one stacked item.</summary>
	static Dictionary<string, object> AbstractItem(List<object> items, Dictionary<string, object> stacked)
	{
		return new Dictionary<string, object> { { "items", items }, { "jewels", new List<object>() }, { "stacked_item", stacked } };
	}

	/// <summary>A master item named as the client's tables name it (an item by itemdata, a stacked item by etcitemdata), unnamed where they hold no row.</summary>
	static Dictionary<string, object> MasterItem(string itemType, int id, int count)
	{
		Dictionary<string, string> row = TableRow(itemType == "item" ? "Tables/itemdata" : "Tables/etcitemdata", id);
		string name = row == null ? string.Empty : row["name_str_id"];
		return new Dictionary<string, object> { { "item_type", itemType }, { "id", id }, { "count", count }, { "name", name } };
	}

	static Dictionary<string, object> StonesMap(User user)
	{
		return new Dictionary<string, object> { { "free_stone", user.FreeStone }, { "charged_stones", new List<object>() } };
	}
}
