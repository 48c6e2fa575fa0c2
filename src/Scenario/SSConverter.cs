/*
 * Converts scenario arguments between strings and typed values: bools, ints, floats, vectors,
 * rotations, colors and enums. Each parser has two overloads: one reports success through an out
 * flag, and the other writes it into the shared static result field. Null or empty input counts as
 * success and returns a default value, while malformed input returns a default value with the flag
 * false. The ToString overloads emit the same comma-separated shapes the parsers accept, so a
 * value can be written out and read back.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// SimpleScenario arguments are converted to strings
/// </summary>
/// 
namespace Scenario
{
    /// <summary>
    /// Convert Class
    /// </summary>
    public static class SSConverter
    {
        public static string ToString(bool value)
        {
            // "y" and "n" are among the tokens ToBool accepts, so the output parses back to the
            // same bool.
            return (value ? "y" : "n");
        }
        /// <summary>
        /// Formatting here and the float.Parse in ToFloat both use the current culture.
        /// </summary>
        public static string ToString(float value)
        {
            return value.ToString();
        }
        public static string ToString(Vector2 value)
        {
            // Invariant culture keeps '.' as the decimal separator, so decimals never clash with
            // the comma split in ToVector2; for example (1.5, -2) becomes "1.5, -2" and parses
            // back to the same vector.
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", value.x, value.y);
        }
        public static string ToString(Vector3 value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", value.x, value.y, value.z);
        }
        public static string ToString(Vector4 value)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", value.x, value.y, value.z, value.w);
        }
        public static string ToString(Quaternion value)
        {
            // Stored as Euler angles, and ToRotation rebuilds the quaternion with
            // Quaternion.Euler. The rotation is the same, but the angles can differ from the ones
            // first used, since eulerAngles reports them in the 0 to 360 range.
            return ToString(value.eulerAngles);
        }
        public static string ToString(Color32 value)
        {
            // The components are whole bytes, so no culture setting is needed; opaque red becomes
            // "255, 0, 0, 255".
            return string.Format("{0}, {1}, {2}, {3}", value.r, value.g, value.b, value.a);
        }
        public static string ToString(Enum value)
        {
            return value.ToString();
        }
        /// <summary>
        /// Holds the success flag of the latest single-argument parse call. Each such call
        /// overwrites it, so it must be read right after the call it belongs to.
        /// </summary>
        public static bool result = false;

        /// basic type
        public static bool ToBool(string value)
        {
            return ToBool(value, out result);
        }
        public static bool ToBool(string value, out bool result)
        {
            bool convert = false;
            // Empty input is treated as a valid false, not as a failure.
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }

            // Trimming and lowercasing let " Yes" and "TRUE" match; any other token returns false
            // with result false.
            value = value.Trim().ToLower();
            switch (value)
            {
                case "y":
                case "yes":
                case "true":
                    convert = true;
                    break;
                case "n":
                case "no":
                case "false":
                    convert = false;
                    break;
                default:
                    result = false;
                    return false;
            }

            result = true;
            return convert;
        }

        public static int ToInt(string value)
        {
            return ToInt(value, out result);
        }
        public static int ToInt(string value, out bool result)
        {
            int convert = 0;
            // Empty input returns 0 with success. Any int.Parse failure returns 0 with failure,
            // including values beyond the int range such as "3000000000".
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }
            try
            {
                convert = int.Parse(value);
            }
            catch
            {
                result = false;
                return 0;
            }
            result = true;
            return convert;
        }

        public static float ToFloat(string value)
        {
            return ToFloat(value, out result);
        }
        public static float ToFloat(string value, out bool result)
        {
            float convert = 0f;
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }
            try
            {
                // Whitespace is trimmed first; format errors land in the catch and return 0 with
                // failure.
                value = value.Trim();
                convert = float.Parse(value);
            }
            catch
            {
                result = false;
                return (float)0;
            }
            result = true;
            return convert;
        }

        /// unity type
        public static Vector2 ToVector2(string value)
        {
            return ToVector2(value, out result);
        }
        public static Vector2 ToVector2(string value, out bool result)
        {
            Vector2 convert = Vector2.zero;
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }
            // The part count must match exactly, so "1, 2, 3" fails here and returns Vector2.zero.
            var data = value.Split(',');
            if (data.Length != 2)
            {
                result = false;
                return convert;
            }
            data[0] = data[0].Trim();
            data[1] = data[1].Trim();

            try
            {
                convert.x = float.Parse(data[0], CultureInfo.InvariantCulture);
                convert.y = float.Parse(data[1], CultureInfo.InvariantCulture);
            }
            catch
            {
                result = false;
                return Vector2.zero;
            }

            result = true;
            return convert;
        }

        public static Vector3 ToVector3(string value)
        {
            return ToVector3(value, out result);
        }
        public static Vector3 ToVector3(string value, out bool result)
        {
            Vector3 convert = Vector3.zero;
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }
            var data = value.Split(',');
            if (data.Length != 3)
            {
                result = false;
                return convert;
            }
            data[0] = data[0].Trim();
            data[1] = data[1].Trim();
            data[2] = data[2].Trim();

            try
            {
                convert.x = float.Parse(data[0], CultureInfo.InvariantCulture);
                convert.y = float.Parse(data[1], CultureInfo.InvariantCulture);
                convert.z = float.Parse(data[2], CultureInfo.InvariantCulture);
            }
            catch
            {
                result = false;
                return Vector3.zero;
            }

            result = true;
            return convert;
        }

        public static Vector4 ToVector4(string value)
        {
            return ToVector4(value, out result);
        }
        public static Vector4 ToVector4(string value, out bool result)
        {
            Vector4 convert = Vector4.zero;
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }
            var data = value.Split(',');
            if (data.Length != 4)
            {
                result = false;
                return convert;
            }
            data[0] = data[0].Trim();
            data[1] = data[1].Trim();
            data[2] = data[2].Trim();
            data[3] = data[3].Trim();

            try
            {
                convert.x = float.Parse(data[0], CultureInfo.InvariantCulture);
                convert.y = float.Parse(data[1], CultureInfo.InvariantCulture);
                convert.z = float.Parse(data[2], CultureInfo.InvariantCulture);
                convert.w = float.Parse(data[3], CultureInfo.InvariantCulture);
            }
            catch
            {
                result = false;
                return Vector4.zero;
            }

            result = true;
            return convert;
        }

        public static Quaternion ToRotation(string value)
        {
            return ToRotation(value, out result);
        }
        public static Quaternion ToRotation(string value, out bool result)
        {
            // The success flag comes straight from ToVector3. An empty string gives the identity
            // rotation, because Euler angles of zero mean no rotation.
            return Quaternion.Euler(ToVector3(value, out result));
        }

        public static Color32 ToColor(string value)
        {
            return ToColor(value, out result);
        }
        public static Color32 ToColor(string value, out bool result)
        {
            // Opaque white is both the default for empty input and the fallback for any failure.
            Color32 convert = new Color32(255, 255, 255, 255);
            if (string.IsNullOrEmpty(value))
            {
                result = true;
                return convert;
            }
            var data = value.Split(',');
            if (data.Length == 4)
            {
                try
                {
                    // byte.Parse accepts the space after each comma. A value above 255 or below 0
                    // throws and lands in the failure branch.
                    convert.r = byte.Parse(data[0]);
                    convert.g = byte.Parse(data[1]);
                    convert.b = byte.Parse(data[2]);
                    convert.a = byte.Parse(data[3]);
                }
                catch
                {
                    result = false;
                    return new Color32(255, 255, 255, 255);
                }
            }
            else
            {
                result = false;
                return convert;
            }

            result = true;
            return convert;
        }

        /// Util
        public static bool SplitName(string name, out string v1, out string v2)
        {
            v1 = string.Empty;
            v2 = string.Empty;

            // The name must hold exactly one dot: "Cat.Mood" gives "Cat" and "Mood", while "a.b.c"
            // or "a" returns false with both outputs empty.
            string[] values = name.Split('.');
            if (values.Length != 2)
            {
                return false;
            }

            v1 = values[0];
            v2 = values[1];
            return true;
        }

        public static string AppendName(string value1, string value2)
        {
            // Reverses SplitName by joining the two parts with a single dot.
            return string.Format("{0}.{1}", value1, value2);
        }

        public static string AppendVariableName(string className, string variableName)
        {
            // Uses the same dotted form wrapped in square brackets, for example "[Player.hp]".
            return string.Format("[{0}.{1}]", className, variableName);
        }
    }

}
