/*
 * Confirms blocked seats with passenger, discount, infant and early-bird details. A two-way trip
 * has separate calls for the departing leg and the return leg, and only the return call also takes
 * a reference number.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.ConfirmSeat;

namespace BrinoRen.Services.ConfirmSeat
{
    public interface IConfirmSeatService
    {
        Task<ConfirmSeatInfo> ConfirmSeatAsync(string blockID, int discount, string name, string contact, string email, int infantQty, string infantDob, bool earlyBird);
        Task<ConfirmSeatInfo> ConfirmTwoWayDepartSeatAsync(string blockID, int discount, string name, string contact, string email, int infantQty, string infantDob, bool earlyBird);
        Task<ConfirmSeatInfo> ConfirmTwoWayReturnSeatAsync(string refNo, string blockID, int discount, string name, string contact, string email, int infantQty, string infantDob, bool earlyBird);
    }
}
