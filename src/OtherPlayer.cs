/*
 * Drives another player's avatar from its entry in the shared server list. Start finds the
 * controller components, removes the avatar's camera and attaches a sound object. Update reads the
 * entry every GC.SyncTimer seconds, eases the transform toward the received pose, and turns the
 * received Doing string into animations or skill triggers for Skills. The received State switches
 * between alive, away and dead, and death disables the component after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class OtherPlayer : MonoBehaviour
{
	public string Name;
	public string State;
	public string Party;
	public string PlayCharacter;
	public string TargetName;
    public float FullHP;
    public float HP;
    public float DEF;
    public float ATK;
    public float S0;
    public float S1;
    public float S2;
    public float S3;
    /// <summary>
    /// Index of this player's entry in serverData.list; every read in Data uses it.
    /// </summary>
    public int i;
    public bool PlayerInCollider;
    public bool IsDead;
    public bool IsDeaded;
    public bool LookAtTarget;
    public GameObject[] Players;
    public GameObject Target;
    private Vector3 NewPosition;
    private Quaternion NewRotation; 
    private float py; 
	private float px;
    private float pz;
    private float ry;
    private float rz;
    private float rx; 
    //ClassGameController
    GameController GC;
    // Classservers
    Servers servers;
    // Classplayer
    PlayerData playerData;
    // Class_InGame
    InGame inGame;
    // ClassServerData
    ServerData serverData;
    // classPlayerSounds
    PlayerSounds playerSounds;
    //OtherAnimator
    public Animator anim;

    // classSkills
    public Skills skills;
    float syncTimer;
    public PlayerCanvas playerCanvas;
    public bool Busy;




    public string Doing="Idle";
    /// <summary>
    /// Last skill string sent to Skills; "null" means none. An identical string cannot fire again
    /// until Update clears it after 3 seconds while serverData.Available is true.
    /// </summary>
    string oldDoing="null";
    float oldDoingTimer;
    public bool Away;
    /// <summary>
    /// Cooldown clocks start high so that the first use of each skill is not blocked.
    /// </summary>
    float S0Timer=99;
    float S1Timer=99;
    float S2Timer=99;
    float S3Timer=99;

    // Use this for initialization
    void Start ()
	{
        //ClassGameController
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        // Classservers
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        // Classplayer
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
        // Class_InGame
        inGame = GameObject.FindGameObjectWithTag("InGame").GetComponent<InGame>();
        // class ServerData
        serverData = GameObject.FindGameObjectWithTag("InGame").GetComponent<ServerData>();


		anim=GetComponent<Animator>();

		// The list includes this object itself; only the first object named "Camera" is removed.
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
		    if(child.gameObject.name=="Camera"){
		    	Destroy(child.gameObject);
		    	break;
		    }
		}




 		//Create Player Sounds
 		GameObject sounds=(GameObject)Resources.Load("InGame/Player/PlayerSounds");
		GameObject ins=Instantiate(sounds, sounds.transform.position, sounds.transform.rotation);
		ins.transform.SetParent(transform, false);
		playerSounds=ins.GetComponent<PlayerSounds>();

	}
	
	// Update is called once per frame
	void Update ()
	{
		if(IsDead==false){
			syncTimer+=Time.deltaTime;
			if(syncTimer>=GC.SyncTimer){
				syncTimer=0;
				Sync();
			}
			SetDoing();

	  	if(PlayerInCollider){
	    	
	    	playerSounds.gameObject.SetActive(true);
	    
	  	}else{
	    	
	    	playerSounds.gameObject.SetActive(false);
	    	
	  	}
	  	// Target is looked up by object name every frame; Data renames each avatar to its player
	  	// Name so that this lookup can find it.
	  	Transform[] children=inGame.inGameEnv.players.GetComponentsInChildren<Transform>();
	 	foreach (Transform child in children){
      		if(child.gameObject.name==TargetName){
        		Target=child.gameObject;
        		break;
     		}
    	}

	  	// Eases 10% per frame toward the received rotation, or 50% toward facing Target when
	  	// LookAtTarget is set, which needs Target to have been found.
	  	if(LookAtTarget==false){
	   	 	transform.rotation=Quaternion.Slerp(transform.rotation,NewRotation,0.1f);
	  	}else{
	    	Quaternion targetRotation=Quaternion.LookRotation(Target.transform.position-transform.position);
	    	transform.rotation=Quaternion.Lerp(transform.rotation, targetRotation, 0.5f);
	  	}
	  	// Idle closes half the remaining gap each frame and Run only 1%; any other Doing leaves
	  	// the position unchanged.
	  	if(Doing.Contains("Idle")){
	    	transform.position=Vector3.Slerp(transform.position,NewPosition,0.5f);
	    	playerSounds.Run.gameObject.SetActive(false);
	  	}else if(Doing.Contains("Run")){
	    	transform.position=Vector3.Slerp(transform.position,NewPosition,0.01f);
	    	playerSounds.Run.gameObject.SetActive(true);
	  	}
	  	 if(oldDoing!="null" && serverData.Available && oldDoingTimer<3){
      		oldDoingTimer+=Time.deltaTime;
    		}
    		if(oldDoing!="null" && serverData.Available && oldDoingTimer>=3){
      			oldDoingTimer=0;
      			oldDoing="null";
    		}

    	// Each clock counts just past its gate in SetDoing (1, 10, 15 and 30 s), then stops.
    	// Example: S1 fires at 0, is usable again at 10 s, and stops counting at 10.5.
    	if(S0Timer<1.5f){
      		S0Timer+=Time.deltaTime;
    	}
    	if(S1Timer<10.5f){
      		S1Timer+=Time.deltaTime;
    	}
    	if(S2Timer<15.5f){
      		S2Timer+=Time.deltaTime;
    	}
    	if(S3Timer<30.5f){
      		S3Timer+=Time.deltaTime;
    	}

  	}else if(IsDeaded==false){
  		// IsDeaded makes this branch start DestroyMe only once.
  		IsDeaded=true;
  		StartCoroutine(DestroyMe());
  	}

  }
  void Sync(){
  	Data();
  }
  void Data(){
    playerCanvas.Name.text = Name;
    if(name!=Name){
      name = Name;
    }
    TargetName=GC.bring(serverData.list[i],"Target:");
    State=GC.bring(serverData.list[i],"State:");



    // STATE acts on the new State before Doing and the stats are read.
    STATE();
    Doing=GC.bring(serverData.list[i],"Doing:");
    PlayCharacter=GC.bring(serverData.list[i],"PlayCharacter:");
    Party=GC.bring(serverData.list[i],"Party:");
    ATK=float.Parse(GC.bring(serverData.list[i],"ATK:"), CultureInfo.InvariantCulture);
    DEF=float.Parse(GC.bring(serverData.list[i],"DEF:"), CultureInfo.InvariantCulture);
    S0=float.Parse(GC.bring(serverData.list[i],"S0:"), CultureInfo.InvariantCulture);
    S1=float.Parse(GC.bring(serverData.list[i],"S1:"), CultureInfo.InvariantCulture);
    S2=float.Parse(GC.bring(serverData.list[i],"S2:"), CultureInfo.InvariantCulture);
    S3=float.Parse(GC.bring(serverData.list[i],"S3:"), CultureInfo.InvariantCulture);
    // The first HP received is kept as the maximum.
    if(FullHP==0){
      FullHP=float.Parse(GC.bring(serverData.list[i],"HP:"), CultureInfo.InvariantCulture);
    }
    HP=float.Parse(GC.bring(serverData.list[i],"HP:"), CultureInfo.InvariantCulture);

    ry=float.Parse(GC.bring(serverData.list[i],"ry:"), CultureInfo.InvariantCulture);
    rx=float.Parse(GC.bring(serverData.list[i],"rx:"), CultureInfo.InvariantCulture);
    rz=float.Parse(GC.bring(serverData.list[i],"rz:"), CultureInfo.InvariantCulture);
    NewRotation=Quaternion.Euler(rx,ry,rz);
    py=float.Parse(GC.bring(serverData.list[i],"py:"), CultureInfo.InvariantCulture);
    px=float.Parse(GC.bring(serverData.list[i],"px:"), CultureInfo.InvariantCulture);
    pz=float.Parse(GC.bring(serverData.list[i],"pz:"), CultureInfo.InvariantCulture);
    NewPosition=new Vector3(px,py,pz);



  }
  /// <summary>
  /// Runs only while alive, not busy and not dead. Idle and Run strings are played directly as
  /// animator states. A skill fires only if its string differs from the last one and its clock has
  /// passed the gate; checks go from S0 to S3, so the first match wins.
  /// </summary>
  void SetDoing(){
    if(State=="Alive" && Busy==false && IsDead==false){
      if(Doing.Contains("Idle") || Doing.Contains("Run")){
        anim.Play(Doing);
      }else if(Doing.Contains("S0") && oldDoing!=Doing && S0Timer>=1f){
        oldDoingTimer=0;
        S0Timer=0;
        Busy=false;
        oldDoing=Doing;
        skills.skill=oldDoing;
        print("to skills from otherPlayer");
      }else if(Doing.Contains("S1") && oldDoing!=Doing && S1Timer>=10f){
        oldDoingTimer=0;
        S1Timer=0;
        Busy=false;
        oldDoing=Doing;
        skills.skill=oldDoing;
        print("to skills from otherPlayer");
      }else if(Doing.Contains("S2") && oldDoing!=Doing && S2Timer>=15f){
        oldDoingTimer=0;
        S2Timer=0;
        Busy=false;
        oldDoing=Doing;
        skills.skill=oldDoing;
        print("to skills from otherPlayer");
      }else if(Doing.Contains("S3") && oldDoing!=Doing && S3Timer>=30f){
        oldDoingTimer=0;
        S3Timer=0;
        Busy=false;
        oldDoing=Doing;
        skills.skill=oldDoing;
        print("to skills from otherPlayer");
      }
    }
  }

	/// <summary>
	/// Alive after Away starts the return animation; Away sets the flag and animates; Dead starts
	/// removal; other values change nothing.
	/// </summary>
	void STATE(){

		if(State=="Alive"){
	      if(Away){
	        StartCoroutine(BackAlive());
	      }
	    }else if(State=="Away"){
	      Away=true;
	      anim.Play("Away");
	    }else if(State=="Dead"){
	      StartCoroutine(DestroyMe());
	    }

	}
	IEnumerator BackAlive(){
    anim.Play("Alive");
    yield return new WaitForSeconds(0.7f);
    Away=false;
    Busy=false;
  }
  /// <summary>
  /// After five seconds of the dead animation, removes the Animator, the sound object and this
  /// component, leaving the GameObject in place.
  /// </summary>
  IEnumerator DestroyMe(){

    IsDead=true;
    Busy=true;
    HP = 0;
    anim.Play("Dead");
    yield return new WaitForSeconds(5);
    Destroy(anim);
    Destroy(playerSounds.gameObject);
    Destroy(this);
  }
  /// <summary>
  /// Triggers tagged "PlayerSounds" set the flag that Update uses to turn this avatar's sound
  /// object on or off.
  /// </summary>
  void OnTriggerEnter(Collider other){
    if(other.tag=="PlayerSounds"){
      PlayerInCollider=true;
    }
  }
  void OnTriggerExit(Collider other){
    if(other.tag=="PlayerSounds"){
      PlayerInCollider=false;
    }
  }
}
