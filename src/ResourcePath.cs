/*
 * Paths of the assets the scripts load from Resources or asset bundles. A prefab's path ends in
 * the name of the component it holds; a path ending in Root is a folder, and {0} takes a language.
 */
public class ResourcePath
{
	/// <summary>
	/// Each Avatar path is a folder root rather than a single asset, so one avatar's images, models
	/// and voice texts sit in three separate trees, and moving any of them means changing the
	/// matching root here.
	/// </summary>
	public class Avatar
	{
		public readonly string _avatarImagesRoot = "Textures/Avatars";
		public readonly string _avatarModelsRoot = "Models/Avatars";
		public readonly string _avatarVoiceRoot = "Texts/AvatarVoice";
	}
	/// <summary>
	/// Each group is a nested class with readonly instance fields, exposed through one static
	/// readonly instance, so callers write ResourcePath.avatar._avatarImagesRoot. The instances are
	/// created once, when ResourcePath is first used, and their strings cannot be reassigned after
	/// construction.
	/// </summary>
	public static readonly Avatar avatar = new Avatar();

	public class Cocking
	{
		public readonly string _redetail = "Prefabs/Cocking/REDetailCtrl";
		public readonly string _reisbtn = "Prefabs/Cocking/REISButtonCtrl";
		public readonly string _reisdetail = "Prefabs/Cocking/REISDetailCtrl";
		public readonly string _reistxt = "Prefabs/Cocking/REISTextCtrl";
		/// <summary>
		/// This prefab and Collections._tagAR both end in TagViewCtrl but sit in different folders,
		/// so they are two separate prefabs that share a component name.
		/// </summary>
		public readonly string _tagRE = "Prefabs/Cocking/TagViewCtrl";
	}
	public static readonly Cocking cocking = new Cocking();

	public class Collections
	{
		public readonly string _colDetail = "Prefabs/Collections/ColDetailCtrl";
		/// <summary>
		/// Shares the REButtonCtrl name with popupElement._userRecipeButton, but the folder
		/// differs, so editing one prefab does not change the other.
		/// </summary>
		public readonly string _recipeButton = "Prefabs/Collections/REButtonCtrl";
		public readonly string _tagAR = "Prefabs/Collections/TagViewCtrl";
	}
	public static readonly Collections collections = new Collections();

	/// <summary>
	/// These roots are shared by several screens. ResultIncentivePanelCtrl chooses _boostsRoot,
	/// _ingredientsRoot or _ticketsRoot from an item code's prefix and combines it with the code.
	/// ResultPanelCtrl combines _ingredientsRoot with the code plus "_S", so "IGD001" loads
	/// Textures/Ingredients/IGD001_S.
	/// </summary>
	public class CommonTexture
	{
		public readonly string _boostsRoot = "Textures/Boosts";
		public readonly string _ingredientsRoot = "Textures/Ingredients";
		/// <summary>
		/// A single texture, not a folder, unlike the other CommonTexture entries.
		/// </summary>
		public readonly string _noImage = "Textures/NoImage";
		/// <summary>
		/// Holds the same string as Ticket._ticketImagesRoot. Both name one folder, so moving the
		/// ticket images means changing both fields.
		/// </summary>
		public readonly string _ticketsRoot = "Textures/Tickets";
	}
	public static readonly CommonTexture commonTexture = new CommonTexture();

	public class Friends
	{
		public readonly string _bar = "Prefabs/Friends/FriendBarCtrl";
		public readonly string _sendFriendsDetail = "Prefabs/Friends/SendFriendslCtrl";
	}
	public static readonly Friends friends = new Friends();

