/*
 * Finds a child atlas by name among all SpriteAtlas components under this object, including
 * inactive ones.
 */
using UnityEngine;
using VelvoMex;
using System;

public class SpriteAtlasGroup : MonoBehaviour
{
    public SpriteAtlas[] atlasList
    {
        get
        {
            return GetComponentsInChildren<SpriteAtlas>(true);
        }
    }

    /// <summary>
    /// atlasList rescans the hierarchy on each access. An unknown name throws, unlike
    /// SpriteAtlas.Find, which returns null.
    /// </summary>
    public SpriteAtlas Find(string atlasName)
    {
        for (int i = 0; i < atlasList.Length; ++i)
        {
            if (atlasList[i].atlasName == atlasName)
                return atlasList[i];
        }

        throw new InvalidOperationException(atlasName);
    }
}
