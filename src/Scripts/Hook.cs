/*
 * A component holding only hookSize; Scene sets it to (4, 4).
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
    public Vector2 hookSize;
}