	public class Home
	{
		/// <summary>
		/// Home mixes texture folder roots (the first two entries) with prefab paths.
		/// </summary>
		public readonly string PresentImagesRoot = "Textures/Presents";
		public readonly string _iflabel = "Textures/InformationLabels";
		public readonly string _chestDetail = "Prefabs/Home/TreasureChestCtrl";
		public readonly string _chestOpenDetail = "Prefabs/Home/TreasureChestOpenDetailCtrl";
		public readonly string _heWebViewDetail = "Prefabs/Home/HEWebViewCtrl";
		public readonly string _ifptDetail = "Prefabs/Home/IFPTDetailCtrl";
		/// <summary>
		/// _lockChest, _nullChest, _openChest and _releasingChest all name the same
		/// TreasureChestContentCtrl prefab, so the chest's state does not come from the path.
		/// Pointing one of these fields at a new prefab changes only the code that reads that
		/// field.
		/// </summary>
		public readonly string _lockChest = "Prefabs/Home/TreasureChestContentCtrl";
		public readonly string _loginBonusDetail = "Prefabs/Home/LoginBonusCtrl";
		public readonly string _movieDetail = "Prefabs/Home/MovieDetailCtrl";
		public readonly string _nullChest = "Prefabs/Home/TreasureChestContentCtrl";
		public readonly string _openChest = "Prefabs/Home/TreasureChestContentCtrl";
		/// <summary>
		/// The bronze, gold and silver fields likewise all load the one FinishAnimationCtrl prefab.
		/// </summary>
		public readonly string _openTreasureBoxBronze = "Prefabs/Home/FinishAnimationCtrl";
		public readonly string _openTreasureBoxGold = "Prefabs/Home/FinishAnimationCtrl";
		public readonly string _openTreasureBoxSilver = "Prefabs/Home/FinishAnimationCtrl";
		public readonly string _ptbulkDetail = "Prefabs/Home/PTBulkDetailCtrl";
		public readonly string _releasingChest = "Prefabs/Home/TreasureChestContentCtrl";
		public readonly string _timeSavingDetail = "Prefabs/Home/TimeSavingDetailCtrl";
	}
	public static readonly Home home = new Home();

	public class Invitation
	{
		/// <summary>
		/// This CommonDGPopupCtrl prefab lives under Prefabs/Invitation, apart from popup._commonDG
		/// under Prefabs/Popup, so the two are distinct prefabs with the same component.
		/// </summary>
		public readonly string _resultInvitationDetail = "Prefabs/Invitation/CommonDGPopupCtrl";
	}
	public static readonly Invitation invitation = new Invitation();

	public class LocalizeAsset
	{
		/// <summary>
		/// {0} is a string.Format placeholder for the language, so a language code such as "en"
		/// gives the path Texts/Strings_en. The path is unusable until it is formatted.
		/// </summary>
		public readonly string _stringFile = "Texts/Strings_{0}";
	}
	public static readonly LocalizeAsset localizeAsset = new LocalizeAsset();

	public class Menu
	{
		public readonly string _menuWebViewDetail = "Prefabs/Menu/WebViewCtrl";
	}
	public static readonly Menu menu = new Menu();

	public class Mission
	{
		public readonly string _mnDetail = "Prefabs/Mission/MNDetailCtrl";
	}
	public static readonly Mission mission = new Mission();

	public class MobileSwitch
	{
		public readonly string _idInputDetail = "Prefabs/MobileSwitch/IdIssuanceInputCtrl";
	}
	public static readonly MobileSwitch mobileSwitch = new MobileSwitch();

	public class Popup
	{
		public readonly string _commonDG = "Prefabs/Popup/CommonDGPopupCtrl";
		public readonly string _commonSubTitleDG = "Prefabs/Popup/CommonSubTitleDGPopupCtrl";
		/// <summary>
		/// The popup holding IFPTViewPopupCtrl, which PresentCtrl finds among its parents to update
		/// the gift markers.
		/// </summary>
		public readonly string _ifptview = "Prefabs/Popup/IFPTViewPopupCtrl";
		public readonly string _sharephotoview = "Prefabs/Popup/SharePhotoViewPopup";
	}
	public static readonly Popup popup = new Popup();

