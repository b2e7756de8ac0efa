// Stand-in for the Unity engine (headless): Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        /// <summary>
        /// Draws from NextDouble, which is below 1, while Unity's value can also return 1 itself.
        /// </summary>
        public static float value
        {
            get { return (float)s_random.NextDouble(); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_random.NextDouble() * 2.0 * System.Math.PI;
                double r = System.Math.Sqrt(s_random.NextDouble());
                return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
            }
        }

        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        // max is exclusive (unless equal to min)
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }
    }
}
