/*
 * Layer UI hook; extending IEventSystemHandler lets ExecuteEvents send OnHideLayer to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface ILayerUI : IEventSystemHandler
{
    void OnHideLayer();
}
