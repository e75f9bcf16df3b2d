using UnityEngine;
using System;

/// <summary>
/// Product info.
/// </summary>
public class ProductInfo {
    public string productId = string.Empty;
    public string title = string.Empty;
    public string price = string.Empty;
    public string description = string.Empty;

    /// <summary>
    /// Base constructor.
    /// </summary>
    public ProductInfo() {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="productId">Product id.</param>
    /// <param name="title">Title.</param>
    /// <param name="price">Price.</param>
    /// <param name="description">Description.</param>
    public ProductInfo(String productId, String title, String price, String description) {
        this.productId = productId;
        this.title = title;
        this.price = price;
        this.description = description;
    }

    /// <summary>
    /// To log string.
    /// </summary>
    /// <returns>String.</returns>
    public override String ToString() {
        return string.Format("ProductInfo[productId:{0} title:{1} price:{2} description:{3}]",
                             productId, title, price, description);
    }

    /// <summary>
    /// Product info is valid.
    /// </summary>
    /// <returns><c>true</c>, if valid was ised, <c>false</c> otherwise.</returns>
    public bool IsValid() {
        // An empty or null productId marks the entry as invalid.
        return (productId != null && productId != string.Empty);
    }

    /// <summary>
    /// Get price.
    /// </summary>
    /// <returns>Price number.</returns>
    public int GetPrice() {
        // Keeps only digit characters, for example "¥1,200" gives 1200.
        string s = string.Empty;
        foreach (char c in price.ToCharArray()) {
            if (char.IsNumber(c)) {
                s += c;
            }
        }
        // int.Parse throws when the price has no digits or is too large for an int.
        return int.Parse(s);
    }
}
