using FactoryService.Util;
using System;
using System.IO;
using Xunit;

namespace FormatFactory.Tests
{
    public class WindowsThumbnailProviderTests
    {
        [Fact]
        public void ThumbnailIsAPngOfTheAskedSize()
        {
            WindowsThumbnailProvider.BitmapToBitmapImage(Clips.WithAudio, 256, 144, ThumbnailOptions.None, out string imagePath);

            Assert.Equal(ValueBase.ForamtImageDirectory, Path.GetDirectoryName(imagePath));
            byte[] png = File.ReadAllBytes(imagePath);
            // The PNG header block holds the width and height as big-endian numbers at bytes 16 and 20.
            Assert.Equal(256, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
            Assert.Equal(144, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        }
    }
}
