/*
 * Maps the Android back key to an action for each scene and survives scene loads. In MainScene it
 * closes the first open menu it finds, otherwise it quits. In GameScene it closes the pause menu,
 * quits the result menu, or pauses. The trophy and potion book scenes return to MainScene through
 * the loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
public class AndroidBackButtonController : MonoBehaviour
{
	void Awake()
    {    	
        DontDestroyOnLoad(gameObject);                   
    }      

	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{			
			switch(LoadManager.Instance.GetCurrentScene())
			{
				case "MainScene":			
					// Menus are matched by GameObject name, so each one must carry exactly this
					// name. Only one menu closes per key press, checked in this order.
					if(GameObject.Find("DailyErrorMenu"))
       					StartCoroutine(GameObject.Find("DailyErrorMenu").GetComponent<DailyErrorController>().CoToggleMenu(false));
					else if(GameObject.Find("DailyResultMenu"))
       					StartCoroutine(GameObject.Find("DailyResultMenu").GetComponent<DailyResultMenuController>().CoToggle(false));  
       				else if(GameObject.Find("SettingsMenu"))
       					StartCoroutine(GameObject.Find("SettingsMenu").GetComponent<SettingsMenuController>().CoToggleMenu(false));  	
       				else
       					Application.Quit();
				break;						
				case "GameScene":
					if(GameObject.Find("PauseMenu"))
       					StartCoroutine(GameObject.Find("PauseMenu").GetComponent<PauseMenuController>().CoToggleMenu(false));
       				else if(GameObject.Find("ResultMenu"))					
					{						
						GameObject.Find("ResultMenu").GetComponent<ResultMenuController>().Quit();						
					}
					else
						GameController.Instance.uiController.Pause();				
				break;
				case "TrophyScene":	
				case "PotionBookScene":	
	       				ObscuredPrefs.SetString("sceneToLoad", "MainScene");
						LoadManager.Instance.LoadScene("LoadScene", 250);					
				break;
			}

		}
	}
}
