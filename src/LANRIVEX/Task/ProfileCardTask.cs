namespace LANRIVEX.Task
{
	/// <summary>
	/// The profile card's loading switch: a screen that lists many players asks the profile card
	/// to load late while it is up (the company screen with DELAYE_LOADING_GIRLS_FELLOW). No profile
	/// card task is started in this program, so the message finds no receiver.
	/// </summary>
	public static class ProfileCardTask
	{
		public const ushort MessageId_LoadingEnabled = 10000;

		public const byte DELAYE_LOADING_GIRLS_FELLOW = 1;
	}
}
