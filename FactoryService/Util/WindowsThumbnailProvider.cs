using System;
using System.IO;

namespace FactoryService.Util
{
    public enum ThumbnailOptions
    {
        None
    }

    /// <summary>
    /// Makes still images of clips with ffmpeg.
    /// </summary>
    public static class WindowsThumbnailProvider
    {
        /// <summary>
        /// Writes a width x height PNG of a typical frame near the clip's start into the thumbnail
        /// folder, which the program empties when it ends, and hands back its path.
        /// </summary>
        public static void BitmapToBitmapImage(string fileName, int width, int height, ThumbnailOptions options, out string imagePath)
        {
            Directory.CreateDirectory(ValueBase.ForamtImageDirectory);
            imagePath = Path.Combine(ValueBase.ForamtImageDirectory, Guid.NewGuid() + ".png");
            VideoCmdHelper.Run("ffmpeg", "-y -v error -i " + VideoCmdHelper.Quote(fileName) + " -vf thumbnail,scale=" + width + ":" + height
                + " -frames:v 1 " + VideoCmdHelper.Quote(imagePath), line => { });
        }
    }
}
