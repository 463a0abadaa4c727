/// <summary>
/// Key strings for the OK and NG button sounds and the shutter sound.
/// </summary>
public class ConstSE
{
	public const string BUTTON_OK = "OK";
	public const string BUTTON_NG = "NG";
	public const string SHUTTER   = "Shutter";
}
