/*
 * Serializable progress snapshot; money is an array of amounts and toys maps string keys to
 * counts.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct ProgressRecord
{ 
	public int level;
	public int rank;
	public double exp;
	public long playTime;
	public double[] money;
	public int num_interiors;
	public Dictionary<string, int> toys;
}
