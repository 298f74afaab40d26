// Stand-in for the Unity engine (UnityEngine): audio. Playing a clip prints "[audio] <clip name>"
// (the speaker's stand-in). The microphone is a device: its stand-in hears the 16-bit PCM WAV file
// that the host names, as game time passes, and silence without one.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;

        public int samples { get; internal set; }
        public int channels { get; internal set; }
        public int frequency { get; internal set; }
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        internal static AudioClip FromWav(string name, string path)
        {
            int frequency;
            float[] mono = ReadWav(path, out frequency);
            AudioClip clip = Create(name, Math.Max(1, mono.Length), 1, frequency, false);
            Array.Copy(mono, clip.data, mono.Length);
            return clip;
        }

        /// <summary>
        /// The samples of a 16-bit PCM WAV file, mixed down to one channel.
        /// </summary>
        internal static float[] ReadWav(string path, out int frequency)
        {
            byte[] bytes = File.ReadAllBytes(path);
            int channels = 1, bits = 16, position = 12;
            frequency = 44100;
            while (position + 8 <= bytes.Length)
            {
                string chunk = System.Text.Encoding.ASCII.GetString(bytes, position, 4);
                int size = BitConverter.ToInt32(bytes, position + 4);
                if (chunk == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, position + 10);
                    frequency = BitConverter.ToInt32(bytes, position + 12);
                    bits = BitConverter.ToInt16(bytes, position + 22);
                }
                else if (chunk == "data")
                {
                    if (bits != 16)
                    {
                        throw new InvalidDataException("Only 16-bit PCM WAV files are read: " + path);
                    }
                    int count = Math.Min(size, bytes.Length - position - 8) / 2 / channels;
                    float[] mono = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        for (int c = 0; c < channels; c++)
                        {
                            mono[i] += BitConverter.ToInt16(bytes, position + 8 + (i * channels + c) * 2) / 32768f / channels;
                        }
                    }
                    return mono;
                }
                position += 8 + size + (size & 1);
            }
            return new float[0];
        }

        /// <summary>
        /// Fills the array from that sample on, going round past the clip's end.
        /// </summary>
        public virtual bool GetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = data[(offsetSamples * channels + i) % data.Length];
            }
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        float startTime;
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>
        /// Playback is judged from game time and the clip's length alone, whereas Unity reports
        /// whether the source is actually still playing.
        /// </summary>
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }

        public void Play()
        {
            if (clip != null)
            {
                playing = true;
                startTime = Time.time;
                Console.WriteLine("[audio] " + clip.name);
            }
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public static class Microphone
    {
        class Recording : AudioClip
        {
            public float[] source;
            public int sourceFrequency;
            public float startTime;
            public bool loop;
            public int written;

            public int Position()
            {
                int now = (int)((Time.time - startTime) * frequency);
                if (!loop)
                {
                    now = Math.Min(now, samples);
                }
                for (; written < now; written++)
                {
                    long sourceIndex = (long)written * sourceFrequency / frequency;
                    data[written % samples] = sourceIndex < source.Length ? source[sourceIndex] : 0;
                }
                return written % samples;
            }

            public override bool GetData(float[] buffer, int offsetSamples)
            {
                Position();
                return base.GetData(buffer, offsetSamples);
            }
        }

        static Recording recording;

        /// <summary>
        /// The WAV file that the microphone hears from now on; none is silence.
        /// </summary>
        public static string inputFile;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            int sourceFrequency = frequency;
            float[] source = inputFile != null ? AudioClip.ReadWav(inputFile, out sourceFrequency) : new float[0];
            recording = new Recording { name = "Microphone", source = source, sourceFrequency = sourceFrequency, startTime = Time.time, loop = loop };
            recording.samples = lengthSec * frequency;
            recording.channels = 1;
            recording.frequency = frequency;
            recording.data = new float[recording.samples];
            return recording;
        }

        public static int GetPosition(string deviceName)
        {
            return recording != null ? recording.Position() : 0;
        }

        public static bool IsRecording(string deviceName)
        {
            // A recording that does not loop still counts as recording after it has filled its
            // clip, until End is called; Unity stops such a recording once it reaches its length.
            return recording != null;
        }

        public static void End(string deviceName)
        {
            recording = null;
        }
    }
}
