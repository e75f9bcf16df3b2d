/*
 * Searches for friends by name and friend code on the "friendship/search" path with MsgPack on.
 * Serialize encodes the SearchRequest. Deserialize stores a SearchResponse in the inherited
 * Response, whose data holds a list of Friend entries, and ApiResponse casts it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  フレンド検索
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiSearch : ApiBase
	{
	    public ApiSearch(SearchRequest request)
	    {
	        this.Request = request;

	        this.Url = "friendship/search";
	        this.IsMsgPack = true;
	    }
	    public SearchRequest Request { get; private set; }

	    public override byte[] Serialize()
	    {
	        var serializer = new MsgPackSerializer();
	        // Only the nullable-backed properties carry SerializeInfo keys, so Name and FriendCode
	        // are not bound to keys.
	        return serializer.Serialize(this.Request);
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<SearchResponse>(bytes);
	    }

	    public SearchResponse ApiResponse
	    {
	        // A null Response yields null; a Response of another type throws.
	        get { return (SearchResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class SearchRequest
	{
		[SerializeInfo("name")]
		public string NameNullable { get; set; }

		/// <summary>
		/// Falls back to an empty string when NameNullable is null, so callers never see null here.
		/// </summary>
		public string Name
		{
		    get
		    {
		        return this.NameNullable ?? string.Empty;
		    }
		}

		[SerializeInfo("friend_code")]
		public string FriendCodeNullable { get; set; }

		/// <summary>
		/// Returns string.Empty for a null FriendCodeNullable, and otherwise the stored code.
		/// </summary>
		public string FriendCode
		{
		    get
		    {
		        return this.FriendCodeNullable ?? string.Empty;
		    }
		}

	}

	[System.Serializable]
	public class SearchResponseData
	{
		[SerializeInfo("friends")]
		public List<Friend> Friends { get; set; }

	}

	[System.Serializable]
	public class SearchResponse : ApiResponseBase
	{
		[SerializeInfo("response", isModel:true)]
		public SearchResponseData Value { get; set; }
	}

}
