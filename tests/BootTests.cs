/*
 * Checks that a new host start enters PlayScene at level 1, writes the scene change to the given
 * writer, and raises no errors.
 */
using UnityEngine;
using System.IO;
using Xunit;

public class BootTests : PlayerTests
{
	[Fact]
	public void FirstStartEntersPlaySceneWithLevelOne()
	{
		StringWriter output = new StringWriter();
		Player player = Harness.Start( output );

		Assert.Equal( "PlayScene", Scene.CurrentSceneName );
		Assert.Equal( 1, GameData.GetCurrentLevel().GlobalIndex );
		Assert.Contains( "scene: PlayScene", output.ToString() );
		Assert.Empty( UnityEngine.PlayerLoop.Errors );
	}
}
