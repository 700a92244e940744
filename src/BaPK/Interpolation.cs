using System;

namespace BaPK
{
    /// <summary>
    /// A curve for actions: maps the share of time gone, 0..1, to the share of the way gone, with
    /// 0 at 0 and 1 at 1.
    /// </summary>
    public class Interpolation
    {
        /// <summary>Fast at first, then slowing down exponentially into the end.</summary>
        public static readonly Interpolation exp10Out = new Interpolation(a => (1f - (float)Math.Pow(2, -10 * a)) / (1f - 1f / 1024));

        /// <summary>Reaches the end early and bounces back from it twice, less each time.</summary>
        public static readonly Interpolation bounce = new Interpolation(a => 1f - Math.Abs((float)Math.Cos(a * Math.PI * 2.5)) * (1f - a) * (1f - a));

        /// <summary>Slow at both ends, fastest in the middle.</summary>
        public static readonly Interpolation swing = new Interpolation(a => 0.5f - (float)Math.Cos(a * Math.PI) / 2f);

        private Func<float, float> curve;

        private Interpolation(Func<float, float> curve)
        {
            this.curve = curve;
        }

        public float apply(float a)
        {
            return curve(a);
        }
    }
}
