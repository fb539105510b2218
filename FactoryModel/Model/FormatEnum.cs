namespace FactoryModel.Model
{
    /// <summary>
    /// Conversion targets; each name is also the extension of the file written.
    /// </summary>
    public enum FormatEnum
    {
        mp4,
        mkv,
        gif,
        webm,
        avi,
        flv,
        mov,
        vob
    }
}