	public class PopupElement
	{
		public readonly string _ifButton = "Prefabs/PopupElement/IFButtonCtrl";
		/// <summary>
		/// PresentCtrl loads this once with Resources.LoadAsync and instantiates one copy for each
		/// present. It therefore has to stay under a Resources folder and keep PTButtonCtrl on its
		/// root object.
		/// </summary>
		public readonly string _ptButton = "Prefabs/PopupElement/PTButtonCtrl";
		public readonly string _mnButton = "Prefabs/PopupElement/MNButtonCtrl";
		public readonly string _userAvatarButton = "Prefabs/PopupElement/AvatarButtonCtrl";
		public readonly string _userRecipeButton = "Prefabs/PopupElement/REButtonCtrl";
	}
	public static readonly PopupElement popupElement = new PopupElement();

	public class SelectMap
	{
		public readonly string _mapListPanel = "Prefabs/SelectMap/MapListPanelCtrl";
		/// <summary>
		/// The map image shown by ReleaseMapCtrl comes from that class's own "SelectMap/Maps" root,
		/// not from any path here.
		/// </summary>
		public readonly string _releaseMap = "Prefabs/SelectMap/ReleaseMapCtrl";
		public readonly string _selectMapButton = "Prefabs/SelectMap/SelectMapButtonCtrl";
	}
	public static readonly SelectMap selectMap = new SelectMap();

	public class SelectStage
	{
		/// <summary>
		/// The first two SelectStage entries are image folders; the rest are prefabs.
		/// </summary>
		public readonly string _areaImagesRoot = "Textures/Areas";
		public readonly string _eventAreaLockImagesRoot = "Textures/EventAreaLocks";
		public readonly string _areaUnlockPanel = "Prefabs/SelectStage/AreaUnlockPanelCtrl";
		public readonly string _btnStage = "Prefabs/SelectStage/StageButtonCtrl";
		public readonly string _buyAPPanel = "Prefabs/SelectStage/BuyAPPanelCtrl";
		public readonly string _selectAvatarButton = "Prefabs/SelectStage/SelectAvatarButtonCtrl";
		public readonly string _selectAvatarPanel = "Prefabs/SelectStage/SelectAvatarPanelCtrl";
		public readonly string _selectBoostPanel = "Prefabs/SelectStage/SelectBoostPanelCtrl";
		public readonly string _warningOverCapacityPanel = "Prefabs/SelectStage/WarningOverCapacityPanelCtrl";
	}
	public static readonly SelectStage selectStage = new SelectStage();

	public class Shop
	{
		public readonly string _saleImagesRoot = "Textures/Sales";
		public readonly string _shopImagesRoot = "Textures/Shop";
		public readonly string _ageVerifyDetail = "Prefabs/Shop/AgeVerifyPopupCtrl";
		public readonly string _barPack = "Prefabs/Shop/PackBar";
		public readonly string _btnBoost = "Prefabs/Shop/ShopBoostButtonCtrl";
		public readonly string _btnRoom = "Prefabs/Shop/ShopRoomButtonCtrl";
		public readonly string _buyDetail = "Prefabs/Shop/ShopBuyPopupCtrl";
		public readonly string _packDetail = "Prefabs/Shop/PackDetailsCtrl";
		public readonly string _storeDetail = "Prefabs/Shop/StorePopupCtrl";
		public readonly string _storeItemButton = "Prefabs/Shop/StoreItemButtonCtrl";
	}
	public static readonly Shop shop = new Shop();

	public class Stage
	{
		public readonly string _stageImagesRoot = "Textures/Stages";
		public readonly string _continuePanel = "Prefabs/Stage/ContinuePanelCtrl";
		public readonly string _pausePanel = "Prefabs/Stage/PausePanelCtrl";
	}
	public static readonly Stage stage = new Stage();

