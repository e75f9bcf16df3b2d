/*
 * Lists equipment sets. Serialize builds no body and returns null. Deserialize decodes the
 * MessagePack reply into an EquipmentSetListResponse whose data holds the EquipmentSets list, read
 * through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiEquipmentSetList : ApiBase
    {
        public ApiEquipmentSetList()
        {
            Url = "equipment_set/list";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            // Returns null because the constructor takes no request and the class has no Request
            // property.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<EquipmentSetListResponse>(bytes);
        }

        public EquipmentSetListResponse ApiResponse
        {
            get
            {
                // Throws InvalidCastException if Response holds a type other than
                // EquipmentSetListResponse.
                return (EquipmentSetListResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class EquipmentSetListResponseData
    {
        /// <summary>
        /// Decoded from the key equipment_sets as a list of EquipmentSet.
        /// </summary>
        [SerializeInfo("equipment_sets", false)]
        public List<EquipmentSet> EquipmentSets { get; set; }
    }

    [Serializable]
    public class EquipmentSetListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetListResponseData Value { get; set; }
    }
}
