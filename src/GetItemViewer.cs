/*
 * Shows a sprite with a "+value" label that rises one unit per second and goes back to the object
 * pool after one second. A shared counter gives each newly initialized viewer a higher sorting
 * order, so later popups draw on top. The counter resets to the range minimum once no viewer is
 * active.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetItemViewer : MonoBehaviour 
{
    [SerializeField] SpriteRenderer image;
    [SerializeField] TextMesh valueLabel;
    [SerializeField] Renderer labelRenderer;
    
    static bool initialize = false;
    float deltaTime = 0;

    static int sortingOrder;
    /// <summary>
    /// Viewers that are currently floating. Init adds to it, and Update removes when a viewer
    /// expires.
    /// </summary>
    static List<GetItemViewer> enableList = new List<GetItemViewer>(30);
    
    void Awake()
    {
        if(initialize == false)
        {
            sortingOrder = GameProperty.GET_ITEM_VIEWER_ORDER_RANGE.min;
        }

        this.labelRenderer.sortingLayerName= "Effect";   
    }

    public void Init(Sprite sprite, Vector2 pos, int value, Color color)
    {
        deltaTime = 0;
        transform.position = (Vector3)pos;
        valueLabel.text = "+" + value.ToString();
        image.sprite = sprite;
        valueLabel.color = color;
        // The label and the image share one order. The post-increment hands the next viewer a
        // higher value.
        labelRenderer.sortingOrder = sortingOrder;
        image.sortingOrder = sortingOrder++;

        enableList.Add(this);
    }

    void Update () 
    {
        deltaTime += TimeManager.inst.deltaTime;
        transform.position += new Vector3(0, 1, 0) * TimeManager.inst.deltaTime;

        // Dropping the last active viewer resets the order, so the counter does not keep climbing
        // across bursts.
        if (deltaTime >= 1.0f)
        {
            enableList.Remove(this);

            if (enableList.Count <= 0)
            {
                sortingOrder = GameProperty.GET_ITEM_VIEWER_ORDER_RANGE.min;
            }

            ObjectPoolManager.inst.Return(this);
            
        }
        
	}
}
