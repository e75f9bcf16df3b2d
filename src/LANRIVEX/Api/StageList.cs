/*
 * Fetches active master stages from the "stage/list" path with MsgPack on. No request object
 * exists. Deserialize stores a StageListResponse in the inherited Response, and ApiResponse casts
 * it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------------
//  クエスト取得
//----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiStageList : ApiBase
	{
	    public ApiStageList()
	    {
	        this.Url = "stage/list";
	        this.IsMsgPack = true;
	    }

	    public override byte[] Serialize()
	    {
	        // With no request type, this returns null rather than encoded bytes.
	        return null;
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<StageListResponse>(bytes);
	    }

	    public StageListResponse ApiResponse
	    {
	        // A null Response yields null; a Response of another type throws.
	        get { return (StageListResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class StageListResponseData
	{
		/// <summary>
		/// Decoded as is, with no fallback for a missing list.
		/// </summary>
		[SerializeInfo("active_master_stages")]
		public List<ActiveMasterStage> ActiveMasterStages { get; set; }

	}

	[System.Serializable]
	public class StageListResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public StageListResponseData Value { get; set; }
	}

}
