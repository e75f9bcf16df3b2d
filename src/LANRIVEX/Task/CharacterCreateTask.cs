using System.Collections;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 最初の戦闘の後: サーバーのキャラクター一覧から手持ちのキャラクターを作り、チュートリアルのクエスト画面へ進む
	/// </summary>
	public class CharacterCreateTask : TaskBase
	{
		public CharacterCreateTask() : base(TaskType.CharacterCreateTask)
		{
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
			G.dataloadManager.StartCoroutine(CreateCharacters());
		}

		/// <summary>
		/// The characters are dressed in the player's items: the item inventory comes first, then the
		/// character list and the characters' bundles, as StartupBundleTask has them for a saved account.
		/// </summary>
		IEnumerator CreateCharacters()
		{
			yield return G.dataloadManager.StartCoroutine(G.GetAssetBundleManager().RequestMyCharacterAssetBundles());
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, new TutorialQuestTask()));
		}
	}
}
