/*
 * Attaches a letter value and a draggable flag to a scene object.
 */
using UnityEngine;

public class MatchCharacter : MonoBehaviour
{
    // Data
    public MatchGame.Alphabet letter;
    public bool Draggable;
}
