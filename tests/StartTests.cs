using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchAsksTheAgeThenPlaysTheFirstLevel()
	{
		Play.Fresh();
		Play.Run(8);
		Assert.NotNull(NativeBridge.openAlert);
		Play.Answer("25");
		Play.Run(12);
		Assert.NotNull(sbLevel.Instance);
		Play.Launch();
		Play.Run(10);
		Assert.Null(NativeBridge.openAlert);
		Assert.Equal("MenuMain(Clone)", sbMainController.Instance.currentPage);
	}
}
