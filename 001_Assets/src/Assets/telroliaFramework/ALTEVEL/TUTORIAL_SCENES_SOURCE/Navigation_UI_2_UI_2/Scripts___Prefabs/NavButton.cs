/*
 * Inspector-configured buttons that drive one navigation object shared by every NavButton. Each
 * click maps the chosen Action to a call on it.
 */
using UnityEngine;
using ALTEVEL;


public class NavButton : Button {

	/// <summary>
	/// Static, so all buttons act on the same navigation state whichever button is pressed.
	/// </summary>
	private static AEPopupNavigation nav = new AEPopupNavigation(null);

	#region Defs

	public enum Action
	{
		Back			= 0,
		Close			= 1,
		CallPopUp		= 2,

		/// <summary>
		/// Layer values start at 100 and are used as the pushed keys.
		/// </summary>
		Layer1			= 100,
		Layer2			= 101,
		Layer3			= 102,

		Layer11			= 103,
		Layer12			= 104,

		Layer21			= 105,
		Layer22			= 106,
		Layer23			= 107,

		Layer31			= 108,

		Layer311		= 109,
		Layer312		= 110
	}

	#endregion

	#region Inspector var

	public NavButton.Action action;

	#endregion


	protected override void OnClick()
	{
		base.OnClick();

		switch(action)
		{
			// Back calls Pull and Close calls Clear; CallPopUp pushes the fixed key "base".
			case Action.Back		: nav.Pull(); break;
			case Action.Close		: nav.Clear(); break;
			case Action.CallPopUp	: nav.Push("base"); break;
			case Action.Layer1		:
			case Action.Layer2		:
			case Action.Layer3		:
			case Action.Layer11		:
			case Action.Layer12		:
			case Action.Layer21		:
			case Action.Layer22		:
			case Action.Layer23		:
			case Action.Layer31		:
			case Action.Layer311	:
			// Each layer pushes its number as text, for example Layer21 pushes "105" and Layer312
			// pushes "110".
			case Action.Layer312	: nav.Push((int)action+""); break;
		}
	}

}
