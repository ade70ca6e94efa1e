/*
 * Drives the main play button from the party and SID state. Update picks a State from Party,
 * Leader, the member's party State and GC.SID. It loads the matching icon from
 * OutGame/UI/PlayButton, using the Language preference as a suffix. ButtonVoid acts on that State
 * at most once per two seconds: Join and Cancel go to Play, while the two party-member states send
 * a Ready or Waiting change to the server.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayButton : MonoBehaviour
{

    public Image ButtonIcon;

    public Party party;

    float Timer;

    public Play play;

    string playerState;

    public string State = "null";
    void Update()
    {
        Timer += Time.deltaTime;
        
        // A SID of "null" selects Play and any other SID selects Cancel. A leader uses the same
        // Join as a solo player, while a non-leader alternates between Ready and Cancel by its own
        // State.
        if (party.playerData.Party == "null" && party.GC.SID == "null")
        {
            State = "Join";
            ButtonIcon.sprite = Resources.Load<Sprite>("OutGame/UI/PlayButton/Play"+PlayerPrefs.GetString("Language"));
        }
        else if (party.playerData.Party == "null" && party.GC.SID != "null")
        {
            State = "Cancel";
            ButtonIcon.sprite = Resources.Load<Sprite>("OutGame/UI/PlayButton/Cancel" + PlayerPrefs.GetString("Language")); 
        }
        else if (party.playerData.Party != "null" && party.Leader == "NO" && party.GC.SID =="null" && party.State == "Waiting")
        {
            State = "PartyMemberReady";
            ButtonIcon.sprite = Resources.Load<Sprite>("OutGame/UI/PlayButton/Ready"+PlayerPrefs.GetString("Language"));
        }
        else if (party.playerData.Party != "null" && party.Leader == "NO" && party.GC.SID == "null" && party.State == "Ready")
        {
            State = "PartyMemberCancel";
            ButtonIcon.sprite = Resources.Load<Sprite>("OutGame/UI/PlayButton/Cancel" + PlayerPrefs.GetString("Language"));
        }
        else if (party.playerData.Party != "null" && party.Leader=="YES" && party.GC.SID == "null" )
        {
            State = "Join";
            ButtonIcon.sprite = Resources.Load<Sprite>("OutGame/UI/PlayButton/Play"+PlayerPrefs.GetString("Language"));
        }
        else if(party.playerData.Party != "null"  && party.GC.SID != "null")
        {
            State = "Cancel";
            ButtonIcon.sprite = Resources.Load<Sprite>("OutGame/UI/PlayButton/Cancel" + PlayerPrefs.GetString("Language"));
        }
    }
    public void ButtonVoid()
    {
        // Timer counts from the last accepted press, so presses less than two seconds apart are
        // ignored.
        if (Timer >= 2)
        {
            Timer = 0;
            if (State == "Join") play.Join();
            else if (State == "Cancel") play.Out();
            else if (State == "PartyMemberReady")
            {
                playerState = "Ready";
                StartCoroutine(PartyMemberChangeState());
            }
            else if (State == "PartyMemberCancel")
            {
                playerState = "Waiting";
                StartCoroutine(PartyMemberChangeState());
            }
        }
    }
    IEnumerator PartyMemberChangeState()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID",party.playerData.Party);
        form.AddField("PlayerID", party.playerData.ID);
        form.AddField("State", playerState);

        WWW www = new WWW(party.servers.server + "/games/IxtenoOnline/game/OutGame/Party/ChangeState.php", form);
        // The reply is not read. The button only changes once Party.Sync brings back a new
        // party.State.
        yield return www;
    }
}
