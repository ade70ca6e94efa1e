/*
 * Keeps the in-game scene in step with the server. Once Ready is set, Update starts a Sync post
 * every GC.SyncTimer seconds with the local player's action, target, position and rotation. An
 * accepted reply is split on semicolons into list, and Spawn creates any character missing from
 * the scene, giving each its index i in that list. inGameParty.Set runs once, after the first
 * accepted reply.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class ServerData : MonoBehaviour{
	public string[] list;
	public bool Ready;
	public bool Available;
	public GameController GC;
	public Servers servers;
	public PlayerData playerData;
	public InGame inGame;
	public PlayerUI playerUI;
	public InGameParty inGameParty;
	/// <summary>
	/// Seconds since the last Sync started. A new post starts whenever this reaches SyncTimer,
	/// without waiting for the previous reply.
	/// </summary>
	float timer;
	bool partySet;

    void Start(){
    	GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
		playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
		inGame = GetComponent<InGame>();
		playerUI = GetComponent<PlayerUI>();
		inGameParty = GetComponent<InGameParty>();
    }

    void Update(){
    	if(Ready){
    		timer += Time.deltaTime;
    		if(timer >= GC.SyncTimer){
    			timer = 0;
    			StartCoroutine(Sync());
    		}
    	}
    }

    IEnumerator Sync(){
    	Player player = playerUI.player;
    	Vector3 position = Vector3.zero;
    	Vector3 rotation = Vector3.zero;
    	// Until Spawn has made the local Player, zero vectors, Idle and the text null are sent.
    	if(player != null){
    		position = player.transform.position;
    		rotation = player.transform.rotation.eulerAngles;
    	}
    	WWWForm form = new WWWForm();
    	form.AddField("serverPassword", "****");
    	form.AddField("SID", GC.SID);
    	form.AddField("Name", playerData.Name);
    	form.AddField("Doing", player != null ? player.Doing : "Idle");
    	form.AddField("Target", player != null && player.Target != null ? player.Target.name : "null");
    	// Invariant culture keeps a dot as the decimal mark whatever the device locale, so 1.5
    	// never goes out as 1,5.
    	form.AddField("px", position.x.ToString(CultureInfo.InvariantCulture));
    	form.AddField("py", position.y.ToString(CultureInfo.InvariantCulture));
    	form.AddField("pz", position.z.ToString(CultureInfo.InvariantCulture));
    	form.AddField("rx", rotation.x.ToString(CultureInfo.InvariantCulture));
    	form.AddField("ry", rotation.y.ToString(CultureInfo.InvariantCulture));
    	form.AddField("rz", rotation.z.ToString(CultureInfo.InvariantCulture));
		WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/InGame/Sync.php", form);
		yield return www;
		// An accepted reply needs both a clean transfer and the data marker; any other reply
		// leaves list and the scene as they were.
		Available = www.error == null && www.text.Contains("data is : ");
		if(Available){
			list = www.text.Split(';');
			Spawn();
			if(!partySet){
				partySet = true;
				inGameParty.Set();
			}
		}
    }

    void Spawn(){
    	Transform[] characters = inGame.inGameEnv.players.GetComponentsInChildren<Transform>();
    	// The loop stops before the last piece. Splitting A;B; gives A, B and an empty string, and
    	// only A and B are read.
    	for(int i = 0; i <= list.Length - 2; i++){
    		string Name = GC.bring(list[i], "Name:");
    		GameObject character = null;
    		// Characters are matched by object name, and with duplicate names the last match wins.
    		// A character that is found only has its index refreshed.
    		foreach(Transform t in characters){
    			if(t.gameObject.name == Name){
    				character = t.gameObject;
    			}
    		}
    		if(character != null){
    			if(character.GetComponent<Player>() != null) character.GetComponent<Player>().i = i;
    			if(character.GetComponent<OtherPlayer>() != null) character.GetComponent<OtherPlayer>().i = i;
    			continue;
    		}

    		string PlayCharacter = GC.bring(list[i], "PlayCharacter:");
    		GameObject prefab = Resources.Load<GameObject>("Characters/" + PlayCharacter + "/" + PlayCharacter);
    		// The index also picks the spawn point, so a new character first appears at the
    		// position matching its place in the reply.
    		character = Instantiate(prefab, inGame.inGameEnv.playerPositions[i].transform.position, prefab.transform.rotation);
    		character.transform.SetParent(inGame.inGameEnv.players.transform, true);
    		character.name = Name;
    		Skills skills = character.AddComponent<Skills>();

    		GameObject canvasPrefab = Resources.Load<GameObject>("InGame/Player/PlayerCanvas");
    		GameObject canvas = Instantiate(canvasPrefab, canvasPrefab.transform.position, canvasPrefab.transform.rotation);
    		canvas.transform.SetParent(character.transform, false);
    		PlayerCanvas playerCanvas = canvas.GetComponent<PlayerCanvas>();
    		playerCanvas.Name.text = Name;

    		// Only the record named like the signed-in player gets the Player tag, a camera anchor
    		// and the PlayerUI link; every other record becomes an OtherPlayer.
    		if(Name == playerData.Name){
    			character.tag = "Player";
    			GameObject cameraPosition = new GameObject("CameraPosition");
    			cameraPosition.transform.SetParent(character.transform, false);
    			Player player = character.AddComponent<Player>();
    			player.Name = Name;
    			player.i = i;
    			player.skills = skills;
    			player.playerUI = playerUI;
    			player.playerCanvas = playerCanvas;
    			player.CameraPosition = cameraPosition.transform;
    			skills.player = player;
    			playerUI.player = player;
    		}else{
    			OtherPlayer otherPlayer = character.AddComponent<OtherPlayer>();
    			otherPlayer.Name = Name;
    			otherPlayer.i = i;
    			otherPlayer.skills = skills;
    			otherPlayer.playerCanvas = playerCanvas;
    			skills.otherPlayer = otherPlayer;
    		}
    	}
    }
}
