/// <summary>
/// テスト機能用のデータアクセサ。
/// 通信、データ作成を行う。
/// </summary>
public class TestDataCtrl : DataCtrl
{

}
