/*
 * Keeps the client's three friend lists (current friends, received requests and sent requests) as
 * UniRx ReactiveProperty values. It updates them through a FriendshipApi, either the real one or
 * DummyFriendshipApi, chosen by the constructor flag. The Update methods replace each list with
 * the one the API returns. The action methods call the API and, only inside its success callback,
 * edit the cached lists in place and force a notification. Subscribers therefore see the effect of
 * actions without a refetch, while search results skip the model and go straight to the caller.
 */
using LANRIVEX.Api;
using System.Collections.Generic;

namespace LANRIVEX.Model
{
    using System;
    using UnityEngine;
    using UniRx;
    using LANRIVEX.Controller;

    using UniLinq;

    public class FriendshipModel
    {
        /// <summary>
        /// Each property starts with an empty list, so the IsFriend and IsApplying checks and the
        /// in-place edits below work before any Update call has returned.
        /// </summary>
        public FriendshipModel(bool isDummy = false)
        {
            CurrentFriends = new ReactiveProperty<List<Friend>>();
            ApprovalFriends = new ReactiveProperty<List<Friend>>();
            ApplyingFriends = new ReactiveProperty<List<Friend>>();
            CurrentFriends.Value = new List<Friend>();
            ApprovalFriends.Value = new List<Friend>();
            ApplyingFriends.Value = new List<Friend>();

            FriendshipApi = (isDummy == false) ? new FriendshipApi() : new DummyFriendshipApi();
        }
        public ReactiveProperty<List<Friend>> CurrentFriends { get; private set; }
        public ReactiveProperty<List<Friend>> ApprovalFriends { get; private set; }
        public ReactiveProperty<List<Friend>> ApplyingFriends { get; private set; }

        public FriendshipApi FriendshipApi { get; private set; }

        /// <summary>
        /// Matches by FriendCode alone, so a Friend built from a profile counts even though it is a
        /// different object from the cached one.
        /// </summary>
        public bool IsApplying(Friend friend)
        {
            return ApplyingFriends.Value.Any(appying => appying.FriendCode == friend.FriendCode);
        }

        public bool IsApplying(string friendCode)
        {
            return ApplyingFriends.Value.Any(appying => appying.FriendCode == friendCode);
        }

        /// <summary>
        /// Checks CurrentFriends only; a user with a pending request in either direction is not
        /// counted.
        /// </summary>
        public bool IsFriend(Friend friend)
        {
            return CurrentFriends.Value.Any(appying => appying.FriendCode == friend.FriendCode);
        }

        public bool IsFriend(string friendCode)
        {
            return CurrentFriends.Value.Any(appying => appying.FriendCode == friendCode);
        }

        // 交流中
        public void UpdateCurrentFriends(Action<List<Friend>> onComplete)
        {
            // Assigning a new list reference notifies subscribers, and onComplete then gets that
            // same list. With DummyFriendshipApi the same list object comes back every time, and
            // ReactiveProperty does not notify when the new value equals the current one, so only
            // the first update notifies.
            FriendshipApi.ApiFriendshipList(friends =>
            {
                CurrentFriends.Value = friends;
				if (onComplete != null)
				{
					onComplete(CurrentFriends.Value);
				}
			});
        }

        // 承認
        public void UpdateApprovalFriends(Action<List<Friend>> onComplete)
        {
            FriendshipApi.ApiFriendshipApprovalList(friends =>
            {
                ApprovalFriends.Value = friends;
				if (onComplete != null)
				{
					onComplete(ApprovalFriends.Value);
				}
			});
        }

        // 申請中
        public void UpdateApplyingFriends(Action<List<Friend>> onComplete)
        {
            FriendshipApi.ApiFriendshipApplyingList(friends =>
            {
                ApplyingFriends.Value = friends;
				if (onComplete != null)
				{
					onComplete(ApplyingFriends.Value);
				}
			});
        }

        // 承認待ち/申請中 を取消
        public void CancelFriendRequest(string friendcode, Action onComplete)
        {
            // Wraps the single code in a list so that single and batch cancellations share the
            // batch path.
            List<string> friendcodes = new List<string>();
            friendcodes.Add(friendcode);
            CancelFriendRequest(friendcodes, onComplete);
        }

        // 承認待ち/申請中 を取消
        public void CancelFriendRequest(List<string> friendcode, Action onComplete)
        {
            // The local lists change only inside the success callback, so a request that never
            // succeeds leaves the cache as it was.
            FriendshipApi.ApiCancelFriendshipRequest(friendcode, () =>
            {
                // 承認待ち/申請中リストから取り除けばよし
                ApplyingFriends.Value.RemoveAll((item) => friendcode.Any(code => code == item.FriendCode));
                // The list was edited in place, so its reference is unchanged and assigning Value
                // would not notify. SetValueAndForceNotify republishes the same list so
                // subscribers still see the removal.
                ApplyingFriends.SetValueAndForceNotify(ApplyingFriends.Value);

				if (onComplete != null)
				{
					onComplete();
				}
			});

        }

        // 承認 を却下
        public void RejectFriendRequest(string friendcode, Action onComplete)
        {
            List<string> friendcodes = new List<string>();
            friendcodes.Add(friendcode);
            RejectFriendRequest(friendcodes, onComplete);
        }

