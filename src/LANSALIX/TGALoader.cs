/*
 * Builds a Texture2D from an uncompressed 24- or 32-bit TGA, given either a file path or a
 * seekable stream. The loader reads the header fields it needs, skips the image ID, reorders each
 * pixel's bytes into RGBA and uploads the result with Apply.
 */
using System;
using System.IO;
using UnityEngine;

namespace LANSALIX
{
    public static class TGALoader
    {
        public static Texture2D LoadTGA(string fileName)
        {
            using (var imageFile = File.OpenRead(fileName))
            {
                return LoadTGA(imageFile);
            }
        }

        public static Texture2D LoadTGA(Stream TGAStream)
        {

            // Disposing the reader also disposes TGAStream, so the caller cannot reuse the stream
            // afterwards.
            using (BinaryReader r = new BinaryReader(TGAStream))
            {
                // Read the image ID length, then skip some header info we don't care about.
                r.BaseStream.Seek(0, SeekOrigin.Begin);
                int idLength = r.ReadByte();
                // Width, height and bit depth sit at byte offsets 12, 14 and 16, and BinaryReader
                // reads them little-endian as TGA stores them.
                r.BaseStream.Seek(12, SeekOrigin.Begin);

                short width = r.ReadInt16();
                short height = r.ReadInt16();
                int bitDepth = r.ReadByte();

                // Skip a byte of header information and the image ID field.
                r.BaseStream.Seek(1 + idLength, SeekOrigin.Current);

                // Copies pixels in file order; SetPixels32 fills rows from the bottom, which is
                // the order TGA uses when its origin is at the bottom left.
                Texture2D tex = new Texture2D(width, height);
                Color32[] pulledColors = new Color32[width * height];

                if (bitDepth == 32)
                {
                    for (int i = 0; i < width * height; i++)
                    {
                        byte red = r.ReadByte();
                        byte green = r.ReadByte();
                        byte blue = r.ReadByte();
                        byte alpha = r.ReadByte();

                        // Bytes arrive in B, G, R, A order, so despite the local names the third
                        // byte becomes red and the first becomes blue.
                        pulledColors[i] = new Color32(blue, green, red, alpha);
                    }
                }
                else if (bitDepth == 24)
                {
                    for (int i = 0; i < width * height; i++)
                    {
                        byte red = r.ReadByte();
                        byte green = r.ReadByte();
                        byte blue = r.ReadByte();

                        // 24-bit images have no alpha channel, so every pixel is made fully
                        // opaque.
                        pulledColors[i] = new Color32(blue, green, red, 255);
                    }
                }
                else
                {
                    // Any other depth, such as 8 or 16 bits, is rejected.
                    throw new Exception("TGA texture had non 32/24 bit depth.");
                }

                tex.SetPixels32(pulledColors);
                tex.Apply();
                return tex;
            }
        }
    }
}
