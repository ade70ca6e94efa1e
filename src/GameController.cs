/*
 * Keeps the game's global state and shared helpers. Awake applies the saved language, volume,
 * music and quality settings, then spawns the launcher UI. OutGameVoid and InGameVoid swap the
 * menu and match prefabs under UIP and set state to "Waiting" or "Playing", which PlayerData and
 * the level-up check read. bring parses the comma-separated key-value text that every component
 * reads from the server. OnApplicationPause reports the player offline or away while paused, and
 * online or alive on resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameController : MonoBehaviour{
  void Awake(){
  	
  	// Time scale is global and outlives scene reloads, so this undoes the freeze PlayerData
  	// applies when it shows AlertOtherLoggedScreen.
  	Time.timeScale=1;
  	playerData=GetComponent<PlayerData>();
  	servers=GetComponent<Servers>();

    // An empty string means the preference was never set, which is also true after LogOut deletes
    // them all, so the defaults are written back here.
    if(PlayerPrefs.GetString("Language").Length<1){
      PlayerPrefs.SetString("Language","US");
    }
    if(PlayerPrefs.GetString("Volume").Length>0){
      AudioListener.volume=float.Parse(PlayerPrefs.GetString("Volume"));
    }else{
      AudioListener.volume=0.8f;
    }
    if(PlayerPrefs.GetString("BackGroundMusic").Length<1){
      PlayerPrefs.SetString("BackGroundMusic","true");
    }
    if(PlayerPrefs.GetString("BackGroundMusic")=="false"){
      BackGroundMusic.gameObject.SetActive(false);
    }
    
    // Low, Medium and Hight map to levels 0 to 2; any other stored value keeps the current quality
    // level.
    if(PlayerPrefs.GetString("Quality")=="Low"){
      
      QualitySettings.SetQualityLevel (0, true);
    }else if(PlayerPrefs.GetString("Quality")=="Medium"){

      QualitySettings.SetQualityLevel (1, true);
    }else if(PlayerPrefs.GetString("Quality")=="Hight"){

      QualitySettings.SetQualityLevel (2, true);
    }

    GameObject UI=(GameObject)Resources.Load("OutGame/UI/Launcher");
    GameObject ins=Instantiate(UI, UI.transform.position, UI.transform.rotation);
    ins.transform.SetParent(UIP, false);


  }
  public string state="Launching";
  /// <summary>
  /// The text "null" means no session; OnApplicationPause reports session state only when SID
  /// differs from it.
  /// </summary>
  public string SID="null";
  public string Place;
  public Transform EnvP;
  public Transform PopsP;
  public Transform NoticesP;
  public Transform UIP;
  public AudioSource BackGroundMusic;
  public AudioSource Click;
  public GameObject LoadingScreen;
  public GameObject CheckInternetScreen;
  public GameObject AlertOtherLoggedScreen;
  public Camera GCCamera;
  public PlayerData playerData;
  public Servers servers;
  public float SyncTimer=0.1f;
  public UpLevel upLevel;
  /// <summary>
  /// Both notice methods reset this to 1.5 after use, so a different value set by a caller lasts
  /// for one notice only.
  /// </summary>
  public float DestroyNoticeTime=1.5f;
  string SIDState="Away";
  public string NoticeMessege;
  GameObject OutGameScene;
  GameObject InGameScene;
  public GameObject LoginRewardCharacterUI;
  public Image LoginRewardCharacterAvatar;
  public string LoginRewardCharacterName;
  public Text LoginRewardCharacterNameText;

  /// <summary>
  /// Returns the text after the first occurrence of index, cut at the next comma. Example: for
  /// "Name:Ann,HP:40", the key "Name:" leaves "Ann,HP:40" and the comma cut gives "Ann"; the key
  /// "HP:" leaves "40", which has no comma and is returned whole.
  /// </summary>
  public string bring(string data,string index){
    string returning=data.Substring(data.IndexOf(index)+index.Length);
    if (returning.Contains(",")){
      returning=returning.Remove(returning.IndexOf(","));
    }
    return returning;
  }
  public string RandomID(){
    return System.Guid.NewGuid().ToString();
  }
  void FixedUpdate(){
    if(Application.internetReachability==NetworkReachability.NotReachable){
      CheckInternetScreen.SetActive(true);
    }else{
      CheckInternetScreen.SetActive(false);
    }
    // AllExp stays 0 until PlayerData loads a level, which keeps this from firing early; while the
    // condition holds, To_WWW is called on every fixed step.
    if(playerData.AllExp!=0 && playerData.EXP >= playerData.AllExp && state=="Waiting"){
      upLevel.To_WWW();
    }
  }
  public void Notices(){
    GameObject notice=(GameObject)Resources.Load("Sys/UI/Notices/Notification");
    GameObject insObj=Instantiate(notice, notice.transform.position, notice.transform.rotation);

    insObj.transform.SetParent(NoticesP, false);
    insObj.GetComponent<NoticeInfo>().DestroyTime=DestroyNoticeTime;
    insObj.GetComponent<NoticeInfo>().text.text=NoticeMessege;
    DestroyNoticeTime=1.5f;
  }
  public void UpLevelNotice(){
    GameObject notice=(GameObject)Resources.Load("Sys/UI/Notices/UpLevelNotice");
    GameObject insObj=Instantiate(notice, notice.transform.position, notice.transform.rotation);

    insObj.transform.SetParent(NoticesP, false);
    insObj.GetComponent<NoticeInfo>().DestroyTime=DestroyNoticeTime;
    insObj.GetComponent<NoticeInfo>().text.text=NoticeMessege;
    DestroyNoticeTime=1.5f;
  }
  public void OutGameVoid(){
    print("outgame");
    GCCamera.gameObject.SetActive(false);
    state="Waiting";
    //create loading scene
    DestroyOldScene();
    GameObject outgame=(GameObject)Resources.Load("OutGame/UI/OutGame");
    OutGameScene=Instantiate(outgame, outgame.transform.position, outgame.transform.rotation);
    OutGameScene.transform.SetParent(UIP, false);
    BackGroundMusic.Play();
  }
  public void LoginRewardCharacter(){

    LoginRewardCharacterNameText.text=LoginRewardCharacterName;
    LoginRewardCharacterAvatar.sprite=Resources.Load("Characters/"+LoginRewardCharacterName+"/"+LoginRewardCharacterName,typeof(Sprite)) as Sprite;
    LoginRewardCharacterUI.SetActive(true);

    
  }
  public void ReceiptLoginRewardCharacter(){
    Click.Play();
    LoginRewardCharacterUI.SetActive(false);
  }
  
  public void InGameVoid(){
    BackGroundMusic.Stop();
    GCCamera.gameObject.SetActive(false);
    state="Playing";
    //create loading scene
    DestroyOldScene();
    GameObject ingame=(GameObject)Resources.Load("InGame/InGame");
    InGameScene=Instantiate(ingame, ingame.transform.position, ingame.transform.rotation);
    InGameScene.transform.SetParent(UIP, false);
  }
  /// <summary>
  /// Only scenes that are still referenced are destroyed, each together with the Environment object
  /// its component points to; the loading screen is shown but not hidden here.
  /// </summary>
  void DestroyOldScene(){
    LoadingScreen.SetActive(true);
    if(OutGameScene!=null){
      Destroy(OutGameScene.GetComponent<OutGame>().Environment);
      Destroy(OutGameScene);
    }
    if(InGameScene!=null){
      Destroy(InGameScene.GetComponent<InGame>().Environment);
      Destroy(InGameScene);
    }
    
  }
  /// <summary>
  /// Retries every second until the reply is exactly "done"; the yield break skips hiding the
  /// loading screen, so it stays up across retries. A confirmed "Online &lt;StartID&gt;" sets
  /// playerData.Get back to true.
  /// </summary>
  IEnumerator ChangeState(){
    LoadingScreen.SetActive(true);
    WWWForm form=new WWWForm();
    form.AddField("serverPassword","****");
    form.AddField("ID",playerData.ID);
    form.AddField("State",playerState);
    WWW www=new WWW(servers.server+"/games/IxtenoOnline/game/Sys/Player/State.php",form);
    yield return www;
    if(www.text=="done"){
      if(playerState=="Online "+playerData.StartID){
        playerData.Get=true;
      }
    }else{
      yield return new WaitForSeconds(1f);
      StartCoroutine(ChangeState());
      yield break;
    }
    LoadingScreen.SetActive(false);
  }
  IEnumerator ChangeSIDState(){
    LoadingScreen.SetActive(true);
    WWWForm form=new WWWForm();
    form.AddField("serverPassword","****");
    form.AddField("SID",SID);
    form.AddField("Name",playerData.Name);
    form.AddField("State",SIDState);
    WWW www=new WWW(servers.server+"/games/IxtenoOnline/game/InGame/State.php",form);
    yield return www;

  }
  public IEnumerator OutOfServer(){
    WWWForm form=new WWWForm();
    form.AddField("serverPassword","****");
    form.AddField("SID",SID);
    form.AddField("Name",playerData.Name);
    WWW www=new WWW(servers.server+"/games/IxtenoOnline/game/InGame/Out.php",form);
    yield return www;
    if(www.text.Contains("out")){
      Restart();
    }
  }
  /// <summary>
  /// Deleting all preferences makes the next Awake restore its defaults.
  /// </summary>
  public void LogOut(){
    StartCoroutine(OutOfServer());
    Time.timeScale=1;
    PlayerPrefs.DeleteAll();
    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
  }
  public void Restart(){
    StartCoroutine(OutOfServer());
    Time.timeScale=1;
    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
  }
  string playerState;
  /// <summary>
  /// Pausing clears playerData.Get, so PlayerData's state-conflict check stays off; it turns back
  /// on only once the server confirms the resumed online state.
  /// </summary>
  void OnApplicationPause(bool pause) { 
    if(pause==true){
      playerData.Get=false;
      playerState="Offline";
      StartCoroutine(ChangeState());
      if(SID!="null"){
        SIDState="Away";
        StartCoroutine(ChangeSIDState());
      }
    }else{
      playerState="Online "+playerData.StartID;
      StartCoroutine(ChangeState());
      if(SID!="null"){
        SIDState="Alive";
        StartCoroutine(ChangeSIDState());
      }
    }
  }
}
