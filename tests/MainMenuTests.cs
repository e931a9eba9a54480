/*
 * Drives the main menu through Play: all five buttons show, the Credits text moves up the screen
 * within a second and Back To Main returns, and Exit sets Host.Quitting.
 */
using Xunit;
using UnityEngine;

public class MainMenuTests
{
	[Fact]
	public void CreditsRollAndBackToMainReturns()
	{
		Play.Scene();
		Assert.True(Play.Shows("New Game") && Play.Shows("Load Game") && Play.Shows("Options") && Play.Shows("Credits") && Play.Shows("Exit"));
		Play.Do("click \"Credits\"");
		float first = Play.Control("Music by:").Rect.y;
		Play.Do("seconds 1");
		Assert.True(Play.Control("Music by:").Rect.y < first);
		Play.Do("click \"Back To Main\"");
		Assert.True(Play.Shows("New Game"));
	}

	[Fact]
	public void ExitEndsTheRun()
	{
		Play.Scene();
		Play.Do("click \"Exit\"");
		Assert.True(Host.Quitting);
	}
}
