/*
 * Fills the menu HUD from PlayerData: the name with its level, an experience bar, the currency
 * texts and the avatar. It also keeps a single preview model of the selected character under
 * OutGame's p0 anchor. Start runs Set once, and FixedUpdate runs it again each time the timer
 * passes playerData.SyncTime. The model is rebuilt only when PlayCharacter differs from the name
 * cached in CurrentPlayCharacter. ChatAnimation toggles the chat panel between two animator
 * states.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterFace : MonoBehaviour
{
    #region text
    public Text Name;
    public Text Crystal, Gold, Power;
    #endregion

    public GameObject LvlFill;

    public Image Avatar;

    private string CurrentPlayCharacter;
    private GameObject CurrentPlayCharacterObj;

    private GameController GC;
    private Servers servers;
    private PlayerData playerData;
    private OutGame outGame;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
        outGame = GetComponent<OutGame>();

        Set();
    }
    private float timer=1;
    void FixedUpdate()
    {
        timer += Time.deltaTime;
        if (timer > playerData.SyncTime)
        {
            timer = 0;
            Set();
        }
    }
    public void Set()
    {
        Name.text = playerData.Name + "[" + playerData.Lvl + "]";
        // Scales the fill on x by EXP / AllExp, so the bar is full when EXP equals AllExp.
        LvlFill.transform.localScale = new Vector3(playerData.EXP / playerData.AllExp, 1, 1);

        
        Crystal.text = playerData.Crystal + string.Empty;
        Gold.text = playerData.Gold + string.Empty;
        Power.text = playerData.Power + string.Empty;

        // Reloaded on every Set, unlike the model below, from the path Characters/<name>/<name>.
        Avatar.sprite = Resources.Load<Sprite>("Characters/" + playerData.PlayCharacter + "/" + playerData.PlayCharacter);

        if (CurrentPlayCharacter != playerData.PlayCharacter)
        {
            CurrentPlayCharacter = playerData.PlayCharacter;


            // Removes the previous preview so that only one model sits under p0.
            if (CurrentPlayCharacterObj != null) Destroy(CurrentPlayCharacterObj);


            GameObject character = Resources.Load<GameObject>("Characters/" + playerData.PlayCharacter + "/" + playerData.PlayCharacter);
            GameObject respawn_instant = Instantiate(character, character.transform.position, character.transform.rotation);
            respawn_instant.AddComponent<CharacterRespawnTeleport>();
            respawn_instant.transform.SetParent(outGame.p0P, false);
            respawn_instant.AddComponent<RotateCharacter>();

            CurrentPlayCharacterObj = respawn_instant;
            // Deletes the first descendant named Camera from the copy, so the preview brings no
            // camera of its own into the menu.
            Transform[] all = respawn_instant.GetComponentsInChildren<Transform>();
            foreach (Transform item in all)
            {
                if (item.gameObject.name == "Camera")
                {
                    Destroy(item.gameObject);
                    break;
                }
            }
            // With root motion off, the preview's animations cannot move it away from the p0
            // anchor.
            respawn_instant.GetComponent<Animator>().applyRootMotion = false;
        }
    }

    #region Chat
    //Chat--------------------------------------
    int chatClick = 0;
    public GameObject ChatUI, ChatButton;
    /// <summary>
    /// chatClick records the last state played. At 0 it plays Long and turns the button to -180
    /// degrees; at 1 it plays Short and turns the button back to 0.
    /// </summary>
    public void ChatAnimation()
    {
        if (chatClick == 0)
        {
            chatClick = 1;
            ChatUI.GetComponent<Animator>().Play("Long");
            ChatButton.transform.rotation = Quaternion.Euler(0, 0, -180);
        }
        else
        {
            chatClick = 0;
            ChatUI.GetComponent<Animator>().Play("Short");
            ChatButton.transform.rotation = Quaternion.Euler(0, 0, 0);

        }
    }
    #endregion
}
