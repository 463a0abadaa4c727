/*
 * Edits either the user name or the one-line comment in an InputField and tells the caller whether
 * the current text may be submitted. initializeInputField sets the limit, size and description and
 * fills the field from the stored user. changeValue checks and reshapes text as it changes,
 * EndEdit trims it when editing ends, and ValidateInput drops surrogate characters. changeInput
 * must supply the callback before changeValue runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ユーザー詳細（ユーザーの名前、一言）
/// </summary>
public class UserInfoChangeDetailCtrl : MonoBehaviour
{
	private Action<bool> m_ChangeInputValueCallback;

	[SerializeField]
	private Text _textDescription;
	[SerializeField]
	private InputField _textInput;

	/// <summary>
	/// Stays true until initializeInputField finishes; while it is true, changeValue only reports
	/// empty text and does no reshaping.
	/// </summary>
	private bool firstChangeFlag = true;

	/// <summary>
	/// 文字を入力するときのイベント.
	/// </summary>
	/// <param name="iCallback">文字の心理</param>
	public void changeInput(Action<bool> iCallback)
	{
		m_ChangeInputValueCallback = iCallback;
	}
	/// <summary>
	/// InputField Mode Initialize.
	/// Input数値を取得にする制限する
	/// </summary>
	/// <param name="iLimitNum">入力制限数</param>
	/// <param name="iDescriptionValue">説明テキスト</param>
	/// <param name="iSize">サイズの指定</param>
	/// <param name="iInfoNameType">一言と名前の分別</param>
	public void initializeInputField(int iLimitNum,string iDescriptionValue ,Vector2 iSize , bool iInfoNameType)
	{
		_textInput.characterLimit = iLimitNum;
		//ユーザー名
		if (iInfoNameType == true) 
		{
            _textInput.lineType = UnityEngine.UI.InputField.LineType.SingleLine;
            //外部入力されたデータを引いてくる.
            if(new UserDataCtrl().getUser () != null)_textInput.text = new UserDataCtrl ().getUser ().user_name;
		} 
		//一言
		else 
		{
            //外部入力されたデータを引いてくる.
            if(new UserDataCtrl().getUser () != null)_textInput.text = new UserDataCtrl ().getUser ().comment;
		}
        _textInput.onValidateInput += ValidateInput;

		_textDescription.text = iDescriptionValue;
		_textInput.gameObject.GetComponent<RectTransform> ().sizeDelta = iSize;
		firstChangeFlag = false;
	}

	/// <summary>
	/// ユーザー名または一言を入力した時のイベント
	/// </summary>
	public void changeValue()
	{
		//入力されなかったららダメ
		if (string.IsNullOrEmpty (_textInput.text) || _textInput.text.Trim ().Length == 0) {
			m_ChangeInputValueCallback.Invoke (false);
			return;
		}
		//はじめ入力
		if (firstChangeFlag==false) 
		{
			//2つ目の改行が入ったら最後の文字を切る
			int num1 = 0;
			foreach (char c in _textInput.text) 
			{
				if (c == '\n') 
				{
					num1++;
					if (num1 == 2) 
					{
						_textInput.text = _textInput.text.Substring (0, _textInput.text.Length - 1);
					}
				}
			}

			//名前が15字を超さないように改行
			if (_textInput.text.Length > 15) 
			{
				if (0 > _textInput.text.IndexOf ("\n")) 
				{
					_textInput.text = _textInput.text.Insert (15, "\n");
				}
			}
			//入力できるようにする
			if (_textInput.text != string.Empty) 
			{
				m_ChangeInputValueCallback.Invoke (true);
			}
			//入力できないようにする
			else 
			{
				m_ChangeInputValueCallback.Invoke (false);
			}
		}


	}

	/// <summary>
	/// 編集が終わったとき
	/// </summary>
	public void EndEdit()
	{
		int count = 0;
		int num1 = 0;
		int num2 = 0;
		int num3 = 0;

		//text装飾してるやつ、入力したら消えちゃう
		if (0 <= _textInput.text.IndexOf("<b>") || 0 <= _textInput.text.IndexOf("<i>") || 0 <= _textInput.text.IndexOf("<size=") || 0 <= _textInput.text.IndexOf("<color="))
		{
			_textInput.text = string.Empty;
		}
		else
		{
			//今の名前の長さ
			num1 = _textInput.text.Length;
			//改行の数えと改行後15字オーバー

			foreach (char c in _textInput.text) 
			{
				if (c == '\n') 
				{
					num2 = num1 -count;
					if (num2 > 15)
					{
						num3 = num2 - 15;
						_textInput.text = _textInput.text.Remove(_textInput.text.Length-num3);
					}
				}
				count++;
			}
		}
	}

	public string getInputText()
	{
		return _textInput.text;
	}

    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        // Returning '\0' makes the InputField discard the character, so characters typed as
        // surrogate pairs, such as emoji, never enter the text.
        if (char.IsSurrogate(addedChar))
        {
            addedChar = '\0';
        }
        return addedChar;
    }
}
