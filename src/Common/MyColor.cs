using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// A colour kept as its ARGB value, so the data layer can store it without WPF types.
    /// </summary>
    public class MyColor
    {
        public MyColor(Color color)
            : this(((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B)
        {
        }

        public MyColor(uint argb)
        {
            Argb = argb;
        }

        public uint Argb { get; private set; }

        public Color ToColor()
        {
            return Color.FromArgb((byte)(Argb >> 24), (byte)(Argb >> 16), (byte)(Argb >> 8), (byte)Argb);
        }
    }
}
