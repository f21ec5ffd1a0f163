/*
 * Carries one hit's energy change, points, outcome flags and world position.
 */
using UnityEngine;

public class GameHitDesc
{
    public float energyChange;
    public int points;
    public bool goodHit;

    public bool boon;
    public bool recurring;
    public Vector3 position;
}
