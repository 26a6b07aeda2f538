/*
 * Wires up the title and level-select buttons. The play button runs a short coroutine that hides
 * the title window and then loads the LevelSelect scene. Each level button either loads its own
 * scene or is grayed out. Unlocking reads a PlayerData component found by object name, so a
 * GameObject named PlayerData must exist when Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Pipemania
{
    public class UIController : MonoBehaviour
    {

        public static UIController instance = null;
        
        public Button playButton;
        public GameObject titleWindow;
        public GameObject levelSelectWindow;
        public GameObject[] levelButtons;

        void Start()
        {
            instance = this;

            playButton.onClick.AddListener(() => StartCoroutine(Play()));

            var playerData = GameObject.Find("PlayerData").GetComponent<PlayerData>();

            for (int i = 0; i < levelButtons.Length; i++)
            {
                // Copied into a fresh local on each pass so every listener captures its own
                // number; index 2 becomes level 3 and loads Level3.
                int level = i + 1;
                if (level == 1 || playerData.GetCoins(1, level - 1) > 0)
                {
                    levelButtons[i].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SceneManager.LoadScene("Level" + level.ToString());
                    });
                }
                else
                {
                    levelButtons[i].GetComponent<Image>().color = Color.gray;
                }
            }
        }

        IEnumerator Play()
        {
            yield return new WaitForSeconds(0.45f);
            // The waits on either side let the button press and the Hide animation play before the
            // scene switch.
            titleWindow.GetComponent<Animator>().SetTrigger("Hide");
            yield return new WaitForSeconds(0.2f);
            SceneManager.LoadScene("LevelSelect");
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
