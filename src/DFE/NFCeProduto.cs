/*
 * Declares an empty class; it has no members and no behaviour.
 */
namespace DalneBex.DFE
{
    public class NFCeProduto
    {
    }
}
