/*
 * Loads the scene named by its argument through Unity's SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pipemania
{
	public class LevelLoader : MonoBehaviour 
	{
		public void LoadScene(string sceneName)
		{
			SceneManager.LoadScene(sceneName);
		}
	}
}
