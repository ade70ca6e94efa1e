/*
 * Switches the environment's extra lights on or off from the saved quality setting, then flags the
 * server data as ready.
 */
using UnityEngine;

public class InGameEnv : MonoBehaviour
{
	public GameObject playersPosition;
	public GameObject players;
	public GameObject[] playerPositions;

	public GameController GC;
	public Servers servers;
	public PlayerData playerData;
	public InGame inGame;

	public GameObject[] HightLights;
	public bl_MiniMap map;

    // Start is called before the first frame update
    void Start()
    {
    	GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
		playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();

        // Any other stored value, or a missing key, turns every HightLights entry off.
        if(PlayerPrefs.GetString("Quality") == "Hight"){
            for(int i = 0; i <= HightLights.Length - 1; i++){
                HightLights[i].SetActive(true);
            }
        }else{
            for(int i = 0; i <= HightLights.Length - 1; i++){
                HightLights[i].SetActive(false);
            }
        }


    	// This relies on InGame.Start having set inGame.
    	inGame.serverData.Ready = true;
	}
}
