// Part of the AVPro Video stand-in (AVPro Video is not on this machine): reads an MP4 file's length
// (moov/mvhd) and picture size (the first track header with a size, moov/trak/tkhd) without decoding.
using System;
using System.IO;

namespace RenderHeads.Media.AVProVideo
{
    internal static class Mp4Header
    {
        public static bool Read(string file, out float seconds, out int width, out int height)
        {
            seconds = 0f; width = height = 0;
            try
            {
                using (var r = new BinaryReader(File.OpenRead(file)))
                {
                    long moov = Find(r, 0, r.BaseStream.Length, "moov");
                    if (moov < 0) return false;
                    long moovEnd = moov + Size(r, moov);
                    long mvhd = Find(r, moov + 8, moovEnd, "mvhd");
                    if (mvhd < 0) return false;
                    r.BaseStream.Position = mvhd + 8;
                    int version = r.ReadByte();
                    r.BaseStream.Position += 3 + (version == 1 ? 16 : 8);
                    uint timescale = U32(r);
                    ulong duration = version == 1 ? ((ulong)U32(r) << 32) | U32(r) : U32(r);
                    if (timescale == 0) return false;
                    seconds = (float)((double)duration / timescale);
                    for (long trak = Find(r, moov + 8, moovEnd, "trak"); trak >= 0 && width == 0; trak = Find(r, trak + Size(r, trak), moovEnd, "trak"))
                    {
                        long tkhd = Find(r, trak + 8, trak + Size(r, trak), "tkhd");
                        if (tkhd < 0) continue;
                        r.BaseStream.Position = tkhd + Size(r, tkhd) - 8;
                        width = (int)(U32(r) >> 16);
                        height = (int)(U32(r) >> 16);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        static uint U32(BinaryReader r)
        {
            byte[] b = r.ReadBytes(4);
            return b.Length < 4 ? 0u : (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        static long Size(BinaryReader r, long at)
        {
            r.BaseStream.Position = at;
            long size = U32(r);
            if (size == 1) { r.BaseStream.Position = at + 8; size = (long)(((ulong)U32(r) << 32) | U32(r)); }
            else if (size == 0) size = r.BaseStream.Length - at;
            return size;
        }

        /// <summary>Position of the first box of that type between from and to, or -1.</summary>
        static long Find(BinaryReader r, long from, long to, string type)
        {
            for (long at = from; at + 8 <= to;)
            {
                long size = Size(r, at);
                r.BaseStream.Position = at + 4;
                string t = new string(r.ReadChars(4));
                if (t == type) return at;
                if (size < 8) return -1;
                at += size;
            }
            return -1;
        }
    }
}
