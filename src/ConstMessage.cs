/// <summary>
/// Fixed Japanese text for dialogs, kept in one place. The TITLE_ constants hold short headings and
/// the MSG_ constants hold body text.
/// </summary>
public class ConstMessage
{
	public const string TITLE_INVALID_USER = "アカウント停止";
	public const string TITLE_ACCESS_ERR = "アクセスエラー";
	public const string TITLE_APP_ERR = "アプリケーションエラー";
	public const string TITLE_NETWORK_ERR = "通信エラー";
	public const string TITLE_CONFIRM = "確認";
	public const string TITLE_APP_VERSIONUP = "バージョンアップのあ願い";
	public const string TITLE_ERR = "エラー";

	public const string MSG_INVALID_USER = "不正行為を確認したため、アカウントを停止しました。";
	public const string MSG_NON_USER = "ユーザが存在しません。";
	public const string MSG_APP_ERR = "予期せぬエラーが発生しました。";
	/// <summary>
	/// An embedded \n splits a message over two lines wherever the label renders it, as in
	/// MSG_APP_VERSIONUP and MSG_CONFIRM_DATA_UPDATE.
	/// </summary>
	public const string MSG_NETWORK_ERR = "通信に失敗しました。\n電波状況を確認して下さい。";
	public const string MSG_APP_UPDATE = "アプリケーションの更新情報があります。";
	public const string MSG_APP_VERSIONUP = "新しいバージョンがあります。\n最新バージョンにアップデートしてください。";
	public const string MSG_FAIL_CREATE_USER = "ユーザ作成に失敗しました。";
	public const string MSG_FAIL_DATA_UPDATE = "データ更新に失敗しました。";
	public const string MSG_CONFIRM_DATA_UPDATE = "データの更新があります。\nアップデートしてください。";
}
