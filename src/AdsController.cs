/*
 * Plays Unity Ads videos and acts on how they end. The plain "video" placement always leads back
 * to GameController.Restart, whatever the result. The "rewardedVideo" placement posts the player's
 * ID to a server script through GetRewardAds, but only when the video was watched to the end.
 * Start must have run before either video is shown, because it fetches the GameController, Servers
 * and PlayerData components from the object tagged "GameController", and the callbacks and the
 * request use them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour {
	GameController GC;
	Servers servers;
	PlayerData playerData;	

	void Start () {
		GC = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		servers = GameObject.FindGameObjectWithTag ("GameController").GetComponent<Servers> ();
		playerData = GameObject.FindGameObjectWithTag ("GameController").GetComponent<PlayerData> ();
	}

	public void NormalAds()
	{
		print ("NormalAds");
		Advertisement.Show ("video" , new ShowOptions(){ resultCallback = NormalAdsResult});
	}

	/// <summary>
	/// All three outcomes call Restart, so a skipped or failed video still restarts the game.
	/// </summary>
	void NormalAdsResult(ShowResult result)
	{
		switch(result)
		{
		case ShowResult.Finished:
			Debug.Log ("Finished Ad");
			GC.Restart ();
			break;
		case ShowResult.Skipped:
			GC.Restart ();
			break;
		case ShowResult.Failed:
			GC.Restart ();
			break;
		}
	}

	public void RewardAds()
	{
		Advertisement.Show ("rewardedVideo" , new ShowOptions(){ resultCallback = RewardAdsResult });
	}

	/// <summary>
	/// A skipped or failed rewarded video is only logged, so no reward request is sent for it.
	/// </summary>
	void RewardAdsResult(ShowResult result)
	{
		switch(result)
		{
		case ShowResult.Finished:
			Debug.Log ("Finished Ad");
			StartCoroutine (GetRewardAds ());
			break;
		case ShowResult.Skipped:
			Debug.Log ("Skipped Ad");
			break;
		case ShowResult.Failed:
			Debug.Log ("Failed Ad");
			break;
		}
	}

	IEnumerator GetRewardAds()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("serverPassword", "****");
		form.AddField ("ID", playerData.ID);
		WWW www = new WWW (servers.server + "/games/IxtenoOnline/game/Sys/GetRewardAds.php",form);

		yield return www;
		// Any reply not containing "done", including a failed request, starts the request again
		// a second later.
		if (!www.text.Contains("done")) {
			yield return new WaitForSeconds (1f);
			StartCoroutine (GetRewardAds ());
		}
		else {
			print (www.error);
			print (www.text);
		}
	}


}
