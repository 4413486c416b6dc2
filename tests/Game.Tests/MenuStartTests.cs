using UnityEngine;
using Xunit;

/// <summary>The menu's first job, on the menu object the host builds.</summary>
public class MenuStartTests : GameTest
{
	[Fact]
	public void LogosPlayThenButtonsSlideInAndStartGameOpensTheSlots()
	{
		GameObject menu = MenuScene.Build();
		Seconds(6f);
		Assert.Empty(GUI.LastFrame);
		Seconds(8f);
		Assert.True(MainMenuGUI.s_bHadPlayLogo);
		Assert.Contains(GUI.LastFrame, c => c.Style == "m_btnSetting");

		Click(400, 67);
		Frames(1);
		Assert.False(menu.GetComponent<MainMenuGUI>().enabled);
		Assert.True(menu.GetComponent<StartGameGUI>().enabled);
		Seconds(2f);
		Assert.Contains(GUI.LastFrame, c => c.Style == "m_btnPlayer[0]");

		// Loaded again in the same run, the menu skips the logos and its buttons slide to the same centred spots.
		Application.LoadLevel("MainMenu");
		Frames(1);
		MenuScene.Build();
		Seconds(2f);
		Assert.Contains(GUI.LastFrame, c => c.Style == "m_btnStartGame" && c.Rect.x == 336 && c.Rect.y == 35);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SettingIsNotClickableBeforeItsTweenBegins()
	{
		MainMenuGUI.s_bHadPlayLogo = true;
		GameObject menu = MenuScene.Build();
		Frames(2);
		// Setting's slide starts after 0.5 s; before that the button is neither drawn nor clickable.
		Click(400, 232);
		Assert.True(menu.GetComponent<MainMenuGUI>().enabled);
		Assert.False(menu.GetComponent<SettingGUI>().enabled);
		Seconds(2f);
		Click(400, 232);
		Assert.True(menu.GetComponent<SettingGUI>().enabled);
	}
}