	public class StageResult
	{
		public readonly string _getTreasurePanel = "Prefabs/StageResult/GetTreasurePanelCtrl";
		public readonly string _gtamaResult = "Prefabs/StageResult/ParticlePlayer";
		public readonly string _resultIncentivePanel = "Prefabs/StageResult/ResultIncentivePanelCtrl";
		public readonly string _resultPanel = "Prefabs/StageResult/ResultPanelCtrl";
	}
	public static readonly StageResult stageResult = new StageResult();

	public class Ticket
	{
		public readonly string _ticketImagesRoot = "Textures/Tickets";
	}
	public static readonly Ticket ticket = new Ticket();

	public class TreasureBoxes
	{
		public readonly string TreasureBoxesImagesRoot = "Textures/TreasureBoxes";
	}
	public static readonly TreasureBoxes treasureBoxes = new TreasureBoxes();

	public class Tutorial
	{
		/// <summary>
		/// A language-specific folder whose {0} is filled with a language, the same way as
		/// LocalizeAsset._stringFile.
		/// </summary>
		public readonly string _imagesRoot = "Textures/Tutorial_{0}";
	}
	public static readonly Tutorial tutorial = new Tutorial();

	public class Userinfo
	{
		public readonly string _btnIconAvatar = "Prefabs/Userinfo/UserInfoBtnIconCtrl";
		public readonly string _userInfoAvatarChangeDetail = "Prefabs/Userinfo/UserInfoAvatarChangeDetailCtrl";
		public readonly string _userInfoChangeDetail = "Prefabs/Userinfo/UserInfoChangeDetailCtrl";
	}
	public static readonly Userinfo userinfo = new Userinfo();

	public class Useritems
	{
		public readonly string _btnBarItem = "Prefabs/Useritems/UserItemBarCtrl";
		public readonly string _sellFoodstaffDetail = "Prefabs/Useritems/SellFoodstaffCtrl";
		public readonly string _upperLimitReleaseDetail = "Prefabs/Useritems/UpperLimitReleaseCtrl";
	}
	public static readonly Useritems useritems = new Useritems();

	public class Voice
	{
		/// <summary>
		/// A text list, distinct from the sound clip folder Audio/Voices in the nested Audio.Voice.
		/// </summary>
		public readonly string _voiceTextRoot = "Texts/VoiceList";
	}
	public static readonly Voice voice = new Voice();

	/// <summary>
	/// Audio nests its paths one level deeper, so a caller writes ResourcePath.audio._se._buttonOK.
	/// Inside Audio, the name Voice resolves to Audio.Voice, which hides the outer
	/// ResourcePath.Voice.
	/// </summary>
	public class Audio
	{
		public class Se
		{
			public readonly string _buttonOK = "Audio/SE/ButtonOK";
			public readonly string _getLoginBonus = "Audio/SE/GetLoginBonus";
			public readonly string _getResultReward = "Audio/SE/GetResultReward";
			public readonly string _getTreasureItem = "Audio/SE/GetTreasureItem";
			public readonly string _releaseArea = "Audio/SE/ReleaseArea";
		}
		/// <summary>
		/// Se, Bgm, Jingle and Voice are instance fields created together with each Audio. Since
		/// audio is the only Audio instance made in this class, there is one set of these paths.
		/// </summary>
		public readonly Se _se = new Se();
		public class Bgm
		{
			public readonly string _defaultStage = "Audio/BGM/DefaultStage";
			public readonly string _selectDefaultStage = "Audio/BGM/SelectDefaultStage";
			public readonly string _selectEventStage = "Audio/BGM/SelectEventStage";
			public readonly string _selectMap = "Audio/BGM/SelectMap";
		}
		public readonly Bgm _bgm = new Bgm();
		public class Jingle
		{
			public readonly string _resultCook = "Audio/Jingle/ResultCook";
			public readonly string _resultStage = "Audio/Jingle/ResultStage";
		}
		public readonly Jingle _jingle = new Jingle();
		public class Voice
		{
			public readonly string _voicesRoot = "Audio/Voices";
		}
		public readonly Voice _voice = new Voice();
	}
	public static readonly Audio audio = new Audio();
}
