/*
 * Plain holder for the close, tips and code-image widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanoramaTipsView : ViewPresenter
{
	public ButtonView close;
	public ButtonView tips;
	public RawImageView qrCode;
}
