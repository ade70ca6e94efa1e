/*
 * Fills the character panel from PlayerData's current character. Set finds PlayerData on its first
 * call and keeps it; the avatar comes from "Characters/<name>/<name>", and numbers become text by
 * adding an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfo : MonoBehaviour
{
    public Text NameText;
    public Text LvlText;
    public Text ATKText;
    public Text DEFText;
    public Text HPText;
    public Image Avatar;

    private PlayerData playerData;

    public void Set()
    {
        if (playerData == null)
        {
            playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
        }

        NameText.text = playerData.PlayCharacter;
        Avatar.sprite = Resources.Load<Sprite>("Characters/" + playerData.PlayCharacter + "/" + playerData.PlayCharacter);
        LvlText.text = playerData.CharacterLvl + string.Empty;
        ATKText.text = playerData.ATK + string.Empty;
        DEFText.text = playerData.DEF + string.Empty;
        HPText.text = playerData.HP + string.Empty;
    }
}
