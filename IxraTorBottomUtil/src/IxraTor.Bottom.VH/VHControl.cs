/*
 * Internal class holding one public string field, aa, with no methods.
 */
namespace IxraTor.Bottom.VH
{
    using System.DirectoryServices;

    internal class VHControl
    {
        public string aa;
    }
}
