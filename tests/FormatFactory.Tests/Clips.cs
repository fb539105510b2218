using System;
using System.Diagnostics;
using System.IO;

namespace FormatFactory.Tests
{
    /// <summary>
    /// Short clips made with ffmpeg once for all tests, in a folder of their own.
    /// </summary>
    public static class Clips
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "FormatFactoryTests", Guid.NewGuid().ToString());

        /// <summary>
        /// 3 s, 320x240, 25 frames/s, with sound.
        /// </summary>
        public static readonly string WithAudio = Make("audio.mp4", "-f lavfi -i testsrc=size=320x240:rate=25:duration=3 -f lavfi -i sine=duration=3 -c:v libx264 -pix_fmt yuv420p -c:a aac");

        /// <summary>
        /// 2 s, 160x120, 30 frames/s, without sound.
        /// </summary>
        public static readonly string Silent = Make("silent.mp4", "-f lavfi -i testsrc=size=160x120:rate=30:duration=2 -c:v libx264 -pix_fmt yuv420p");

        private static string Make(string name, string arguments)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name);
            using (var process = Process.Start(new ProcessStartInfo("ffmpeg", "-y -v error " + arguments + " \"" + path + "\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
            return path;
        }
    }
}
