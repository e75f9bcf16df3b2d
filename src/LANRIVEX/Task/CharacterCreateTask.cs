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
			// ApiGetCharacterInfoForEquipmentList refreshes the character models from the list
			// before it calls back.
			new ApiGetCharacterInfoForEquipmentList().Request(characters =>
			{
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new TutorialQuestTask()));
			});
		}
	}
}
