// Stand-in for the engine's math and formatting helpers (Quasar.Global.GameMath), written from
// what the game's calls and comments say they do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Quasar.Global
{
    public class GameRandom : Random
    {
        public GameRandom(int seed)
            : base(seed)
        {
        }

        public float NextFloat()
        {
            return (float)NextDouble();
        }

        public float NextFloat(float max)
        {
            return NextFloat() * max;
        }

        public float NextFloat(float min, float max)
        {
            return min + NextFloat() * (max - min);
        }
    }

    public static class GameMath
    {
        /// <summary>
        /// Seeded afresh at each start, so runs repeat.
        /// </summary>
        public static GameRandom Random { get; internal set; } = new GameRandom(0);

        public static float Clamp(float min, float max, float value)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static float Interpolate(float from, float to, float amount)
        {
            return from + (to - from) * amount;
        }

        public static float Mod(float value, float modulus)
        {
            float r = value % modulus;
            return r < 0 ? r + modulus : r;
        }

        /// <summary>
        /// Moves current toward target keeping the given share of the difference.
        /// </summary>
        public static float Damping(float current, float target, float keep)
        {
            return target + (current - target) * keep;
        }

        /// <summary>
        /// As above, frame-rate independent: keep is the share left after one second.
        /// </summary>
        public static Vector2 Damping(Vector2 current, Vector2 target, float keep, float seconds)
        {
            return target + (current - target) * (float)Math.Pow(keep, seconds);
        }

        public static Vector2 Damping(ref Vector2 current, ref Vector2 target, float keep, float seconds)
        {
            return Damping(current, target, keep, seconds);
        }

        public static float AngleDamping(float current, float target, float keep)
        {
            return target + MathHelper.WrapAngle(current - target) * keep;
        }

        public static float AngleDamping(float current, float target, float keep, float seconds)
        {
            return AngleDamping(current, target, (float)Math.Pow(keep, seconds));
        }

        public static float VectorAngle(Vector2 v)
        {
            return (float)Math.Atan2(v.Y, v.X);
        }

        public static float VectorAngle(ref Vector2 v)
        {
            return VectorAngle(v);
        }

        public static Vector2 VectorFromAngle(float angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public static Vector2 VectorFromAngle(float angle, float length)
        {
            return VectorFromAngle(angle) * length;
        }

        public static Vector2 VectorSetLength(Vector2 v, float length)
        {
            if (ZeroLength(v))
                return Vector2.Zero;
            return Vector2.Normalize(v) * length;
        }

        public static Vector2 RotateVector(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Vector2(v.X * c - v.Y * s, v.X * s + v.Y * c);
        }

        /// <summary>
        /// True when the length comes out as zero, also for a vector too short to normalize.
        /// </summary>
        public static bool ZeroLength(this Vector2 v)
        {
            return v.LengthSquared() == 0;
        }

        public static float RandomAngle()
        {
            return Random.NextFloat(MathHelper.TwoPi);
        }

        public static Vector2 RandomVector2()
        {
            return RandomVector2(0, 1);
        }

        public static Vector2 RandomVector2(float min, float max)
        {
            return new Vector2(Random.NextFloat(min, max), Random.NextFloat(min, max));
        }

        public static Vector3 RandomVector3()
        {
            return RandomVector3(0, 1);
        }

        public static Vector3 RandomVector3(float min, float max)
        {
            return new Vector3(Random.NextFloat(min, max), Random.NextFloat(min, max), Random.NextFloat(min, max));
        }

        public static Vector3 RGBToVector(int r, int g, int b)
        {
            return new Vector3(r / 255f, g / 255f, b / 255f);
        }

        public static Vector3 HSVtoRGB(Vector3 hsv)
        {
            float h = Mod(hsv.X, 1) * 6, s = hsv.Y, v = hsv.Z;
            int i = (int)h;
            float f = h - i, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0: return new Vector3(v, t, p);
                case 1: return new Vector3(q, v, p);
                case 2: return new Vector3(p, v, t);
                case 3: return new Vector3(p, q, v);
                case 4: return new Vector3(t, p, v);
                default: return new Vector3(v, p, q);
            }
        }

        public static string IntToString(this int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string IntToString(this int value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string UIntToString(this uint value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string UIntToString(this uint value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string LongToString(this long value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string FloatToString(this float value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static long ParseLong(string text)
        {
            long value;
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>
        /// The English ordinal suffix: 1st, 2nd, 3rd, 4th, 11th, 21st...
        /// </summary>
        public static string OrdinalFor(int number)
        {
            int n = Math.Abs(number) % 100;
            if (n >= 11 && n <= 13)
                return "th";
            switch (n % 10)
            {
                case 1: return "st";
                case 2: return "nd";
                case 3: return "rd";
                default: return "th";
            }
        }

        public static void OrdinalFor(int number, StringBuilder sb)
        {
            sb.Append(OrdinalFor(number));
        }
    }

    public enum AppendNumberOptions
    {
        None,
        /// <summary>
        /// Groups thousands: 12,345.
        /// </summary>
        PropperHundreds
    }

    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendNumber(this StringBuilder sb, uint value)
        {
            return sb.Append(value.UIntToString());
        }

        public static StringBuilder AppendNumber(this StringBuilder sb, int value, AppendNumberOptions options)
        {
            return sb.Append(value.IntToString(options == AppendNumberOptions.PropperHundreds ? "#,0" : "0"));
        }

        public static StringBuilder AppendNumber(this StringBuilder sb, float value, int decimals)
        {
            return sb.Append(value.ToString("F" + decimals, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Attribute readers for the game's XML: a vector is "x,y", a vector list "x,y;x,y;...".
    /// </summary>
    public static class XmlExtensions
    {
        public static string GetXMLAttribute(this XElement xe, string name)
        {
            XAttribute a = xe.Attribute(name);
            return a == null ? null : a.Value;
        }

        public static Vector2 ParseXMLVector2Attribute(this XElement xe, string name)
        {
            return ParseVector2(xe.GetXMLAttribute(name));
        }

        public static List<Vector2> ParseXMLVector2ListAttribute(this XElement xe, string name)
        {
            List<Vector2> list = new List<Vector2>();
            foreach (string point in xe.GetXMLAttribute(name).Split(';'))
                if (point.Trim().Length > 0)
                    list.Add(ParseVector2(point));
            return list;
        }

        public static float ParseXMLFloatAttribute(this XElement xe, string name, float defaultValue)
        {
            string s = xe.GetXMLAttribute(name);
            return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture);
        }

        public static int ParseXMLIntAttribute(this XElement xe, string name)
        {
            return ParseXMLIntAttribute(xe, name, 0);
        }

        public static int ParseXMLIntAttribute(this XElement xe, string name, int defaultValue)
        {
            string s = xe.GetXMLAttribute(name);
            return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture);
        }

        public static bool ParseXMLBoolAttribute(this XElement xe, string name)
        {
            return ParseXMLBoolAttribute(xe, name, false);
        }

        public static bool ParseXMLBoolAttribute(this XElement xe, string name, bool defaultValue)
        {
            string s = xe.GetXMLAttribute(name);
            return s == null ? defaultValue : bool.Parse(s);
        }

        static Vector2 ParseVector2(string s)
        {
            string[] parts = s.Split(',');
            return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
