// Stand-in for the game's HTTP server (not the real server): draws a captcha code as a PNG image.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    /// <summary>Digits in a 5x7 bitmap font, scaled up, on a light background with faint dots: readable by a person.</summary>
    static class CaptchaImage
    {
        const int Scale = 4, Margin = 10, Gap = 8;

        static readonly string[][] Font =
        {
            new[] { ".###.", "#...#", "#..##", "#.#.#", "##..#", "#...#", ".###." },
            new[] { "..#..", ".##..", "..#..", "..#..", "..#..", "..#..", ".###." },
            new[] { ".###.", "#...#", "....#", "...#.", "..#..", ".#...", "#####" },
            new[] { "#####", "...#.", "..#..", "...#.", "....#", "#...#", ".###." },
            new[] { "...#.", "..##.", ".#.#.", "#..#.", "#####", "...#.", "...#." },
            new[] { "#####", "#....", "####.", "....#", "....#", "#...#", ".###." },
            new[] { "..##.", ".#...", "#....", "####.", "#...#", "#...#", ".###." },
            new[] { "#####", "....#", "...#.", "..#..", ".#...", ".#...", ".#..." },
            new[] { ".###.", "#...#", "#...#", ".###.", "#...#", "#...#", ".###." },
            new[] { ".###.", "#...#", "#...#", ".####", "....#", "...#.", ".##.." },
        };

        public static byte[] Png(string digits)
        {
            int cell = 5 * Scale + Gap;
            int width = 2 * Margin + digits.Length * cell - Gap;
            int height = 2 * Margin + 7 * Scale;
            byte[] rgba = new byte[width * height * 4];
            for (int i = 0; i < width * height; i++)
                SetPixel(rgba, i, 240, 240, 235);
            for (int i = 0; i < width * height / 12; i++) // faint noise that never hides a stroke
                SetPixel(rgba, RandomNumberGenerator.GetInt32(width * height), 200, 200, 215);

            for (int d = 0; d < digits.Length; d++)
            {
                string[] glyph = Font[digits[d] - '0'];
                int left = Margin + d * cell;
                int top = Margin + RandomNumberGenerator.GetInt32(-Margin / 2, Margin / 2 + 1);
                for (int row = 0; row < 7; row++)
                    for (int col = 0; col < 5; col++)
                        if (glyph[row][col] == '#')
                            for (int y = 0; y < Scale; y++)
                                for (int x = 0; x < Scale; x++)
                                    SetPixel(rgba, (top + row * Scale + y) * width + left + col * Scale + x, 30, 40, 90);
            }
            return EncodePng(width, height, rgba);
        }

        static void SetPixel(byte[] rgba, int index, byte r, byte g, byte b)
        {
            rgba[index * 4] = r;
            rgba[index * 4 + 1] = g;
            rgba[index * 4 + 2] = b;
            rgba[index * 4 + 3] = 255;
        }

        /// <summary>8-bit RGBA, no interlace, filter 0 on every row.</summary>
        internal static byte[] EncodePng(int width, int height, byte[] rgba)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, leaveOpen: true))
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(rgba, y * width * 4, width * 4);
                }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // colour type RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            byte[] word = new byte[4];
            WriteBigEndian(word, 0, (uint)data.Length);
            png.Write(word);
            png.Write(typeAndData);
            WriteBigEndian(word, 0, Crc32(typeAndData));
            png.Write(word);
        }

        static void WriteBigEndian(byte[] into, int at, uint value)
        {
            into[at] = (byte)(value >> 24);
            into[at + 1] = (byte)(value >> 16);
            into[at + 2] = (byte)(value >> 8);
            into[at + 3] = (byte)value;
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
