/*
 * Declares an empty class with no members and no behaviour.
 */
namespace DalneBex.DFE
{
    public class NFCeIde
    {
    }
}
