using System;
using System.Collections.Generic;
using System.Drawing;

namespace IXRIRIO.E33_Utils.GrafPro
{
    /// <summary>
    /// The program's icons by name. The image files are not shipped, so every name gives a
    /// blank transparent placeholder: 24x24 for names starting with "24_", else 16x16.
    /// </summary>
    public static class ImageLib
    {
        private static readonly Dictionary<string, Image> m_Images = new Dictionary<string, Image>();

        /// <summary>A grid icon such as "link", "link_check", "16_check" or "leer".</summary>
        public static Image GProIcon(string name)
        {
            return GetInstanceImage(name);
        }

        /// <summary>A menu or tab image by file name, e.g. "16_cut.png".</summary>
        public static Image GetInstanceImage(string file)
        {
            string key = file ?? "";
            lock (m_Images)
            {
                Image img;
                if (!m_Images.TryGetValue(key, out img))
                {
                    int size = key.StartsWith("24_") ? 24 : 16;
                    Bitmap bmp = new Bitmap(size, size);
                    bmp.MakeTransparent();
                    img = bmp;
                    m_Images[key] = img;
                }
                return img;
            }
        }
    }
}
