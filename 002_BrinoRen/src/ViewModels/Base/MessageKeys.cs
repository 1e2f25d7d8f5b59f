/*
 * Declares public string constants. Because they are const, their values are compiled into any
 * code that references them, so code in another assembly sees a changed value only after it is
 * rebuilt.
 */
namespace BrinoRen.ViewModels.Base
{
    public class MessageKeys
    {
        public const string AddProduct = "AddProduct";
        public const string Filter = "Filter";
        public const string ChangeTab = "ChangeTab";
        public const string SetUpperSeat1 = "SetUpperSeat1";
        public const string SetLowerSeat1 = "SetLowerSeat1";
        public const string SetUpperSeat2 = "SetUpperSeat2";
        public const string SetLowerSeat2 = "SetLowerSeat2";
        public const string SetInfantDatePicker = "SetInfantDatePicker";
        public const string SetAddress = "SetAddress";
        public const string SetFax = "SetFax";
        public const string SetTel = "SetTel";
        public const string InfantSet = "InfantSet";
        /// <summary>
        /// From here on the string values no longer match the constant names, so code that compares
        /// raw strings must use these values and not the names.
        /// </summary>
        public const string CheckTNC = "check_tnc";
        public const string CheckTicket = "check_ticket";
        public const string IsTwoWayAnimation = "is_two_anim";
        public const string PopupPay = "POPUP_PAY";
    }
}
