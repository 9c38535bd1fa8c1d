/*
 * A shop entry: equip puts its three sprites on the player's body, face and hook renderers through
 * GameManager.Instance, marks itself equipped and saves its index among its siblings.
 */
using UnityEngine;

public class SkinController : MonoBehaviour
{
    public Sprite skinSprite;
    public Sprite skinSprite1;
    public Sprite skinSpriteHook;

    public bool isDefault;
    public bool isEquipped;
    public bool isLocked;

    public void equip()
    {
        GameManager.Instance.playerSkin.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skinSprite;
        GameManager.Instance.playerSkin.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = skinSprite1;
        GameManager.Instance.hookSkin.GetComponent<SpriteRenderer>().sprite = skinSpriteHook;

        isEquipped = true;
        GameManager.Instance.isSkinEquipped = !isDefault;

        PlayerPrefs.SetInt("EquippedSkinNumber", transform.GetSiblingIndex());
    }

    public void enableSkins()
    {
        // Shows the child 0 Lock object exactly when isLocked is set.
        transform.GetChild(0).gameObject.SetActive(isLocked);
    }
}
