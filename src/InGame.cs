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
		


		GameObject Envi1 = Resources.Load<GameObject>("InGame/Env/"+GC.Place);
		GameObject Envi2 = Instantiate(Envi1,Envi1.transform.position,Envi1.transform.rotation);
		Envi2.transform.SetParent(GC.EnvP,false);
		Environment = Envi2.gameObject;

		inGameEnv = Environment.GetComponent<InGameEnv>();
		inGameEnv.inGame = this;


		GC.LoadingScreen.SetActive(false);
    }

    void FixedUpdate(){
    	
    }
}
