using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MiniJSON;

/// <summary>
/// Builds the level buttons of one world: unlocked buttons open the level window, locked ones are
/// tinted grey and get no click handler.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	public UnityEngine.UI.Button[] buttons;						// Array of level selection buttons
	public int world;											// Which world do the buttons belong to
	public int requiredCoins;									// How many coins are required to unlock this world
	public LevelWindow levelWindow;								// An instance of the level selection window
	public GameObject blende;									// The blende object when the popup is active

	void Start()
	{
		int i = 1;  //letting the current level start at 1

		PlayerData playerData = GameObject.Find("PlayerData").GetComponent<PlayerData>();
		LevelData levelData = GameObject.Find("LevelData").GetComponent<LevelData>();

		// Loading levels from the file
		TextAsset textAssets = Resources.Load<TextAsset>("levels");
		object obj = Json.Deserialize(textAssets.text);
		Levels levels = Deserializer.Deserialize<Levels>(obj);
		levelData.levels = levels;

		foreach (var but in buttons)
		{
			// Copied per iteration so each click delegate captures its own level number rather
			// than the shared counter.
			int lvl = i;
			if ((i == 1 && world == 1) || // first level in first world
				(i > 1 && playerData.GetCoins(world, i-1) > 0) || // before this level was done at least once
				(i == 1 && world == 2 && playerData.GetCoins(1,9) > 0)) // the last level of the first world has been done at least once and this is the first level of the second world
			{
				// This level is unlocked, the level selection window opens when clicked
				but.onClick.AddListener(delegate { levelData.world = world; levelData.level = lvl; levelWindow.Init(world, lvl, levels, playerData, blende, requiredCoins); });
			}
			else
			{
				// This level is locked, make the button grey
				but.GetComponent<Image>().color = Color.grey;
			}
			// Buttons are numbered by array order, so the first element is level 1 and the
			// inspector order must match the level numbers.
			i++;
		}
	}
}
