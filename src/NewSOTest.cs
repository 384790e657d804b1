/*
 * A ScriptableObject asset holding one score value, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/NewSOTest")]
public class NewSOTest : ScriptableObject
{
    public int score;

    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {

    }

    void OnDestroy()
    {

    }
}
