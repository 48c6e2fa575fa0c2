/*
 * Collects common string literals, such as button labels, the UnityEngine namespace name and a
 * center-of-mass name, as constants shared across code.
 */
namespace VelvoMex
{
    public static class StringDefine
    {
        /// <summary>
        /// A compile-time constant, unlike string.Empty, so it can serve as a default parameter
        /// value or a switch case label.
        /// </summary>
        public const string EMPTY_STR = "";

        public const string UNITY_ENGINE = "UnityEngine";

        public const string OK = "OK";

        public const string CANCEL = "Cancel";

        public const string ALL = "All";

        /// <summary>
        /// 앤씽
        /// </summary>
        public const string ANYTHING = "Anything";

        public const string START = "Start";

        public const string END = "End";

        public const string APPLY = "Apply";

        public const string LAYOUT_ELEM = "LayoutElement";

        public const string RAY = "Ray";

        public const string CEN_OF_MASS = "center_of_mass";
    }

}
