/*
 * A component holding only a public float, pieceScore.
 */
using UnityEngine;

public class BigPiece : MonoBehaviour
{
    public float pieceScore;
}
