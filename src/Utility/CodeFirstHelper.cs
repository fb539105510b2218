/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace FormatFactory.Utility
{
    public class CodeFirstHelper
    {
        public CodeFirstHelper()
        {
        }
    }
}
