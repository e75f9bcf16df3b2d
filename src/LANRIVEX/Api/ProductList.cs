/*
 * Fetches the product list for a store. ApiProductList stores the request and targets the
 * "product/list" path with MsgPack on. Serialize turns the request into bytes. Deserialize decodes
 * the reply bytes into a ProductListResponse kept in the inherited Response, which ApiResponse
 * casts back, so ApiResponse only holds the typed reply after Deserialize has run.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  プロダクト一覧取得
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
	public class ApiProductList : ApiBase
	{
	    public ApiProductList(ProductListRequest request)
	    {
	        this.Request = request;

	        this.Url = "product/list";
	        this.IsMsgPack = true;
	    }
	    public ProductListRequest Request { get; private set; }

	    public override byte[] Serialize()
	    {
	        // A fresh serializer is built on every call, so nothing is kept between requests.
	        var serializer = new MsgPackSerializer();
	        return serializer.Serialize(this.Request);
	    }

	    public override void Deserialize(byte[] bytes)
	    {
	        var serializer = new MsgPackSerializer();
	        this.Response = serializer.Deserialize<ProductListResponse>(bytes);
	    }

	    public ProductListResponse ApiResponse
	    {
	        // Casts the inherited Response: a null Response yields null, and an object of another
	        // type throws InvalidCastException.
	        get { return (ProductListResponse)this.Response; }
	    }

	    protected override void onSetParameter(IDictionary response)
	    {
	    }
	}

	[System.Serializable]
	public class ProductListRequest
	{
		[SerializeInfo("store_type")]
		public Store.StoreType StoreType { get; set; }

		[SerializeInfo("store_category")]
		public int? StoreCategoryNullable { get; set; }

		/// <summary>
		/// Has no SerializeInfo key of its own and reads StoreCategoryNullable, giving 0 when it is
		/// null: null gives 0, and 3 gives 3.
		/// </summary>
		public int StoreCategory
		{
		    get
		    {
		        return !this.StoreCategoryNullable.HasValue ? 0 : this.StoreCategoryNullable.Value;
		    }
		}

	}

	[System.Serializable]
	public class ProductListResponseData
	{
		[SerializeInfo("products")]
		public List<Product> Products { get; set; }

	}

	[System.Serializable]
	public class ProductListResponse : ApiResponseBase
	{
		[SerializeInfo("response", true)]
		public ProductListResponseData Value { get; set; }
	}

}
