/*
 * A contract for a connectivity check that answers with a bool.
 */
namespace BrinoRen.Helpers
{
    public interface ICheckConnection
    {
        bool CheckConnectivity();
    }
}
