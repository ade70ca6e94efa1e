/*
 * Builds the party panel: Start finds the shared components by tag, and Set clones the template
 * row Prefabe for each teammate in the server player list.
 */
using UnityEngine;
using UnityEngine.UI;
public class InGameParty : MonoBehaviour{
  public string Name;
  public GameObject Prefabe;
  public GameController GC;
  public Servers servers;
  public PlayerData playerData;
  public InGame inGame;
  public ServerData serverData;
  // Use this for initialization
  void Start () {
    GC=GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    servers=GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
    playerData=GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
    inGame=GameObject.FindGameObjectWithTag("InGame").GetComponent<InGame>();
    serverData=GameObject.FindGameObjectWithTag("InGame").GetComponent<ServerData>();
  }

  public void Set(){
    // The loop stops at Length-2, so the last entry is never checked. A row is added when Party is
    // not "null", matches this player's Party, and Name is not this player's; the row keeps only
    // the index.
    for (int i = 0; i <= serverData.list.Length-2; i++){
      if(GC.bring(serverData.list[i],"Party:")!="null" && GC.bring(serverData.list[i],"Party:")==playerData.Party && GC.bring(serverData.list[i],"Name:")!=playerData.Name){
        GameObject ins=Instantiate(Prefabe, Prefabe.transform.position, Prefabe.transform.rotation);
        ins.transform.SetParent(Prefabe.transform.parent, false);
        ins.SetActive(true);
        ins.GetComponent<InGamePartyInfo>().i=i;
      }
    }
  }
}
