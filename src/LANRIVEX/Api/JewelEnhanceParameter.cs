/*
 * Bundles an ApiJewelEnhance call with the Action<bool> to run when enhancement finishes, so both
 * travel as one value; both are fixed at construction because the setters are private.
 */
using LANRIVEX.Task;
namespace LANRIVEX.Api
{
    public class JewelEnhanceParameter
    {
        #region プロパティ
        /// <summary>
        /// 強化リクエスト用APIを保持する
        /// </summary>
        public ApiJewelEnhance Api { get; private set; }

        /// <summary>
        /// 強化完了時の処理を保持する
        /// </summary>
        public System.Action<bool> Callback { get; private set; }
        #endregion

        #region メソッド
        public JewelEnhanceParameter( ApiJewelEnhance api, System.Action<bool> callback)
        {
            Api = api;
            Callback = callback;
        }
        #endregion
    }

}
