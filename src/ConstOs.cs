/// <summary>
/// Gives each platform a one-character numeric code, kept as a string.
/// </summary>
public class ConstOs
{
	public const string IOS     = "1";
	public const string ANDROID = "2";
	public const string EDITOR  = "9";
}
