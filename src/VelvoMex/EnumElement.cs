/*
 * Shared enums for side, axis, a true/false flag and editor window kind.
 */
using UnityEngine;

namespace VelvoMex
{
    public enum LeftRight
    {
        Left,
        Right
    }

    public enum Axis
    {
        X,
        Y,
        Z,
    }

    //캔버스 기본타겟을 결정할때 사용
    public enum TrueFalse
    {
        /// <summary>
        /// Casting to int gives one for True.
        /// </summary>
        True = 1,
        False = 0
    }

    public enum UnityWindowKind
    {
        GameView,
        SceneView
    }
}
