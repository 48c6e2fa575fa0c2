/*
 * Scrolls the textures of every material on the attached renderer. Awake stores each material's
 * starting offset and sets its texture to repeat. Each Update advances the shared offset by speed
 * and adds it to every stored start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary> scrolling the texture </summary>
	[RequireComponent(typeof(Renderer))]
    public class TextureWrapper : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _offset = Vector2.zero;

        [SerializeField]
        private Vector2 _speed = Vector2.zero;

        private Renderer renderer { get; set; }
        private List<Vector2> initialOffsets { get; set; }

        public virtual Vector2 offset
        {
            get => _offset;
            set => _offset = value;
        }

        public virtual Vector2 speed
        {
            get => _speed;
            set => _speed = value;
        }

        private void Awake()
        {
            renderer = GetComponent<Renderer>();
            // initialOffsets is indexed in step with materials, so the material count must not
            // change after Awake.
            initialOffsets = new List<Vector2>(renderer.materials.Length);
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                initialOffsets.Add(renderer.materials[i].mainTextureOffset);
                renderer.materials[i].mainTexture.wrapMode = TextureWrapMode.Repeat;
            }

            renderer.sortingLayerName = "Upper";
            renderer.sortingOrder = -1;
        }

        private void Update()
        {
            // With speed (0.2, 0), offset grows by 0.2 per second. After 5 s it is 1, which tiles
            // the same as 0.
            offset += speed * Time.deltaTime;

            for (int i = 0; i < renderer.materials.Length; i++)
            {
                renderer.materials[i].mainTextureOffset = initialOffsets[i] + offset;
            }
        }
    }
}
