/*
 * Opens the device mail app through a mailto URL. callMailer first waits for
 * InvitationDataCtrl.selectInvitation for the given user and then calls OpenMailer. OpenMailer
 * builds either a support-inquiry body, carrying the inquiry ID, app version, device, OS and
 * language, or a body carrying a transfer ID and password. It then percent-encodes the text and
 * hands the URL to Application.OpenURL.
 */
using UnityEngine;
using System;
using System.Collections;

//************************************************************************/
/// <summary>
/// MailCtrlは、ゲーム内で使用するメール画面呼出をする
/// 前提条件  Standerシーンに設置してあるペアレントに設置してあります。
/// </summary>
//************************************************************************/
public class MailerCtrl : MonoBehaviour
{
    private const string NEW_LINE_STRING = "\n";
    private InvitationDataCtrl m_InvitationDataCtrl;
    private static MailerCtrl sInstance;
    private MailerCtrl()
    {
    }
	public static MailerCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<MailerCtrl>();
                if (sInstance == null)
                {
                    sInstance = new GameObject("MailerCtrl").AddComponent<MailerCtrl>();
                }
            }

            return sInstance;
        }
    }

    /// <summary>
    /// メーラー開く処理
    /// </summary>
    /// <param name="iType">お問い合わせ = 0、　マイページ = 1 　招待メール = 2</param>
    /// <param name="iUrl">送信先アドレス記載</param>
    /// <param name="isubject">件名記載</param>
    /// <param name="iInquiryId">お問い合わせID</param>
    /// <param name="ibody">本文記載</param>
    /// <param name="iPassword">本文に付与するパスワード記載</param>
	public IEnumerator callMailer(int iUserId, int iType, string iUrl, string isubject, string iInquiryId, string ibody, string iPassword){

        // The user ID is used only for this lookup, and OpenMailer runs once the lookup coroutine
        // has finished.
        m_InvitationDataCtrl = InvitationDataCtrl.Instance;
        yield return m_InvitationDataCtrl.selectInvitation(iUserId);
        OpenMailer(iType, iUrl, isubject, iInquiryId, ibody, iPassword);
    }
        public void OpenMailer(int iType,string iUrl,string isubject,string iInquiryId,string ibody,string iPassword)
        {
            string subject = isubject;
            string body = string.Empty;
            string device = SystemInfo.deviceModel;
            // Only type 0 gets the recipient, the subject and the diagnostic lines; every other
            // type, including 1 and 2, takes the else branch.
            if (iType == 0){
            //お問い合わせ
            body = "\n\n" + ibody + "\n";
            body = body + "お問い合わせID   : " + iInquiryId + "\n";
            body = body + "Ver      : " + Application.version + "\n";
            body = body + "Device   : " + device + "\n";
            body = body + "OS       : " + SystemInfo.operatingSystem + "\n";
            body = body + "Language : " + Application.systemLanguage.ToString() + "\n";
            }
            else
            {
                //招待メール
                body = "\n\n引き継ぎID:" + ibody + "\nパスワード:" + iPassword + "\n";
            }
            // Escaping turns line breaks and spaces into percent codes, e.g. "\n" into %0A, so the
            // text survives inside the URL query.
            body = Uri.EscapeDataString(body);
            subject = Uri.EscapeDataString(subject);

            if (iType == 0)
            {
                Application.OpenURL("mailto:" + iUrl + "?subject=" + subject + "&body=" + body);
            }
            else
            {
                // This URL has no recipient and an empty subject, so the user chooses the address
                // in the mail app.
                Application.OpenURL("mailto:?subject=" + "&body=" + body);
            }
        }
}
