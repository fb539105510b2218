using FactoryModel.Model;
using System;
using System.Globalization;
using System.IO;

namespace FactoryService.Util
{
    /// <summary>
    /// Cuts a range out of a clip with ffmpeg, keeping the clip's container.
    /// </summary>
    public class CmdVideoCutHelper
    {
        private readonly VideoCutModel model;
        private readonly Action<TimeSpan> progress;

        /// <param name="progress">Receives the position reached in the source clip.</param>
        public CmdVideoCutHelper(VideoCutModel model, Action<TimeSpan> progress)
        {
            this.model = model;
            this.progress = progress;
        }

        /// <summary>
        /// Writes seconds begin to end of the clip to folder, blocking until ffmpeg ends.
        /// </summary>
        /// <param name="outputFileName">In: the name without extension; out: the full path written.</param>
        public void RunVideoCut(double begin, double end, string folder, ref string outputFileName)
        {
            outputFileName = Path.Combine(folder, outputFileName + Path.GetExtension(model.MediaSource));
            // Seeking before the input and encoding again makes the cut start at the exact time.
            VideoCmdHelper.RunFFmpeg(string.Format(CultureInfo.InvariantCulture, "-ss {0} -i {1} -t {2} {3}",
                begin, VideoCmdHelper.Quote(model.MediaSource), end - begin, VideoCmdHelper.Quote(outputFileName)),
                TimeSpan.FromSeconds(begin), progress);
        }
    }
}
