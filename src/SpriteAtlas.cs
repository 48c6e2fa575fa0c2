/*
 * Named list of sprites searched by exact sprite name. FormerlySerializedAs lets values saved
 * under atlasName and sprites load into the prefixed fields.
 */
using VelvoMex;
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class SpriteAtlas : MonoBehaviour
{
    [FormerlySerializedAs("atlasName")]
    [SerializeField]
    private string _atlasName;

    [FormerlySerializedAs("sprites")]
    [SerializeField]
    private Sprite[] _sprites;

    public string atlasName
    {
        get
        {
            return _atlasName;
        }
    }

    public Sprite[] sprites
    {
        get
        {
            return _sprites;
        }
    }

    /// <summary>
    /// Linear scan that returns the first sprite whose name matches exactly, or null when none
    /// does. Callers build names such as key plus "_Big02".
    /// </summary>
    public Sprite Find(string spriteName)
    {
        for (int i = 0; i < sprites.Length; ++i)
        {
            if (sprites[i].name == spriteName)
                return sprites[i];
        }

        return null;
    }

    /// <summary>
    /// Same scan as Find, but only reports whether a match exists.
    /// </summary>
    public bool Contains(string spriteName)
    {
        for (int i = 0; i < sprites.Length; ++i)
        {
            if (sprites[i].name == spriteName)
                return true;
        }

        return false;
    }

    public Sprite GetRandom()
    {
        // Random comes from VelvoMex's array extension.
        return sprites.Random();
    }
}
