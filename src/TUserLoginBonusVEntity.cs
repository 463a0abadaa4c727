/*
 * One login bonus slot: bonus id, current index, sort order and the incentive it grants, plus a
 * receipt flag; ISaveLoad passes to the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserLoginBonusVEntity : BaseVEntity<TUserLoginBonusVEntity>, ISaveLoad {
    public int login_bonus_id;
    public int login_bonus_idx;          // 現在のログインボーナス受け取り時のインデックス番号
    public int login_bonus_sort;         // ログインボーナスのソート順
    public string incentive_type;        // インセンティブタイプ
    public string incentive_label;       // インセンティブ表記ラベル
    public string incentive_cd;          // インセンティブコード
    public string incentive_name;        // インセンティブ名
    public int incentive_num;            // 個数
    /// <summary>
    /// The flag is a string, so any check on it compares text.
    /// </summary>
    public string receipt_flg;           // 受け取りフラグ

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
