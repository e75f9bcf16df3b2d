/*
 * Asks the server to check a product by code and version on the "product/validate" path, with
 * MsgPack on. Serialize encodes the ProductValidateRequest. Deserialize decodes the reply into a
 * ProductValidateResponse held in the inherited Response. ApiResponse casts it back, so it is
 * meaningful only after Deserialize.
 */
using System;
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  ユーザープロダクト所持権購入
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiProductValidate : ApiBase
	{
	    public ApiProductValidate(ProductValidateRequest request)
	    {
	        this.Request = request;

	        this.Url = "product/validate";
	        this.IsMsgPack = true;
	    }
	    public ProductValidateRequest Request { get; private set; }

	    public override byte[] Serialize()
	    {
	        // Only the Request object is encoded; a new serializer is made on each call.
	        var serializer = new MsgPackSerializer();
	        return serializer.Serialize(this.Request);
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<ProductValidateResponse>(bytes);
	    }

	    public ProductValidateResponse ApiResponse
	    {
	        // A null Response yields null here; a Response of any other type makes the cast throw.
	        get { return (ProductValidateResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class ProductValidateRequest
	{
		[SerializeInfo("product_code")]
		public string ProductCode { get; set; }

		[SerializeInfo("product_version")]
		public int ProductVersion { get; set; }

	}

	[System.Serializable]
	public class ProductValidateResponseData
	{
		[SerializeInfo("succeeded")]
		public bool Succeeded { get; set; }

		/// <summary>
		/// Decoded next to Succeeded as a Product.FailureType value, so callers read both fields to
		/// learn the outcome.
		/// </summary>
		[SerializeInfo("failure_type")]
		public Product.FailureType FailureType { get; set; }

	}

	[System.Serializable]
	public class ProductValidateResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public ProductValidateResponseData Value { get; set; }
	}

}
