/// <summary>
/// Scene names kept as string constants, each holding exactly its own identifier text. Callers get
/// a compile-checked name instead of a typed literal. Every identifier starts with Sc and a
/// two-digit number, rising from 01 to 80.
/// </summary>
public class ConstScene
{
	/// <summary>
	/// If a value is edited, it no longer matches its identifier, so change both together.
	/// </summary>
	public const string Sc01Splash = "Sc01Splash";
	public const string Sc02Attention = "Sc02Attention";
	public const string Sc03Title = "Sc03Title";
	public const string Sc04Loading = "Sc04Loading";
    public const string Sc05MobileSwitch = "Sc05MobileSwitch";
	public const string Sc06Home = "Sc06Home";
	public const string Sc07Mission = "Sc07Mission";
	/// <summary>
	/// The numbers skip values, for example 08, 09 and 13, so a number alone does not give a
	/// position in this list.
	/// </summary>
	public const string Sc10SelectStage = "Sc10SelectStage";
	public const string Sc11Stage = "Sc11Stage";
	public const string Sc12StageResult = "Sc12StageResult";
	public const string Sc14SelectMap = "Sc14SelectMap";
	public const string Sc20Collections = "Sc20Collections";
	public const string Sc21CollectionDetail = "Sc21CollectionDetail";
	public const string Sc22Camera = "Sc22Camera";
	public const string Sc30Cocking = "Sc30Cocking";
	public const string Sc31CockingResult = "Sc31CockingResult";
	public const string Sc40Decoration = "Sc40Decoration";
	public const string Sc41PicShot = "Sc41PicShot";
	public const string Sc50Shop = "Sc50Shop";
	public const string Sc61Ranking = "Sc61Ranking";
	public const string Sc62UserHome = "Sc62UserHome";
	public const string Sc70Menu = "Sc70Menu";
	public const string Sc71UserInfo = "Sc71UserInfo";
	public const string Sc72UserItems = "Sc72UserItems";
	public const string Sc73UserItemDetail = "Sc73UserItemDetail";
	public const string Sc74MyAlbum = "Sc74MyAlbum";
	public const string Sc75Friends = "Sc75Friends";
	public const string Sc76Invitation = "Sc76Invitation";
	public const string Sc77OptionSetting = "Sc77OptionSetting";
}
