/*
 * Fetches the group discount settings in one asynchronous call with no arguments.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.GroupDiscount;

namespace BrinoRen.Services.GetGroupDiscount
{
    public interface IGetGroupDiscountService
    {
        Task<GroupDiscountItem> GetGroupDiscountAsync();
    }
}
