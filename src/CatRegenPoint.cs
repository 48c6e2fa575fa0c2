/*
 * Marks a cat spawn spot with a facing flag and a start distance, and turns its move-point
 * children into a path when Awake runs.
 */
using System.Collections.Generic;

using UnityEngine;

public class CatRegenPoint : MonoBehaviour
{
    [SerializeField] private bool _flipX;
    public bool flipX => _flipX;

    [Header("레어고양이 이동경로에 사용됨")]
    [SerializeField] private Transform movePointRoot;
    public List<Vector2> movePoints { get; private set; }

    [Header("레어고양이 이동경로에 사용됨")]
    [SerializeField] private float _startDistance;
    public float startDitance => _startDistance;


    #region MonoBehaviour

    private void Awake()
    {
        movePoints = new List<Vector2>();

        if (movePointRoot != null)
        {
            for (int i = 0; i < movePointRoot.childCount; i++)
                movePoints.Add(movePointRoot.GetChild(i).position);

            // The first point is appended again to close the loop: children A, B and C give the
            // path A, B, C, A. This needs at least one child.
            movePoints.Add(movePointRoot.GetChild(0).position);
        }
    }

    #endregion MonoBehaviour
}
