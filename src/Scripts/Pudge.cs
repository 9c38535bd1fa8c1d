/*
 * A component holding a score, a team colour and skin references; SetName renames its GameObject.
 */
using UnityEngine;

public class Pudge : MonoBehaviour
{
    public int score;
    public Color teamColor;
    public bool isSkinEquipped;

    public GameObject pudgeSkin;
    public GameObject hookSkin;
    public Hook hook;

    public void SetName(string name)
    {
        gameObject.name = name;
    }
}
