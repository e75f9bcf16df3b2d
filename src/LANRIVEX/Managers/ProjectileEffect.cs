/*
 * Effect that flies from a launch point to a target: it sits under the effect root at the launch
 * node's world position, then an iTween moves it in a straight line over the given time, facing
 * along its path.
 */
using UnityEngine;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// 飛んでいくエフェクト。初期化時は指定の親の位置になる。
	/// 初期化後に着弾位置のエフェクトを渡すことで飛んでいく
	/// </summary>
	public class ProjectileEffect : EffectBase
	{
		Transform m_caster;
		float m_time;

		public ProjectileEffect( ushort effectid ) : base( effectid )
		{
		}

		public bool Initialize( Transform eparent, Transform parent, Vector3 euler, EffectScale scale )
		{
			if( !CommonInitialize( scale ) ) {
				return false;
			}
			m_object.transform.parent = eparent;
			m_object.transform.position = parent.position;
			m_object.transform.localRotation = Quaternion.Euler( euler );
			
			return true;
		}

		public void MoveToEffect( Transform target, float time )
		{
			// The target position is read once here, so a target that moves afterwards is not
			// followed.
			iTween.MoveTo( m_object, iTween.Hash( "position", target.transform.position, "time", time, "easetype", iTween.EaseType.linear, "orienttopath", true ) );
			m_duration = time;
			m_isloop = false;
		}

		public override void Destroy()
		{
			if( m_object != null ) {
				iTween.Stop( m_object );
				GameObject.Destroy( m_object );
			}
		}
	}
}
