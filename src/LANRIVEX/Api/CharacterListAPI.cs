/*
 * Fetches the character list. Serialize returns null, so no request body is built. Deserialize
 * decodes the MessagePack reply into a CharacterListResponse whose Value.Characters holds the
 * list.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiCharacterList : ApiBase
    {
        public ApiCharacterList()
        {
            Url = "character/list";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            // The class has no Request property, so there is nothing to encode and null is
            // returned in place of bytes.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<CharacterListResponse>(bytes);
        }

        public CharacterListResponse ApiResponse
        {
            get
            {
                // Reads the value Deserialize assigned; before Deserialize runs, it reflects
                // whatever Response held then.
                return (CharacterListResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class CharacterListResponseData
    {
        /// <summary>
        /// Decoded from the key characters as a list of Character.
        /// </summary>
        [SerializeInfo("characters", false)]
        public List<Character> Characters { get; set; }
    }

    [Serializable]
    public class CharacterListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public CharacterListResponseData Value { get; set; }
    }
}
