/*
 * Holds the CampTotem slots under this object and saves them as id and key pairs or restores them
 * from those pairs. It places a totem in the first free slot or clears the slot holding a key,
 * logging an analytics event for each.
 */
using System.Collections.Generic;

using UnityEngine;

using UserDB = IDatabase<UserDatabase>;

public class ItemPoint : MonoBehaviour
{
    private CampTotem[] totemPoints;

    private void Awake()
    {
        this.totemPoints = GetComponentsInChildren<CampTotem>(true);
    }

    public bool IsUsed(string key)
    {
        for (int i = 0; i < totemPoints.Length; i++)
            if (totemPoints[i].totemKey == key)
                return true;

        return false;
    }

    #region Json

    public List<CampTotemData> ToItemPoint()
    {
        List<CampTotemData> itemPoint = new List<CampTotemData>();
        // Only filled slots are saved.
        for (int i = 0; i < totemPoints.Length; i++)
        {
            if (!totemPoints[i].isEmpty)
            {
                itemPoint.Add(new CampTotemData(totemPoints[i].id, totemPoints[i].totemKey));
            }
        }

        return itemPoint;
    }

    public void FromItemPoint(List<CampTotemData> totemData)
    {
        for (int i = 0; i < totemData.Count; i++)
        {
            // Saved ids beyond the slot count are skipped, and slots not named in the data keep
            // their current key.
            if (totemData[i].id < totemPoints.Length)
                totemPoints[totemData[i].id].Refresh(totemData[i].key);
        }
    }

    #endregion Json

    public void SetUse(string key, bool use)
    {
        for (int i = 0; i < totemPoints.Length; i++)
        {
            // If a slot already holds the key, placing it again only refreshes it, so no duplicate
            // is made; removing clears that slot and logs the event.
            if (totemPoints[i].totemKey == key)
            {
                totemPoints[i].Refresh(use ? key : null);
                if (!use)
                    FirebaseManager.LogEventRemoveTotem(key, UserDB.inst.GetTotemCount(key));
                return;
            }
        }

        // Removing a key that is not placed does nothing.
        if (!use)
            return;

        for (int i = 0; i < totemPoints.Length; i++)
        {
            // A new totem goes into the first empty slot; if every slot is full, nothing is placed
            // or logged.
            if (totemPoints[i].isEmpty)
            {
                totemPoints[i].Refresh(key);
                FirebaseManager.LogEventPlaceTotem(key, UserDB.inst.GetTotemCount(key));
                return;
            }
        }
    }

    public void ResetItemPoint()
    {
    }
}
