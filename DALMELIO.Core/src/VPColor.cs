namespace DALMELIO.Core
{
    /// <summary>
    /// Four-channel colour value in A, R, G, B order. As a struct, default(VPColor) has every
    /// channel zero, and assignment copies all four bytes.
    /// </summary>
    public struct VPColor
    {
        /// <summary>
        /// Gets or sets the A.
        /// </summary>
        /// <value>The A.</value>
        public byte A { get; set; }

        /// <summary>
        /// Gets or sets the R.
        /// </summary>
        /// <value>The R.</value>
        public byte R { get; set; }

        /// <summary>
        /// Gets or sets the G.
        /// </summary>
        /// <value>The G.</value>
        public byte G { get; set; }

        /// <summary>
        /// Gets or sets the B.
        /// </summary>
        /// <value>The B.</value>
        public byte B { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VPColor"/> struct.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="r">The r.</param>
        /// <param name="g">The g.</param>
        /// <param name="b">The b.</param>
        public VPColor(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(VPColor point1, VPColor point2)
        {
            // Equal only when all four channels match. Alpha counts, so Transparent differs from
            // White even though their R, G and B agree.
            return point1.A == point2.A && point1.R == point2.R && point1.G == point2.G && point1.B == point2.B;
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(VPColor point1, VPColor point2)
        {
            return !(point1 == point2);
        }

        /// <summary>
        /// Returns a value indicating whether the specified VPColor structures are equivalent.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns><c>true</c> if equivalent; otherwise, <c>false</c>.</returns>
        public static bool Equals(VPColor point1, VPColor point2)
        {
            if (point1.A.Equals(point2.A))
                if (point1.R.Equals(point2.R))
                    if (point1.G.Equals(point2.G))
                        return point1.B.Equals(point2.B);

            return false;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current <see cref="VPColor"/>.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <returns><c>true</c> if the object is equal to the current <see cref="VPColor"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(object o)
        {
            // A boxed VPColor compares channel by channel. Null or any other type, even one with
            // the same channel values, gives false.
            if (o == null || !(o is VPColor)) return false;

            var pnt = (VPColor)o;

            return Equals(this, pnt);
        }

        /// <summary>
        /// Returns a value indicating whether this VPColor structure is equivalent to 
        /// a specified object.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>值如果相等，则true；否则，<c>false</c>.</returns>
        public bool Equals(VPColor value)
        {
            return Equals(this, value);
        }

        /// <summary>
        /// Returns the hash code for this VPColor structure.
        /// </summary>
        /// <returns>散列码.</returns>
        public override int GetHashCode()
        {
            // Channels are XOR-ed without shifting, so equal colours hash alike but channel
            // positions are lost. (A=1, R=2) and (A=2, R=1) with equal G and B share a hash, and
            // White hashes to 255^255^255^255 = 0.
            return A.GetHashCode() ^ R.GetHashCode() ^ G.GetHashCode() ^ B.GetHashCode();
        }
    }

    /// <summary>
    /// Preset colours given as ARGB in constructor order. These are public static fields that are
    /// not readonly, so assigning one, or a channel of one, changes it for every later reader.
    /// </summary>
    public class VPColors
    {
        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 0, 0, 255).
        /// </summary>
        public static VPColor Blue = new VPColor(0xff, 0x00, 0x00, 0xff);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 173, 255, 47).
        /// </summary>
        public static VPColor GreenYellow = new VPColor(0xff, 0xad, 0xff, 0x2f);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 255, 0, 0).
        /// </summary>
        public static VPColor Red = new VPColor(0xff, 0xff, 0x00, 0x00);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 255, 255, 255).
        /// </summary>
        public static VPColor White = new VPColor(0xff, 0xff, 0xff, 0xff);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (0, 255, 255, 255).
        /// </summary>
        public static VPColor Transparent = new VPColor(0x00, 0xff, 0xff, 0xff);
        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 0, 128, 0).
        /// </summary>
        public static VPColor Green = new VPColor(0xff, 0x00, 0x80, 0x00);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 255, 255, 0).
        /// </summary>
        public static VPColor Yellow = new VPColor(0xff, 0xff, 0xff, 0x00);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 128, 0, 128).
        /// </summary>
        public static VPColor Purple = new VPColor(0xff, 0x80, 0x00, 0x80);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 0, 0, 139).
        /// </summary>
        public static VPColor DarkBlue = new VPColor(0xff, 0x00, 0x00, 0x8b);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 165, 42, 42).
        /// </summary>
        public static VPColor Brown = new VPColor(0xff, 0xa5, 0x2a, 0x2a);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 0, 255, 255).
        /// </summary>
        public static VPColor Cyan = new VPColor(0xff, 0x00, 0xff, 0xff);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 255, 165, 0).
        /// </summary>
        public static VPColor Orange = new VPColor(0xff, 0xff, 0xa5, 0x00);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 0, 255, 0).
        /// </summary>
        public static VPColor Lime = new VPColor(0xff, 0x00, 0xff, 0x00);

        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 128, 128, 128).
        /// </summary>
        public static VPColor Gray = new VPColor(0xff, 0x80, 0x80, 0x80);

        /// <summary>
        /// Gets a color that has an ARGB value of (255, 255, 99, 71).
        /// </summary>
        public static VPColor OrangeRed = new VPColor(0xff, 0xff, 0x63, 0x47);


        /// <summary>
        /// Gets a system-defined color that has an ARGB value of (255, 105, 105, 105).
        /// </summary>
        public static VPColor DimGray = new VPColor(0xff, 0x69, 0x69, 0x69);
    }
}
