/*
 * Named constants for two seat list indexes, a zero discount value and the empty string.
 */
namespace BrinoRen.Helpers
{
    public static class AppConstants
    {
        public const int SeatListIndexZero = 0;
        public const int SeatListIndexOne = 1;
        public const int NoDiscount = 0;
        public const string EmptyString = "";
    }
}
