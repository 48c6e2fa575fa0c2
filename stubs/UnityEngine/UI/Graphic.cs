// Stand-in for Unity's UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text): they hold what
// they would draw (colour, sprite, fill, text); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Material m_Material;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;

		// The tint a cross-fade leaves on top of color (Unity keeps it in the CanvasRenderer).
		internal Color fadeColor = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		/// <summary>Without a material of its own a graphic uses the shared default UI material.</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial ??= new Material { name = "Default UI Material" }; }
			set { m_Material = value; }
		}
		static Material defaultMaterial;
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		/// <summary>Nothing is drawn, so the fade ends at once: the tint takes its final value.</summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha) targetColor.a = fadeColor.a;
			fadeColor = targetColor;
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			fadeColor.a = alpha;
		}

		/// <summary>Blank sprites carry no pixel size, so the rectangle keeps its size.</summary>
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;
		private Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		/// <summary>Shown instead of sprite while set; reads back the sprite shown.</summary>
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set { m_OverrideSprite = value; }
		}
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public TextAnchor alignment { get; set; }
	}
}
