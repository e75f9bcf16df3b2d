// Stand-in for Unity Test Tools (UnityTest): the result state type the game's ITestResult names.
namespace UnityTest
{
	public enum TestResultState { Success, Failure }
}
