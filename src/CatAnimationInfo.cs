/*
 * Serializable settings for one cat animation: name, offset, sorting order, probability.
 */
using System;
using UnityEngine;
using Random = System.Random;

[Serializable]
public struct CatAnimationInfo
{
    public string name;
    public Vector2 offset;
    public int sortingOrder;
    public float probability;
}
