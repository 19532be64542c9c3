/*
 * Declares an empty class with no members, so it holds no data.
 */
namespace DalneBex.DFE
{
    public class NFCeEmitDest
    {
    }
}
