/*
 * Turns skill requests left in Skills.skill into animations and timed damage for a character
 * driven by a local Player or an OtherPlayer component. Update consumes each request and calls
 * anim, which plays the animation named by the request and starts the coroutine with the same
 * name. The coroutines S0 to S3 spawn an effect from Resources, deal hits on a schedule and then
 * set IsDone. Update then frees the character and plays Idle. Damage is calculated only on the
 * local player and is handed to Skills, whose MinusHP coroutine is started for each hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YoRHa : MonoBehaviour {
	string skill;
	/// <summary>
	/// These flags are set by anim and the skill coroutines and acted on by the next Update. IsDone
	/// ends a skill, LookAtTarget and Freezing are mirrored onto the actor each frame, and Idle
	/// asks for the Idle animation once.
	/// </summary>
	bool IsDone, LookAtTarget, Freezing, Idle;
	float Damage;
	GameObject Target;
	Skills skills;
	Player player;
	OtherPlayer OtherPlayer;
	/// <summary>
	/// Starts as the string "null" so the first request always differs from it and is started.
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
		// A pending respawn on the local player stops all coroutines here, so an unfinished skill
		// never reaches IsDone; the flags that skill set are cleared here by hand instead.
		if(player != null)
			if (player.playerUI.RespawnBool) {
				StopAllCoroutines ();
				player.Busy = false;
				Freezing = false;
				LookAtTarget = false;
				player.playerUI.RespawnBool = false;
			}
		if (skills.skill != "null") {
			skill = skills.skill;
			skills.skill = "null";
			print ("Use Skill : "+skill);
			anim ();
		}
		// Runs one frame after a skill finishes; the camera reset to a fixed local position and a
		// 25 degree tilt happens only for the local player.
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
		// Written every frame, so the actor's LookAtTarget stays true from the start of a skill
		// until IsDone or a respawn clears the flag.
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
		// A second request for the skill just used becomes a rest: no animation, only RestSkill,
		// which clears LastSkill after 0.5 s so the next request for that skill starts normally.
		if (LastSkill != skill) {
			if (player != null) {
				player.anim.Play (skill);
			}
			if (OtherPlayer != null) {
				OtherPlayer.anim.Play (skill);
			}
			LookAtTarget = true;
			LastSkill = skill;
			// The string overload of StartCoroutine finds the coroutine by name, so the request
			// must be spelled exactly like one of S0 to S3.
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
		// Only S0 sets Freezing, so root motion stays off through its hits; the other skills leave
		// the animation free to move the character.
		Freezing = true;
		GameObject EffectPrefabe = Resources.Load("Characters/YoRHa/Skills/Prefabes/S0") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		// Parenting with worldPositionStays false makes the prefab's stored position and rotation
		// an offset from this character.
		Effectobj.transform.SetParent (transform,false);

		// Five hits, the first after 1 s and then every 0.5 s, with the bonus ceiling rising from
		// S0/5 to S0: with S0 = 50 and DEF 10 the first hit deals 41 to 50 and the last 41 to 90.
		yield return new WaitForSeconds (1f);
		if (player != null) {
			Damage = skills.S0 + Random.Range (1f, skills.S0 / 5) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				// Zero or negative damage after defence is swapped for a random whole number from
				// 0 to 7999, since Random.Range with int arguments excludes the upper bound.
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.5f);
		if (player != null) {
			Damage = skills.S0 + Random.Range (1f, skills.S0 / 4) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.5f);
		if (player != null) {
			Damage = skills.S0 + Random.Range (1f, skills.S0 / 3) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.5f);
		if (player != null) {
			Damage = skills.S0 + Random.Range (1f, skills.S0 / 2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.5f);
		if (player != null) {
			Damage = skills.S0 + Random.Range (1f, skills.S0 / 1) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}
		if (player != null) {
			player.Doing = "Idle";
			// Only S0 starts the server data's Sync coroutine after its hits; the other skills
			// just set Doing back to "Idle".
			player.playerUI.serverData.StartCoroutine ("Sync");
		}
		yield return new WaitForSeconds (0.5f);
		IsDone = true;
	}
	IEnumerator S1()
	{
		GameObject EffectPrefabe = Resources.Load("Characters/YoRHa/Skills/Prefabes/S1") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);
		// The S1 effect is aimed at the caster itself: the local player's object when there is
		// one, otherwise the OtherPlayer's.
		if(player != null)
		{
			Effectobj.GetComponent<Target> ().target = player.gameObject;
		}else if(OtherPlayer != null)
		{
			Effectobj.GetComponent<Target> ().target = OtherPlayer.gameObject;
		}

		yield return new WaitForSeconds (2.5f);
		if (player != null) {
			// One hit after 2.5 s, with a bonus up to 1.5 times S1: with S1 = 100 and DEF 20 it
			// deals 81 to 230.
			Damage = skills.S1 + Random.Range(1f, skills.S1 * 1.5f) - player.otherPlayer.DEF;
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
		GameObject EffectPrefabe = Resources.Load("Characters/YoRHa/Skills/Prefabes/S2") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);

		// Four hits 1.6 s apart; the bonus ceiling goes S2/4, S2/3, S2/2 and then S2, so later
		// hits can land harder.
		yield return new WaitForSeconds (1.6f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/4) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (1.6f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/3) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (1.6f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2/2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (1.6f);
		if (player != null) {
			Damage = skills.S2 + Random.Range(1f, skills.S2) - player.otherPlayer.DEF;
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
		GameObject EffectPrefabe = Resources.Load("Characters/YoRHa/Skills/Prefabes/S3/S3") as GameObject;
		GameObject Effectobj = Object.Instantiate (EffectPrefabe, EffectPrefabe.transform.position, EffectPrefabe.transform.rotation);
		Effectobj.transform.SetParent (transform,false);

		// Six hits: a heavy one after 4.7 s with a bonus up to twice S3, then five more, the first
		// 1.9 s later and the rest 0.4 s apart, whose bonus ceiling climbs from S3/5 to S3.
		yield return new WaitForSeconds (4.7f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3 * 2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (1.9f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3/5) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}
		yield return new WaitForSeconds (0.4f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3/4) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.4f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3/3) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.4f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3/2) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}

		yield return new WaitForSeconds (0.4f);
		if (player != null) {
			Damage = skills.S3 + Random.Range(1f, skills.S3/1) - player.otherPlayer.DEF;
			if (Damage <= 0) {
				Damage = Random.Range (0, 8000);
			}
			skills.Damage = Damage;
			skills.StartCoroutine ("MinusHP");
		}
		if (player != null) {
			player.Doing = "Idle";
		}
		// IsDone is raised 0.5 s after the last hit, and Update handles it on its next frame.
		yield return new WaitForSeconds (0.5f);
		IsDone = true;
	}
}
