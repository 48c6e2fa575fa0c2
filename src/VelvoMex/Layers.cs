using UnityEngine;

namespace VelvoMex
{
    public static class Layers
    {
        //변경사항 Layer 에 대한 정의
        public const string UI = "UI";

        /// <summary>
        /// Looked up on every access. Returns -1 if no layer named "UI" exists.
        /// </summary>
        public static int uiIdx { get { return LayerMask.NameToLayer(UI); } }
    }
}
