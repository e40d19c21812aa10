// Stand-in for the gateway's image files: one blank 1x1 PNG made in code.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class CBlankPng
{
    /// <summary>
    /// A valid 1x1 white RGB PNG.
    /// </summary>
    public static readonly byte[] aBytes = aMake();

    static byte[] aMake()
    {
        MemoryStream t_Png = new MemoryStream();
        t_Png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

        // Width 1, height 1, bit depth 8, color type 2 (RGB), deflate, no filter, no interlace.
        vWriteChunk(t_Png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });

        // One scanline: filter byte 0, then one white pixel.
        MemoryStream t_Pixels = new MemoryStream();
        using (ZLibStream t_Zlib = new ZLibStream(t_Pixels, CompressionLevel.Optimal, true))
        {
            t_Zlib.Write(new byte[] { 0, 255, 255, 255 }, 0, 4);
        }
        vWriteChunk(t_Png, "IDAT", t_Pixels.ToArray());
        vWriteChunk(t_Png, "IEND", new byte[0]);
        return t_Png.ToArray();
    }

    static void vWriteChunk(MemoryStream p_Png, string p_strType, byte[] p_aData)
    {
        byte[] t_aType = Encoding.ASCII.GetBytes(p_strType);
        vWriteUInt(p_Png, (uint)p_aData.Length);
        p_Png.Write(t_aType, 0, 4);
        p_Png.Write(p_aData, 0, p_aData.Length);

        byte[] t_aCrcInput = new byte[4 + p_aData.Length];
        Array.Copy(t_aType, t_aCrcInput, 4);
        Array.Copy(p_aData, 0, t_aCrcInput, 4, p_aData.Length);
        vWriteUInt(p_Png, unCrc32(t_aCrcInput));
    }

    static void vWriteUInt(MemoryStream p_Png, uint p_unValue)
    {
        p_Png.WriteByte((byte)(p_unValue >> 24));
        p_Png.WriteByte((byte)(p_unValue >> 16));
        p_Png.WriteByte((byte)(p_unValue >> 8));
        p_Png.WriteByte((byte)p_unValue);
    }

    static uint unCrc32(byte[] p_aData)
    {
        uint t_unCrc = 0xFFFFFFFF;
        foreach (byte t_Byte in p_aData)
        {
            t_unCrc ^= t_Byte;
            for (int i = 0; i < 8; i++)
            {
                t_unCrc = ((t_unCrc & 1) != 0) ? ((t_unCrc >> 1) ^ 0xEDB88320) : (t_unCrc >> 1);
            }
        }
        return t_unCrc ^ 0xFFFFFFFF;
    }
}
