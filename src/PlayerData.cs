/*
 * Holds the signed-in player's profile and keeps it in sync with the server. Start creates a
 * per-run StartID and fills the level table. Once GC.state is "Waiting" or "Playing", Update first
 * posts the login state once, then polls GetData every SyncTime seconds. The first successful
 * GetData opens the menu through GC.OutGameVoid and claims the account as "Online <StartID>";
 * later polls compare the server state with that claim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SceneManagement;
public class PlayerData : MonoBehaviour{
	public float[] LevelsExp=new float[256];
  public string ID;
  public string PlayCharacter;
  public string Name="null";
  public string StartID="null";
  public string State;
  public string Party;
  public int CharacterLvl;
  public int Lvl;
  public int Crystal;
  public int Gold;
  public int ChargeCount;
  public int Victory;
  public int Loss;
  public int Killed;
  public int Power;
  public int VIP;
  public float EXP;
  public float AllExp;
  public float ATK;
  public float HP;
  public float DEF;
  public float[] VipLevels;
  public bool Get=true;
  float timer;
  public float SyncTime=0.5f;
  bool changedState;
  bool stateSent;
  bool firstLoginSent;
  public GameController GC;
  public Servers servers;
  public string dataState="waiting";
  void Start(){
    GC=GetComponent<GameController>();
    servers=GetComponent<Servers>();
    StartID=GC.RandomID();
    
    for (int i = 0; i <= LevelsExp.Length-1; i++){
      // Level n needs n*1000 experience; for example, level 4 needs 4000.
      LevelsExp[i]=i*1000;
    }
  }
  public string changeState="null";
  void Update(){
  	timer+=Time.deltaTime;
  	if(timer>SyncTime){
	  	if(GC.state=="Waiting" || GC.state=="Playing"){
        timer=0;
        // stateSent keeps a single ChangeState chain running; polling starts only after it
        // succeeds and sets changedState.
        if(changedState==false){
          if(!stateSent){
            stateSent=true;
            StartCoroutine(ChangeState());
          }
        }else{
	  		  StartCoroutine(GetData());
        }
	  	}
	  }  	

  }
  IEnumerator GetData(){
    // From the first poll on, the interval is one second.
    SyncTime=1;
    if(dataState=="waiting"){
      GC.LoadingScreen.SetActive(true);
    }
    WWWForm form=new WWWForm();
		form.AddField("serverPassword","****");
		form.AddField("Name",Name);
    form.AddField("ID","null");
		WWW www=new WWW(servers.server+"/games/IxtenoOnline/game/Sys/PlayerData.php",form);
		yield return www;
    if(www.text.Contains("data is : ")){
      ID=GC.bring(www.text,"ID:");
      Name=GC.bring(www.text,"Name:");
      PlayCharacter=GC.bring(www.text,"PlayCharacter:");
      State=GC.bring(www.text,"State:");
      Party=GC.bring(www.text,"Party:");
      GC.SID=GC.bring(www.text,"SID:");
      int.TryParse(GC.bring(www.text,"CharacterLvl:"),out CharacterLvl);
      int.TryParse(GC.bring(www.text,"Lvl:"),out Lvl);
      EXP=float.Parse(GC.bring(www.text,"EXP:"), CultureInfo.InvariantCulture);
      // AllExp is the experience needed for the next level; for example, Lvl 3 gives LevelsExp[4]
      // = 4000, and at 255 the last entry is reused.
      if(Lvl<255){
        AllExp=LevelsExp[Lvl+1];
      }else{
        AllExp=LevelsExp[Lvl];
      }

      int.TryParse(GC.bring(www.text,"Crystal:"),out Crystal);
      int.TryParse(GC.bring(www.text,"Gold:"),out Gold);
      int.TryParse(GC.bring(www.text,"ChargeCount:"),out ChargeCount);
      // VipLevels holds ascending charge thresholds read at indices 1 to 9; below index 1 gives
      // VIP 0, and at or above index 9 gives VIP 9.
      if(ChargeCount<VipLevels[1]){
        VIP=0;
      }else if(ChargeCount<VipLevels[2]){
        VIP=1;
      }else if(ChargeCount<VipLevels[3]){
        VIP=2;
      }else if(ChargeCount<VipLevels[4]){
        VIP=3;
      }else if(ChargeCount<VipLevels[5]){
        VIP=4;
      }else if(ChargeCount<VipLevels[6]){
        VIP=5;
      }else if(ChargeCount<VipLevels[7]){
        VIP=6;
      }else if(ChargeCount<VipLevels[8]){
        VIP=7;
      }else if(ChargeCount<VipLevels[9]){
        VIP=8;
      }else if(ChargeCount>=VipLevels[9]){
        VIP=9;
      }
      int.TryParse(GC.bring(www.text,"Victory:"),out Victory);
      int.TryParse(GC.bring(www.text,"Loss:"),out Loss);
      int.TryParse(GC.bring(www.text,"Killed:"),out Killed);
      // Example: Lvl 5, Victory 2, Killed 3 and CharacterLvl 4 give Power 26, ATK 2864, DEF about
      // 954.7 and HP 57280.
      Power=Lvl+Victory+Killed+(CharacterLvl*CharacterLvl);
      ATK=Power+2838;
      DEF=ATK/3;
      HP=ATK*20;
      if(dataState=="waiting"){
        dataState="sync";
        GC.OutGameVoid();
        changeState="Online "+StartID;
        StartCoroutine(ChangeState());
      }else if(State!=changeState && State!="null" && Get){
        GC.AlertOtherLoggedScreen.SetActive(true);
        Time.timeScale=0;
      }
      if(GC.bring(www.text,"FirstLogin:")=="YES" && !firstLoginSent){
        firstLoginSent=true;
        StartCoroutine(ChangeFirstLogin());
      }
    }else if(www.text=="Player Not Exist"){
      GC.LogOut();
    }
  }
  IEnumerator ChangeState(){

    WWWForm form=new WWWForm();
    form.AddField("serverPassword","****");
    form.AddField("Name",Name);
    form.AddField("State",changeState);
    WWW www=new WWW(servers.server+"/games/IxtenoOnline/game/OutGame/LoginSystem/Player/State.php",form);
    yield return www;
    // Only a transport error retries; any reply without an error counts as success.
    if(www.error!=null){
      yield return new WaitForSeconds(1f);
      StartCoroutine(ChangeState());
      print(www.error);
    }else{
      changedState=true;
      
    }
  }
  IEnumerator ChangeFirstLogin(){

    WWWForm form=new WWWForm();
    form.AddField("serverPassword","****");
    form.AddField("Name",Name);
    WWW www=new WWW(servers.server+"/games/IxtenoOnline/game/OutGame/LoginSystem/Player/FirstLogin.php",form);
    yield return www;
    // On success GC shows the reward character panel; any other reply retries every second.
    if(www.text.Contains("done")){
      GC.LoginRewardCharacterName="YoRHa";
      GC.LoginRewardCharacter();
    }else{
      print(www.error);
      yield return new WaitForSeconds(1f);
      StartCoroutine(ChangeFirstLogin());
    }
  }
}
