/*
 * Requests seats on a trip for a given adult count, seat count, deck and early-bird flag, with an
 * allowed or not-allowed result type. The two-way forms also take a block ID and a route type.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetSeat;

namespace BrinoRen.Services.GetSeat
{
    public interface IGetSeatService
    {
        Task<GetSeatAllow> GetSeatAllowAsync(string tripID, int adultQty, int seatQty, string seatIdDeck, bool earlyBird);
        Task<GetSeatNotAllow> GetSeatNotAllowAsync(string tripID, int adultQty, int seatQty, string seatIdDeck, bool earlyBird);
        Task<GetSeatAllow> GetTwoWaySeatAllowAsync(string blockID, string tripID, string routeType, int adultQty, int seatQty, string seatIdDeck, bool earlyBird);
        Task<GetSeatNotAllow> GetTwoWaySeatNotAllowAsync(string blockID, string tripID, string routeType, int adultQty, int seatQty, string seatIdDeck, bool earlyBird);
    }
}
