// Stand-in for DataMatrix.net (not served here): only the scheme DOCGEN names. BarcodeLib draws the code with ZXing.Net.
namespace DataMatrix.net
{
    public enum DmtxScheme { DmtxSchemeAscii }
}
