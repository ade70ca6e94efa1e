/*
 * One party row: about every two seconds it re-reads its entry serverData.list[i] and updates the
 * name, avatar, HP bar and dead marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
public class InGamePartyInfo : MonoBehaviour {
  public Image Avatar;
  public float FullHP;
  public float HP;
  public Text Name;
  public Text HPText;
  public GameObject HPFill;
  public GameObject DeadIcon;
  public int i;
  public string State;
  public GameController GC;
  public Servers servers;
  public PlayerData playerData;
  public InGame inGame;
  public ServerData serverData;
  public float timer;
  // Use this for initialization
  void Start () {
    GC=GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    servers=GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
    playerData=GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
    inGame=GameObject.FindGameObjectWithTag("InGame").GetComponent<InGame>();
    serverData=GameObject.FindGameObjectWithTag("InGame").GetComponent<ServerData>();
  }
  void FixedUpdate(){
    timer+=Time.deltaTime;
    if(timer>2){
      timer=0;
      // If the slot now holds this player, the row removes itself; Destroy takes effect after the
      // frame, so the rest of this refresh still runs.
      if(GC.bring(serverData.list[i],"Name:")==playerData.Name){
        Destroy(gameObject);
      }
      Name.text=GC.bring(serverData.list[i],"Name:");
      State=GC.bring(serverData.list[i],"State:");
      if(State=="Alive"){
        Avatar.sprite=Resources.Load("Characters/"+GC.bring(serverData.list[i],"PlayCharacter:")+"/"+GC.bring(serverData.list[i],"PlayCharacter:"),typeof(Sprite)) as Sprite;
        HP=float.Parse(GC.bring(serverData.list[i],"HP:"), CultureInfo.InvariantCulture);
      }else if(State=="Dead") {
        DeadIcon.SetActive(true);
        HP=0;
      }

      // The first HP value seen becomes the maximum and is never refreshed.
      if(FullHP==0){
        FullHP=float.Parse(GC.bring(serverData.list[i],"HP:"), CultureInfo.InvariantCulture);
      }
      HPText.text=HP+"/"+FullHP;
      // Bar width is the HP fraction; for example, HP 300 with FullHP 1200 scales the fill to 0.25
      // and shows "300/1200".
      HPFill.transform.localScale=new Vector3(HP/FullHP,1f,1f);
    }
  }
}
