/*
 * Fetches the player's character list from the server and turns each character into a
 * CharacterInfoForEquipment. It stores that list in the global G.charactersEquipmentInfo,
 * refreshes the cached character models, and then passes the list to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	public class ApiGetCharacterInfoForEquipmentList
	{
		private Action<List<CharacterInfoForEquipment>> OnComplete;

		public ApiGetCharacterInfoForEquipmentList()
		{
		}

		public void Request(Action<List<CharacterInfoForEquipment>> onComplete)
		{
			this.OnComplete = onComplete;
			ApiCharacterList apiCharacterList = new ApiCharacterList();
			apiCharacterList.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, new ApiCompleteCallback(this.ApiCharacterListComplete), null);
			WebRequestManager.WebRequest(apiCharacterList);
		}

		private void ApiCharacterListComplete(ApiBase data)
		{
			ApiCharacterList apiCharacterList = (ApiCharacterList)data;
			// The global list is replaced outright, not merged, and it is assigned before both the
			// model refresh and the callback run.
			G.charactersEquipmentInfo = apiCharacterList.ApiResponse.Value.Characters.Select((Character character) => new CharacterInfoForEquipment(character)).ToList<CharacterInfoForEquipment>();
			G.cachedObjectManager.RefreshMyCharacterModels();
			// A null callback is allowed, and the global list is still updated.
			if (this.OnComplete != null)
			{
				this.OnComplete(G.charactersEquipmentInfo);
			}
		}
	}
}
