/// <summary>
/// Slash-separated asset paths for the downloader and common popup prefabs.
/// </summary>
public class ConstResource
{
	public const string PFB_DOWNLOADCTRL = "Download/Downloader";
	public const string PFB_COMMONPOPUP = "Popups/CommonPopup";
}
