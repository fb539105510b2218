using FactoryModel.Model;
using FactoryService.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace FormatFactory.Tests
{
    /// <summary>
    /// The cut, conversion and join as the view models run them, checked on the files written.
    /// </summary>
    public class VideoJobTests
    {
        /// <summary>
        /// Each test writes into its own folder. The conversion test passes this path without
        /// creating it.
        /// </summary>
        private static string NewFolder()
        {
            return Path.Combine(Clips.Folder, Guid.NewGuid().ToString());
        }

        [Fact]
        public void CutWritesTheRangeUnderTheGivenName()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(folder);
            var positions = new List<TimeSpan>();
            string outputFileName = "audio_cut";
            // Cut, conversion and join each take a callback that receives TimeSpan positions,
            // gathered here into a list so the reported range can be checked on top of the probed
            // output files.
            new CmdVideoCutHelper(new VideoCutModel { Title = "audio.mp4", MediaSource = Clips.WithAudio }, positions.Add)
                .RunVideoCut(1, 2.5, folder, ref outputFileName);

            Assert.Equal(Path.Combine(folder, "audio_cut.mp4"), outputFileName);
            VideoCmdHelper.GetVideoDuration(outputFileName, out TimeSpan duration, out string rate, out _);
            // The range from 1 to 2.5 s gives 2.5 − 1 = 1.5 s of output.
            Assert.Equal(1.5, duration.TotalSeconds, 1);
            Assert.Equal("320x240", rate);
            Assert.NotEmpty(positions);
            // Positions are reported on the source clip's timeline, between the 1 s start and a
            // little past the 2.5 s end, not counted from zero.
            Assert.All(positions, p => Assert.InRange(p.TotalSeconds, 1, 2.6));
        }

        [Fact]
        public void ConversionWritesTheTargetContainer()
        {
            var progress = new List<TimeSpan>();
            // The target extension comes from FormatEnum, so mkv turns "audio.mp4" into
            // "audio.mkv".
            var model = new VideoFormatModel { VideoSource = Clips.WithAudio, FormatEnum = FormatEnum.mkv };
            new CmdVideoFormatHelper(model, progress.Add).RunVideoFormat(NewFolder(), out string outFilePath);

            Assert.Equal("audio.mkv", Path.GetFileName(outFilePath));
            Assert.True(VideoCmdHelper.GetVideoAllDuration(outFilePath, out TimeSpan duration, out _, out _, out string format));
            Assert.Contains("matroska", format);
            Assert.Equal(3, duration.TotalSeconds, 1);
            // The highest reported position must reach most of the 3 s clip.
            Assert.InRange(progress.Max().TotalSeconds, 2, 3.1);
        }

        [Fact]
        public void JoinFitsClipsToOneSizeAndFillsMissingSound()
        {
            var models = new[] { Clips.WithAudio, Clips.Silent }.Select(path =>
            {
                var model = new JoinListModel { FileSource = path };
                // The return value says whether the clip has sound: the silent clip gives false,
                // so the join must supply its audio.
                model.HasAudio = VideoCmdHelper.GetVideoAllDuration(path, out TimeSpan duration, out _, out _, out _);
                model.Duration = duration;
                return model;
            }).ToList();
            string folder = NewFolder();
            Directory.CreateDirectory(folder);
            var progress = new List<TimeSpan>();
            // Arguments after the name are the container, the codec, the frame rate, and a width
            // of 320 and a height of 240 that both clips are scaled to.
            new CmdVideoJoinHelper(models, progress.Add).RunVideoJoin(folder, "joined", "MKV", "H264", "25", 320, 240, out string outFilePath);

            Assert.Equal(Path.Combine(folder, "joined.mkv"), outFilePath);
            Assert.True(VideoCmdHelper.GetVideoAllDuration(outFilePath, out TimeSpan total, out string rate, out string codec, out _));
            // 3 s plus 2 s gives a 5 s result, and the progress below runs on that joined
            // timeline.
            Assert.Equal(5, total.TotalSeconds, 1);
            Assert.Equal("320x240", rate);
            Assert.Contains("H.264", codec);
            Assert.InRange(progress.Max().TotalSeconds, 4, 5.1);
        }
    }
}
