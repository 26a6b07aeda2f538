/*
 * Sets up the end-of-level buttons: next, restart and level select. Next is hidden when there is
 * no next level, or when the current level has zero coins. A next level that is level 1 of another
 * world is exempt from that coin check, except world 2 level 1, which also needs at least 30 coins
 * in total.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SummaryWindow : MonoBehaviour
{
    public Button nextButton;
    public Button restartButton;
    public Button levelSelectButton;


    // Use this for initialization
    void Start () {
        Levels.Level nextLevel = LevelData.instance.levels.GetNextLevel(LevelData.instance.world, LevelData.instance.level);
        if (nextLevel == null)
        {
            nextButton.gameObject.SetActive(false);
        }
        else 
        { 
            if (nextLevel.world == 2 && nextLevel.level == 1)
            {
                // Example: 40 coins in total but 0 on this level still hides the button.
                if (PlayerData.instance.GetTotalCoinCount() < 30 || PlayerData.instance.GetCoins(LevelData.instance.world, LevelData.instance.level) == 0)
                {
                    nextButton.gameObject.SetActive(false);
                }
            }
            else if (nextLevel.level > 1 && PlayerData.instance.GetCoins(LevelData.instance.world, LevelData.instance.level) == 0)
            {
                nextButton.gameObject.SetActive(false);
            }
        }
        nextButton.onClick.AddListener(()=> {
            {
                // Example: world 1 level 3 loads "Level1-3"; LoadScene finishes on the next frame,
                // so the two assignments below still run.
                SceneManager.LoadScene("Level" + nextLevel.world + "-" + nextLevel.level);
                LevelData.instance.world = nextLevel.world;
                LevelData.instance.level = nextLevel.level;
            };
        });
        restartButton.onClick.AddListener(() => { SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex); });
        levelSelectButton.onClick.AddListener(() => { SceneManager.LoadScene("LevelSelect"); });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
