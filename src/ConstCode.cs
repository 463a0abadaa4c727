/// <summary>
/// Groups the string result codes that responses are compared against into nested structs. These
/// are an app migration error, codes returned by the server, and codes for web and other exceptions
/// while calling the API or downloading static content.
/// </summary>
public class ConstCode
{
    public struct AppErr
    {
        public const string ERR_APP_MIGRATION = "3000";
    }

    /// <summary>
    /// The codes are strings, so compare them with string equality. "0" means success, 600 to 900
    /// are errors, 995 to 999 are version, maintenance and day-change checks, and 2000 means no
    /// response.
    /// </summary>
    public struct ReturnCodeType
    {
        /// <summary> 正常返却コード</summary>
        public const string NORMAL = "0";
        /// <summary> 未登録ユーザーエラー</summary>
        public const string ERR_CODE_NON_USER = "600";
        /// <summary> 不正ユーザーエラー </summary>
		public const string ERR_CODE_INVALID_USER = "610";
        /// <summary> データベース関連のエラーコード </summary>
        public const string ERR_CODE_DB_DATA = "700";
        /// <summary> パラメータ関連のエラーコード </summary>
        public const string ERR_CODE_PARAMS = "800";
        /// <summary> 例外発生エラーコード </summary>
        public const string ERR_CODE_EXCEPTION = "900";
        /// <summary> 静的コンテンツバージョンチェック処理コード </summary>
        public const string CHK_CODE_STGURL = "995";
        /// <summary> DBバージョンチェック処理コード </summary>
        public const string CHK_CODE_DB_VERSION = "996";
        /// <summary> 会計日切り替えチェック処理コード </summary>
        public const string CHK_CODE_SYSTEMDAY = "997";
        /// <summary> メンテナンスチェック処理コード </summary>
        public const string CHK_CODE_MAINTENANCE = "998";
        /// <summary> アプリバージョンチェック処理コード </summary>
        public const string CHK_CODE_VERSION = "999";
        /// <summary> 未返却エラー </summary>
        public const string ERR_NOT_RESPONSE = "2000";
    }

    /// <summary>
    /// The 1000 range marks web-level failures and the 1100 range marks other exceptions. A final
    /// digit of 1 marks static-content downloads rather than API calls.
    /// </summary>
    public struct WebClientException
    {
        /// <summary> API Web例外発生 </summary>
        public const string ERR_WEB_EXCEPTION = "1000";
        /// <summary> 静的コンテンツ Web例外発生 </summary>
        public const string ERR_WEB_EXCEPTION_DL = "1001";
        /// <summary> API Webタイムアウト発生 </summary>
        public const string ERR_WEB_EXCEPTION_TIMEOUT = "1002";
        /// <summary> API Web接続エラー発生 </summary>
		public const string ERR_WEB_EXCEPTION_CONNECT = "1003";
        /// <summary> API 例外発生 </summary>
        public const string ERR_EXCEPTION = "1100";
        /// <summary> 静的コンテンツ 例外発生 </summary>
        public const string ERR_EXCEPTION_DL = "1101";
    }
}
