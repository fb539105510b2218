/*
 * Names the pages the application can show.
 */
namespace FormatFactory.Utility
{
    public enum PageEnum
    {
        MainPage,
        SpliPage,
        CutPage,
        JoinPage,
        ForamtPage
    }
}
