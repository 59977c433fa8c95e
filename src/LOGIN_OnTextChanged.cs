/*
 * Hooks a validator onto both the ID and password inputs, so each typed character passes through
 * TextChangeListener. Update feeds Backspace into the same method for whichever field is selected.
 * TextChangeListener rebuilds the ID and password as they will look after the key, and while
 * either is empty it writes one asterisk per password character into the close button's child
 * label. It always returns the character unchanged, so no input is rejected.
 */
using UnityEngine;

public class LOGIN_OnTextChanged : MonoBehaviour
{
	private enum INPUT
	{
		ID,
		PASSWORD,
		ID_BACKSPACE,
		PASS_BACKSPACE
	}

	public UIInput miptPw;

	public UIInput miptId;

	public UIImageButton mbtnClose;

	/// <summary>
	/// Placeholder character passed with Backspace calls; Update ignores the return value, so it
	/// never reaches a field.
	/// </summary>
	private char BACK_SPACE = '<';

	private void Start()
	{
		this.miptId.validator += new UIInput.Validator(this.ValidatorID);
		this.miptPw.validator += new UIInput.Validator(this.ValidatorPass);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Backspace))
		{
			if (this.miptId.selected)
			{
				this.TextChangeListener(string.Empty, this.BACK_SPACE, LOGIN_OnTextChanged.INPUT.ID_BACKSPACE);
			}
			else if (this.miptPw.selected)
			{
				this.TextChangeListener(string.Empty, this.BACK_SPACE, LOGIN_OnTextChanged.INPUT.PASS_BACKSPACE);
			}
		}
	}

	/// <summary>
	/// Example: ID empty, password "ab", 'c' typed into the password gives "abc", so the label
	/// shows "***". Backspace on an empty string leaves it empty thanks to the length checks.
	/// </summary>
	private char TextChangeListener(string currentText, char nextchar, LOGIN_OnTextChanged.INPUT callInput)
	{
		string id = NGUITools.StripSymbols(this.miptId.text);
		string password = NGUITools.StripSymbols(this.miptPw.text);
		if (callInput == LOGIN_OnTextChanged.INPUT.ID)
		{
			id += nextchar;
		}
		else if (callInput == LOGIN_OnTextChanged.INPUT.PASSWORD)
		{
			password += nextchar;
		}
		else if (callInput == LOGIN_OnTextChanged.INPUT.ID_BACKSPACE)
		{
			if (id.Length > 0)
			{
				id = id.Substring(0, id.Length - 1);
			}
		}
		else if (callInput == LOGIN_OnTextChanged.INPUT.PASS_BACKSPACE && password.Length > 0)
		{
			password = password.Substring(0, password.Length - 1);
		}
		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(password))
		{
			this.mbtnClose.transform.GetComponentInChildren<UILabel>().text = new string('*', password.Length);
		}
		return nextchar;
	}

	private char ValidatorID(string currentText, char nextChar)
	{
		return this.TextChangeListener(currentText, nextChar, LOGIN_OnTextChanged.INPUT.ID);
	}

	private char ValidatorPass(string currentText, char nextChar)
	{
		return this.TextChangeListener(currentText, nextChar, LOGIN_OnTextChanged.INPUT.PASSWORD);
	}
}
