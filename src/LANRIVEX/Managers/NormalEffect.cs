using UnityEngine;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// 独立稼働するエフェクト。（粒が飛びさらないなど）
	/// 初期化時の親指定がそのまま親化されて終了まで待機する
	/// </summary>
	public class NormalEffect : EffectBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="effectid">エフェクトのID</param>
		public NormalEffect( ushort effectid ) : base( effectid )
		{
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="parent">親Transform</param>
		/// <param name="euler">角度</param>
		public bool Initialize( Transform parent, Vector3 euler, EffectScale scale )
		{
			if( !CommonInitialize( scale ) ) {
				return false;
			}
			// Parented and zeroed so the effect follows the part node. The euler argument is not
			// applied here.
			m_object.transform.parent = parent;
			m_object.transform.localPosition = Vector3.zero;
			m_object.transform.localRotation = Quaternion.Euler( Vector3.zero );
			
			return true;
		}
	}
}
