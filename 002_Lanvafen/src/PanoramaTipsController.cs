/*
 * Shows an image encoded by QrCode.Encoding from a panorama's link, with buttons to close it or
 * open the link. PassValue must run before either button is used, since both read the stored
 * panorama.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class PanoramaTipsController : UIController
{
	private PanoramaPicture panorama;


    public PanoramaTipsController()
        : base(UIType.PanoramaTipsView, UILayer.Middle, UIDepth.Forward)
    {
    }

    public override void PassValue(params object[] args)
    {
		if(args!=null && args.Length>0){

			// The first argument must be a PanoramaPicture, whose Link is encoded into a 256 by
			// 256 texture.
			panorama = (PanoramaPicture)args[0];

			(view as PanoramaTipsView).qrCode.rawImage.texture = QrCode.Encoding(panorama.Link, 256, 256);
		}

	}

    protected override void SetView()
    {
        if (view != null)
        {
			(view as PanoramaTipsView).close.button.onClick.AddListener(Close);
			(view as PanoramaTipsView).tips.button.onClick.AddListener(OpenLink);
        }
    }

	void Close(){
		// Releases the panorama's QRCode texture through RawImageManager before the view is
		// destroyed.
		Singleton<RawImageManager>.Instance.DestroyTex(panorama.QRCode);
		DestroyView();
	}

	void OpenLink(){
		Application.OpenURL(panorama.Link);
	}
}
