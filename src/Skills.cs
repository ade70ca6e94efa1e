/*
 * Adds, once, the component type named by CS, which is taken from the played character. Until then
 * Update keeps the four S damage values current from ATK, CharacterLvl and the player's S values.
 * MinusHP posts Damage against the player's target, counts kills, floats the damage and retries on
 * failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Skills : MonoBehaviour{
	public string skill = "null";
	public string CS;
	public bool IsDone;
	private GameController GC;
	private Servers servers;
	private PlayerData playerData;
	public Player player;
	public OtherPlayer otherPlayer;

	public float S0, S1, S2, S3;
	public float Damage;

    void Start(){
    	GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
		playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();

        
    }

    void Update(){
    	if(!IsDone){
	    	if(player != null){
	    		CS = playerData.PlayCharacter;
	    		// Multiplication binds first: with ATK 10, CharacterLvl 2 and S0 3, this gives 10
	    		// + 30 = 40.
	    		S0 = playerData.ATK + playerData.CharacterLvl * player.S0*5f;
	    		S1 = playerData.ATK + playerData.CharacterLvl * player.S1*7f;
	    		S2 = playerData.ATK + playerData.CharacterLvl * player.S2*8f;
	    		S3 = playerData.ATK + playerData.CharacterLvl * player.S3*10f;
	    	}
	    	if(otherPlayer != null){
	    		// When both are set, otherPlayer's character replaces player's.
	    		CS = otherPlayer.PlayCharacter;
	    	}
	    	
	    	// "null" and empty both mean the character is not known yet. CS must name a component
	    	// type, and IsDone then stops this from running again.
	    	if(CS != "null" && CS != string.Empty && CS != null){
				gameObject.AddComponent(Type.GetType(CS));
				IsDone = true;
	    	}
    	}
    }

    public IEnumerator MinusHP(){
    	WWWForm form = new WWWForm();
    	form.AddField("serverPassword", "YOUR_SERVER_PASSWORD");
    	form.AddField("SID", GC.SID);
    	form.AddField("Name", playerData.Name);
    	form.AddField("Target", player.otherPlayer.Name);
    	// The invariant culture keeps a '.' decimal point in the posted damage.
    	form.AddField("ATK", Damage.ToString(CultureInfo.InvariantCulture));
		WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/InGame/MinusHP.php",form);
		yield return www;
        if(www.text.Contains("done")){
            // A "Killed" reply adds a kill and marks otherPlayer dead if one is set.
            if(www.text.Contains("Killed")){
                player.playerUI.Killed++;
                if(otherPlayer != null){
                    otherPlayer.IsDead = true;
                }
            }
            if(player != null){
                GameObject DMGText = Resources.Load<GameObject>("InGame/Player/DMG Text");
                GameObject dmgT = Instantiate(DMGText,DMGText.transform.position,DMGText.transform.rotation);
                // Floats "-Damage" over the target's canvas, which must be assigned.
                dmgT.transform.SetParent(player.otherPlayer.playerCanvas.gameObject.transform,false);
                dmgT.GetComponent<Text>().text = "-" + Damage;
            }
        }else{
            if(player != null){
                // On a failed reply the respawn button shows and the post is retried after one
                // second.
                player.playerUI.RespownButton.SetActive(true);
            }
            yield return new WaitForSeconds(1f);
            StartCoroutine(MinusHP());
        }
    }
}
