/*
 * Keeps a set of game-wide lookup values in static properties that start at their type defaults
 * and are filled at run time from key/value lists. The integer overload of Set walks
 * ConstantInteger entries, matches each dotted key against a fixed switch, narrows the value to
 * the property's declared width and stores it. The string overload does the same for
 * ConstantString entries. Each overload counts the entries it recognized and reports through
 * TriLogger.LogError when that tally differs from the number of keys it knows. Readers should run
 * after both Set calls, since until then numeric properties read 0 and string properties read
 * null.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using UnityEngine;

//---------------------------------------------------------
/// <summary>
/// Constants class.
/// </summary>
//---------------------------------------------------------
public class Constants {
    /// <summary>
    /// The three job values are bytes taken from the job.* keys. Every property here has a private
    /// setter, so within this class only the two Set overloads assign them. Because they are
    /// static, one copy is shared by every reader. A later Set call overwrites whatever an earlier
    /// call stored for the same key and leaves the rest untouched.
    /// </summary>
    public static byte JOB_KNIGHT { get; private set; }
    public static byte JOB_HEALER { get; private set; }
    public static byte JOB_HUNTER { get; private set; }
    /// <summary>
    /// The five region bytes come from region.weapon through region.assist. They are loaded
    /// independently of the *_REGION properties in the equipment and enhancement-material groups,
    /// which have keys of their own. A category's region therefore equals one of these only when
    /// the incoming list gives both keys the same number.
    /// </summary>
    public static byte REGION_WEAPON { get; private set; }
    public static byte REGION_HEAD { get; private set; }
    public static byte REGION_BODY { get; private set; }
    public static byte REGION_ACCESSORY { get; private set; }
    public static byte REGION_ASSIST { get; private set; }
    /// <summary>
    /// Stamina values are bytes, so the cast in Set keeps only the low 8 bits of a larger input. In
    /// the unchecked context C# uses by default, 300 is stored as 44 and 256 as 0.
    /// STAMINA_MAX_INITIAL_VALUE can therefore never exceed 255, whatever the list supplies.
    /// </summary>
    public static byte STAMINA_HEAL { get; private set; }
    public static byte STAMINA_INTERVAL { get; private set; }
    public static byte STAMINA_MAX_INITIAL_VALUE { get; private set; }
    /// <summary>
    /// The two member limits are bytes, while the two rate limits are ushort, range 0 to 65535. Set
    /// writes the upper and lower rate from separate keys and never compares them. Nothing in this
    /// class keeps the lower bound at or below the upper one; that depends entirely on the list
    /// passed in.
    /// </summary>
    public static byte ARENA_MATCHING_GROUP_MEMBER_LIMIT { get; private set; }
    public static byte ARENA_QUEUE_MEMBER_LIMIT { get; private set; }
    public static ushort ARENA_RATE_UPPER_LIMIT { get; private set; }
    public static ushort ARENA_RATE_LOWER_LIMIT { get; private set; }
    /// <summary>
    /// MESSAGE_MAXIMUM is a ushort. An unchecked cast of an input outside 0 to 65535 wraps around:
    /// -1 becomes 65535, and 70000 becomes 4464 (70000 minus 65536).
    /// </summary>
    public static ushort MESSAGE_MAXIMUM { get; private set; }
    /// <summary>
    /// Both inventory sizes are ushort values loaded from item.inventory.* keys. Set records them
    /// as given and does not relate the releasable size to the initial size.
    /// </summary>
    public static ushort ITEM_INVENTORY_INITIAL_SIZE { get; private set; }
    public static ushort ITEM_INVENTORY_RELEASABLE_SIZE { get; private set; }
    /// <summary>
    /// The seven item rarity bytes, including an unknown tier, come from item.rarity.* keys. Each
    /// key writes one property. Two tiers read equal only when the list gives them equal numbers,
    /// or when neither has been loaded yet and both still hold the default 0.
    /// </summary>
    public static byte ITEM_RARITY_N { get; private set; }
    public static byte ITEM_RARITY_HN { get; private set; }
    public static byte ITEM_RARITY_R { get; private set; }
    public static byte ITEM_RARITY_SR { get; private set; }
    public static byte ITEM_RARITY_L { get; private set; }
    public static byte ITEM_RARITY_LL { get; private set; }
    public static byte ITEM_RARITY_UNKNOWN { get; private set; }
    /// <summary>
    /// These two master IDs are uint, filled through a (uint) cast. Under the default unchecked
    /// conversion, an input of -1 is stored as 4294967295 rather than rejected.
    /// </summary>
    public static uint ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_N { get; private set; }
    public static uint ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_UNKNOWN_2 { get; private set; }
    /// <summary>
    /// The four main-category bytes come from item.main_category.* keys. They are separate from the
    /// finer equipment and enhancement-material category codes below, which have their own keys and
    /// values.
    /// </summary>
    public static byte ITEM_MAIN_CATEGORY_EQUIPMENT { get; private set; }
    public static byte ITEM_MAIN_CATEGORY_ENHANCEMENT_MATERIAL { get; private set; }
    public static byte ITEM_MAIN_CATEGORY_SALE_MATERIAL { get; private set; }
    public static byte ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL { get; private set; }
    /// <summary>
    /// Each weapon and armor kind has three bytes, CODE, JOB and REGION, each fed by its own
    /// item.equipment_category.&lt;kind&gt;.&lt;field&gt; key. The GRAET spelling in these names
    /// matches the graet_ spelling in the keys, so renaming one side without the other leaves the
    /// property unloaded and lowers the count checked at the end of Set.
    /// </summary>
    public static byte ITEM_EQUIPMENT_CATEGORY_SWORD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_SWORD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_SWORD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_STAFF_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_STAFF_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_STAFF_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_POLE_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_POLE_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_POLE_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_BOOK_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_BOOK_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_BOOK_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LUTE_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LUTE_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LUTE_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_BOW_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_BOW_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_BOW_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LANCE_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LANCE_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LANCE_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_AXE_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_AXE_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_AXE_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_JOB { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_REGION { get; private set; }
    /// <summary>
    /// The necklace, pierce and ring kinds have only CODE and REGION properties. The switch has no
    /// .job case for them, so an item.equipment_category.necklace.job entry would be ignored and
    /// not counted.
    /// </summary>
    public static byte ITEM_EQUIPMENT_CATEGORY_NECKLACE_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_NECKLACE_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_PIERCE_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_PIERCE_REGION { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_RING_CODE { get; private set; }
    public static byte ITEM_EQUIPMENT_CATEGORY_RING_REGION { get; private set; }
    /// <summary>
    /// These mirror the equipment categories under the item.enhancement_material_category prefix,
    /// with the same CODE, JOB and REGION split per kind. They are stored in separate properties,
    /// so a material's code matches the equipment code of the same kind only if the list assigns
    /// both keys the same number.
    /// </summary>
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_REGION { get; private set; }
    /// <summary>
    /// As with equipment, the three accessory material kinds carry CODE and REGION but no JOB
    /// value.
    /// </summary>
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_REGION { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_REGION { get; private set; }
    /// <summary>
    /// The per-job materials have CODE and JOB bytes but no REGION property and no matching .region
    /// key in the switch.
    /// </summary>
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_JOB { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_CODE { get; private set; }
    public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_JOB { get; private set; }
    /// <summary>
    /// Jewel rarities are seven bytes from jewel.rarity.* keys. They are distinct from
    /// ITEM_RARITY_* and STACKED_ITEM_RARITY_*, so comparing a jewel's rarity against an item
    /// rarity constant is correct only when the lists happen to use the same numbers.
    /// </summary>
    public static byte JEWEL_RARITY_N { get; private set; }
    public static byte JEWEL_RARITY_HN { get; private set; }
    public static byte JEWEL_RARITY_R { get; private set; }
    public static byte JEWEL_RARITY_SR { get; private set; }
    public static byte JEWEL_RARITY_L { get; private set; }
    public static byte JEWEL_RARITY_LL { get; private set; }
    public static byte JEWEL_RARITY_UNKNOWN { get; private set; }
    /// <summary>
    /// The releasing costs are int and are assigned from item.Value without a cast, so they keep
    /// the full int range, negatives included. Set pairs each cost with nothing;
    /// JEWEL_RELEASING_COST_R relates to JEWEL_RARITY_R only through the shared suffix in their
    /// names.
    /// </summary>
    public static int JEWEL_RELEASING_COST_N { get; private set; }
    public static int JEWEL_RELEASING_COST_HN { get; private set; }
    public static int JEWEL_RELEASING_COST_R { get; private set; }
    public static int JEWEL_RELEASING_COST_SR { get; private set; }
    public static int JEWEL_RELEASING_COST_L { get; private set; }
    public static int JEWEL_RELEASING_COST_LL { get; private set; }
    public static int JEWEL_RELEASING_COST_UNKNOWN { get; private set; }
    /// <summary>
    /// JEWEL_MAXIMUM is a ushort, so any limit above 65535 wraps under the unchecked cast in Set.
    /// For example, 65536 would be stored as 0.
    /// </summary>
    public static ushort JEWEL_MAXIMUM { get; private set; }
    /// <summary>
    /// Stacked items have six rarity bytes and, unlike items and jewels, no unknown tier. The
    /// switch has no stacked_item.rarity.unknown case.
    /// </summary>
    public static byte STACKED_ITEM_RARITY_N { get; private set; }
    public static byte STACKED_ITEM_RARITY_HN { get; private set; }
    public static byte STACKED_ITEM_RARITY_R { get; private set; }
    public static byte STACKED_ITEM_RARITY_SR { get; private set; }
    public static byte STACKED_ITEM_RARITY_L { get; private set; }
    public static byte STACKED_ITEM_RARITY_LL { get; private set; }
    /// <summary>
    /// The six stacked-item maxima are uint. Set casts each value and does not check any of them
    /// against the others, such as the gold cap against the general count cap. A negative input
    /// wraps to a value near 4294967295 under the default unchecked conversion.
    /// </summary>
    public static uint STACKED_ITEM_MAXIMUM_COUNT { get; private set; }
    public static uint STACKED_ITEM_MAXIMUM_STORE_POINT { get; private set; }
    public static uint STACKED_ITEM_MAXIMUM_GOLD { get; private set; }
    public static uint STACKED_ITEM_MAXIMUM_FREE_STONE { get; private set; }
    public static uint STACKED_ITEM_MAXIMUM_MONOLITH { get; private set; }
    public static uint STACKED_ITEM_MAXIMUM_EVOLUTION_MATERIAL { get; private set; }
    /// <summary>
    /// The nineteen stacked-item master IDs are uint values from stacked_item.master_id.* keys.
    /// They cover an invalid marker, gold, free stone, three store-point kinds, four monolith
    /// kinds, four tickets and five bags. Two of them are equal only when the list gives them the
    /// same number.
    /// </summary>
    public static uint STACKED_ITEM_MASTER_ID_INVALID { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_GOLD { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_FREE_STONE { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_HERO { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_PVP { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_MONOLITH_NORMAL { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_1 { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_2 { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_3 { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_TICKET_KNIGHT { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_TICKET_HEALER { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_TICKET_HUNTER { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_TICKET_MIX { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_BAG_WEAPON { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_BAG_BODY { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_BAG_HEAD { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_BAG_ACCESSORY { get; private set; }
    public static uint STACKED_ITEM_MASTER_ID_BAG_ASSIST { get; private set; }
    /// <summary>
    /// The twenty-five item-type bytes come from item_type.* keys. Those keys use an underscore, so
    /// they are a different family from the item.* keys above. Each type has its own value,
    /// separate from the equipment and enhancement-material category codes for the same kind.
    /// </summary>
    public static byte ITEM_TYPE_SWORD { get; private set; }
    public static byte ITEM_TYPE_GRAET_SWORD { get; private set; }
    public static byte ITEM_TYPE_GRAET_SHIELD { get; private set; }
    public static byte ITEM_TYPE_TWIN_SHIELD { get; private set; }
    public static byte ITEM_TYPE_STAFF { get; private set; }
    public static byte ITEM_TYPE_POLE { get; private set; }
    public static byte ITEM_TYPE_BOOK { get; private set; }
    public static byte ITEM_TYPE_LUTE { get; private set; }
    public static byte ITEM_TYPE_BOW { get; private set; }
    public static byte ITEM_TYPE_LANCE { get; private set; }
    public static byte ITEM_TYPE_AXE { get; private set; }
    public static byte ITEM_TYPE_TWIN_SWORD { get; private set; }
    public static byte ITEM_TYPE_HEAVY_HEAD { get; private set; }
    public static byte ITEM_TYPE_HEAVY_BODY { get; private set; }
    public static byte ITEM_TYPE_CLOTH_HEAD { get; private set; }
    public static byte ITEM_TYPE_CLOTH_BODY { get; private set; }
    public static byte ITEM_TYPE_LIGHT_HEAD { get; private set; }
    public static byte ITEM_TYPE_LIGHT_BODY { get; private set; }
    public static byte ITEM_TYPE_NECKLACE { get; private set; }
    public static byte ITEM_TYPE_PIERCE { get; private set; }
    public static byte ITEM_TYPE_RING { get; private set; }
    public static byte ITEM_TYPE_ENHANCE_MATERIAL { get; private set; }
    public static byte ITEM_TYPE_SKILL_MATERIAL { get; private set; }
    public static byte ITEM_TYPE_EVOLUTION_MATERIAL { get; private set; }
    public static byte ITEM_TYPE_FREE_CONSUMABLE { get; private set; }
    /// <summary>
    /// CHARGED_STONE_MAXIMUM is a uint, filled through the same narrowing cast as the stacked-item
    /// maxima.
    /// </summary>
    public static uint CHARGED_STONE_MAXIMUM { get; private set; }
    /// <summary>
    /// The three platform strings, together with the debug path, the abstract item types and
    /// VERSION, come only from the string overload of Set. They stay null until that overload has
    /// seen their keys, even after the integer overload has run.
    /// </summary>
    public static string PLATFORMS_IOS { get; private set; }
    public static string PLATFORMS_ANDROID { get; private set; }
    public static string PLATFORMS_UNKNOWN { get; private set; }
    /// <summary>
    /// The five default slot counts are bytes from equipment.default_region_slots.* keys. They are
    /// independent of the REGION_* values that name the regions themselves.
    /// </summary>
    public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_WEAPON { get; private set; }
    public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_HEAD { get; private set; }
    public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_BODY { get; private set; }
    public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_ACCESSORY { get; private set; }
    public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_ASSIST { get; private set; }
    /// <summary>
    /// USER_DEBUG_FUNCTION_TOGGLE_FILE_PATH holds whatever string arrives under
    /// user.debug_function.toggle_file_path. Set neither checks nor opens the path.
    /// </summary>
    public static string USER_DEBUG_FUNCTION_TOGGLE_FILE_PATH { get; private set; }
    /// <summary>
    /// These per-user guild limits are int and come from user.guild_membership_*.maximum keys. The
    /// similarly named GUILD_MEMBERSHIP_REQUEST_MAXIMUM and GUILD_MEMBERSHIP_INVITATION_MAXIMUM
    /// read different keys, guild.membership.*, so the two pairs can hold different numbers.
    /// </summary>
    public static int USER_GUILD_MEMBERSHIP_REQUEST_MAXIMUM { get; private set; }
    public static int USER_GUILD_MEMBERSHIP_INVITATION_MAXIMUM { get; private set; }
    /// <summary>
    /// TUTORIAL_MASTER_STAGE_ID is a ushort, so a stage ID above 65535 is wrapped by the cast
    /// rather than kept.
    /// </summary>
    public static ushort TUTORIAL_MASTER_STAGE_ID { get; private set; }
    /// <summary>
    /// FRIENDSHIP_MAXIMUM and BLOCKING_MAXIMUM are ushort limits, each read from its own key.
    /// </summary>
    public static ushort FRIENDSHIP_MAXIMUM { get; private set; }
    public static ushort BLOCKING_MAXIMUM { get; private set; }
    /// <summary>
    /// The twenty skill mark categories are bytes from skill.mark_category.* keys. Single-target
    /// and _ALL variants such as SLASH and SLASH_ALL are loaded separately, so the code does not
    /// derive one from the other.
    /// </summary>
    public static byte SKILL_MARK_CATEGORY_NONE { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SLASH { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SPEAR { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SMASH { get; private set; }
    public static byte SKILL_MARK_CATEGORY_HEAL { get; private set; }
    public static byte SKILL_MARK_CATEGORY_GUARD { get; private set; }
    public static byte SKILL_MARK_CATEGORY_ABNORMAL { get; private set; }
    public static byte SKILL_MARK_CATEGORY_BUFF { get; private set; }
    public static byte SKILL_MARK_CATEGORY_DEBUFF { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SHIELD { get; private set; }
    public static byte SKILL_MARK_CATEGORY_HEAL_OVER_TIME { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SLASH_ALL { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SPEAR_ALL { get; private set; }
    public static byte SKILL_MARK_CATEGORY_SMASH_ALL { get; private set; }
    public static byte SKILL_MARK_CATEGORY_REVIVAL { get; private set; }
    public static byte SKILL_MARK_CATEGORY_VAPORIZE { get; private set; }
    public static byte SKILL_MARK_CATEGORY_ATTACK_BUFF { get; private set; }
    public static byte SKILL_MARK_CATEGORY_RESET { get; private set; }
    public static byte SKILL_MARK_CATEGORY_DAMAGE_OVER_TIME { get; private set; }
    public static byte SKILL_MARK_CATEGORY_MONSTER_SKILL { get; private set; }
    /// <summary>
    /// The six skill target types are bytes from skill.target_type.* keys, loaded independently of
    /// the sub-types that follow.
    /// </summary>
    public static byte SKILL_TARGET_TYPE_NONE { get; private set; }
    public static byte SKILL_TARGET_TYPE_FRIEND_PARTY { get; private set; }
    public static byte SKILL_TARGET_TYPE_FRIEND_RAID { get; private set; }
    public static byte SKILL_TARGET_TYPE_ENEMY_PARTY { get; private set; }
    public static byte SKILL_TARGET_TYPE_ENEMY_RAID { get; private set; }
    public static byte SKILL_TARGET_TYPE_SINGLE { get; private set; }
    /// <summary>
    /// The nine target sub-types are bytes from skill.target_sub_type.* keys. KNIGHT, HEALER and
    /// HUNTER here are distinct properties from JOB_KNIGHT, JOB_HEALER and JOB_HUNTER and can hold
    /// different numbers.
    /// </summary>
    public static byte SKILL_TARGET_SUB_TYPE_RANDOM { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_SELF { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_KNIGHT { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_HEALER { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_HUNTER { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_HP_RATIO_MIN { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_DEAD { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_BOSS { get; private set; }
    public static byte SKILL_TARGET_SUB_TYPE_ZAKO { get; private set; }
    /// <summary>
    /// The five NPC type bytes come from npc_type.* keys, including NPC_TYPE_NONE, which is loaded
    /// like any other value rather than fixed at 0.
    /// </summary>
    public static byte NPC_TYPE_NONE { get; private set; }
    public static byte NPC_TYPE_BOSS_BODY { get; private set; }
    public static byte NPC_TYPE_BOSS_REGION { get; private set; }
    public static byte NPC_TYPE_LESSER_BODY { get; private set; }
    public static byte NPC_TYPE_BOSS_REGION_WITH_SPARE { get; private set; }
    /// <summary>
    /// The eight lane bytes are loaded one key each. Combined lanes such as LANE_CENTER_LEFT and
    /// LANE_LEFT_RIGHT are their own entries, not computed from the single lanes, so code that
    /// tests lane membership must use the stored combined values.
    /// </summary>
    public static byte LANE_NONE { get; private set; }
    public static byte LANE_CENTER { get; private set; }
    public static byte LANE_LEFT { get; private set; }
    public static byte LANE_RIGHT { get; private set; }
    public static byte LANE_WHOLE { get; private set; }
    public static byte LANE_CENTER_LEFT { get; private set; }
    public static byte LANE_CENTER_RIGHT { get; private set; }
    public static byte LANE_LEFT_RIGHT { get; private set; }
    /// <summary>
    /// The eighty-seven error codes are int and assigned without a cast, so they keep any value the
    /// list sends, including negatives. Set does not check them for uniqueness. If two keys carry
    /// the same number, both properties compare equal to it.
    /// </summary>
    public static int ERROR_CODE_UNDER_MAINTENANCE { get; private set; }
    public static int ERROR_CODE_INVALID_BASE_ITEM { get; private set; }
    public static int ERROR_CODE_INVALID_MATERIAL_ITEM { get; private set; }
    public static int ERROR_CODE_BASE_ITEM_INCLUDE_MATERIAL_ITEMS { get; private set; }
    public static int ERROR_CODE_MATERIAL_ITEMS_INCLUDE_EQUIPPING_ITEM { get; private set; }
    public static int ERROR_CODE_CANNOT_ENHANCABLE_FOR_MAX_LEVEL { get; private set; }
    public static int ERROR_CODE_LACK_OF_GOLD { get; private set; }
    public static int ERROR_CODE_JEWEL_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_ITEM_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_CANNOT_EVOLVE_FOR_NOT_MAX_LEVEL { get; private set; }
    public static int ERROR_CODE_LACK_OF_MATERIALS { get; private set; }
    public static int ERROR_CODE_NOT_EXIST_NEXT_EVOLUTION_STAGE { get; private set; }
    public static int ERROR_CODE_STAGE_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_CREATE_USER_FAILED { get; private set; }
    public static int ERROR_CODE_USER_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_AUTHENTICATE_FAILED { get; private set; }
    public static int ERROR_CODE_ROOM_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_ROOM_ALREADY_FINISHED { get; private set; }
    public static int ERROR_CODE_USER_NOT_MEMBER { get; private set; }
    public static int ERROR_CODE_BOSS_NOT_START { get; private set; }
    public static int ERROR_CODE_BATTLE_INFO_TIMEOUT { get; private set; }
    public static int ERROR_CODE_BATTLE_INFO_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_TURN_ALREADY_CHANGED { get; private set; }
    public static int ERROR_CODE_INVALID_PARAMETERS { get; private set; }
    public static int ERROR_CODE_TURN_END_TIMEOUT { get; private set; }
    public static int ERROR_CODE_SAVE_FAILURE { get; private set; }
    public static int ERROR_CODE_JOINABLE_GMSV_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_ALREADY_DISTRIBUTED { get; private set; }
    public static int ERROR_CODE_ROOM_NOT_FINISHED { get; private set; }
    public static int ERROR_CODE_INVALID_API { get; private set; }
    public static int ERROR_CODE_REWARD_NOT_RECEIVED { get; private set; }
    public static int ERROR_CODE_STAMINA_MAX { get; private set; }
    public static int ERROR_CODE_LACK_OF_STONE { get; private set; }
    public static int ERROR_CODE_LACK_OF_MONOLITH { get; private set; }
    public static int ERROR_CODE_INVENTORY_ITEM_FULL { get; private set; }
    public static int ERROR_CODE_LIMIT_EXCHANGE { get; private set; }
    public static int ERROR_CODE_COOL_TIME_NOT_PAST { get; private set; }
    public static int ERROR_CODE_LACK_OF_POINT { get; private set; }
    public static int ERROR_CODE_CANNOT_MOVE_ROOM { get; private set; }
    public static int ERROR_CODE_EQUIPPED_JEWEL { get; private set; }
    public static int ERROR_CODE_INVALID_JEWEL_SOCKET { get; private set; }
    public static int ERROR_CODE_ITEM_CANNOT_EQUIP_JEWEL { get; private set; }
    public static int ERROR_CODE_STAGE_NOT_ACTIVE { get; private set; }
    public static int ERROR_CODE_LACK_OF_STAMINA { get; private set; }
    public static int ERROR_CODE_CHANNEL_USER_FULL { get; private set; }
    public static int ERROR_CODE_LINK_ACCOUNT_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_DEVICE_UNKNOWN { get; private set; }
    public static int ERROR_CODE_USER_BANNED { get; private set; }
    public static int ERROR_CODE_USER_NOT_PROPER_TO_STAGE { get; private set; }
    public static int ERROR_CODE_RECOVERABLE_BATTLE_EXISTING { get; private set; }
    public static int ERROR_CODE_CONFIRM_TO_RESTORE { get; private set; }
    public static int ERROR_CODE_STACKED_ITEM_FULL { get; private set; }
    public static int ERROR_CODE_REWARD_NOT_FOUND { get; private set; }
    public static int ERROR_CODE_MISSION_NOT_ACTIVE { get; private set; }
    public static int ERROR_CODE_FEATURE_NOT_RELEASED { get; private set; }
    public static int ERROR_CODE_FOLLOWER_FRIENDSHIP_IS_FULL { get; private set; }
    public static int ERROR_CODE_MEMBERS_NOT_READY { get; private set; }
    public static int ERROR_CODE_ROOM_IS_FULL { get; private set; }
    public static int ERROR_CODE_INVALID_CONSTANTS_VERSION { get; private set; }
    public static int ERROR_CODE_BLOCKING_IS_FULL { get; private set; }
    public static int ERROR_CODE_ALREADY_GUILD_MEMBER { get; private set; }
    public static int ERROR_CODE_DUPLICATE_GUILD_NAME { get; private set; }
    public static int ERROR_CODE_NOT_GUILD_OWNER { get; private set; }
    public static int ERROR_CODE_GUILD_MEMBER_IS_FULL { get; private set; }
    public static int ERROR_CODE_GUILD_MEMBERSHIP_REQUEST_IS_FULL { get; private set; }
    public static int ERROR_CODE_USER_MEMBERSHIP_REQUEST_IS_FULL { get; private set; }
    public static int ERROR_CODE_GUILD_INITIATION_IS_DISABLED { get; private set; }
    public static int ERROR_CODE_GUILD_MEMBERSHIP_INVITATION_IS_FULL { get; private set; }
    public static int ERROR_CODE_USER_MEMBERSHIP_INVITATION_IS_FULL { get; private set; }
    public static int ERROR_CODE_NOT_GUILD_MEMBER { get; private set; }
    public static int ERROR_CODE_EXCEEDED_LIMIT_OF_DAY { get; private set; }
    public static int ERROR_CODE_FOLLOWEE_FRIENDSHIP_IS_FULL { get; private set; }
    public static int ERROR_CODE_ARENA_NOT_STARTED { get; private set; }
    public static int ERROR_CODE_RECOVERABLE_ARENA_EXISTING { get; private set; }
    public static int ERROR_CODE_QUEUE_IS_FULL { get; private set; }
    public static int ERROR_CODE_RELEASE_LIMIT_IS_MAXIMUM { get; private set; }
    public static int ERROR_CODE_LACK_OF_AMOUNT { get; private set; }
    public static int ERROR_CODE_LINEUP_IS_NOT_SELLING { get; private set; }
    public static int ERROR_CODE_REACHED_EXCHANGABLE_AMOUNT_LIMIT { get; private set; }
    public static int ERROR_CODE_REACHED_MESSAGE_CAPACITY { get; private set; }
    public static int ERROR_CODE_INVENTORY_JEWEL_FULL { get; private set; }
    public static int ERROR_CODE_ARENA_QUEUE_BROKEN { get; private set; }
    public static int ERROR_CODE_NOT_FOUND_FRIENDSHIP_ERROR { get; private set; }
    /// <summary>
    /// FOLLOWER_FRIEND_IS_FULL and FOLLOWEE_FRIEND_IS_FULL read keys of their own, separate from
    /// the two *_FRIENDSHIP_IS_FULL properties above. All four can therefore hold different
    /// numbers.
    /// </summary>
    public static int ERROR_CODE_FOLLOWER_FRIEND_IS_FULL { get; private set; }
    public static int ERROR_CODE_FOLLOWEE_FRIEND_IS_FULL { get; private set; }
    public static int ERROR_CODE_REACHED_LOTTABLE_LIMIT { get; private set; }
    public static int ERROR_CODE_INCLUDING_INVALID_CHARACTERS { get; private set; }
    /// <summary>
    /// The gacha count, the consumption kinds and the view types are bytes from gacha.* keys. The
    /// view types belong to gacha.view_type, which is separate from the gacha_type.* family that
    /// follows.
    /// </summary>
    public static byte GACHA_MULTIPLE_NUM { get; private set; }
    public static byte GACHA_CONSUME_MONOLITH { get; private set; }
    public static byte GACHA_CONSUME_STONE { get; private set; }
    public static byte GACHA_VIEW_TYPE_SINGLE { get; private set; }
    public static byte GACHA_VIEW_TYPE_MULTIPLE10 { get; private set; }
    public static byte GACHA_VIEW_TYPE_TICKET { get; private set; }
    /// <summary>
    /// The twelve gacha types are bytes from gacha_type.* keys, which use an underscore rather than
    /// the dotted gacha. prefix.
    /// </summary>
    public static byte GACHA_TYPE_NORMAL { get; private set; }
    public static byte GACHA_TYPE_MIX { get; private set; }
    public static byte GACHA_TYPE_KNIGHT { get; private set; }
    public static byte GACHA_TYPE_HEALER { get; private set; }
    public static byte GACHA_TYPE_HUNTER { get; private set; }
    public static byte GACHA_TYPE_CAMPAIGN_1 { get; private set; }
    public static byte GACHA_TYPE_CAMPAIGN_2 { get; private set; }
    public static byte GACHA_TYPE_CAMPAIGN_3 { get; private set; }
    public static byte GACHA_TYPE_EVENT_1 { get; private set; }
    public static byte GACHA_TYPE_EVENT_2 { get; private set; }
    public static byte GACHA_TYPE_EVENT_3 { get; private set; }
    public static byte GACHA_TYPE_TUTORIAL { get; private set; }
    /// <summary>
    /// The eleven drop categories are bytes. The gacha-related drop categories are loaded
    /// separately from the matching GACHA_TYPE_* values, so a gacha type and its drop category need
    /// not share a number.
    /// </summary>
    public static byte DROP_CATEGORY_STAGE_CLEAR { get; private set; }
    public static byte DROP_CATEGORY_REGION_DESTRUCTION { get; private set; }
    public static byte DROP_CATEGORY_GACHA_NORMAL { get; private set; }
    public static byte DROP_CATEGORY_GACHA_MIX { get; private set; }
    public static byte DROP_CATEGORY_GACHA_CAMPAIGN_1 { get; private set; }
    public static byte DROP_CATEGORY_GACHA_CAMPAIGN_2 { get; private set; }
    public static byte DROP_CATEGORY_GACHA_CAMPAIGN_3 { get; private set; }
    public static byte DROP_CATEGORY_GACHA_EVENT_1 { get; private set; }
    public static byte DROP_CATEGORY_GACHA_EVENT_2 { get; private set; }
    public static byte DROP_CATEGORY_GACHA_EVENT_3 { get; private set; }
    public static byte DROP_CATEGORY_GACHA_TUTORIAL { get; private set; }
    /// <summary>
    /// The chat user and ID limits are ushort, while CHAT_CHANNEL_PRIOR_CHANNEL_NUM is a byte, so
    /// an input over 255 for it wraps, for example 260 to 4.
    /// </summary>
    public static ushort CHAT_CHANNEL_USER_MAX { get; private set; }
    public static ushort CHAT_CHANNEL_ID_MAX { get; private set; }
    public static byte CHAT_CHANNEL_PRIOR_CHANNEL_NUM { get; private set; }
    /// <summary>
    /// The initial character group ID is stored as a byte, so this ID cannot exceed 255 once
    /// loaded.
    /// </summary>
    public static byte MASTER_PLAYER_PRESET_INITIAL_CHARACTER_GROUP_ID { get; private set; }
    /// <summary>
    /// ROOM_INVALID_ID is a uint, so an input of -1 becomes 4294967295. The other two room values
    /// are ushort and wrap above 65535.
    /// </summary>
    public static uint ROOM_INVALID_ID { get; private set; }
    public static ushort ROOM_MAX_PER_GMSV { get; private set; }
    public static ushort ROOM_VALID_PERIOD { get; private set; }
    /// <summary>
    /// The three store point categories are bytes. They are distinct from the uint
    /// STACKED_ITEM_MASTER_ID_STORE_POINT_* IDs of the same kinds, which come from other keys.
    /// </summary>
    public static byte STORE_POINT_CATEGORY_HERO { get; private set; }
    public static byte STORE_POINT_CATEGORY_GUILD { get; private set; }
    public static byte STORE_POINT_CATEGORY_PVP { get; private set; }
    /// <summary>
    /// TEAM_HISTORY_MAXIMUM is an int assigned without a cast, so it keeps the value exactly as it
    /// arrives.
    /// </summary>
    public static int TEAM_HISTORY_MAXIMUM { get; private set; }
    /// <summary>
    /// The guild limits are int. GUILD_JOINING_LIMIT_OF_DAY_MAXIMUM is read from
    /// guild.joining_limit_of_day.maximum, and Set does not relate it to the member or request
    /// limits.
    /// </summary>
    public static int GUILD_MEMBER_MAXIMUM { get; private set; }
    public static int GUILD_MEMBERSHIP_REQUEST_MAXIMUM { get; private set; }
    public static int GUILD_MEMBERSHIP_INVITATION_MAXIMUM { get; private set; }
    public static int GUILD_JOINING_LIMIT_OF_DAY_MAXIMUM { get; private set; }
    /// <summary>
    /// Both item limits are int values taken directly from item_limit.* keys.
    /// </summary>
    public static int ITEM_LIMIT_STONE_USED_QUANTITY { get; private set; }
    public static int ITEM_LIMIT_RELEASE_QUANTITY { get; private set; }
    /// <summary>
    /// The three abstract item type strings come from abstract_item.type.* keys through the string
    /// overload. Until it runs they are null, so comparing with them before loading matches only
    /// null.
    /// </summary>
    public static string ABSTRACT_ITEM_TYPE_ITEM { get; private set; }
    public static string ABSTRACT_ITEM_TYPE_STACKED_ITEM { get; private set; }
    public static string ABSTRACT_ITEM_TYPE_JEWEL { get; private set; }
    /// <summary>
    /// The four exchange store categories are int and read from store.exchange_store_category.*
    /// keys.
    /// </summary>
    public static int STORE_EXCHANGE_STORE_CATEGORY_SPECIAL { get; private set; }
    public static int STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY { get; private set; }
    public static int STORE_EXCHANGE_STORE_CATEGORY_ARENA { get; private set; }
    public static int STORE_EXCHANGE_STORE_CATEGORY_GUILD { get; private set; }
    /// <summary>
    /// The five store limit types are int, loaded one key each. UNLIMITED is a stored value like
    /// the others, not an absence of one.
    /// </summary>
    public static int STORE_LIMIT_TYPE_UNLIMITED { get; private set; }
    public static int STORE_LIMIT_TYPE_TOTAL { get; private set; }
    public static int STORE_LIMIT_TYPE_DAILY { get; private set; }
    public static int STORE_LIMIT_TYPE_WEEKLY { get; private set; }
    public static int STORE_LIMIT_TYPE_MONTHLY { get; private set; }
    /// <summary>
    /// The two ribbon values are int, read from store.ribbon.* keys.
    /// </summary>
    public static int STORE_RIBBON_NEW_RIBBON { get; private set; }
    public static int STORE_RIBBON_HOT_RIBBON { get; private set; }
    /// <summary>
    /// These store categories share the store. prefix with the exchange categories, but they read
    /// store.store_category.* keys and are stored separately.
    /// </summary>
    public static int STORE_STORE_CATEGORY_NO_BONUS { get; private set; }
    public static int STORE_STORE_CATEGORY_WITH_BONUS { get; private set; }
    public static int STORE_STORE_CATEGORY_LIMITED { get; private set; }
    /// <summary>
    /// The twenty-two mission reward types are bytes from master_mission.reward_type.* keys. Each
    /// is loaded on its own, so two reward types match only if the list gives them equal numbers.
    /// </summary>
    public static byte MASTER_MISSION_REWARD_TYPE_ITEM { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_STACKED_ITEM { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_STAGE_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_CHARACTER_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_GACHA_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_SHOP_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_MENU_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_MESSAGE_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_USER_DETAIL_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_COMMUNITY_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_LOBI_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_LOGIN_BONUS_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_HOME_VIEW_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_QUEST_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_GUILD_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_ARENA_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_BET_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_SUGGEST_OFF { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_SHUFFLE_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_CASS_RELEASE { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_AGREE_MODAL { get; private set; }
    public static byte MASTER_MISSION_REWARD_TYPE_AGREE_OR_DECLINE_MODAL { get; private set; }
    /// <summary>
    /// The two mission condition types come from four-part keys under
    /// master_mission.condition_type.instant_missions, and both are bytes.
    /// </summary>
    public static byte MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_STORE_REVIEW { get; private set; }
    public static byte MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_LOBI_ENTRY { get; private set; }
    /// <summary>
    /// The ten campaign values are bytes from campaign.* keys. Any discount or rate value above 255
    /// would wrap under the cast.
    /// </summary>
    public static byte CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT { get; private set; }
    public static byte CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT { get; private set; }
    public static byte CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT { get; private set; }
    public static byte CAMPAIGN_GAIN_EXP_UP { get; private set; }
    public static byte CAMPAIGN_GAIN_GOLD_UP { get; private set; }
    public static byte CAMPAIGN_GEM_ENHANCEMENT_RATE_UP { get; private set; }
    public static byte CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP { get; private set; }
    public static byte CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP { get; private set; }
    public static byte CAMPAIGN_SKILL_LEVEL_UP_RATE_UP { get; private set; }
    public static byte CAMPAIGN_STAMINA_COST_DISCOUNT { get; private set; }
    /// <summary>
    /// VERSION is the one string read from a key with no dot, plain "version". It stays null until
    /// the string overload has run.
    /// </summary>
    public static string VERSION { get; private set; }

    /// <summary>
    /// Reads each entry's Key and Value, dispatches on the key, counts a hit, then casts Value to
    /// the target property's type and stores it. A null list makes the foreach throw
    /// NullReferenceException before anything is stored. An empty list stores nothing, leaves count
    /// at 0 and triggers the error report at the end.
    /// </summary>
    public static void Set(List<ConstantInteger> constants) {
        // The counter is local, so every call tallies only its own list. Running Set twice with
        // two half lists gives two error reports, even if together they cover every key.
        var count = 0;

        // Entries are processed in list order. When a key appears more than once, each occurrence
        // overwrites the property, so the last one wins.
        foreach (var item in constants) {
            // The switch compares keys exactly and case-sensitively. There is no default branch,
            // so an unrecognized key, or a null one, is neither stored nor counted and does not
            // stop the loop.
            switch (item.Key) {
                // Every case pairs count++ with one assignment and a break. A new key must follow
                // the same pattern and raise the 468 in the final check, or every complete list
                // will be reported as invalid.
                case "job.knight":
                    count++;
                    // The (byte) cast keeps the low 8 bits under the default unchecked context: an
                    // input of 257 is stored as 1, and -1 as 255. In a checked build the same cast
                    // would throw OverflowException and end the loop.
                    JOB_KNIGHT = (byte)item.Value;
                    break;
                case "job.healer":
                    count++;
                    JOB_HEALER = (byte)item.Value;
                    break;
                case "job.hunter":
                    count++;
                    JOB_HUNTER = (byte)item.Value;
                    break;
                case "region.weapon":
                    count++;
                    REGION_WEAPON = (byte)item.Value;
                    break;
                case "region.head":
                    count++;
                    REGION_HEAD = (byte)item.Value;
                    break;
                case "region.body":
                    count++;
                    REGION_BODY = (byte)item.Value;
                    break;
                case "region.accessory":
                    count++;
                    REGION_ACCESSORY = (byte)item.Value;
                    break;
                case "region.assist":
                    count++;
                    REGION_ASSIST = (byte)item.Value;
                    break;
                case "stamina.heal":
                    count++;
                    STAMINA_HEAL = (byte)item.Value;
                    break;
                case "stamina.interval":
                    count++;
                    STAMINA_INTERVAL = (byte)item.Value;
                    break;
                case "stamina.max.initial_value":
                    count++;
                    STAMINA_MAX_INITIAL_VALUE = (byte)item.Value;
                    break;
                case "arena.matching_group.member_limit":
                    count++;
                    ARENA_MATCHING_GROUP_MEMBER_LIMIT = (byte)item.Value;
                    break;
                case "arena.queue.member_limit":
                    count++;
                    ARENA_QUEUE_MEMBER_LIMIT = (byte)item.Value;
                    break;
                case "arena.rate.upper_limit":
                    count++;
                    // The (ushort) cast keeps the low 16 bits unchecked. A rate of 70000 would be
                    // stored as 4464, and -5 as 65531.
                    ARENA_RATE_UPPER_LIMIT = (ushort)item.Value;
                    break;
                case "arena.rate.lower_limit":
                    count++;
                    ARENA_RATE_LOWER_LIMIT = (ushort)item.Value;
                    break;
                case "message.maximum":
                    count++;
                    MESSAGE_MAXIMUM = (ushort)item.Value;
                    break;
                case "item.inventory.initial_size":
                    count++;
                    ITEM_INVENTORY_INITIAL_SIZE = (ushort)item.Value;
                    break;
                case "item.inventory.releasable_size":
                    count++;
                    ITEM_INVENTORY_RELEASABLE_SIZE = (ushort)item.Value;
                    break;
                case "item.rarity.n":
                    count++;
                    ITEM_RARITY_N = (byte)item.Value;
                    break;
                case "item.rarity.hn":
                    count++;
                    ITEM_RARITY_HN = (byte)item.Value;
                    break;
                case "item.rarity.r":
                    count++;
                    ITEM_RARITY_R = (byte)item.Value;
                    break;
                case "item.rarity.sr":
                    count++;
                    ITEM_RARITY_SR = (byte)item.Value;
                    break;
                case "item.rarity.l":
                    count++;
                    ITEM_RARITY_L = (byte)item.Value;
                    break;
                case "item.rarity.ll":
                    count++;
                    ITEM_RARITY_LL = (byte)item.Value;
                    break;
                case "item.rarity.unknown":
                    count++;
                    ITEM_RARITY_UNKNOWN = (byte)item.Value;
                    break;
                case "item.master_id.skill_level_up_material_n":
                    count++;
                    // The (uint) cast reinterprets negative inputs unchecked, so -1 becomes
                    // 4294967295, while non-negative int values pass through unchanged.
                    ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_N = (uint)item.Value;
                    break;
                case "item.master_id.skill_level_up_material_unknown_2":
                    count++;
                    ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_UNKNOWN_2 = (uint)item.Value;
                    break;
                case "item.main_category.equipment":
                    count++;
                    ITEM_MAIN_CATEGORY_EQUIPMENT = (byte)item.Value;
                    break;
                case "item.main_category.enhancement_material":
                    count++;
                    ITEM_MAIN_CATEGORY_ENHANCEMENT_MATERIAL = (byte)item.Value;
                    break;
                case "item.main_category.sale_material":
                    count++;
                    ITEM_MAIN_CATEGORY_SALE_MATERIAL = (byte)item.Value;
                    break;
                case "item.main_category.skill_level_up_material":
                    count++;
                    ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL = (byte)item.Value;
                    break;
                // Each equipment kind uses three consecutive cases ending in .code, .job and
                // .region. Removing one of them drops the count by one and causes the mismatch
                // report on every otherwise complete list.
                case "item.equipment_category.sword.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_SWORD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.sword.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_SWORD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.sword.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_SWORD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.graet_sword.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.graet_sword.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.graet_sword.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.graet_shield.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.graet_shield.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.graet_shield.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.twin_shield.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.twin_shield.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.twin_shield.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.staff.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_STAFF_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.staff.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_STAFF_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.staff.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_STAFF_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.pole.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_POLE_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.pole.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_POLE_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.pole.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_POLE_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.book.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_BOOK_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.book.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_BOOK_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.book.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_BOOK_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.lute.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LUTE_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.lute.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LUTE_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.lute.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LUTE_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.bow.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_BOW_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.bow.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_BOW_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.bow.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_BOW_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.lance.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LANCE_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.lance.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LANCE_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.lance.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LANCE_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.axe.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_AXE_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.axe.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_AXE_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.axe.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_AXE_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.twin_sword.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.twin_sword.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.twin_sword.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.heavy_head.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.heavy_head.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.heavy_head.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.heavy_body.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.heavy_body.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.heavy_body.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.cloth_head.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.cloth_head.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.cloth_head.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.cloth_body.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.cloth_body.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.cloth_body.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.light_head.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.light_head.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.light_head.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.light_body.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.light_body.job":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_JOB = (byte)item.Value;
                    break;
                case "item.equipment_category.light_body.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_REGION = (byte)item.Value;
                    break;
                // For necklace, pierce and ring the switch has only .code and .region cases,
                // matching the two properties each of them owns.
                case "item.equipment_category.necklace.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_NECKLACE_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.necklace.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_NECKLACE_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.pierce.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_PIERCE_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.pierce.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_PIERCE_REGION = (byte)item.Value;
                    break;
                case "item.equipment_category.ring.code":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_RING_CODE = (byte)item.Value;
                    break;
                case "item.equipment_category.ring.region":
                    count++;
                    ITEM_EQUIPMENT_CATEGORY_RING_REGION = (byte)item.Value;
                    break;
                // The enhancement-material cases repeat the equipment layout under their own
                // prefix. They write the ITEM_ENHANCEMENT_MATERIAL_CATEGORY_* properties and never
                // touch the equipment ones.
                case "item.enhancement_material_category.sword.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.sword.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.sword.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.graet_sword.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.graet_sword.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.graet_sword.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.graet_shield.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.graet_shield.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.graet_shield.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.twin_shield.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.twin_shield.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.twin_shield.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.staff.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.staff.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.staff.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.pole.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.pole.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.pole.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.book.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.book.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.book.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.lute.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.lute.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.lute.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.bow.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.bow.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.bow.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.lance.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.lance.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.lance.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.axe.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.axe.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.axe.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.twin_sword.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.twin_sword.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.twin_sword.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.heavy_head.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.heavy_head.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.heavy_head.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.heavy_body.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.heavy_body.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.heavy_body.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.cloth_head.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.cloth_head.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.cloth_head.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.cloth_body.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.cloth_body.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.cloth_body.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.light_head.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.light_head.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.light_head.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.light_body.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.light_body.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.light_body.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.necklace.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.necklace.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.pierce.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.pierce.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_REGION = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.ring.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.ring.region":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_REGION = (byte)item.Value;
                    break;
                // The job-material kinds have .code and .job cases only, so their entries add six
                // to the count, not nine.
                case "item.enhancement_material_category.knight_material.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.knight_material.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.healer_material.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.healer_material.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_JOB = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.hunter_material.code":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_CODE = (byte)item.Value;
                    break;
                case "item.enhancement_material_category.hunter_material.job":
                    count++;
                    ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_JOB = (byte)item.Value;
                    break;
                // Jewel rarity keys are cast to byte just like the item rarities but written into
                // separate properties.
                case "jewel.rarity.n":
                    count++;
                    JEWEL_RARITY_N = (byte)item.Value;
                    break;
                case "jewel.rarity.hn":
                    count++;
                    JEWEL_RARITY_HN = (byte)item.Value;
                    break;
                case "jewel.rarity.r":
                    count++;
                    JEWEL_RARITY_R = (byte)item.Value;
                    break;
                case "jewel.rarity.sr":
                    count++;
                    JEWEL_RARITY_SR = (byte)item.Value;
                    break;
                case "jewel.rarity.l":
                    count++;
                    JEWEL_RARITY_L = (byte)item.Value;
                    break;
                case "jewel.rarity.ll":
                    count++;
                    JEWEL_RARITY_LL = (byte)item.Value;
                    break;
                case "jewel.rarity.unknown":
                    count++;
                    JEWEL_RARITY_UNKNOWN = (byte)item.Value;
                    break;
                // Releasing costs are assigned without a cast because both the property and
                // item.Value can be used as int, so no wrapping happens here.
                case "jewel.releasing_cost.n":
                    count++;
                    JEWEL_RELEASING_COST_N = item.Value;
                    break;
                case "jewel.releasing_cost.hn":
                    count++;
                    JEWEL_RELEASING_COST_HN = item.Value;
                    break;
                case "jewel.releasing_cost.r":
                    count++;
                    JEWEL_RELEASING_COST_R = item.Value;
                    break;
                case "jewel.releasing_cost.sr":
                    count++;
                    JEWEL_RELEASING_COST_SR = item.Value;
                    break;
                case "jewel.releasing_cost.l":
                    count++;
                    JEWEL_RELEASING_COST_L = item.Value;
                    break;
                case "jewel.releasing_cost.ll":
                    count++;
                    JEWEL_RELEASING_COST_LL = item.Value;
                    break;
                case "jewel.releasing_cost.unknown":
                    count++;
                    JEWEL_RELEASING_COST_UNKNOWN = item.Value;
                    break;
                case "jewel.maximum":
                    count++;
                    JEWEL_MAXIMUM = (ushort)item.Value;
                    break;
                // There are six stacked-item rarity cases. A stacked_item.rarity.unknown entry
                // would fall through unmatched and uncounted.
                case "stacked_item.rarity.n":
                    count++;
                    STACKED_ITEM_RARITY_N = (byte)item.Value;
                    break;
                case "stacked_item.rarity.hn":
                    count++;
                    STACKED_ITEM_RARITY_HN = (byte)item.Value;
                    break;
                case "stacked_item.rarity.r":
                    count++;
                    STACKED_ITEM_RARITY_R = (byte)item.Value;
                    break;
                case "stacked_item.rarity.sr":
                    count++;
                    STACKED_ITEM_RARITY_SR = (byte)item.Value;
                    break;
                case "stacked_item.rarity.l":
                    count++;
                    STACKED_ITEM_RARITY_L = (byte)item.Value;
                    break;
                case "stacked_item.rarity.ll":
                    count++;
                    STACKED_ITEM_RARITY_LL = (byte)item.Value;
                    break;
                // The maxima are cast to uint. Set does not compare them with the amounts held
                // elsewhere, so raising or lowering them has no effect here beyond the stored
                // number.
                case "stacked_item.maximum.count":
                    count++;
                    STACKED_ITEM_MAXIMUM_COUNT = (uint)item.Value;
                    break;
                case "stacked_item.maximum.store_point":
                    count++;
                    STACKED_ITEM_MAXIMUM_STORE_POINT = (uint)item.Value;
                    break;
                case "stacked_item.maximum.gold":
                    count++;
                    STACKED_ITEM_MAXIMUM_GOLD = (uint)item.Value;
                    break;
                case "stacked_item.maximum.free_stone":
                    count++;
                    STACKED_ITEM_MAXIMUM_FREE_STONE = (uint)item.Value;
                    break;
                case "stacked_item.maximum.monolith":
                    count++;
                    STACKED_ITEM_MAXIMUM_MONOLITH = (uint)item.Value;
                    break;
                case "stacked_item.maximum.evolution_material":
                    count++;
                    STACKED_ITEM_MAXIMUM_EVOLUTION_MATERIAL = (uint)item.Value;
                    break;
                // The master ID cases write uint properties. The invalid marker is loaded the same
                // way as the real IDs, so its value comes from the list, not from a default.
                case "stacked_item.master_id.invalid":
                    count++;
                    STACKED_ITEM_MASTER_ID_INVALID = (uint)item.Value;
                    break;
                case "stacked_item.master_id.gold":
                    count++;
                    STACKED_ITEM_MASTER_ID_GOLD = (uint)item.Value;
                    break;
                case "stacked_item.master_id.free_stone":
                    count++;
                    STACKED_ITEM_MASTER_ID_FREE_STONE = (uint)item.Value;
                    break;
                case "stacked_item.master_id.store_point.hero":
                    count++;
                    STACKED_ITEM_MASTER_ID_STORE_POINT_HERO = (uint)item.Value;
                    break;
                case "stacked_item.master_id.store_point.guild":
                    count++;
                    STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD = (uint)item.Value;
                    break;
                case "stacked_item.master_id.store_point.pvp":
                    count++;
                    STACKED_ITEM_MASTER_ID_STORE_POINT_PVP = (uint)item.Value;
                    break;
                case "stacked_item.master_id.monolith_normal":
                    count++;
                    STACKED_ITEM_MASTER_ID_MONOLITH_NORMAL = (uint)item.Value;
                    break;
                case "stacked_item.master_id.monolith_limited_1":
                    count++;
                    STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_1 = (uint)item.Value;
                    break;
                case "stacked_item.master_id.monolith_limited_2":
                    count++;
                    STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_2 = (uint)item.Value;
                    break;
                case "stacked_item.master_id.monolith_limited_3":
                    count++;
                    STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_3 = (uint)item.Value;
                    break;
                case "stacked_item.master_id.ticket.knight":
                    count++;
                    STACKED_ITEM_MASTER_ID_TICKET_KNIGHT = (uint)item.Value;
                    break;
                case "stacked_item.master_id.ticket.healer":
                    count++;
                    STACKED_ITEM_MASTER_ID_TICKET_HEALER = (uint)item.Value;
                    break;
                case "stacked_item.master_id.ticket.hunter":
                    count++;
                    STACKED_ITEM_MASTER_ID_TICKET_HUNTER = (uint)item.Value;
                    break;
                case "stacked_item.master_id.ticket.mix":
                    count++;
                    STACKED_ITEM_MASTER_ID_TICKET_MIX = (uint)item.Value;
                    break;
                case "stacked_item.master_id.bag.weapon":
                    count++;
                    STACKED_ITEM_MASTER_ID_BAG_WEAPON = (uint)item.Value;
                    break;
                case "stacked_item.master_id.bag.body":
                    count++;
                    STACKED_ITEM_MASTER_ID_BAG_BODY = (uint)item.Value;
                    break;
                case "stacked_item.master_id.bag.head":
                    count++;
                    STACKED_ITEM_MASTER_ID_BAG_HEAD = (uint)item.Value;
                    break;
                case "stacked_item.master_id.bag.accessory":
                    count++;
                    STACKED_ITEM_MASTER_ID_BAG_ACCESSORY = (uint)item.Value;
                    break;
                case "stacked_item.master_id.bag.assist":
                    count++;
                    STACKED_ITEM_MASTER_ID_BAG_ASSIST = (uint)item.Value;
                    break;
                // These item_type.* cases use an underscore after item, so an entry spelled
                // item.type.sword would not reach them and would go uncounted.
                case "item_type.sword":
                    count++;
                    ITEM_TYPE_SWORD = (byte)item.Value;
                    break;
                case "item_type.graet_sword":
                    count++;
                    ITEM_TYPE_GRAET_SWORD = (byte)item.Value;
                    break;
                case "item_type.graet_shield":
                    count++;
                    ITEM_TYPE_GRAET_SHIELD = (byte)item.Value;
                    break;
                case "item_type.twin_shield":
                    count++;
                    ITEM_TYPE_TWIN_SHIELD = (byte)item.Value;
                    break;
                case "item_type.staff":
                    count++;
                    ITEM_TYPE_STAFF = (byte)item.Value;
                    break;
                case "item_type.pole":
                    count++;
                    ITEM_TYPE_POLE = (byte)item.Value;
                    break;
                case "item_type.book":
                    count++;
                    ITEM_TYPE_BOOK = (byte)item.Value;
                    break;
                case "item_type.lute":
                    count++;
                    ITEM_TYPE_LUTE = (byte)item.Value;
                    break;
                case "item_type.bow":
                    count++;
                    ITEM_TYPE_BOW = (byte)item.Value;
                    break;
                case "item_type.lance":
                    count++;
                    ITEM_TYPE_LANCE = (byte)item.Value;
                    break;
                case "item_type.axe":
                    count++;
                    ITEM_TYPE_AXE = (byte)item.Value;
                    break;
                case "item_type.twin_sword":
                    count++;
                    ITEM_TYPE_TWIN_SWORD = (byte)item.Value;
                    break;
                case "item_type.heavy_head":
                    count++;
                    ITEM_TYPE_HEAVY_HEAD = (byte)item.Value;
                    break;
                case "item_type.heavy_body":
                    count++;
                    ITEM_TYPE_HEAVY_BODY = (byte)item.Value;
                    break;
                case "item_type.cloth_head":
                    count++;
                    ITEM_TYPE_CLOTH_HEAD = (byte)item.Value;
                    break;
                case "item_type.cloth_body":
                    count++;
                    ITEM_TYPE_CLOTH_BODY = (byte)item.Value;
                    break;
                case "item_type.light_head":
                    count++;
                    ITEM_TYPE_LIGHT_HEAD = (byte)item.Value;
                    break;
                case "item_type.light_body":
                    count++;
                    ITEM_TYPE_LIGHT_BODY = (byte)item.Value;
                    break;
                case "item_type.necklace":
                    count++;
                    ITEM_TYPE_NECKLACE = (byte)item.Value;
                    break;
                case "item_type.pierce":
                    count++;
                    ITEM_TYPE_PIERCE = (byte)item.Value;
                    break;
                case "item_type.ring":
                    count++;
                    ITEM_TYPE_RING = (byte)item.Value;
                    break;
                case "item_type.enhance_material":
                    count++;
                    ITEM_TYPE_ENHANCE_MATERIAL = (byte)item.Value;
                    break;
                case "item_type.skill_material":
                    count++;
                    ITEM_TYPE_SKILL_MATERIAL = (byte)item.Value;
                    break;
                case "item_type.evolution_material":
                    count++;
                    ITEM_TYPE_EVOLUTION_MATERIAL = (byte)item.Value;
                    break;
                case "item_type.free_consumable":
                    count++;
                    ITEM_TYPE_FREE_CONSUMABLE = (byte)item.Value;
                    break;
                // charged_stone.maximum is the only key in its family, cast to uint like the
                // stacked-item limits.
                case "charged_stone.maximum":
                    count++;
                    CHARGED_STONE_MAXIMUM = (uint)item.Value;
                    break;
                // The five default slot counts are cast to byte, so each can hold at most 255.
                case "equipment.default_region_slots.weapon":
                    count++;
                    EQUIPMENT_DEFAULT_REGION_SLOTS_WEAPON = (byte)item.Value;
                    break;
                case "equipment.default_region_slots.head":
                    count++;
                    EQUIPMENT_DEFAULT_REGION_SLOTS_HEAD = (byte)item.Value;
                    break;
                case "equipment.default_region_slots.body":
                    count++;
                    EQUIPMENT_DEFAULT_REGION_SLOTS_BODY = (byte)item.Value;
                    break;
                case "equipment.default_region_slots.accessory":
                    count++;
                    EQUIPMENT_DEFAULT_REGION_SLOTS_ACCESSORY = (byte)item.Value;
                    break;
                case "equipment.default_region_slots.assist":
                    count++;
                    EQUIPMENT_DEFAULT_REGION_SLOTS_ASSIST = (byte)item.Value;
                    break;
                // These two user.* cases write int limits directly. The guild.* membership keys
                // further down fill different properties.
                case "user.guild_membership_request.maximum":
                    count++;
                    USER_GUILD_MEMBERSHIP_REQUEST_MAXIMUM = item.Value;
                    break;
                case "user.guild_membership_invitation.maximum":
                    count++;
                    USER_GUILD_MEMBERSHIP_INVITATION_MAXIMUM = item.Value;
                    break;
                // The tutorial stage ID and the two social limits are narrowed to ushort and wrap
                // above 65535.
                case "tutorial.master_stage_id":
                    count++;
                    TUTORIAL_MASTER_STAGE_ID = (ushort)item.Value;
                    break;
                case "friendship.maximum":
                    count++;
                    FRIENDSHIP_MAXIMUM = (ushort)item.Value;
                    break;
                case "blocking.maximum":
                    count++;
                    BLOCKING_MAXIMUM = (ushort)item.Value;
                    break;
                // Each of the twenty skill mark keys writes its own byte. The _all variants are
                // matched by their full key, not derived from the base key.
                case "skill.mark_category.none":
                    count++;
                    SKILL_MARK_CATEGORY_NONE = (byte)item.Value;
                    break;
                case "skill.mark_category.slash":
                    count++;
                    SKILL_MARK_CATEGORY_SLASH = (byte)item.Value;
                    break;
                case "skill.mark_category.spear":
                    count++;
                    SKILL_MARK_CATEGORY_SPEAR = (byte)item.Value;
                    break;
                case "skill.mark_category.smash":
                    count++;
                    SKILL_MARK_CATEGORY_SMASH = (byte)item.Value;
                    break;
                case "skill.mark_category.heal":
                    count++;
                    SKILL_MARK_CATEGORY_HEAL = (byte)item.Value;
                    break;
                case "skill.mark_category.guard":
                    count++;
                    SKILL_MARK_CATEGORY_GUARD = (byte)item.Value;
                    break;
                case "skill.mark_category.abnormal":
                    count++;
                    SKILL_MARK_CATEGORY_ABNORMAL = (byte)item.Value;
                    break;
                case "skill.mark_category.buff":
                    count++;
                    SKILL_MARK_CATEGORY_BUFF = (byte)item.Value;
                    break;
                case "skill.mark_category.debuff":
                    count++;
                    SKILL_MARK_CATEGORY_DEBUFF = (byte)item.Value;
                    break;
                case "skill.mark_category.shield":
                    count++;
                    SKILL_MARK_CATEGORY_SHIELD = (byte)item.Value;
                    break;
                case "skill.mark_category.heal_over_time":
                    count++;
                    SKILL_MARK_CATEGORY_HEAL_OVER_TIME = (byte)item.Value;
                    break;
                case "skill.mark_category.slash_all":
                    count++;
                    SKILL_MARK_CATEGORY_SLASH_ALL = (byte)item.Value;
                    break;
                case "skill.mark_category.spear_all":
                    count++;
                    SKILL_MARK_CATEGORY_SPEAR_ALL = (byte)item.Value;
                    break;
                case "skill.mark_category.smash_all":
                    count++;
                    SKILL_MARK_CATEGORY_SMASH_ALL = (byte)item.Value;
                    break;
                case "skill.mark_category.revival":
                    count++;
                    SKILL_MARK_CATEGORY_REVIVAL = (byte)item.Value;
                    break;
                case "skill.mark_category.vaporize":
                    count++;
                    SKILL_MARK_CATEGORY_VAPORIZE = (byte)item.Value;
                    break;
                case "skill.mark_category.attack_buff":
                    count++;
                    SKILL_MARK_CATEGORY_ATTACK_BUFF = (byte)item.Value;
                    break;
                case "skill.mark_category.reset":
                    count++;
                    SKILL_MARK_CATEGORY_RESET = (byte)item.Value;
                    break;
                case "skill.mark_category.damage_over_time":
                    count++;
                    SKILL_MARK_CATEGORY_DAMAGE_OVER_TIME = (byte)item.Value;
                    break;
                case "skill.mark_category.monster_skill":
                    count++;
                    SKILL_MARK_CATEGORY_MONSTER_SKILL = (byte)item.Value;
                    break;
                // The six target type cases cast to byte. skill.target_type.none is stored from
                // the list like any other value.
                case "skill.target_type.none":
                    count++;
                    SKILL_TARGET_TYPE_NONE = (byte)item.Value;
                    break;
                case "skill.target_type.friend_party":
                    count++;
                    SKILL_TARGET_TYPE_FRIEND_PARTY = (byte)item.Value;
                    break;
                case "skill.target_type.friend_raid":
                    count++;
                    SKILL_TARGET_TYPE_FRIEND_RAID = (byte)item.Value;
                    break;
                case "skill.target_type.enemy_party":
                    count++;
                    SKILL_TARGET_TYPE_ENEMY_PARTY = (byte)item.Value;
                    break;
                case "skill.target_type.enemy_raid":
                    count++;
                    SKILL_TARGET_TYPE_ENEMY_RAID = (byte)item.Value;
                    break;
                case "skill.target_type.single":
                    count++;
                    SKILL_TARGET_TYPE_SINGLE = (byte)item.Value;
                    break;
                // The nine sub-type cases write bytes. Their job-named keys are unrelated to the
                // job.* cases near the top of the switch.
                case "skill.target_sub_type.random":
                    count++;
                    SKILL_TARGET_SUB_TYPE_RANDOM = (byte)item.Value;
                    break;
                case "skill.target_sub_type.self":
                    count++;
                    SKILL_TARGET_SUB_TYPE_SELF = (byte)item.Value;
                    break;
                case "skill.target_sub_type.knight":
                    count++;
                    SKILL_TARGET_SUB_TYPE_KNIGHT = (byte)item.Value;
                    break;
                case "skill.target_sub_type.healer":
                    count++;
                    SKILL_TARGET_SUB_TYPE_HEALER = (byte)item.Value;
                    break;
                case "skill.target_sub_type.hunter":
                    count++;
                    SKILL_TARGET_SUB_TYPE_HUNTER = (byte)item.Value;
                    break;
                case "skill.target_sub_type.hp_ratio_min":
                    count++;
                    SKILL_TARGET_SUB_TYPE_HP_RATIO_MIN = (byte)item.Value;
                    break;
                case "skill.target_sub_type.dead":
                    count++;
                    SKILL_TARGET_SUB_TYPE_DEAD = (byte)item.Value;
                    break;
                case "skill.target_sub_type.boss":
                    count++;
                    SKILL_TARGET_SUB_TYPE_BOSS = (byte)item.Value;
                    break;
                case "skill.target_sub_type.zako":
                    count++;
                    SKILL_TARGET_SUB_TYPE_ZAKO = (byte)item.Value;
                    break;
                // The NPC type cases include npc_type.none, so NPC_TYPE_NONE reads 0 only until
                // this entry is seen.
                case "npc_type.none":
                    count++;
                    NPC_TYPE_NONE = (byte)item.Value;
                    break;
                case "npc_type.boss_body":
                    count++;
                    NPC_TYPE_BOSS_BODY = (byte)item.Value;
                    break;
                case "npc_type.boss_region":
                    count++;
                    NPC_TYPE_BOSS_REGION = (byte)item.Value;
                    break;
                case "npc_type.lesser_body":
                    count++;
                    NPC_TYPE_LESSER_BODY = (byte)item.Value;
                    break;
                case "npc_type.boss_region_with_spare":
                    count++;
                    NPC_TYPE_BOSS_REGION_WITH_SPARE = (byte)item.Value;
                    break;
                // Each lane key, combined ones included, is matched and stored on its own. Lane
                // values are therefore not composed from one another.
                case "lane.none":
                    count++;
                    LANE_NONE = (byte)item.Value;
                    break;
                case "lane.center":
                    count++;
                    LANE_CENTER = (byte)item.Value;
                    break;
                case "lane.left":
                    count++;
                    LANE_LEFT = (byte)item.Value;
                    break;
                case "lane.right":
                    count++;
                    LANE_RIGHT = (byte)item.Value;
                    break;
                case "lane.whole":
                    count++;
                    LANE_WHOLE = (byte)item.Value;
                    break;
                case "lane.center_left":
                    count++;
                    LANE_CENTER_LEFT = (byte)item.Value;
                    break;
                case "lane.center_right":
                    count++;
                    LANE_CENTER_RIGHT = (byte)item.Value;
                    break;
                case "lane.left_right":
                    count++;
                    LANE_LEFT_RIGHT = (byte)item.Value;
                    break;
                // Error code cases assign int directly. Their count makes up eighty-seven of the
                // 468 that the final check expects.
                case "error_code.under_maintenance":
                    count++;
                    ERROR_CODE_UNDER_MAINTENANCE = item.Value;
                    break;
                case "error_code.invalid_base_item":
                    count++;
                    ERROR_CODE_INVALID_BASE_ITEM = item.Value;
                    break;
                case "error_code.invalid_material_item":
                    count++;
                    ERROR_CODE_INVALID_MATERIAL_ITEM = item.Value;
                    break;
                case "error_code.base_item_include_material_items":
                    count++;
                    ERROR_CODE_BASE_ITEM_INCLUDE_MATERIAL_ITEMS = item.Value;
                    break;
                case "error_code.material_items_include_equipping_item":
                    count++;
                    ERROR_CODE_MATERIAL_ITEMS_INCLUDE_EQUIPPING_ITEM = item.Value;
                    break;
                case "error_code.cannot_enhancable_for_max_level":
                    count++;
                    ERROR_CODE_CANNOT_ENHANCABLE_FOR_MAX_LEVEL = item.Value;
                    break;
                case "error_code.lack_of_gold":
                    count++;
                    ERROR_CODE_LACK_OF_GOLD = item.Value;
                    break;
                case "error_code.jewel_not_found":
                    count++;
                    ERROR_CODE_JEWEL_NOT_FOUND = item.Value;
                    break;
                case "error_code.item_not_found":
                    count++;
                    ERROR_CODE_ITEM_NOT_FOUND = item.Value;
                    break;
                case "error_code.cannot_evolve_for_not_max_level":
                    count++;
                    ERROR_CODE_CANNOT_EVOLVE_FOR_NOT_MAX_LEVEL = item.Value;
                    break;
                case "error_code.lack_of_materials":
                    count++;
                    ERROR_CODE_LACK_OF_MATERIALS = item.Value;
                    break;
                case "error_code.not_exist_next_evolution_stage":
                    count++;
                    ERROR_CODE_NOT_EXIST_NEXT_EVOLUTION_STAGE = item.Value;
                    break;
                case "error_code.stage_not_found":
                    count++;
                    ERROR_CODE_STAGE_NOT_FOUND = item.Value;
                    break;
                case "error_code.create_user_failed":
                    count++;
                    ERROR_CODE_CREATE_USER_FAILED = item.Value;
                    break;
                case "error_code.user_not_found":
                    count++;
                    ERROR_CODE_USER_NOT_FOUND = item.Value;
                    break;
                case "error_code.authenticate_failed":
                    count++;
                    ERROR_CODE_AUTHENTICATE_FAILED = item.Value;
                    break;
                case "error_code.room_not_found":
                    count++;
                    ERROR_CODE_ROOM_NOT_FOUND = item.Value;
                    break;
                case "error_code.room_already_finished":
                    count++;
                    ERROR_CODE_ROOM_ALREADY_FINISHED = item.Value;
                    break;
                case "error_code.user_not_member":
                    count++;
                    ERROR_CODE_USER_NOT_MEMBER = item.Value;
                    break;
                case "error_code.boss_not_start":
                    count++;
                    ERROR_CODE_BOSS_NOT_START = item.Value;
                    break;
                case "error_code.battle_info_timeout":
                    count++;
                    ERROR_CODE_BATTLE_INFO_TIMEOUT = item.Value;
                    break;
                case "error_code.battle_info_not_found":
                    count++;
                    ERROR_CODE_BATTLE_INFO_NOT_FOUND = item.Value;
                    break;
                case "error_code.turn_already_changed":
                    count++;
                    ERROR_CODE_TURN_ALREADY_CHANGED = item.Value;
                    break;
                case "error_code.invalid_parameters":
                    count++;
                    ERROR_CODE_INVALID_PARAMETERS = item.Value;
                    break;
                case "error_code.turn_end_timeout":
                    count++;
                    ERROR_CODE_TURN_END_TIMEOUT = item.Value;
                    break;
                case "error_code.save_failure":
                    count++;
                    ERROR_CODE_SAVE_FAILURE = item.Value;
                    break;
                case "error_code.joinable_gmsv_not_found":
                    count++;
                    ERROR_CODE_JOINABLE_GMSV_NOT_FOUND = item.Value;
                    break;
                case "error_code.already_distributed":
                    count++;
                    ERROR_CODE_ALREADY_DISTRIBUTED = item.Value;
                    break;
                case "error_code.room_not_finished":
                    count++;
                    ERROR_CODE_ROOM_NOT_FINISHED = item.Value;
                    break;
                case "error_code.invalid_api":
                    count++;
                    ERROR_CODE_INVALID_API = item.Value;
                    break;
                case "error_code.reward_not_received":
                    count++;
                    ERROR_CODE_REWARD_NOT_RECEIVED = item.Value;
                    break;
                case "error_code.stamina_max":
                    count++;
                    ERROR_CODE_STAMINA_MAX = item.Value;
                    break;
                case "error_code.lack_of_stone":
                    count++;
                    ERROR_CODE_LACK_OF_STONE = item.Value;
                    break;
                case "error_code.lack_of_monolith":
                    count++;
                    ERROR_CODE_LACK_OF_MONOLITH = item.Value;
                    break;
                case "error_code.inventory_item_full":
                    count++;
                    ERROR_CODE_INVENTORY_ITEM_FULL = item.Value;
                    break;
                case "error_code.limit_exchange":
                    count++;
                    ERROR_CODE_LIMIT_EXCHANGE = item.Value;
                    break;
                case "error_code.cool_time_not_past":
                    count++;
                    ERROR_CODE_COOL_TIME_NOT_PAST = item.Value;
                    break;
                case "error_code.lack_of_point":
                    count++;
                    ERROR_CODE_LACK_OF_POINT = item.Value;
                    break;
                case "error_code.cannot_move_room":
                    count++;
                    ERROR_CODE_CANNOT_MOVE_ROOM = item.Value;
                    break;
                case "error_code.equipped_jewel":
                    count++;
                    ERROR_CODE_EQUIPPED_JEWEL = item.Value;
                    break;
                case "error_code.invalid_jewel_socket":
                    count++;
                    ERROR_CODE_INVALID_JEWEL_SOCKET = item.Value;
                    break;
                case "error_code.item_cannot_equip_jewel":
                    count++;
                    ERROR_CODE_ITEM_CANNOT_EQUIP_JEWEL = item.Value;
                    break;
                case "error_code.stage_not_active":
                    count++;
                    ERROR_CODE_STAGE_NOT_ACTIVE = item.Value;
                    break;
                case "error_code.lack_of_stamina":
                    count++;
                    ERROR_CODE_LACK_OF_STAMINA = item.Value;
                    break;
                case "error_code.channel_user_full":
                    count++;
                    ERROR_CODE_CHANNEL_USER_FULL = item.Value;
                    break;
                case "error_code.link_account_not_found":
                    count++;
                    ERROR_CODE_LINK_ACCOUNT_NOT_FOUND = item.Value;
                    break;
                case "error_code.device_unknown":
                    count++;
                    ERROR_CODE_DEVICE_UNKNOWN = item.Value;
                    break;
                case "error_code.user_banned":
                    count++;
                    ERROR_CODE_USER_BANNED = item.Value;
                    break;
                case "error_code.user_not_proper_to_stage":
                    count++;
                    ERROR_CODE_USER_NOT_PROPER_TO_STAGE = item.Value;
                    break;
                case "error_code.recoverable_battle_existing":
                    count++;
                    ERROR_CODE_RECOVERABLE_BATTLE_EXISTING = item.Value;
                    break;
                case "error_code.confirm_to_restore":
                    count++;
                    ERROR_CODE_CONFIRM_TO_RESTORE = item.Value;
                    break;
                case "error_code.stacked_item_full":
                    count++;
                    ERROR_CODE_STACKED_ITEM_FULL = item.Value;
                    break;
                case "error_code.reward_not_found":
                    count++;
                    ERROR_CODE_REWARD_NOT_FOUND = item.Value;
                    break;
                case "error_code.mission_not_active":
                    count++;
                    ERROR_CODE_MISSION_NOT_ACTIVE = item.Value;
                    break;
                case "error_code.feature_not_released":
                    count++;
                    ERROR_CODE_FEATURE_NOT_RELEASED = item.Value;
                    break;
                case "error_code.follower_friendship_is_full":
                    count++;
                    ERROR_CODE_FOLLOWER_FRIENDSHIP_IS_FULL = item.Value;
                    break;
                case "error_code.members_not_ready":
                    count++;
                    ERROR_CODE_MEMBERS_NOT_READY = item.Value;
                    break;
                case "error_code.room_is_full":
                    count++;
                    ERROR_CODE_ROOM_IS_FULL = item.Value;
                    break;
                case "error_code.invalid_constants_version":
                    count++;
                    ERROR_CODE_INVALID_CONSTANTS_VERSION = item.Value;
                    break;
                case "error_code.blocking_is_full":
                    count++;
                    ERROR_CODE_BLOCKING_IS_FULL = item.Value;
                    break;
                case "error_code.already_guild_member":
                    count++;
                    ERROR_CODE_ALREADY_GUILD_MEMBER = item.Value;
                    break;
                case "error_code.duplicate_guild_name":
                    count++;
                    ERROR_CODE_DUPLICATE_GUILD_NAME = item.Value;
                    break;
                case "error_code.not_guild_owner":
                    count++;
                    ERROR_CODE_NOT_GUILD_OWNER = item.Value;
                    break;
                case "error_code.guild_member_is_full":
                    count++;
                    ERROR_CODE_GUILD_MEMBER_IS_FULL = item.Value;
                    break;
                case "error_code.guild_membership_request_is_full":
                    count++;
                    ERROR_CODE_GUILD_MEMBERSHIP_REQUEST_IS_FULL = item.Value;
                    break;
                case "error_code.user_membership_request_is_full":
                    count++;
                    ERROR_CODE_USER_MEMBERSHIP_REQUEST_IS_FULL = item.Value;
                    break;
                case "error_code.guild_initiation_is_disabled":
                    count++;
                    ERROR_CODE_GUILD_INITIATION_IS_DISABLED = item.Value;
                    break;
                case "error_code.guild_membership_invitation_is_full":
                    count++;
                    ERROR_CODE_GUILD_MEMBERSHIP_INVITATION_IS_FULL = item.Value;
                    break;
                case "error_code.user_membership_invitation_is_full":
                    count++;
                    ERROR_CODE_USER_MEMBERSHIP_INVITATION_IS_FULL = item.Value;
                    break;
                case "error_code.not_guild_member":
                    count++;
                    ERROR_CODE_NOT_GUILD_MEMBER = item.Value;
                    break;
                case "error_code.exceeded_limit_of_day":
                    count++;
                    ERROR_CODE_EXCEEDED_LIMIT_OF_DAY = item.Value;
                    break;
                case "error_code.followee_friendship_is_full":
                    count++;
                    ERROR_CODE_FOLLOWEE_FRIENDSHIP_IS_FULL = item.Value;
                    break;
                case "error_code.arena_not_started":
                    count++;
                    ERROR_CODE_ARENA_NOT_STARTED = item.Value;
                    break;
                case "error_code.recoverable_arena_existing":
                    count++;
                    ERROR_CODE_RECOVERABLE_ARENA_EXISTING = item.Value;
                    break;
                case "error_code.queue_is_full":
                    count++;
                    ERROR_CODE_QUEUE_IS_FULL = item.Value;
                    break;
                case "error_code.release_limit_is_maximum":
                    count++;
                    ERROR_CODE_RELEASE_LIMIT_IS_MAXIMUM = item.Value;
                    break;
                case "error_code.lack_of_amount":
                    count++;
                    ERROR_CODE_LACK_OF_AMOUNT = item.Value;
                    break;
                case "error_code.lineup_is_not_selling":
                    count++;
                    ERROR_CODE_LINEUP_IS_NOT_SELLING = item.Value;
                    break;
                case "error_code.reached_exchangable_amount_limit":
                    count++;
                    ERROR_CODE_REACHED_EXCHANGABLE_AMOUNT_LIMIT = item.Value;
                    break;
                case "error_code.reached_message_capacity":
                    count++;
                    ERROR_CODE_REACHED_MESSAGE_CAPACITY = item.Value;
                    break;
                case "error_code.inventory_jewel_full":
                    count++;
                    ERROR_CODE_INVENTORY_JEWEL_FULL = item.Value;
                    break;
                case "error_code.arena_queue_broken":
                    count++;
                    ERROR_CODE_ARENA_QUEUE_BROKEN = item.Value;
                    break;
                case "error_code.not_found_friendship_error":
                    count++;
                    ERROR_CODE_NOT_FOUND_FRIENDSHIP_ERROR = item.Value;
                    break;
                case "error_code.follower_friend_is_full":
                    count++;
                    ERROR_CODE_FOLLOWER_FRIEND_IS_FULL = item.Value;
                    break;
                case "error_code.followee_friend_is_full":
                    count++;
                    ERROR_CODE_FOLLOWEE_FRIEND_IS_FULL = item.Value;
                    break;
                case "error_code.reached_lottable_limit":
                    count++;
                    ERROR_CODE_REACHED_LOTTABLE_LIMIT = item.Value;
                    break;
                case "error_code.including_invalid_characters":
                    count++;
                    ERROR_CODE_INCLUDING_INVALID_CHARACTERS = item.Value;
                    break;
                // These gacha.* cases cover the count, the consumption kinds and the view types,
                // all narrowed to byte.
                case "gacha.multiple_num":
                    count++;
                    GACHA_MULTIPLE_NUM = (byte)item.Value;
                    break;
                case "gacha.consume.monolith":
                    count++;
                    GACHA_CONSUME_MONOLITH = (byte)item.Value;
                    break;
                case "gacha.consume.stone":
                    count++;
                    GACHA_CONSUME_STONE = (byte)item.Value;
                    break;
                case "gacha.view_type.single":
                    count++;
                    GACHA_VIEW_TYPE_SINGLE = (byte)item.Value;
                    break;
                case "gacha.view_type.multiple10":
                    count++;
                    GACHA_VIEW_TYPE_MULTIPLE10 = (byte)item.Value;
                    break;
                case "gacha.view_type.ticket":
                    count++;
                    GACHA_VIEW_TYPE_TICKET = (byte)item.Value;
                    break;
                // The gacha_type.* cases use an underscore prefix, unlike the gacha.* keys above,
                // so the two families never collide.
                case "gacha_type.normal":
                    count++;
                    GACHA_TYPE_NORMAL = (byte)item.Value;
                    break;
                case "gacha_type.mix":
                    count++;
                    GACHA_TYPE_MIX = (byte)item.Value;
                    break;
                case "gacha_type.knight":
                    count++;
                    GACHA_TYPE_KNIGHT = (byte)item.Value;
                    break;
                case "gacha_type.healer":
                    count++;
                    GACHA_TYPE_HEALER = (byte)item.Value;
                    break;
                case "gacha_type.hunter":
                    count++;
                    GACHA_TYPE_HUNTER = (byte)item.Value;
                    break;
                case "gacha_type.campaign_1":
                    count++;
                    GACHA_TYPE_CAMPAIGN_1 = (byte)item.Value;
                    break;
                case "gacha_type.campaign_2":
                    count++;
                    GACHA_TYPE_CAMPAIGN_2 = (byte)item.Value;
                    break;
                case "gacha_type.campaign_3":
                    count++;
                    GACHA_TYPE_CAMPAIGN_3 = (byte)item.Value;
                    break;
                case "gacha_type.event_1":
                    count++;
                    GACHA_TYPE_EVENT_1 = (byte)item.Value;
                    break;
                case "gacha_type.event_2":
                    count++;
                    GACHA_TYPE_EVENT_2 = (byte)item.Value;
                    break;
                case "gacha_type.event_3":
                    count++;
                    GACHA_TYPE_EVENT_3 = (byte)item.Value;
                    break;
                case "gacha_type.tutorial":
                    count++;
                    GACHA_TYPE_TUTORIAL = (byte)item.Value;
                    break;
                // Drop category cases cast to byte and write properties separate from the gacha
                // types with similar names.
                case "drop_category.stage_clear":
                    count++;
                    DROP_CATEGORY_STAGE_CLEAR = (byte)item.Value;
                    break;
                case "drop_category.region_destruction":
                    count++;
                    DROP_CATEGORY_REGION_DESTRUCTION = (byte)item.Value;
                    break;
                case "drop_category.gacha_normal":
                    count++;
                    DROP_CATEGORY_GACHA_NORMAL = (byte)item.Value;
                    break;
                case "drop_category.gacha_mix":
                    count++;
                    DROP_CATEGORY_GACHA_MIX = (byte)item.Value;
                    break;
                case "drop_category.gacha_campaign_1":
                    count++;
                    DROP_CATEGORY_GACHA_CAMPAIGN_1 = (byte)item.Value;
                    break;
                case "drop_category.gacha_campaign_2":
                    count++;
                    DROP_CATEGORY_GACHA_CAMPAIGN_2 = (byte)item.Value;
                    break;
                case "drop_category.gacha_campaign_3":
                    count++;
                    DROP_CATEGORY_GACHA_CAMPAIGN_3 = (byte)item.Value;
                    break;
                case "drop_category.gacha_event_1":
                    count++;
                    DROP_CATEGORY_GACHA_EVENT_1 = (byte)item.Value;
                    break;
                case "drop_category.gacha_event_2":
                    count++;
                    DROP_CATEGORY_GACHA_EVENT_2 = (byte)item.Value;
                    break;
                case "drop_category.gacha_event_3":
                    count++;
                    DROP_CATEGORY_GACHA_EVENT_3 = (byte)item.Value;
                    break;
                case "drop_category.gacha_tutorial":
                    count++;
                    DROP_CATEGORY_GACHA_TUTORIAL = (byte)item.Value;
                    break;
                // Two chat limits are cast to ushort and the prior channel count to byte, so the
                // same input could wrap differently depending on the key.
                case "chat_channel.user_max":
                    count++;
                    CHAT_CHANNEL_USER_MAX = (ushort)item.Value;
                    break;
                case "chat_channel.id_max":
                    count++;
                    CHAT_CHANNEL_ID_MAX = (ushort)item.Value;
                    break;
                case "chat_channel.prior_channel_num":
                    count++;
                    CHAT_CHANNEL_PRIOR_CHANNEL_NUM = (byte)item.Value;
                    break;
                // The initial character group ID is narrowed to byte here, so an ID above 255
                // wraps.
                case "master_player_preset.initial_character_group_id":
                    count++;
                    MASTER_PLAYER_PRESET_INITIAL_CHARACTER_GROUP_ID = (byte)item.Value;
                    break;
                // The room cases cast the invalid ID to uint and the two room limits to ushort.
                case "room.invalid_id":
                    count++;
                    ROOM_INVALID_ID = (uint)item.Value;
                    break;
                case "room.max_per_gmsv":
                    count++;
                    ROOM_MAX_PER_GMSV = (ushort)item.Value;
                    break;
                case "room.valid_period":
                    count++;
                    ROOM_VALID_PERIOD = (ushort)item.Value;
                    break;
                // The store point category cases store bytes and do not touch the stacked-item
                // store point IDs.
                case "store_point_category.hero":
                    count++;
                    STORE_POINT_CATEGORY_HERO = (byte)item.Value;
                    break;
                case "store_point_category.guild":
                    count++;
                    STORE_POINT_CATEGORY_GUILD = (byte)item.Value;
                    break;
                case "store_point_category.pvp":
                    count++;
                    STORE_POINT_CATEGORY_PVP = (byte)item.Value;
                    break;
                // The team history and guild limits are int assignments with no cast.
                case "team_history.maximum":
                    count++;
                    TEAM_HISTORY_MAXIMUM = item.Value;
                    break;
                case "guild.member.maximum":
                    count++;
                    GUILD_MEMBER_MAXIMUM = item.Value;
                    break;
                case "guild.membership.request.maximum":
                    count++;
                    GUILD_MEMBERSHIP_REQUEST_MAXIMUM = item.Value;
                    break;
                case "guild.membership.invitation.maximum":
                    count++;
                    GUILD_MEMBERSHIP_INVITATION_MAXIMUM = item.Value;
                    break;
                case "guild.joining_limit_of_day.maximum":
                    count++;
                    GUILD_JOINING_LIMIT_OF_DAY_MAXIMUM = item.Value;
                    break;
                // Both item limit entries keep their full int value.
                case "item_limit.stone_used_quantity":
                    count++;
                    ITEM_LIMIT_STONE_USED_QUANTITY = item.Value;
                    break;
                case "item_limit.release_quantity":
                    count++;
                    ITEM_LIMIT_RELEASE_QUANTITY = item.Value;
                    break;
                // All store.* cases assign int directly, split by their second key part into
                // exchange categories, limit types, ribbons and store categories.
                case "store.exchange_store_category.special":
                    count++;
                    STORE_EXCHANGE_STORE_CATEGORY_SPECIAL = item.Value;
                    break;
                case "store.exchange_store_category.accessory":
                    count++;
                    STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY = item.Value;
                    break;
                case "store.exchange_store_category.arena":
                    count++;
                    STORE_EXCHANGE_STORE_CATEGORY_ARENA = item.Value;
                    break;
                case "store.exchange_store_category.guild":
                    count++;
                    STORE_EXCHANGE_STORE_CATEGORY_GUILD = item.Value;
                    break;
                case "store.limit_type.unlimited":
                    count++;
                    STORE_LIMIT_TYPE_UNLIMITED = item.Value;
                    break;
                case "store.limit_type.total":
                    count++;
                    STORE_LIMIT_TYPE_TOTAL = item.Value;
                    break;
                case "store.limit_type.daily":
                    count++;
                    STORE_LIMIT_TYPE_DAILY = item.Value;
                    break;
                case "store.limit_type.weekly":
                    count++;
                    STORE_LIMIT_TYPE_WEEKLY = item.Value;
                    break;
                case "store.limit_type.monthly":
                    count++;
                    STORE_LIMIT_TYPE_MONTHLY = item.Value;
                    break;
                case "store.ribbon.new_ribbon":
                    count++;
                    STORE_RIBBON_NEW_RIBBON = item.Value;
                    break;
                case "store.ribbon.hot_ribbon":
                    count++;
                    STORE_RIBBON_HOT_RIBBON = item.Value;
                    break;
                case "store.store_category.no_bonus":
                    count++;
                    STORE_STORE_CATEGORY_NO_BONUS = item.Value;
                    break;
                case "store.store_category.with_bonus":
                    count++;
                    STORE_STORE_CATEGORY_WITH_BONUS = item.Value;
                    break;
                case "store.store_category.limited":
                    count++;
                    STORE_STORE_CATEGORY_LIMITED = item.Value;
                    break;
                // The twenty-two reward type cases narrow to byte, one key per property.
                case "master_mission.reward_type.item":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_ITEM = (byte)item.Value;
                    break;
                case "master_mission.reward_type.stacked_item":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_STACKED_ITEM = (byte)item.Value;
                    break;
                case "master_mission.reward_type.stage_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_STAGE_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.character_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_CHARACTER_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.gacha_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_GACHA_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.shop_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_SHOP_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.menu_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_MENU_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.message_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_MESSAGE_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.user_detail_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_USER_DETAIL_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.community_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_COMMUNITY_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.lobi_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_LOBI_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.login_bonus_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_LOGIN_BONUS_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.home_view_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_HOME_VIEW_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.quest_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_QUEST_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.guild_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_GUILD_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.arena_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_ARENA_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.bet_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_BET_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.suggest_off":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_SUGGEST_OFF = (byte)item.Value;
                    break;
                case "master_mission.reward_type.shuffle_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_SHUFFLE_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.cass_release":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_CASS_RELEASE = (byte)item.Value;
                    break;
                case "master_mission.reward_type.agree_modal":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_AGREE_MODAL = (byte)item.Value;
                    break;
                case "master_mission.reward_type.agree_or_decline_modal":
                    count++;
                    MASTER_MISSION_REWARD_TYPE_AGREE_OR_DECLINE_MODAL = (byte)item.Value;
                    break;
                // These condition keys have four dotted parts, and they must match in full to be
                // stored and counted.
                case "master_mission.condition_type.instant_missions.store_review":
                    count++;
                    MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_STORE_REVIEW = (byte)item.Value;
                    break;
                case "master_mission.condition_type.instant_missions.lobi_entry":
                    count++;
                    MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_LOBI_ENTRY = (byte)item.Value;
                    break;
                // The ten campaign cases close the switch, each narrowing its value to byte.
                case "campaign.item_enhancing_consumption_gold_discount":
                    count++;
                    CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT = (byte)item.Value;
                    break;
                case "campaign.item_evolving_consumption_gold_discount":
                    count++;
                    CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT = (byte)item.Value;
                    break;
                case "campaign.jewel_enhancing_consumption_gold_discount":
                    count++;
                    CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT = (byte)item.Value;
                    break;
                case "campaign.gain_exp_up":
                    count++;
                    CAMPAIGN_GAIN_EXP_UP = (byte)item.Value;
                    break;
                case "campaign.gain_gold_up":
                    count++;
                    CAMPAIGN_GAIN_GOLD_UP = (byte)item.Value;
                    break;
                case "campaign.gem_enhancement_rate_up":
                    count++;
                    CAMPAIGN_GEM_ENHANCEMENT_RATE_UP = (byte)item.Value;
                    break;
                case "campaign.item_enhancement_exp_up":
                    count++;
                    CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP = (byte)item.Value;
                    break;
                case "campaign.region_break_reward_quantity_up":
                    count++;
                    CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP = (byte)item.Value;
                    break;
                case "campaign.skill_level_up_rate_up":
                    count++;
                    CAMPAIGN_SKILL_LEVEL_UP_RATE_UP = (byte)item.Value;
                    break;
                case "campaign.stamina_cost_discount":
                    count++;
                    CAMPAIGN_STAMINA_COST_DISCOUNT = (byte)item.Value;
                    break;
            }
        }
        // The count equals the number of matched entries, not of distinct keys. With all 468 keys
        // present once, the count is 468 and nothing is reported. With one key absent, it is 467,
        // and with one key repeated, 469, so both cases are reported. One absent key plus one
        // repeated key still totals 468.
        if (count != 468) {
            // Reporting does not throw or return early. Values already assigned stay in place, and
            // any unmatched property keeps its earlier value or its default of 0.
            TriLogger.LogError("Constant size is invalid.");
        }
    }

    /// <summary>
    /// Works like the integer overload but for ConstantString entries, assigning each Value as is
    /// without any narrowing. It touches only the eight string properties, so it can run before or
    /// after the integer overload without affecting it. A null list throws NullReferenceException
    /// in the foreach.
    /// </summary>
    public static void Set(List<ConstantString> constants) {
        // This tally is independent of the integer overload's counter and is checked against 8,
        // the number of cases in this switch.
        var count = 0;

        // List order decides duplicates here too: a repeated key such as version leaves the last
        // value in the property.
        foreach (var item in constants) {
            // Keys are matched exactly. Unknown keys fall through without a default branch and are
            // neither stored nor counted.
            switch (item.Key) {
                case "platforms.ios":
                    count++;
                    // The string is stored as received. Set does not validate it, so the property
                    // reflects exactly what the list carried.
                    PLATFORMS_IOS = item.Value;
                    break;
                case "platforms.android":
                    count++;
                    PLATFORMS_ANDROID = item.Value;
                    break;
                case "platforms.unknown":
                    count++;
                    PLATFORMS_UNKNOWN = item.Value;
                    break;
                // The path string is kept without inspecting it, whether or not it names an
                // existing file.
                case "user.debug_function.toggle_file_path":
                    count++;
                    USER_DEBUG_FUNCTION_TOGGLE_FILE_PATH = item.Value;
                    break;
                // The three abstract item types are read from abstract_item.type.* keys, which use
                // underscores and dots differently from the integer item.* and item_type.* keys.
                case "abstract_item.type.item":
                    count++;
                    ABSTRACT_ITEM_TYPE_ITEM = item.Value;
                    break;
                case "abstract_item.type.stacked_item":
                    count++;
                    ABSTRACT_ITEM_TYPE_STACKED_ITEM = item.Value;
                    break;
                case "abstract_item.type.jewel":
                    count++;
                    ABSTRACT_ITEM_TYPE_JEWEL = item.Value;
                    break;
                // The version string is stored as received and is not compared with anything in
                // this class.
                case "version":
                    count++;
                    VERSION = item.Value;
                    break;
            }
        }
        // As in the integer overload, this compares matched entries to 8. Missing or repeated keys
        // change the tally, and both outcomes are reported the same way.
        if (count != 8) {
            // The report does not undo assignments already made. Properties whose keys never
            // arrived remain null, or keep the value from an earlier call.
            TriLogger.LogError("Constant size is invalid.");
        }
    }
}
