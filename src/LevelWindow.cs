using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MiniJSON;

public class LevelWindow : MonoBehaviour
{
	public UnityEngine.UI.Text title;
	public UnityEngine.UI.Text coins;
	public UnityEngine.UI.Button cancelButton;
	public UnityEngine.UI.Button playButton;
	public GameObject unlock;					// Display a text "next level is locked" when the player hasn't played the previous level yet (and hasn't collected enough coins)

	private GameObject blende;

	void Start()
	{
	}

	/// <summary>
	/// Shows the popup for one level and rewires its buttons; listeners are cleared first because
	/// the same window is reused for every level.
	/// </summary>
	public void Init(int world, int level, Levels levels, PlayerData pd, GameObject blende, int requiredCoins)
	{
		this.blende = blende;

		gameObject.SetActive(true);
		blende.SetActive(true);
		GetComponent<Animator>().SetTrigger("Show");

		// Shows the correct level names
		string levelName = "Level " + world + "-" + level;
		this.title.text = levelName;
		// The first child carries a second copy of the text and is kept in sync with the title.
		this.title.gameObject.transform.GetChild(0).GetComponent<Text>().text = levelName;

		// Lets the player play the correct level
		playButton.onClick.RemoveAllListeners();
		// Scene names must follow the pattern "Level<world>-<level>", e.g. "Level2-3".
		playButton.onClick.AddListener(() => { SceneManager.LoadScene("Level" + world + "-" + level); });

		// Shows the collected coins of this level
		Levels.Level lvl = levels.GetLevel(world, level);
		// A level missing from the levels file shows 0 as its coin total instead of failing.
		var coinCount = (lvl != null) ? lvl.coins : 0;
		coins.text = pd.GetCoins(world, level) + "/" + coinCount;
		coins.gameObject.transform.GetChild(0).GetComponent<Text>().text = pd.GetCoins(world, level) + "/" + coinCount;

		// Cancel the popup
		cancelButton.onClick.RemoveAllListeners();
		cancelButton.onClick.AddListener(Close);

		// Lock or unlock the level
		PlayerData playerData = GameObject.Find("PlayerData").GetComponent<PlayerData>();

		// The first level of a world also needs enough total coins; any other level needs at least
		// one coin on the previous level.
		if ((level == 1 && playerData.GetTotalCoinCount() >= requiredCoins) || // first level in this world is unlocked
			(playerData.GetCoins(world, level-1) > 0))	// at least one time done before
		{
			playButton.gameObject.SetActive(true);
			unlock.SetActive(false);
		}
		else // It's locked, go play the previous level
		{
			playButton.gameObject.SetActive(false);
			unlock.SetActive(true);
		}
	}

	public void Close()
	{
		blende.SetActive(false);
		gameObject.SetActive(false);
	}

	void Update()
	{
	
	}
}
