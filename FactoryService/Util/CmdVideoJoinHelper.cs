using FactoryModel.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FactoryService.Util
{
    /// <summary>
    /// Joins clips in order into one file with ffmpeg: every clip is fitted into one frame size
    /// (kept in proportion, the rest padded black) at one frame rate, and a clip without sound gets
    /// silence of its length.
    /// </summary>
    public class CmdVideoJoinHelper
    {
        private readonly IList<JoinListModel> models;
        private readonly Action<TimeSpan> progress;

        /// <param name="progress">Receives the length written so far.</param>
        public CmdVideoJoinHelper(IList<JoinListModel> models, Action<TimeSpan> progress)
        {
            this.models = models;
            this.progress = progress;
        }

        /// <summary>
        /// Writes folder/fileName.format, blocking until ffmpeg ends.
        /// </summary>
        /// <param name="format">Container: mp4, mkv, avi or webm, in any case.</param>
        /// <param name="codec">Video codec: H264, Mpeg4 or Motion JPEG; WebM takes its own.</param>
        public void RunVideoJoin(string folder, string fileName, string format, string codec, string frameRate, int width, int height, out string outFilePath)
        {
            outFilePath = Path.Combine(folder, fileName + "." + format.ToLowerInvariant());
            var inputs = new StringBuilder();
            var filter = new StringBuilder();
            var concat = new StringBuilder();
            for (int i = 0; i < models.Count; i++)
            {
                inputs.Append("-i ").Append(VideoCmdHelper.Quote(models[i].FileSource)).Append(' ');
                filter.AppendFormat(CultureInfo.InvariantCulture,
                    "[{0}:v]scale={1}:{2}:force_original_aspect_ratio=decrease,pad={1}:{2}:(ow-iw)/2:(oh-ih)/2,setsar=1,fps={3}[v{0}];",
                    i, width, height, frameRate);
                filter.AppendFormat(CultureInfo.InvariantCulture, models[i].HasAudio
                    ? "[{0}:a]aresample=44100,aformat=channel_layouts=stereo[a{0}];"
                    : "anullsrc=r=44100:cl=stereo,atrim=duration={1}[a{0}];", i, models[i].Duration.TotalSeconds);
                concat.AppendFormat("[v{0}][a{0}]", i);
            }
            concat.AppendFormat("concat=n={0}:v=1:a=1[v][a]", models.Count);
            string videoCodec;
            switch (format.ToLowerInvariant() == "webm" ? string.Empty : codec)
            {
                case "H264": videoCodec = "-c:v libx264 -pix_fmt yuv420p "; break;
                case "Mpeg4": videoCodec = "-c:v mpeg4 -q:v 3 "; break;
                case "Motion JPEG": videoCodec = "-c:v mjpeg -q:v 3 "; break;
                default: videoCodec = string.Empty; break;
            }
            VideoCmdHelper.RunFFmpeg(inputs + "-filter_complex " + VideoCmdHelper.Quote(filter.ToString() + concat)
                + " -map [v] -map [a] " + videoCodec + VideoCmdHelper.Quote(outFilePath), TimeSpan.Zero, progress);
        }
    }
}
