/*
 * One of the user's score missions (reach a score): its code, text, target count, progress, reward
 * state and reward details, and takes part in saving and loading through ISaveLoad.
 */
using BR.PlayerPrefsManagement;

public class TUserScoreMissionVEntity : BaseVEntity<TUserScoreMissionVEntity>, ISaveLoad
{
	public string	mission_cd;			// ミッションコード
	public string	mission_title;		// ミッションタイトル
	public string	mission_text;		// ミッション内容
	public int		mission_num;		// ノルマ
	public int		user_num;			// 達成済みカウント
	public string	receipt_flg;		// 報酬受取状態
	public string	incentive_cd;		// 報酬コード
	public string	incentive_name;		// 報酬名
	public int		incentive_num;		// 報酬数

	void		ISaveLoad.load(SaveData iSaveData) { this.load(iSaveData);}
	void		ISaveLoad.save(SaveData iSaveData) { this.save(iSaveData);}
}
