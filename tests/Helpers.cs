using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The tests change process-wide environment variables and share SoundQueue's one pending list.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Helpers
    {
        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fscabincrew-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Points the application-data folder, where DataService keeps data.crew, at a new temporary one.
        /// </summary>
        public static string UseTempAppData()
        {
            string dir = TempDir();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            return dir;
        }

        /// <summary>
        /// An 8-bit mono WAV whose every sample is value, so a recording tells which file it was.
        /// </summary>
        public static void WriteWav(string path, byte value, int samples = 8000)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000);
                w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(samples);
                w.Write(Enumerable.Repeat(value, samples).ToArray());
            }
        }

        /// <summary>
        /// Points ALSA's default device at a recorder for this process: each sound played becomes
        /// its own file in dir (rec.raw, rec.raw.0001, ...). Its output then goes to a listener
        /// that starts after a second, so a sound longer than the pipe holds plays that long.
        /// </summary>
        public static void Record(string dir)
        {
            string conf = Path.Combine(dir, "asound.conf");
            File.WriteAllText(conf, "pcm.!default { type file slave.pcm \"slow\" file \"" + Path.Combine(dir, "rec.raw") + "\" truncate false format raw }\n"
                + "pcm.slow { type file slave.pcm \"null\" file \"|sleep 1; cat > /dev/null\" format raw }\npcm.null { type null }\n");
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", conf);
        }

        /// <summary>
        /// The first sample of each recording in dir, in the order played, once count are there.
        /// </summary>
        public static byte[] Played(string dir, int count)
        {
            string[] files = new string[0];
            for (int i = 0; i < 100 && (files.Length < count || files.Any(f => new FileInfo(f).Length == 0)); i++)
            {
                Thread.Sleep(100);
                files = Directory.GetFiles(dir, "rec.raw*");
            }
            return files.OrderBy(f => f, StringComparer.Ordinal).Select(f => File.ReadAllBytes(f)[0]).ToArray();
        }
    }
}
