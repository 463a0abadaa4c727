/*
 * The app's fixed numbers: prices of area unlocks and continues, storage expansion, AP recovery
 * time; and the type codes of the user info and inquiry page requests.
 */
public class AppDefine
{
	public static readonly AppDefine instance = new AppDefine();

	public enum USERINFOAPI_TYPE
	{
		USERNAME = 1,
		COMMENT = 2,
		AVATAR = 3
	}

	/// <summary>The url_key index of each inquiry page (WebViewDataCtrl.getUrl).</summary>
	public enum InquiryWebviewType
	{
		COMMERCIAL_TRANSACTION = 0,
		PAYED_NOTATION = 1
	}

	public class Nums
	{
		/// <summary>Friend points that unlock an area.</summary>
		public int _unlockAreaFP = 100;
		/// <summary>Gold that unlocks an area.</summary>
		public int _unlockAreaGG = 50;
		/// <summary>Gold that continues a failed stage.</summary>
		public int _continueStage = 10;
		/// <summary>Slots one storage expansion adds.</summary>
		public int _ingredientsLimitExpandAmount = 10;
		/// <summary>Minutes in which one AP comes back.</summary>
		public int _restAPMinutes = 30;
	}

	public Nums _nums = new Nums();
}
