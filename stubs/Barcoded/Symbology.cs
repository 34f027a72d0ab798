// Stand-in for the Barcoded package (not served here): only the symbologies DOCGEN names. BarcodeLib draws them with ZXing.Net.
namespace Barcoded
{
    public enum Symbology { Code128, Code39 }
}
