/*
 * Names the Unity Standard shader material properties, so material code sets textures, colors and
 * values by constant instead of repeating literal strings.
 */
namespace VelvoMex
{

    public static class ShaderProperties
    {
        public const string MAIN_TEX = "_MainTex";

        /// <summary>
        /// _Mode is the Standard shader's rendering mode, such as opaque or transparent.
        /// </summary>
        public const string RENDERING_MODE = "_Mode";

        public const string COLOR = "_Color";

        public const string SPECULAR_MAP = "_SpecGlossMap";
        public const string SPECULAR_COLOR = "_SpecColor";
        public const string SMOOTHNESS = "_Glossiness";

        public const string NORMAL_MAP = "_BumpMap";

        public const string NORMAL_SCALE = "_BumpScale";

        public const string EMISSION_MAP = "_EmissionMap";

        public const string EMISSION_COLOR = "_EmissionColor";

        public const string ALPHA_CUTOFF = "_Cutoff";
    }

}
