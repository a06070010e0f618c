// Stand-in for ZXing.Net.Mobile.Forms, which NuGet does not serve here: the barcode view the app
// fills. The phone stand-in draws it with ZXing.Net's own encoder.
using Xamarin.Forms;
using ZXing;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public string BarcodeValue { get; set; }
        public BarcodeFormat BarcodeFormat { get; set; } = BarcodeFormat.QR_CODE;
        public EncodingOptions BarcodeOptions { get; set; } = new EncodingOptions();
    }
}
