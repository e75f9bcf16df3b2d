/*
 * Calls the "stamina/heal" path with MsgPack on and no request object. Deserialize stores a
 * StaminaHealResponse in the inherited Response, and ApiResponse casts it back. Its data carries
 * updated Stones and Stamina.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------------
//  スタミナ回復
//----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiStaminaHeal : ApiBase
	{
	    public ApiStaminaHeal()
	    {
	        this.Url = "stamina/heal";
	        this.IsMsgPack = true;
	    }

	    public override byte[] Serialize()
	    {
	        // No request type exists, so null is returned instead of encoded bytes.
	        return null;
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<StaminaHealResponse>(bytes);
	    }

	    public StaminaHealResponse ApiResponse
	    {
	        // A null Response yields null, and a Response of another type throws.
	        get { return (StaminaHealResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class StaminaHealResponseData
	{
		/// <summary>
		/// Plain properties with no nullable wrapper or fallback.
		/// </summary>
		[SerializeInfo("stones")]
		public Stones Stones { get; set; }

		[SerializeInfo("stamina")]
		public Stamina Stamina { get; set; }

	}

	[System.Serializable]
	public class StaminaHealResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public StaminaHealResponseData Value { get; set; }
	}

}
