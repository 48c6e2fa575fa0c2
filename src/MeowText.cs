/*
 * Lays out a string of digits and dots as a row of glyph sprites centred on this object. All
 * instances share one glyph atlas, loaded by the first Awake. The sorting and alpha setters apply
 * to every sprite in the row.
 */
using UnityEngine;

public class MeowText : MonoBehaviour
{
	public const float SPACING = 0.85f;
	static SpriteAtlas atlas;
	public SpriteRenderer[] sprites;

	public int sortingOrder
	{
		get { return sprites[0].sortingOrder; }
		set
		{
			for (int i = 0; i < sprites.Length; i++)
				sprites[i].sortingOrder = value;
		}
	}

	public string sortingLayer
	{
		get { return sprites[0].sortingLayerName; }
		set
		{
			for (int i = 0; i < sprites.Length; i++)
				sprites[i].sortingLayerName = value;
		}
	}

	public float alpha
	{
		get { return sprites[0].color.a; }
		set
		{
			Color c = sprites[0].color;
			c.a = value;
			for (int i = 0; i < sprites.Length; i++)
				sprites[i].color = c;
		}
	}

	void Awake()
	{
		if (atlas == null)
			atlas = AtlasManager.Get("GlyphAtlas");
	}

	public void SetNumber(string number)
	{
		// Centres the row. With 3 characters, x starts at (0.5 - 1.5) * 0.85 = -0.85, so the
		// glyphs sit at -0.85, 0 and 0.85.
		float x = (0.5f - number.Length / 2f) * SPACING;
		int index = 0;

		for (int i = 0; i < number.Length; i++)
		{
			//If dot, use dot
			bool isDot = number[i] == '.';
			string use = isDot ? "dot" : number[i].ToString();

			sprites[i].sprite = atlas.Find(use);
			sprites[i].transform.localPosition = new Vector3(x, 0, 0);
			x += SPACING;

			//Dot is small, kind of hard coding though
			if (isDot)
			{
				sprites[i].transform.localPosition -= new Vector3(0.34f, 0, 0);
				// The dot glyph is shifted left by 0.34, and the advance drops from 0.85 to 0.85 -
				// 0.68 = 0.17, so the next glyph sits close to the dot.
				x -= 0.34f * 2;
			}

			index++;
		}

		//Delete others
		for (int i = index; i < sprites.Length; i++)
			sprites[i].sprite = null;
	}
}
