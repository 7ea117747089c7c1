using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	public GameTests()
	{
		Host.Register();
	}

	[Fact]
	public void IntroShowsItsFirstParagraph()
	{
		Engine.Load("scene_main");
		Engine.Frame();
		Assert.StartsWith("The war between the two armies", GUI.drawn[1]);
		Assert.Contains("[Press LMB to proceed]", GUI.drawn);
	}
}
