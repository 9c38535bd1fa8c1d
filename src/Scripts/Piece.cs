/*
 * A component holding only a bool, fromExplosion, false by default.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    public bool fromExplosion;
}
