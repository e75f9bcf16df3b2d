/*
 * Holds a character's equipped item ids as a two-level map from region to place to item id, read
 * and written as byte-counted nested blocks. The single-item getters look up fixed places (1, 2
 * and 3 for weapons, 1 for head and body) and fall back to 0 when the region or place is absent.
 * weaponMasterItemIds returns every weapon id. ToString uses these getters and guards against a
 * map that Unpack has not yet created.
 */
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtocolEquipment
    {
        public Dictionary<eEQUIPMENT_REGION, Dictionary<byte, uint>> items; //key1 装備部位 key2 位置 value アイテムID
        public ProtocolEquipment()
        {
        }
        /// <summary>
        /// Throws KeyNotFoundException when no WEAPON region was received. ToString checks for
        /// the region before calling this.
        /// </summary>
        public Dictionary<byte, uint>.ValueCollection weaponMasterItemIds
        {
            get
            {
                return this.items[eEQUIPMENT_REGION.WEAPON].Values;
            }
        }
        /// <summary>
        /// Returns 0 both when the weapon region or place 1 is missing and when the stored id is 0,
        /// so callers cannot tell these cases apart.
        /// </summary>
        public uint weaponMasterItemId1
        {
            get
            {
                if (!this.items.ContainsKey(eEQUIPMENT_REGION.WEAPON))
                {
                    return 0;
                }
                if (!this.items[eEQUIPMENT_REGION.WEAPON].ContainsKey(1))
                {
                    return 0;
                }
                return this.items[eEQUIPMENT_REGION.WEAPON][1];
            }
        }
        /// <summary>
        /// Same lookup as weaponMasterItemId1, for place 2.
        /// </summary>
        public uint weaponMasterItemId2
        {
            get
            {
                if (!this.items.ContainsKey(eEQUIPMENT_REGION.WEAPON))
                {
                    return 0;
                }
                if (!this.items[eEQUIPMENT_REGION.WEAPON].ContainsKey(2))
                {
                    return 0;
                }
                return this.items[eEQUIPMENT_REGION.WEAPON][2];
            }
        }
        /// <summary>
        /// Same lookup, for place 3.
        /// </summary>
        public uint weaponMasterItemId3
        {
            get
            {
                if (!this.items.ContainsKey(eEQUIPMENT_REGION.WEAPON))
                {
                    return 0;
                }
                if (!this.items[eEQUIPMENT_REGION.WEAPON].ContainsKey(3))
                {
                    return 0;
                }
                return this.items[eEQUIPMENT_REGION.WEAPON][3];
            }
        }
        /// <summary>
        /// Head and body are read from place 1 only; no getter exposes other places in those
        /// regions.
        /// </summary>
        public uint headMasterItemId
        {
            get
            {
                if (!this.items.ContainsKey(eEQUIPMENT_REGION.HEAD))
                {
                    return 0;
                }
                if (!this.items[eEQUIPMENT_REGION.HEAD].ContainsKey(1))
                {
                    return 0;
                }
                return this.items[eEQUIPMENT_REGION.HEAD][1];
            }
        }
        public uint bodyMasterItemId
        {
            get
            {
                if (!this.items.ContainsKey(eEQUIPMENT_REGION.BODY))
                {
                    return 0;
                }
                if (!this.items[eEQUIPMENT_REGION.BODY].ContainsKey(1))
                {
                    return 0;
                }
                return this.items[eEQUIPMENT_REGION.BODY][1];
            }
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            // The map is rebuilt on each call. Region and place counts are single bytes, so each
            // level holds at most 255 entries.
            items = new Dictionary<eEQUIPMENT_REGION, Dictionary<byte, uint>>();
            byte regionCount = unpack.GetU8();
            for (int i = 0; i < regionCount; ++i)
            {
                var region = (eEQUIPMENT_REGION)unpack.GetU8();
                // A region that appears twice replaces the places read for it earlier.
                items[region] = new Dictionary<byte, uint>();
                var placeCount = unpack.GetU8();
                for (int k = 0; k < placeCount; ++k)
                {
                    byte place = unpack.GetU8();
                    // A repeated place within a region keeps the last id read.
                    items[region][place] = unpack.GetU32();
                }
            }
        }
        /// <summary>
        /// Dictionary enumeration order is not fixed, but Unpack files entries by key, so the
        /// written order does not change what is read back. Expects items to be set.
        /// </summary>
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8((byte)items.Count);
            foreach (var region in items)
            {
                pack.PackU8((byte)region.Key);
                pack.PackU8((byte)region.Value.Count);
                foreach (var place in region.Value)
                {
                    pack.PackU8(place.Key);
                    pack.PackU32(place.Value);
                }
            }
        }
        public override string ToString()
        {
            var strBld = new System.Text.StringBuilder();
            strBld.Append("[ProtocolEquipment]");
            // items is null until Unpack runs, and the head and body getters below would throw
            // without this check.
            if (items == null)
            {
                return strBld.ToString();
            }
            if (items.ContainsKey(eEQUIPMENT_REGION.WEAPON))
            {
                foreach (var item in weaponMasterItemIds)
                {
                    strBld.Append(item);
                    strBld.Append(",");
                }
            }
            strBld.Append(headMasterItemId);
            strBld.Append(",");
            strBld.Append(bodyMasterItemId);
            return strBld.ToString();
        }
    }
}
