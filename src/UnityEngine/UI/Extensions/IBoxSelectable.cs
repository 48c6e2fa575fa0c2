/*
 * Exposes selected and preselected flags plus a transform for a selectable object.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }

        Transform transform { get; }
    }

}
