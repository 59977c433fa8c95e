// Job 7: speed messages (SpeedMessageGroup), the chat view (SpeedMessageChat) and the received box
// (SpeedSendMessage), against the server stand-in's speed messages.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class SpeedMessageTests
{
	/// <summary>
	/// These are the clone names of the group list, the chat view and the writer opened from the
	/// chat.
	/// </summary>
	const string Group = "SpeedMessageGroup(Clone)";
	const string Chat = "SpeedMessageChat(Clone)";
	const string Write = "FriendSpeedMessage(Clone)";

	/// <summary>Runs the test and puts the server's speed messages back as they were (reading marks them read).</summary>
	static void KeepingSpeeds(Action test)
	{
		Start();
		// Each message is saved with its Read flag, since reading a conversation changes Read on
		// these same objects. The finally block clears the list and adds back the saved messages,
		// which drops any a test added and returns any it deleted.
		var saved = State.Speeds.Select(m => (m, m.Read)).ToList();
		try { test(); }
		finally
		{
			State.Speeds.Clear();
			foreach (var (m, read) in saved) { m.Read = read; State.Speeds.Add(m); }
		}
	}

	static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	static string Sprite(string path) { return GameObject.Find(path).GetComponent<UISprite>().spriteName; }
	/// <summary>
	/// Returns -1 while the grid is absent, so Until can poll before the grid exists without
	/// throwing.
	/// </summary>
	static int Rows(string grid) { return GameObject.Find(grid) == null ? -1 : GameObject.Find(grid).transform.childCount; }
	/// <summary>
	/// Returns the child names of the chat table; each bubble is named by its message id in ten
	/// digits.
	/// </summary>
	static string[] Bubbles() { return GameObject.Find(Chat + "/List/Table").transform.Cast<Transform>().Select(t => t.name).ToArray(); }

	[Fact]
	public void ConversationsChatAnswersAndTheReceivedBox()
	{
		KeepingSpeeds(() =>
		{
			// Starting with SPEED_MESSAGE opens the speed message group on the main screen, where
			// "tester" has 2 conversations.
			ToMainScreen("tester", DataManager.NEXT_EVENT.SPEED_MESSAGE);
			Until(() => Rows(Group + "/List/Grid") == 2);
			Engine.Frame();
			string row = Group + "/List/Grid/SpeedMessageGroupItem(Clone)";
			// The Nick label is the nick followed by the day in yyyy-MM-dd; New is shown, and the
			// direction sprite is Icon_From.
			Assert.Equal("Friendly " + DateTime.Today.ToString("yyyy-MM-dd"), Label(row + "/Nick"));
			Assert.Equal("Join the Friday practice!", Label(row + "/Content"));
			Assert.True(GameObject.Find(row + "/New").GetComponent<UISprite>().enabled);
			Assert.Equal("Icon_From", Sprite(row + "/FromTo"));

			Do("click " + row);
			Until(() => GameObject.Find(Chat) != null && Bubbles().Length == 3);
			// The chat holds messages 1, 2 and 4. The names are sorted first so the check doesn't
			// depend on child order, and message 2 uses Chat_SendBack, the same back as tester's
			// own message below.
			Assert.Equal(new[] { "0000000001", "0000000002", "0000000004" }, Bubbles().OrderBy(n => n));
			Assert.Equal("Chat_SendBack", Sprite(Chat + "/List/Table/0000000002/Back"));
			Assert.Equal("Join the Friday practice!", Label(Chat + "/List/Table/0000000004/Content"));

			Do("click " + Chat + "/BtnWrite");
			// The writer's CheckBox is clicked before typing. The new message gets bubble 5 with
			// the send back and is stored From 1 To 2.
			Do("click " + Write + "/CheckBox");
			Do("type " + Write + "/Input See you there");
			Do("click " + Write + "/BtnSend");
			Assert.Equal(UError.getEMessage(UError.SENDED_SPEED_MSG), PopupText());
			ClosePopup();
			Assert.Equal("See you there", Label(Chat + "/List/Table/0000000005/Content"));
			Assert.Equal("Chat_SendBack", Sprite(Chat + "/List/Table/0000000005/Back"));
			Assert.Contains(State.Speeds, m => m.From == 1 && m.To == 2 && m.Msg == "See you there");

			// The chat agent's pushed message: only the open conversation's user gets a bubble.
			SpeedMessageChat chat = GameObject.Find(Chat).GetComponent<SpeedMessageChat>();
			// Field 1 carries the text, field 4 the sender and field 5 the id used for the bubble
			// name. Only the second call adds a bubble, 9, taking the count from 4 to 5.
			chat.OnSpeedChat(new[] { "", "Hello from Sweetie", "", "", "3", "8" });
			chat.OnSpeedChat(new[] { "", "On my way", "", "", "2", "9" });
			Assert.Equal(5, Bubbles().Length);
			Assert.Equal("On my way", Label(Chat + "/List/Table/0000000009/Content"));
			Assert.Equal("Chat_RecvBack", Sprite(Chat + "/List/Table/0000000009/Back"));

			// Opening the received box closes the chat. The box lists 3 items, and the one checked
			// is from Friendly, with its state and direction sprites hidden, the female icon and
			// the sent-message kind.
			Do("click " + Group + "/btnRcmessage");
			Assert.Null(GameObject.Find(Chat));
			string box = "RecevieMessageBox(Clone)";
			Until(() => Rows(box + "/List/Grid") == 3);
			Engine.Frame();
			string item = box + "/List/Grid/message_item(Clone)";
			Assert.StartsWith("Friendly " + DateTime.Today.ToString("yyyy-MM-dd"), Label(item + "/lbMessageNick"));
			Assert.Equal("Join the Friday practice!", Label(item + "/lbMessageTitle"));
			Assert.False(GameObject.Find(item + "/spMessageState").GetComponent<UISprite>().enabled);
			Assert.Equal("Icon_Gender_W", Sprite(item + "/spMessageGender"));
			Assert.Equal("Icon_SendMessage", Sprite(item + "/spMessageKind"));
			Assert.False(GameObject.Find(item + "/spMessageFromTo").GetComponent<UISprite>().enabled);

			// Answering from the box shows the original text and sends the same way as the chat
			// writer. The writer then closes, and the reply is stored From 1 To 2.
			Do("click " + item);
			string answer = "SpeedMessageReSendWrite(Clone)";
			Assert.Equal("Join the Friday practice!", Label(answer + "/lbMessageTitle"));
			Do("click " + answer + "/CheckBox");
			Do("type " + answer + "/Input Me too");
			Do("click " + answer + "/BtnSend");
			Assert.Equal(UError.getEMessage(UError.SENDED_SPEED_MSG), PopupText());
			ClosePopup();
			Assert.Null(GameObject.Find(answer));
			Assert.Contains(State.Speeds, m => m.From == 1 && m.To == 2 && m.Msg == "Me too");

			// btnSpeedMessage goes back to the group list, and btnClose returns to the bottom
			// menu.
			Do("click " + box + "/btnSpeedMessage");
			Assert.Null(GameObject.Find(box));
			Do("click " + Group + "/btnClose");
			Assert.Null(GameObject.Find(Group));
			Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));
		});
	}

	[Fact]
	public void ALongConversationIsCutPagedAndDeletedFrom()
	{
		KeepingSpeeds(() =>
		{
			// Eleven lines with ids 100 to 110 alternate direction: even i goes from user 3 to 1
			// and odd i from 1 to 3. Id 111 is a long message from 3.
			for (int i = 0; i < 11; i++)
				State.Speeds.Add(new GameState.Speed { Id = 100 + i, From = i % 2 == 0 ? 3 : 1, To = i % 2 == 0 ? 1 : 3, Msg = "Line " + i, At = "0 09:00:00" });
			State.Speeds.Add(new GameState.Speed { Id = 111, From = 3, To = 1, Msg = "A message far too long for one line of the row", At = "0 09:30:00" });
			ToMainScreen("tester", DataManager.NEXT_EVENT.SPEED_MESSAGE);
			string row = Group + "/List/Grid/SpeedMessageGroupItem(Clone)";
			Until(() => Rows(Group + "/List/Grid") == 2);
			Engine.Frame();
			// The row keeps the first 29 characters, "A message far too long for on", and adds
			// "...".
			Assert.Equal("A message far too long for on...", Label(row + "/Content"));

			Do("click " + row);
			// The first page holds 11 children: the next-button row "0000000000(Clone)" and ten
			// bubbles, which leave out the older message 3.
			Until(() => GameObject.Find(Chat) != null && Bubbles().Length == 11);
			// Ordinal comparison sorts by character code.
			Assert.Equal("0000000000(Clone)", Bubbles().OrderBy(n => n, StringComparer.Ordinal).First());
			Assert.DoesNotContain("0000000003", Bubbles());

			Do("click " + Chat + "/List/Table/0000000000(Clone)/BtnNextButton");
			Until(() => Bubbles().Contains("0000000003"));
			// After the button is clicked, all 13 messages show and the button row is gone.
			Assert.Equal(13, Bubbles().Length);
			Assert.DoesNotContain("0000000000(Clone)", Bubbles());

			string bubble = Chat + "/List/Table/0000000105";
			// Holding the press until the popup appears, with a limit of 5, asks for a delete.
			// Submit removes bubble 105 and its message in State, which leaves 12 bubbles.
			Do("press " + bubble);
			Until(() => GameObject.Find("Popup2Button(Clone)") != null, 5);
			Do("release " + bubble);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE_CONFIRM), Label("Popup2Button(Clone)/Message"));
			Do("click Popup2Button(Clone)/Submit");
			Until(() => GameObject.Find(bubble) == null);
			Assert.Equal(12, Bubbles().Length);
			Assert.DoesNotContain(State.Speeds, m => m.Id == 105);
		});
	}

	[Fact]
	public void NoMessagesGiveTheirLabelsAndAnEmptyConversationItsToast()
	{
		KeepingSpeeds(() =>
		{
			// "noisy" has no speed messages, so the group shows SPEED_MSG_EMPTY and the received
			// box shows SPEED_MESSAGE_NO_MESSAGE.
			ToMainScreen("noisy", DataManager.NEXT_EVENT.SPEED_MESSAGE);
			Until(() => GameObject.Find(Group) != null && Label(Group + "/Error") == UError.getEMessage(UError.SPEED_MSG_EMPTY));
			Do("click " + Group + "/btnRcmessage");
			Until(() => Label("RecevieMessageBox(Clone)/Error") == UError.getEMessage(UError.SPEED_MESSAGE_NO_MESSAGE));

			// A conversation listed, then gone from the server before its chat opens.
			var speed = new GameState.Speed { Id = 200, From = 2, To = 4, Msg = "Hi", At = "0 09:00:00" };
			// A message from user 2 to user 4 lists one conversation for "noisy". It is removed
			// after the list is drawn, so opening the conversation finds nothing, and the chat
			// shows FORMAT_MSG_SPEED_MSG_EMPTY with Friendly's nick.
			State.Speeds.Add(speed);
			Do("click RecevieMessageBox(Clone)/btnSpeedMessage");
			Until(() => Rows(Group + "/List/Grid") == 1);
			Engine.Frame();
			State.Speeds.Remove(speed);
			Do("click " + Group + "/List/Grid/SpeedMessageGroupItem(Clone)");
			Until(() => GameObject.Find(Chat + "/Toast_02(Clone)") != null);
			Assert.Equal(string.Format(UError.getEMessage(UError.FORMAT_MSG_SPEED_MSG_EMPTY), "Friendly"), Label(Chat + "/Toast_02(Clone)/Content"));
		});
	}
}
