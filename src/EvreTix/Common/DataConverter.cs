/*
 * Parses text to an int; null, non-numeric or out-of-range input such as 99999999999 gives 0.
 */
namespace EvreTix.Common
{
    public static class DataConverter
    {
        public static int CLng(string input)
        {
            int value;
            return int.TryParse(input, out value) ? value : 0;
        }
    }
}
