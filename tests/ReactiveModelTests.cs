using System.Collections.Generic;
using LANRIVEX.Api;
using UniRx;
using Xunit;

public class ReactiveModelTests
{
	[Fact]
	public void StackedItemCountNotifiesItsSubscriber()
	{
		var info = new StackedItemInfo(new StackedItem { MasterStackedItemId = 15736832, Count = 3 });
		var seen = new List<uint>();
		info.rpCount.Subscribe(count => seen.Add(count));

		info.Count = 5;
		info.Count = 5;
		info.Count = 0;

		Assert.Equal(new uint[] { 3, 5, 0 }, seen);
	}
}
