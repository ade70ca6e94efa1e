/*
 * Runs the local player's HUD: HP, EXP and skill cooldown fills, the target panel, floating HP
 * change numbers, and the end of the match. Each frame it reads the linked Player and scans
 * serverData.list for living opponents. When none remain, or when Player.Dead calls it, GameOver
 * ranks the player, draws rewards from the kill count and posts them. The skill buttons check
 * target, Busy and cooldown, then wait for the server to echo the skill back as NewDoing before
 * passing it to Skills. Server posts retry every second until the reply contains "done".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour{
	public Joystick joystick;
	public GameObject RespownButton;
	public GameObject GameOverUI;
	public Text KilledText;
	public Text GoldText;
	public Text CrystalText;
    public Text EXPText;
    public Text RankText;

    public float Killed;
    public float Gold;
    public float Crystal;
    public float EXP_EndGame;
    public float Rank;
    public float oldHP;

    private int Alives;

    /// <summary>
    /// Kill counts of the other living players, filled by GameOver in party mode. partyKillsI is
    /// the last index written; it starts at -1 so the first pre-increment writes slot 0.
    /// </summary>
    public int[] partyKills = new int[5];
    public int partyKillsI = -1;

    public GameObject TargetUI;
    public GameObject TargetHPFill;
    public Text TargetName;
    public Text TargetHP;
    public Image TargetAvatar;
    public bool TargetActive;


    // InGame Data
    public GameController GC;
	public Servers servers;
	public PlayerData playerData;
	public InGame inGame;
	public ServerData serverData;
	public Player player;

    // InGame UI Icon's & UI
    private int HPCount = 25;
	public bool GameOverBool;
	public bool CheckPlayers;

	public Image Avatar;
    public Image S0Icon;
    public Image S1Icon;
    public Image S2Icon;
    public Image S3Icon;
    
    public Text Name;
	public Text Lvl;
	public Text HP;
    public Text EXP;
	public Text HPCountText;

	public GameObject HPFill;
	public GameObject EXPFill;

    private bool SetIcons;

    public bool RespawnBool;
    public string LastPlayerState;

    public Image HPIcon;
    /// <summary>
    /// Starting at 5 makes the first heal possible 5 seconds in, since PlusHP needs 10.
    /// </summary>
    public float HPTimer = 5f;
    /// <summary>
    /// Starting at 99, above every cooldown, makes all skills ready at the start.
    /// </summary>
    private float S0Timer = 99f;
    private float S1Timer = 99f;
    private float S2Timer = 99f;
    private float S3Timer = 99f;

    void Start(){
    	GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
		playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
        inGame = GetComponent<InGame>();
        serverData = GetComponent<ServerData>();
    }

    void Update(){
        HPTimer += Time.deltaTime;
        // The fill rises 0.1 per second, so it goes from empty to full over the 10-second heal
        // cooldown; the extra 0.5 lets it finish.
        if(HPTimer < 10.5f){
            HPIcon.fillAmount += Time.deltaTime/10f;
        }

        if(player != null){
            // An oldHP of 0 counts as unset, so the first frame does not float the whole HP as a
            // change.
            if(oldHP == 0){
                oldHP = player.HP;
            }
            SetUI();
        }
        if(player != null){
            if(player.otherPlayer != null){
                // Fill width is current HP over full HP: 30/120 scales x to 0.25.
                TargetHPFill.transform.localScale = new Vector3(player.otherPlayer.HP/player.otherPlayer.FullHP,1,1);
                TargetUI.SetActive(true);
                player.Target = player.otherPlayer.gameObject;
                TargetName.text = player.otherPlayer.Name;
                TargetHP.text = player.otherPlayer.HP + "/" + player.otherPlayer.FullHP;
                TargetAvatar.sprite = Resources.Load<Sprite>("Characters/"+ player.otherPlayer.PlayCharacter +"/"+player.otherPlayer.PlayCharacter);
            }else{
                // With no otherPlayer the panel hides and Player.Target is cleared, so
                // LookAtTarget and the skill buttons have nothing to use.
                player.Target = null;
                player.otherPlayer = null;
                TargetHP.text = "Dead";
                TargetUI.SetActive(false);
            }
        }

    	if(!GameOverBool){
    		// Runs only with more than two entries and checks entries 0 to Length-2, leaving out
    		// the last one.
    		if(serverData.list.Length > 2){
    			Alives = 0;
    			for(int i = 0; i <= serverData.list.Length - 2; i++){
                    // CheckPlayers ends true only when every checked entry is dead or is this
                    // player (solo) or this party. The first living opponent sets it false and
                    // stops the loop. For example, solo with [self alive, B dead] ends the game.
                    if(playerData.Party == "null"){
        				if(GC.bring(serverData.list[i],"State:") != "Dead" && GC.bring(serverData.list[i],"Name:") != playerData.Name){
                			CheckPlayers = false;
                            break;
                		}else{
                			CheckPlayers = true;
                		}
                    }else if(playerData.Party != "null"){
                        if(GC.bring(serverData.list[i],"State:") != "Dead" && GC.bring(serverData.list[i],"Party:") != playerData.Party){
                            CheckPlayers = false;
                            break;
                        }else{
                            CheckPlayers = true;
                        }
                    }
    			}
    			if(CheckPlayers){
					GameOverBool = true;
					GameOver();
    			}
    		}
    	}


        // Each timer runs to 0.5 s past its cooldown. The fill grows by 1/cooldown per second, so
        // S0 gains 0.2 per second and is full after 5 s.
        if(S0Timer < 5.5f){
            S0Timer += Time.deltaTime;
            S0Icon.fillAmount += Time.deltaTime/5f;
        }
        if(S1Timer < 10.5f){
            S1Timer += Time.deltaTime;
            S1Icon.fillAmount += Time.deltaTime/10f;
        }
        if(S2Timer < 15.5f){
            S2Timer += Time.deltaTime;
            S2Icon.fillAmount += Time.deltaTime/15f;
        }
        if(S3Timer < 30.5f){
            S3Timer += Time.deltaTime;
            S3Icon.fillAmount += Time.deltaTime/30f;
        }
    }

    void SetUI(){
    	if(player != null){
            if(!player.Busy){
                RespownButton.SetActive(false);
            }else{
                RespownButton.SetActive(true);
            }
    		// This gives Player its playerUI reference.
    		player.playerUI = this;
    		Avatar.sprite = Resources.Load<Sprite>("Characters/"+ playerData.PlayCharacter + "/" + playerData.PlayCharacter);
    		Name.text = playerData.Name;
    		Lvl.text = playerData.Lvl + "";
            // A change from 80 to 95 floats "+15" in green on the player's canvas, and 95 to 80
            // floats "-15" in red. player.playerCanvas must be assigned.
            if(oldHP != player.HP){
                if(oldHP < player.HP){
                    GameObject DMGText = Resources.Load<GameObject>("InGame/Player/DMG Text");
                    GameObject dmgT = Instantiate(DMGText,DMGText.transform.position,DMGText.transform.rotation);
                    dmgT.transform.SetParent(player.playerCanvas.gameObject.transform,false);
                    dmgT.GetComponent<Text>().text = "+" + (player.HP - oldHP);
                    dmgT.GetComponent<Text>().color = Color.green;
                }else if(oldHP > player.HP){
                    GameObject DMGText = Resources.Load<GameObject>("InGame/Player/DMG Text");
                    GameObject dmgT = Instantiate(DMGText,DMGText.transform.position,DMGText.transform.rotation);
                    dmgT.transform.SetParent(player.playerCanvas.gameObject.transform,false);
                    dmgT.GetComponent<Text>().text = "-" + (oldHP - player.HP);
                    dmgT.GetComponent<Text>().color = Color.red;
                }
                oldHP = player.HP;
            }
    		HP.text = player.HP + "/" + player.FullHP;
            if(player != null){HPFill.transform.localScale = new Vector3(player.HP/player.FullHP,1,1);}
    		EXP.text = playerData.EXP + "/" + playerData.AllExp;
    		EXPFill.transform.localScale = new Vector3(playerData.EXP/playerData.AllExp,1,1);
            HPCountText.text = HPCount + "";
    	}
        // Icons for the played character load once.
        if(!SetIcons){
            S0Icon.sprite = Resources.Load<Sprite>("Characters/"+ playerData.PlayCharacter + "/Skills/Icons/S0");
            S1Icon.sprite = Resources.Load<Sprite>("Characters/"+ playerData.PlayCharacter + "/Skills/Icons/S1");
            S2Icon.sprite = Resources.Load<Sprite>("Characters/"+ playerData.PlayCharacter + "/Skills/Icons/S2");
            S3Icon.sprite = Resources.Load<Sprite>("Characters/"+ playerData.PlayCharacter + "/Skills/Icons/S3");
            SetIcons = true;
        }
    }

    public void RestCamera(){
        // Faces the player forward and puts MyCamera 3.45 up and 3.45 back, pitched 25 degrees
        // down.
        player.transform.localRotation = Quaternion.Euler(0,0,0);
        player.MyCamera.transform.localPosition = new Vector3(0f,3.45f,-3.45f);
        player.MyCamera.transform.localRotation = Quaternion.Euler(25,0,0);
    }
    public void Respawn(){
        RespawnBool = true;
    }

    public void GameOver(){
    	KilledText.text = Killed + "";
    	Rank = 0;
    	// Solo, Rank counts the other living players. In a party it stores their kill counts
    	// instead, and each stored count above Killed adds one. The final +1 turns this into a
    	// 1-based place, so two players ahead gives 3. Solo leaves partyKills at zero, so the
    	// second loop adds nothing.
    	for(int i = 0; i <= serverData.list.Length - 2; i++){
            if(playerData.Party == "null"){
                if(GC.bring(serverData.list[i],"State:") == "Alive" && GC.bring(serverData.list[i],"Name:") != playerData.Name){
                    Rank++;
                }
            }else if(playerData.Party != "null"){
                if(GC.bring(serverData.list[i],"State:") == "Alive" && GC.bring(serverData.list[i],"Name:") != playerData.Name){
                    // TryParse writes 0 into the slot when the text is not an integer.
                    int.TryParse(GC.bring(serverData.list[i],"Killed:"),out partyKills[partyKillsI += 1]);
                }
            }
    	}
        for(int i2 = 0; i2 <= 4; i2++){
            if(Killed < partyKills[i2]){
                Rank++;
            }
        }
        Rank+=1;
        RankText.text = Rank+"";
    	// Integer Random.Range excludes its max, so 3 kills gives Gold from 1500 to 4497 and 0
    	// kills gives 0.
    	Gold = Killed*UnityEngine.Random.Range(500,1500);
    	GoldText.text = Gold+"";
    	Crystal = Killed*UnityEngine.Random.Range(5,50);
    	CrystalText.text = Crystal+"";
    	EXP_EndGame = Killed*UnityEngine.Random.Range(100,500);
    	EXPText.text = EXP_EndGame+"";

        // Any last state other than "Dead" counts as a victory.
        if(LastPlayerState != "Dead"){
            LastPlayerState = "Victory";
        }else{
            LastPlayerState = "Loss";
        }
        StartCoroutine(Reward());

    	GameOverUI.SetActive(true);
    }

    public IEnumerator Reward(){
    	WWWForm form = new WWWForm();
    	// Posts the name, result and rewards. Any reply without "done" resends after one second,
    	// with no retry limit.
    	form.AddField("serverPassword", "YOUR_SERVER_PASSWORD");
    	form.AddField("Name", playerData.Name);
    	form.AddField("State", LastPlayerState);
    	form.AddField("EXP", EXP_EndGame+"");
    	form.AddField("Gold", Gold+"");
    	form.AddField("Crystal", Crystal+"");
    	WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/InGame/Reward.php",form);
    	yield return www;
    	if(!www.text.Contains("done")){
    		yield return new WaitForSeconds(1f);
    		StartCoroutine(Reward());
    	}
    }

    public void PlusHP(){
        // Needs the 10-second cooldown and a heal left. HPTimer resets when the request is made,
        // not when it succeeds.
        if(HPTimer >= 10 && HPCount > 0){
            HPTimer = 0f;
            StartCoroutine(PLUSHP());
        }
    }
    IEnumerator PLUSHP(){
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "YOUR_SERVER_PASSWORD");
        form.AddField("SID", GC.SID);
        form.AddField("Name", playerData.Name);
        form.AddField("FullHP", player.FullHP+"");
        WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/InGame/PlusHP.php",form);
        yield return www;
        // HPCount and the icon change only after the server confirms; otherwise the request is
        // resent after one second.
        if(!www.text.Contains("done")){
            yield return new WaitForSeconds(1f);
            StartCoroutine(PLUSHP());
        }else{
            HPIcon.fillAmount = 0f;
            HPCount--;
        }
    }

    public void Out(){
    	// The coroutine runs on GC, not on this component.
    	GC.StartCoroutine(GC.OutOfServer());
    }

    public void Restart(){
        GC.GetComponent<AdsController>().NormalAds();
    }

    // xxxxxxxxxxxxxxxxxx Skills xxxxxxxxxxxxxxxxxxxxx
    private string skill;

    public void S0(){
        // Cooldowns are 5, 10, 15 and 30 seconds for S0 to S3. otherPlayer is read here, and
        // Update sets and clears it together with Target.
        if(player.Target != null){
            if(!player.otherPlayer.IsDead && !player.Busy){
                if(S0Timer >= 5f){
                    // Busy stops Move from changing the animation and blocks the other skills.
                    player.Busy = true;
                    S0Timer = 0f;
                    S0Icon.fillAmount = 0f;
                    skill = "S0";
                    player.Doing = skill;
                    StartCoroutine(UpdateDoing());
                }
            }
        }
    }

    public void S1(){
        if(player.Target != null){
            if(!player.otherPlayer.IsDead && !player.Busy){
                if(S1Timer >= 10f){
                    player.Busy = true;
                    S1Timer = 0f;
                    S1Icon.fillAmount = 0f;
                    skill = "S1";
                    player.Doing = skill;
                    StartCoroutine(UpdateDoing());
                }
            }
        }
    }
    public void S2(){
        if(player.Target != null){
            if(!player.otherPlayer.IsDead && !player.Busy){
                if(S2Timer >= 15f){
                    player.Busy = true;
                    S2Timer = 0f;
                    S2Icon.fillAmount = 0f;
                    skill = "S2";
                    player.Doing = skill;
                    StartCoroutine(UpdateDoing());
                }
            }
        }
    }
    public void S3(){
        if(player.Target != null){
            if(!player.otherPlayer.IsDead && !player.Busy){
                if(S3Timer >= 30f){
                    player.Busy = true;
                    S3Timer = 0f;
                    S3Icon.fillAmount = 0f;
                    skill = "S3";
                    player.Doing = skill;
                    StartCoroutine(UpdateDoing());
                }
            }
        }
    }

    private IEnumerator UpdateDoing(){
        // Starts a Sync and checks NewDoing, which Player.Data refreshes. On a mismatch it waits
        // 0.1 s and tries again, starting a new Sync each time, until the skill is echoed; then it
        // hands the skill to Skills.
        serverData.StartCoroutine("Sync");
        if(player.NewDoing == skill){
            print("update doing succeeded");
    		player.skills.skill = skill;
        }else{
            print("update doing failed");
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(UpdateDoing());
        }
    }
}
