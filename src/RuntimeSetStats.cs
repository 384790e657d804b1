/*
 * A score asset built on the set base. SetScore adds to the stored total rather than replacing it
 * and broadcasts the new total on scoreChannel if one is assigned, while ResetScore zeroes the
 * total without broadcasting.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "RuntimeSets/Stats")]
public class RuntimeSetStats : RuntimeSet<Empty>
{
    [SerializeField] private IntEventChannel scoreChannel;
    [SerializeField] private int _score;
    RuntimeSetStats()
    {
        Console.WriteLine("Init RuntimeSetStats...");
    }

    public int GetScore()
    {
        return _score;
    }

    public int SetScore(int score)
    {
        _score += score;
        scoreChannel?.Invoke(_score);
        return _score;
    }

    public void ResetScore()
    {
        _score = 0;
    }
}
