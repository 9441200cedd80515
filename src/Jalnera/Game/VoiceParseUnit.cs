/*
 * Converts between AudioClip and 16-bit PCM WAV bytes. FromAudioClip writes a fixed 44-byte header
 * followed by interleaved samples. ToAudioClipFromBytes walks the chunk list, takes the format
 * from the fmt chunk and builds a clip from the first data chunk. BinaryWriter writes
 * little-endian, as WAV requires.
 */
using System;
using System.IO;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 录音与 WAV 字节的转换（16 位 PCM 的 RIFF/WAVE）
    /// </summary>
    public static class VoiceParseUnit
    {
        /// <summary>
        /// Samples whose absolute value is below this count as silence for trimming.
        /// </summary>
        private const float SILENCE = 0.0001f;

        /// <summary>
        /// 把 AudioClip 写成 WAV 字节；trimSilence 为真时去掉末尾的静音
        /// </summary>
        public static byte[] FromAudioClip(AudioClip clip, bool trimSilence)
        {
            if (clip == null)
            {
                return null;
            }
            // Clamped to at least 1 so the frame rounding and the header sizes never use zero
            // channels.
            int channels = Math.Max(1, clip.channels);
            float[] samples = new float[clip.samples * channels];
            clip.GetData(samples, 0);
            int count = samples.Length;
            if (trimSilence)
            {
                while (count > 0 && Math.Abs(samples[count - 1]) < SILENCE)
                {
                    count--;
                }
                // Rounds down to whole frames: with 2 channels a count of 7 becomes 6, so the data
                // never ends mid-frame.
                count -= count % channels;
            }
            // The header is 44 bytes: 12 for the RIFF part, 24 for the fmt chunk and 8 for the
            // data chunk header. Two bytes per sample follow.
            using (MemoryStream stream = new MemoryStream(44 + count * 2))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(new[] { 'R', 'I', 'F', 'F' });
                // The RIFF size counts everything after this field: the 4-byte WAVE tag, the
                // 24-byte fmt chunk and the 8-byte data header make 36.
                writer.Write(36 + count * 2);
                writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                writer.Write(16);
                // Format 1 is uncompressed PCM. The byte rate is frequency × channels × 2 and the
                // block align is channels × 2, for example 88200 and 2 for mono at 44100 Hz.
                writer.Write((short)1);
                writer.Write((short)channels);
                writer.Write(clip.frequency);
                writer.Write(clip.frequency * channels * 2);
                writer.Write((short)(channels * 2));
                writer.Write((short)16);
                writer.Write(new[] { 'd', 'a', 't', 'a' });
                writer.Write(count * 2);
                for (int i = 0; i < count; i++)
                {
                    // Clamping keeps out-of-range floats from wrapping; 0.5 becomes 16383.5, which
                    // truncates to 16383.
                    writer.Write((short)(Mathf.Clamp(samples[i], -1f, 1f) * short.MaxValue));
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// 由 WAV 字节（16 位 PCM）建出 AudioClip；不是这种格式时返回 null
        /// </summary>
        public static AudioClip ToAudioClipFromBytes(byte[] wav, string clipName)
        {
            // Input shorter than 44 bytes, or lacking the RIFF tag at the start, is rejected with
            // null.
            if (wav == null || wav.Length < 44 || wav[0] != 'R' || wav[1] != 'I' || wav[2] != 'F' || wav[3] != 'F')
            {
                return null;
            }
            // These defaults apply when a data chunk comes before any fmt chunk: mono, 44100 Hz,
            // 16-bit.
            int channels = 1;
            int frequency = 44100;
            int bits = 16;
            // Skips the 12-byte RIFF header (tag, size and WAVE) to reach the first chunk.
            int pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string chunk = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                pos += 8;
                if (chunk == "fmt ")
                {
                    // Offsets inside fmt follow the WAV layout: channels at 2, sample rate at 4
                    // and bits per sample at 14.
                    channels = BitConverter.ToInt16(wav, pos + 2);
                    frequency = BitConverter.ToInt32(wav, pos + 4);
                    bits = BitConverter.ToInt16(wav, pos + 14);
                }
                else if (chunk == "data")
                {
                    if (bits != 16 || channels <= 0)
                    {
                        return null;
                    }
                    // A data size larger than the bytes left is cut down to what is actually
                    // present.
                    size = Math.Min(size, wav.Length - pos);
                    float[] samples = new float[size / 2];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = BitConverter.ToInt16(wav, pos + i * 2) / (float)short.MaxValue;
                    }
                    // The clip length is in frames: 88200 samples give 88200 frames in mono and
                    // 44100 in stereo.
                    AudioClip clip = AudioClip.Create(clipName, samples.Length / channels, channels, frequency, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
                // Chunks are padded to an even length, so a 25-byte chunk skips 26 bytes; unknown
                // chunks such as LIST are skipped this way.
                pos += size + (size & 1);
            }
            return null;
        }
    }
}
