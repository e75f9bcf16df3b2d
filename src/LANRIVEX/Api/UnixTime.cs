/*
 * Reads a unix_time value from the "unix_time" path with MsgPack on and no request object.
 * Deserialize stores a UnixTimeResponse in the inherited Response, and ApiResponse casts it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;

namespace LANRIVEX.Api
{
	public class ApiUnixTime : ApiBase
	{
	    public ApiUnixTime()
	    {
	        this.Url = "unix_time";
	        this.IsMsgPack = true;
	    }

	    public override byte[] Serialize()
	    {
	        // No request type, so null is returned.
	        return null;
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<UnixTimeResponse>(bytes);
	    }

	    public UnixTimeResponse ApiResponse
	    {
	        // A null Response yields null; another type throws.
	        get { return (UnixTimeResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class UnixTimeResponseData
	{
		/// <summary>
		/// Held as a 32-bit signed int, so values above int.MaxValue do not fit.
		/// </summary>
		[SerializeInfo("unix_time")]
		public int UnixTime { get; set; }

	}

	[System.Serializable]
	public class UnixTimeResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public UnixTimeResponseData Value { get; set; }
	}

}
