/*
 * Declares an internal purchase wrapper whose steps, from setup and age checks through fetching,
 * buying, restoring and forced consumption, report their results through LinkPurchase callback
 * delegates.
 */
using System.Collections.Generic;

#pragma warning disable 0219

internal interface LinkPurchaseWrapperBase {
    void Initialize(string productDisplayName);
    void CheckSettingAvailable(LinkPurchase.OnSettingAvailableResult onResult);
    void CheckAgeAvailable(LinkPurchase.OnAgeAvailableResult onResult);
    void InputAge(LinkPurchase.OnInputAgeResult onResult);
    void RequestBirthDate(LinkPurchase.OnBirthDateResult onResult);
    /// <summary>
    /// Accepts any IEnumerable of product ID strings, so a List or an array both fit here.
    /// </summary>
    void FetchProducts(IEnumerable<string> productIds, LinkPurchase.OnFetchResult onFetchResult);
    void BuyProduct(string productId, string gameInfo, LinkPurchase.OnBuyResult onBuyResult);
    void RestoreProducts(LinkPurchase.OnRestoreFinished onRestoreFinished);
    void ForceConsume(LinkPurchase.OnConsumeResult onConsumeResult);
}
