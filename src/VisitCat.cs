/*
 * Base for visiting cats that handle mouse events; subclasses overriding Awake need base.Awake to
 * set catDB.
 */
using UnityEngine;

public abstract class VisitCat : MonoBehaviour
{
    protected CatDatabase catDB;
    public abstract void OnMouseEvent();

    protected CatDatabase.CatInfo catInfo { get; set; }
	protected virtual void Awake()
	{
		catDB = IDatabase<CatDatabase>.inst;
	}
}
