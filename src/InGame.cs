/*
 * Loads the environment prefab named by GC.Place from Resources, parents it under GC.EnvP, and
 * links its InGameEnv back to this component before hiding the loading screen.
 */
using UnityEngine;

public class InGame : MonoBehaviour{
	public GameObject Environment;
	public GameController GC;
	public Servers servers;
	public PlayerData playerData;

	public InGameEnv inGameEnv;
	public ServerData serverData;

    void Start(){
    	GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
		playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
		serverData = GetComponent<ServerData>();
		


		GameObject environment = Resources.Load<GameObject>("InGame/Env/"+GC.Place);
		Environment = Instantiate(environment,environment.transform.position,environment.transform.rotation);
		// Passing false keeps the prefab's local pose relative to the new parent.
		Environment.transform.SetParent(GC.EnvP,false);

		inGameEnv = Environment.GetComponent<InGameEnv>();
		// InGameEnv.Start runs later and needs this reference to reach serverData.
		inGameEnv.inGame = this;


		GC.LoadingScreen.SetActive(false);
    }

    void FixedUpdate(){
    	
    }
}
