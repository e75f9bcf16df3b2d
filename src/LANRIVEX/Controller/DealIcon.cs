/*
 * Adds a skill icon component to the object list's GameObject and drives its deal and hide tweens.
 * PlayDeal shows the icon and plays tween0. When tween0 completes, its callback starts the hide
 * tween and then sets IsDealEnd. When tween1 completes, onHideEndAction is invoked and IsHideEnd
 * is set, so callers can poll both flags. onHideEndAction must be assigned before the hide tween
 * completes, because the callback calls it directly.
 */
using System.Linq;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// スキル選択カットイン
    /// 
    /// 作成日：2015/08
    /// 
    /// 概要：
    /// アイコンの作成と非同期処理終了をチェックする。
    /// </summary>
    public class DealIcon
    {
        private BattleItemIconComponent icon = null;
        public byte LocalNpcId { get; private set; }
        public bool IsDealEnd { get; private set; }
        public bool IsHideEnd { get; private set; }

        public DealIcon(byte localNpcId, PlayerSkill skill, Art_GameObjectList objList, Transform dealStartTr, Transform dealEndTr)
        {
            LocalNpcId = localNpcId;
            //ここでスキル処理を始める
            icon = objList.gameObject.AddComponent<BattleItemIconComponent>();
            icon.ShowSkillDetail(skill);
            icon.ShowName(false);

            // The tween moves the icon from the deal start transform to the deal end transform.
            var tweenTransform = icon.GetComponent<TweenTransform>();
            tweenTransform.from = dealStartTr;
            tweenTransform.to = dealEndTr;

            dealTween = objList.FindByName("tween0").GetComponent<Art_UIPlayTweens>();
            // PlayHide runs before IsDealEnd is set, so the hide tween starts as soon as the deal
            // tween ends.
            dealTween.OnAnimationComplete = delegate { PlayHide(); IsDealEnd = true; };
            hideTween = objList.FindByName("tween1").GetComponent<Art_UIPlayTweens>();
            hideTween.OnAnimationComplete = delegate { onHideEndAction(); IsHideEnd = true; };

            // Stays hidden until PlayDeal activates it.
            icon.gameObject.SetActive(false);//一瞬見えるの防止
        }

        public void PlayDeal()
        {
            icon.gameObject.SetActive(true);
            dealTween.Play();
        }
        public void PlayHide()
        {
            hideTween.Play();
        }

        public void Destroy()
        {
            if (icon != null)
            {
                // The icon was added to objList's GameObject, so this destroys that whole object.
                Object.Destroy(icon.gameObject);
            }
            icon = null;
        }

        /// <summary>
        /// True once Destroy has run.
        /// </summary>
        public bool IsDeleted
        {
            get { return icon == null; }
        }

        Art_UIPlayTweens dealTween = null;
        Art_UIPlayTweens hideTween = null;

        public System.Action onHideEndAction;
    }
}