        // 承認 を却下
        public void RejectFriendRequest(List<string> friendcode, Action onComplete)
        {
            // Follows the same flow as cancel, but removes the matches from ApprovalFriends.
            FriendshipApi.ApiRejectFriendshipRequest(friendcode, () =>
            {
                // 承認待ちリストから取り除けばよし
                ApprovalFriends.Value.RemoveAll((item) => friendcode.Any(code => code == item.FriendCode));
                ApprovalFriends.SetValueAndForceNotify(ApprovalFriends.Value);

				if (onComplete != null)
				{
					onComplete();
				}
            });
        }

        // 健康友達リクエスト
        public void SendFriendRequest(Friend friend, Action onComplete)
        {
            // After the request succeeds, the lists are updated according to what is cached. If
            // this user had already received a request from that friend, the two are now friends,
            // and the entry moves from ApprovalFriends to CurrentFriends. Otherwise the friend is
            // appended to ApplyingFriends as a sent request.
            SendFriendRequest(friend.FriendCode, () =>
            {
                if (ApprovalFriends.Value.Any(approval => approval.FriendCode == friend.FriendCode) == true)
                {
                    // 承認待ちリストにある場合は、承認待ちリストから削除して友達リストに登録
                    ApprovalFriends.Value.RemoveAll(approvalFriend => approvalFriend.FriendCode == friend.FriendCode);
                    ApprovalFriends.SetValueAndForceNotify(ApprovalFriends.Value);
                    // Adds the Friend object passed in, not the removed approval entry, so
                    // CurrentFriends holds whatever fields the caller filled in.
                    CurrentFriends.Value.Add(friend);
                    CurrentFriends.SetValueAndForceNotify(CurrentFriends.Value);
                }
                else
                {
                    // 無い場合は、申請中リストへ挿入
                    ApplyingFriends.Value.Add(friend);
                    ApplyingFriends.SetValueAndForceNotify(ApplyingFriends.Value);
                }

				if (onComplete != null)
				{
					onComplete();
				}
			});
        }

        // 健康友達リクエスト
        public void SendFriendRequest(UserProfile profile, Action onComplete)
        {
            // Copies only the name, login code, friend code, level and power; TotalPower is cast
            // to int.
            var friend = new Friend();
            friend.Name = profile.Name;
            friend.LoginCode = profile.LoginCode;
            friend.FriendCode = profile.FriendCode;
            friend.Level = profile.Level;
            friend.TotalPower = (int)profile.TotalPower;
            SendFriendRequest(friend, onComplete);
        }

        // 健康友達リクエスト
        public void SendFriendRequest(UserInfo userinfo, Action onComplete)
        {
            var friend = new Friend();
            friend.Name = userinfo.username;
            // UserInfo supplies no login code here, so an empty string is stored.
            friend.LoginCode = string.Empty;
            friend.FriendCode = userinfo.friendcode;
            friend.Level = userinfo.level;
            friend.TotalPower = (int)userinfo.totalPower;
            SendFriendRequest(friend, onComplete);
        }
        /// <summary>
        /// Private bridge to the API; the list bookkeeping lives in the callback of the public
        /// Friend overload.
        /// </summary>
        void SendFriendRequest(string friendcode, Action onComplete)
        {
            FriendshipApi.ApiRequestFriendship(friendcode, () =>
            {
				if (onComplete != null)
				{
					onComplete();
				}
            });
        }

        // 検索
        public void SearchFriendsByName(string name, Action<List<Friend>> onComplete)
        {
            // Passes null for the filter that is not used.
            SearchFriend(name, null, onComplete);
        }

        public void SearchFriendsByFriendCode(string friendcode, Action<List<Friend>> onComplete)
        {
            SearchFriend(null, friendcode, onComplete);
        }

        // 検索
        void SearchFriend(string name, string friendcode, Action<List<Friend>> onComplete)
        {
            // Results go straight to onComplete and are not cached in the model.
            FriendshipApi.ApiFriendshipSearch(name, friendcode, onComplete);
        }

        //  健康友達を解除
        public void PurgeFriend(string friendcode, Action onComplete)
        {
            // Once the server call succeeds, removes every CurrentFriends entry with this code,
            // then forces a notification because the edit was in place.
            FriendshipApi.ApiPurgeFriendship(friendcode, () =>
            {
                CurrentFriends.Value.RemoveAll(friend => friend.FriendCode == friendcode);
                CurrentFriends.SetValueAndForceNotify(CurrentFriends.Value);


				if (onComplete != null)
				{
					onComplete();
				}
			});
        }

        // 健康友達をアクセプトする（相手が申請）
        public void SendFriendAccept(Friend friend, Action onComplete)
        {
            // Uses the accept call, then makes the same list moves as SendFriendRequest, including
            // adding the friend to ApplyingFriends when it is not among the received requests.
            FriendshipApi.ApiAcceptFriendship(friend.FriendCode, () =>
            {
                if (ApprovalFriends.Value.Any(approval => approval.FriendCode == friend.FriendCode) == true)
                {
                    // 承認待ちリストにある場合は、承認待ちリストから削除して友達リストに登録
                    ApprovalFriends.Value.RemoveAll(approvalFriend => approvalFriend.FriendCode == friend.FriendCode);
                    ApprovalFriends.SetValueAndForceNotify(ApprovalFriends.Value);
                    CurrentFriends.Value.Add(friend);
                    CurrentFriends.SetValueAndForceNotify(CurrentFriends.Value);
                }
                else
                {
                    // 無い場合は、申請中リストへ挿入
                    ApplyingFriends.Value.Add(friend);
                    ApplyingFriends.SetValueAndForceNotify(ApplyingFriends.Value);
                }

				if (onComplete != null)
				{
					onComplete();
				}
			});
        }
    }
}
