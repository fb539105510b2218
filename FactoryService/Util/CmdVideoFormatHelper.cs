using FactoryModel.Model;
using System;
using System.IO;

namespace FactoryService.Util
{
    /// <summary>
    /// Converts a clip to the container of its FormatEnum with ffmpeg, using that container's usual
    /// codecs.
    /// </summary>
    public class CmdVideoFormatHelper
    {
        private readonly VideoFormatModel model;
        private readonly Action<TimeSpan> progress;

        /// <param name="progress">Receives the length written so far.</param>
        public CmdVideoFormatHelper(VideoFormatModel model, Action<TimeSpan> progress)
        {
            this.model = model;
            this.progress = progress;
        }

        /// <summary>
        /// Writes folder/&lt;source name&gt;.&lt;format&gt;, blocking until ffmpeg ends.
        /// </summary>
        public void RunVideoFormat(string folder, out string outFilePath)
        {
            Directory.CreateDirectory(folder);
            outFilePath = Path.Combine(folder, Path.GetFileNameWithoutExtension(model.VideoSource) + "." + model.FormatEnum);
            VideoCmdHelper.RunFFmpeg("-i " + VideoCmdHelper.Quote(model.VideoSource) + " " + VideoCmdHelper.Quote(outFilePath), TimeSpan.Zero, progress);
        }
    }
}
