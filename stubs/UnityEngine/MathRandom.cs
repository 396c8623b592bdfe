// Stand-in for the engine's math types (the random number generator), written for this project
// so that the game's scripts compile and run without the engine. One shared generator; InitState
// reseeds it, so a given seed always gives the same sequence of calls the same results.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(Environment.TickCount);

        /// <summary>Restarts the sequence from the given seed.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>Uniform in 0..1, both ends included.</summary>
        private static double NextInclusive()
        {
            // Next() is uniform over 0 .. int.MaxValue - 1.
            return generator.Next() / (double)(int.MaxValue - 1);
        }

        /// <summary>A whole number from min up to but not including max; min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return generator.Next(min, max);
        }

        /// <summary>A number between min and max, both included.</summary>
        public static float Range(float min, float max)
        {
            double u = NextInclusive();
            float r = (float)(min + ((double)max - min) * u);
            float lo = Math.Min(min, max), hi = Math.Max(min, max);
            if (r < lo) r = lo;
            if (r > hi) r = hi;
            return r;
        }

        /// <summary>A number between 0 and 1, both included.</summary>
        public static float value
        {
            get { return (float)NextInclusive(); }
        }

        /// <summary>A uniformly distributed point inside the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    double x = generator.NextDouble() * 2 - 1;
                    double y = generator.NextDouble() * 2 - 1;
                    double z = generator.NextDouble() * 2 - 1;
                    if (x * x + y * y + z * z <= 1.0) return new Vector3((float)x, (float)y, (float)z);
                }
            }
        }

        /// <summary>A uniformly distributed point on the sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    double x = generator.NextDouble() * 2 - 1;
                    double y = generator.NextDouble() * 2 - 1;
                    double z = generator.NextDouble() * 2 - 1;
                    double sq = x * x + y * y + z * z;
                    if (sq <= 1.0 && sq > 1e-6)
                    {
                        double m = Math.Sqrt(sq);
                        return new Vector3((float)(x / m), (float)(y / m), (float)(z / m));
                    }
                }
            }
        }

        /// <summary>A uniformly distributed point inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    double x = generator.NextDouble() * 2 - 1;
                    double y = generator.NextDouble() * 2 - 1;
                    if (x * x + y * y <= 1.0) return new Vector2((float)x, (float)y);
                }
            }
        }

        /// <summary>A uniformly distributed rotation.</summary>
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = generator.NextDouble(), u2 = generator.NextDouble() * 2 * Math.PI, u3 = generator.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotation { get { return rotationUniform; } }
    }
}
