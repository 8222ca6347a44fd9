// Stand-in for Unity's UnityEngine.AudioClip (engine not available here): keeps its length and samples; a WAV file
// gives its real length, other formats are estimated from their size at 128 kbit/s.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        /// <summary>
        /// Only the length comes from the bytes, and the samples stay zero, so GetData on a loaded
        /// clip gives silence, unlike Unity, which decodes the audio.
        /// </summary>
        internal static AudioClip FromBytes(string name, byte[] bytes, AudioType type)
        {
            if (bytes.Length > 44 && bytes[0] == 'R' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == 'F')
            {
                int ch = BitConverter.ToInt16(bytes, 22), rate = BitConverter.ToInt32(bytes, 24), bits = BitConverter.ToInt16(bytes, 34);
                int frames = (bytes.Length - 44) / Math.Max(1, ch * bits / 8);
                return Create(name, frames, ch, rate, false);
            }
            int estimated = (int)(bytes.Length * 8L * 44100 / 128000);
            return Create(name, estimated, 2, 44100, false);
        }

        public bool GetData(float[] buffer, int offsetSamples) { Array.Copy(data, Math.Min(offsetSamples, data.Length), buffer, 0, Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples))); return true; }
        public bool SetData(float[] buffer, int offsetSamples) { Array.Copy(buffer, 0, data, offsetSamples, Math.Min(buffer.Length, data.Length - offsetSamples)); return true; }
    }
}
