/*
 * Holds a passenger's name, email and contact.
 */
namespace BrinoRen.Models.Passenger
{
    public class PassengerInfo
    {
        public string _email;

        public string Name { get; set; }

        public string Email
        {
            set
            {
                _email = value;
            }

            // Reading back turns an empty email into null, so callers only need a null check. Null
            // stays null, and a whitespace-only email is returned unchanged.
            get
            {
                return (_email == "") ? null : _email;
            }
        }

        public string Contact { get; set; }
    }
}
