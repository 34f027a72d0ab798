/*
 * Declares the class clsConnectionProvider in the edoka_dms namespace with no members, so it holds
 * no state.
 */
namespace edoka_dms
{
    public class clsConnectionProvider
    {
    }
}
