/*
 * Holds a panorama picture's link and its QR code string, both settable with no checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class PanoramaPicture
    {
        #region 属性

        string link;
        string qrcode;

        public string Link { get { return link; } set { link = value; } }
        public string QRCode { get { return qrcode; } set { qrcode = value; } }
        #endregion
    }
}
