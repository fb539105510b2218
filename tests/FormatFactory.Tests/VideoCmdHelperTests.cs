/*
 * Runs VideoCmdHelper's two probing methods on the generated clips and on bad input.
 * GetVideoDuration gives the length, the frame size as "WxH" in the out parameter named rate, and
 * the bit rate. GetVideoAllDuration also gives the codec and container names and returns whether
 * the file has sound. A text file and a missing path must give zero length and empty strings
 * instead of an exception.
 */
using FactoryService.Util;
using System;
using System.IO;
using Xunit;

namespace FormatFactory.Tests
{
    public class VideoCmdHelperTests
    {
        [Fact]
        public void ProbeReadsLengthSizeBitRateAndSound()
        {
            VideoCmdHelper.GetVideoDuration(Clips.WithAudio, out TimeSpan duration, out string rate, out string bitsrate);
            // Precision 1 rounds both sides to one decimal, so a probed 2.98 s still equals 3.
            Assert.Equal(3, duration.TotalSeconds, 1);
            Assert.Equal("320x240", rate);
            Assert.True(long.Parse(bitsrate) > 0);

            Assert.True(VideoCmdHelper.GetVideoAllDuration(Clips.WithAudio, out duration, out rate, out string codec, out string format));
            Assert.Contains("H.264", codec);
            Assert.Contains("mp4", format);

            // The silent clip has no audio stream, so this returns false, yet its length and size
            // are still filled in.
            Assert.False(VideoCmdHelper.GetVideoAllDuration(Clips.Silent, out duration, out rate, out codec, out format));
            Assert.Equal(2, duration.TotalSeconds, 1);
            Assert.Equal("160x120", rate);
        }

        [Fact]
        public void UnreadableFileGivesEmptyValuesWithoutThrowing()
        {
            string text = Path.Combine(Clips.Folder, "not a clip.mp4");
            File.WriteAllText(text, "no video here");
            foreach (string path in new[] { text, Path.Combine(Clips.Folder, "missing.mp4") })
            {
                Assert.False(VideoCmdHelper.GetVideoAllDuration(path, out TimeSpan duration, out string rate, out string codec, out string format));
                Assert.Equal(TimeSpan.Zero, duration);
                Assert.Equal(string.Empty, rate + codec + format);
                VideoCmdHelper.GetVideoDuration(path, out duration, out rate, out string bitsrate);
                Assert.Equal(string.Empty, rate + bitsrate);
            }
        }
    }
}
