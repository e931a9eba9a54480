// The options class, its config file and its key checks.
using System.IO;
using Xunit;
using UnityEngine;

public class OptionsTests
{
	[Fact]
	public void NoConfigFileGivesTheDefaultsAndWritesThem()
	{
		// Building the scene with no options.cfg makes the options object write its defaults to
		// that file.
		options o = Play.Scene().optionsObj.Get<options>();
		Assert.True(File.Exists("options.cfg"));
		// Only key indices 0 and 3 to 6 are checked; every modifier must default to None.
		Assert.Equal(new[] { KeyCode.Escape, KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D }, new[] { o.keys[0], o.keys[3], o.keys[4], o.keys[5], o.keys[6] });
		Assert.All(o.modifiers, m => Assert.Equal(KeyCode.None, m));
		Assert.InRange(o.drawDistance, 30, 100);
		Assert.InRange(o.scrollSpeed, 0.1f, 3);
		Assert.InRange(o.zoomSpeed, 1, 150);
		Assert.InRange(o.rotateSpeed, 0.1f, 6);
	}

	[Fact]
	public void ASavedBindingComesBackWhenTheGameStartsAgain()
	{
		options o = Play.Scene().optionsObj.Get<options>();
		o.keys[1] = KeyCode.P;
		o.modifiers[1] = KeyCode.LeftShift;
		o.drawDistance = 42;
		o.SaveConfig();
		// A second scene built from the same prefab list reads the saved file, and two frames pass
		// before the values are compared.
		o = SceneBuilder.Build(Path.Combine(System.AppContext.BaseDirectory, "prefabs.txt")).optionsObj.Get<options>();
		Play.Do("frames 2");
		Assert.Equal((KeyCode.P, KeyCode.LeftShift, 42f), (o.keys[1], o.modifiers[1], o.drawDistance));
	}

	// The pause key works from the main menu on: WorldManager.Update checks it every frame.
	[Fact]
	public void AKeyWithAModifierActsOnlyWhileTheModifierIsHeld()
	{
		options o = Play.Scene().optionsObj.Get<options>();
		// Key 1 is given a LeftShift modifier. Space alone then leaves the game running, while
		// Space with Shift held pauses it.
		o.modifiers[1] = KeyCode.LeftShift;
		Play.Do("key Space");
		Assert.Equal(1f, Time.timeScale);
		Play.Do("down LeftShift", "key Space", "up LeftShift");
		Assert.Equal(0f, Time.timeScale);
	}
}
