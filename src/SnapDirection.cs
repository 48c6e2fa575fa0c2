/*
 * Axis for snapping, horizontal or vertical.
 */
using UnityEngine;

public enum SnapDirection
{
    Horizontal,
    Vertical
}
