/*
 * Drives a character's four skills, S0 to S3, for either a local Player or an OtherPlayer
 * component on the same object. Update takes each request from Skills.skill, clears it and passes
 * it to anim, which plays the animation of that name and starts the coroutine of that name. Each
 * skill coroutine spawns its effect prefab from Resources and waits through timed hits. On the
 * local player only, it writes each hit's damage into Skills and starts MinusHP. It ends by
 * setting IsDone, which Update turns into releasing the character and returning it to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GokuBlackRose : MonoBehaviour {
	string skill;
	bool IsDone, LookAtTarget, Freezing, Idle;
	float Damage;
	GameObject Target;
	Skills skills;
	Player player;
	OtherPlayer OtherPlayer;
	/// <summary>
	/// Name of the skill last started; anim treats a repeat of it as a rest, and RestSkill sets it
	/// back to "null" half a second later.
	/// </summary>
	string LastSkill = "null";
	// Use this for initialization
	void Start () {
		this.skills = GetComponent<Skills> ();
		this.player = GetComponent<Player> ();
		this.OtherPlayer = GetComponent<OtherPlayer> ();

	}

	// Update is called once per frame
	void Update ()
	{
		// A respawn of the local player stops every coroutine here, including an unfinished skill,
		// and clears the busy, freeze and facing flags; RespawnBool is reset so this runs once per
		// respawn.
		if(player != null)
			if (player.playerUI.RespawnBool) {
				StopAllCoroutines ();
				player.Busy = false;
				Freezing = false;
				LookAtTarget = false;
				player.playerUI.RespawnBool = false;
			}
		// The string "null", not a null reference, means no skill is waiting; clearing it at once
		// makes each request run a single time.
		if (skills.skill != "null") {
			skill = skills.skill;
			skills.skill = "null";
			print ("Use Skill : "+skill);
			anim ();
		}
		// Set when a skill coroutine ends, this frees the character, drops the local player's
		// targets, puts its camera back at the default offset and raises Idle, which the check
		// below plays in this same frame.
		if (IsDone == true) {
			print ("isDone");
			Idle = true;
			if(player != null)
			{
				player.Busy = false;
				player.Target = null;
				player.otherPlayer = null;
			}
			if (OtherPlayer != null) {
				OtherPlayer.Busy = false;
			}
			Freezing = false;
			LookAtTarget = false;
			IsDone = false;
			if (player != null) {
				player.MyCamera.transform.localPosition = new Vector3 (0, 3.45f, -3.45f);
				player.MyCamera.transform.localRotation = Quaternion.Euler (25, 0, 0);
			}
		}
		if (LookAtTarget == true) {
			if (player != null) {
				player.LookAtTarget = true;
			}
			if (OtherPlayer != null) {
				OtherPlayer.LookAtTarget = true;
			}
		} else {
			if (player != null) {
				player.LookAtTarget = false;
			}
			if (OtherPlayer != null) {
				OtherPlayer.LookAtTarget = false;
			}
		}
		// Root motion is off only while Freezing is set, and only S0 sets it, so that skill's
		// animation does not move the character during its hits.
		if (Freezing) {
			if (player != null) {
				player.anim.applyRootMotion = false;
			}
			if (OtherPlayer != null) {
				OtherPlayer.anim.applyRootMotion = false;
			}

		} else {
			if (player != null) {
				player.anim.applyRootMotion = true;
			}
			if (OtherPlayer != null) {
				OtherPlayer.anim.applyRootMotion = true;
			}

		}
		if (Idle) {
			if (player != null) {
				player.anim.Play ("Idle");
			}
			if (OtherPlayer != null) {
				OtherPlayer.anim.Play ("Idle");
			}
			Idle = false;
		}
		// A null target keeps the last one; if both components have one, OtherPlayer's wins
		// because it is read last.
		if (player != null)
			if (player.Target != null) {
				Target = player.Target;
			}
		if (OtherPlayer != null)
			if (OtherPlayer.Target != null) {
				Target = OtherPlayer.Target;
			}
	}

	//Anim
	void anim()
	{
		// A request for the same skill as last time plays nothing and only starts RestSkill, which
		// clears LastSkill after 0.5 s so the next request for it starts normally.
		if (LastSkill != skill) {
			if (player != null) {
				player.anim.Play (skill);
			}
			if (OtherPlayer != null) {
				OtherPlayer.anim.Play (skill);
			}
			LookAtTarget = true;
			LastSkill = skill;
			// StartCoroutine with a string looks the method up by name, so skill names must match
			// the coroutines S0 to S3 below.
			StartCoroutine (skill);
			print ("To skill");
		} else {
			print ("Rest skill");
			StartCoroutine (RestSkill ());
		}

	}
	IEnumerator RestSkill()
	{
		yield return new WaitForSeconds (0.5f);
		LastSkill = "null";
	}

	//S0 Skill
	IEnumerator S0()
	{
		// Five hits 0.7 s apart, with a random bonus that grows from S0/5 to S0: with S0 = 100 and
		// DEF 30 the first hit deals 71 to 90 and the last 71 to 170. Any result of zero or less
		// is replaced by a whole number from 0 to 7999.
		Freezing = true;
		GameObject EffectPrefabe = Resources.Load("Characters/GokuBlackRose/Skills/Prefabes/S0") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);
		// The effect's Target component gets the target Update last copied, which is still null if
		// none has been set yet.
		Effectobj.GetComponent<Target> ().target = Target;

		yield return new WaitForSeconds (0.7f);
		if (player != null) {
			// Damage is computed only on the local player, against the defence of
			// player.otherPlayer, and is passed to Skills through skills.Damage before MinusHP
			// starts.
			Damage = skills.S0 + Random.Range(1f, skills.S0/5) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.7f);
		if (player != null) {
			Damage = skills.S0 + Random.Range(1f, skills.S0/4) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.7f);
		if (player != null) {
			Damage = skills.S0 + Random.Range(1f, skills.S0/3) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.7f);
		if (player != null) {
			Damage = skills.S0 + Random.Range(1f, skills.S0/2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.7f);
		if (player != null) {
			Damage = skills.S0 + Random.Range(1f, skills.S0/1) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		// After the last hit the local player is marked "Idle" and its server data is synced;
		// IsDone follows one second later.
		if (player != null) {
			player.Doing = "Idle";
			player.playerUI.serverData.StartCoroutine ("Sync");
		}
		yield return new WaitForSeconds (1f);
		IsDone = true;
	}
	IEnumerator S1()
	{
		GameObject EffectPrefabe = Resources.Load("Characters/GokuBlackRose/Skills/Prefabes/S1/S1") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);
		Effectobj.GetComponent<Target> ().target = Target;

		// One hit after 4.5 s, with a bonus up to S1 itself: with S1 = 200 and DEF 50 it deals 151
		// to 350.
		yield return new WaitForSeconds (4.5f);
		if (player != null) {
			Damage = skills.S1 + Random.Range(1f, skills.S1) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}
		if (player != null) {
			player.Doing = "Idle";
		}
		yield return new WaitForSeconds (0.5f);
		IsDone = true;
	}
	IEnumerator S2 ()
	{
		GameObject EffectPrefabe = Resources.Load("Characters/GokuBlackRose/Skills/Prefabes/S2") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);
		Effectobj.GetComponent<Target> ().target = Target;

		// Four hits, the first after 2.5 s and the rest 3.5 s apart, with the bonus range widening
		// from S2/4 to S2.
		yield return new WaitForSeconds (2.5f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/4) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (3.5f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/3) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (3.5f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (3.5f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/1) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		if (player != null) {
			player.Doing = "Idle";
		}
		yield return new WaitForSeconds (0.5f);
		IsDone = true;
	}
	IEnumerator S3()
	{
		GameObject EffectPrefabe = Resources.Load("Characters/GokuBlackRose/Skills/Prefabes/S3/S3") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);
		Effectobj.GetComponent<Target> ().target = Target;

		// One hit after 7 s, with a bonus up to twice S3: with S3 = 300 and DEF 0 it deals 301 to
		// 900.
		yield return new WaitForSeconds (7f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3 * 2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}
		if (player != null) {
			player.Doing = "Idle";
		}
		yield return new WaitForSeconds (0.5f);
		IsDone = true;
	}
}
