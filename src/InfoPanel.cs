/*
 * Base for the info window's tab panels, which InfoUI shows or hides by panelName.
 */
using UnityEngine;

public abstract class InfoPanel : MonoBehaviour
{
    public abstract InfoUI.ViewState panelName { get; }

    public abstract void Init();
    public abstract void Active();
    public abstract void Inactive();
}
