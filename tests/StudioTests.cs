// Job 10: the studio (club) board: info, the list of posts, a post, writing and editing, replies.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class StudioTests
{
	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so this throws a
	/// NullReferenceException on such a path instead of returning empty text.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	/// <summary>Waits for the object, then one more frame, as a user would not tap before it has started.</summary>
	static void Wait(string path)
	{
		Until(() => GameObject.Find(path) != null);
		Engine.Frame();
	}

	/// <summary>The studio's info page, as the user opens it.</summary>
	static void ToStudio(string id)
	{
		ToMainScreen(id);
		Do("click BottmMenu/Studio");
		// The name label stays empty until the studio's data has been filled in, so non-empty text
		// marks the page as loaded.
		Until(() => Text("Studio(Clone)/Name") != "");
	}

	/// <summary>The info page's board button, then the list of posts.</summary>
	static void Board()
	{
		Do("click Studio(Clone)/btnStudioBoard");
		// Either condition ends the wait: the row numbered zero appears when the board has posts,
		// and the Error label gets text when it has none, as the empty-board check near the end of
		// the board-list test expects.
		Until(() => GameObject.Find("StudioBoardList(Clone)/Grid/0000000000") != null || Text("StudioBoardList(Clone)/Error") != "");
	}

	static void ToBoard(string id)
	{
		ToStudio(id);
		Board();
	}

	/// <summary>Clicks a row of the board's list and waits for the post's text.</summary>
	static void OpenPost(int number)
	{
		// Rows are named by their number padded to ten digits, so post 2 is found at
		// "Grid/0000000002".
		Do("click StudioBoardList(Clone)/Grid/" + number.ToString("0000000000"));
		Until(() => Text("StudioBoardView(Clone)/Content") != "");
	}

	[Fact]
	public void InfoShowsTheClubAndItsEmblemAndClosesOnAnError()
	{
		ToStudio("tester");
		Assert.Equal("Tester", Text("Studio(Clone)/Master"));
		Assert.Equal("2013-01-05", Text("Studio(Clone)/Date"));
		Assert.Equal("2 / 30", Text("Studio(Clone)/Members"));
		Assert.Equal("Practice every Friday.", Text("Studio(Clone)/Intro"));
		Assert.Equal("12,000", Text("Studio(Clone)/TeamWeekPoint"));
		Assert.Equal("(Ranking12)", Text("Studio(Clone)/Rank"));
		Assert.Equal("2,500/5,000", Text("Studio(Clone)/Exp"));
		// The slider is expected to hold the ratio behind the Exp label: 2,500 / 5,000 = 0.5.
		Assert.Equal(0.5f, GameObject.Find("Studio(Clone)/ExpBar").GetComponent<UISlider>().sliderValue);
		Until(() => GameObject.Find("Studio(Clone)/Emblem").GetComponent<UITexture>().enabled);
		Assert.True(DownloadManager.instance.ContatinTexture(DownloadManager.FAM_EMBLEM + "famEmblem_03.png"));
		Do("click Studio(Clone)/btnClose");
		Wait("BottmMenu(Clone)");

		// Fam 7's intro, day points and emblem are changed in place to reach the empty-intro,
		// zero-point and other-emblem cases, and the finally block puts the saved values back so
		// later tests see the original club.
		GameState.Fam fam = State.Fams.Single(f => f.Sn == 7);
		string intro = fam.Intro;
		int point = fam.DayPoint, emblem = fam.Emblem;
		fam.Intro = "";
		fam.DayPoint = 0;
		fam.Emblem = 255;
		try
		{
			Do("click BottmMenu(Clone)/Studio");
			Until(() => Text("Studio(Clone)/Name") != "");
			Assert.Equal(UError.getEMessage(UError.FAM_INTRO_EMPTY), Text("Studio(Clone)/Intro"));
			Assert.Equal("0", Text("Studio(Clone)/DayPoint"));
			// With Emblem set to 255, the emblem the test waits for is a different file from
			// famEmblem_03.png, which was checked above.
			Until(() => DownloadManager.instance.ContatinTexture(DownloadManager.FAM_EMBLEM + "100000007.png"));
			Do("click Studio(Clone)/btnClose");
			Wait("BottmMenu(Clone)");
		}
		finally
		{
			fam.Intro = intro;
			fam.DayPoint = point;
			fam.Emblem = emblem;
		}

		// With the saved fam number changed to "8", opening the studio must end in the error-204
		// popup, leaving the bottom menu up and creating no studio page; the finally block
		// restores "7".
		PrefsManager.Instance.setFamSN("8");
		try
		{
			Do("click BottmMenu(Clone)/Studio");
			Assert.Equal(UError.getEMessage(204), PopupText());
			Assert.NotNull(GameObject.Find("BottmMenu(Clone)"));
			Assert.Null(GameObject.Find("Studio(Clone)"));
		}
		finally
		{
			PrefsManager.Instance.setFamSN("7");
		}
	}

	static UILabel Label(string path) { return GameObject.Find(path).GetComponent<UILabel>(); }

	/// <summary>
	/// Counts StudioBoardItem components under the grid, so the number reflects the rows actually
	/// built.
	/// </summary>
	static int Rows(string grid) { return GameObject.Find(grid).GetComponentsInChildren<StudioBoardItem>().Length; }

	[Fact]
	public void BoardListPagesWithTheNextBarFlagsNoticesAndSaysWhenEmpty()
	{
		ToStudio("tester");
		// Ten posts by user 2 in fam 7, ids 100 to 109, are added so the first load shows 10 rows
		// and a further page exists.
		var added = Enumerable.Range(0, 10).Select(i => new GameState.Board { Id = 100 + i, Fam = 7, User = 2, Title = "Post " + i, Msg = "m", Icon = 5, At = "2 10:00:00" }).ToList();
		State.Boards.AddRange(added);
		try
		{
			Board();
			Assert.Equal(10, Rows("StudioBoardList(Clone)/Grid"));
			string row = "StudioBoardList(Clone)/Grid/0000000001/";
			Assert.Equal("Welcome", Text(row + "Title"));
			Assert.Equal("Tester", Text(row + "Nick"));
			// Row 1's date is expected to read ten days before today in yyyy/MM/dd form.
			Assert.Equal(DateTime.Today.AddDays(-10).ToString("yyyy/MM/dd"), Text(row + "Date"));
			Assert.Equal(State.Boards.Single(b => b.Id == 1).Reads.ToString(), Text(row + "ViewCount"));
			// A notice row shows its Notice sprite and hides its Number label; the ordinary row
			// checked next shows the opposite.
			Assert.True(GameObject.Find(row + "Notice").GetComponent<UISprite>().enabled);
			Assert.False(Label(row + "Number").enabled);
			row = "StudioBoardList(Clone)/Grid/0000000012/";
			Assert.Equal("Post 9", Text(row + "Title"));
			Assert.Equal("12", Text(row + "Number"));
			Assert.True(Label(row + "Number").enabled);
			Assert.False(GameObject.Find(row + "Notice").GetComponent<UISprite>().enabled);
			// The post was stored with Icon 5 and is expected to show sprite "icon_6", one above
			// the stored value.
			Assert.Equal("icon_6", GameObject.Find(row + "Icon").GetComponent<UISprite>().spriteName);

			// The row numbered zero holds the next bar, and its Image Button loads the following
			// page: the rows grow from 10 to 12.
			Do("click StudioBoardList(Clone)/Grid/0000000000/Image Button");
			Until(() => Rows("StudioBoardList(Clone)/Grid") == 12);
			Assert.Equal("2", Text("StudioBoardList(Clone)/Grid/0000000002/ReplyCount"));
			// mnPage is private, so it is read by reflection to check that a second next click
			// leaves the page at 2 with the same 12 rows.
			var page = typeof(StudioBoardList).GetField("mnPage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			StudioBoardList list = GameObject.Find("StudioBoardList(Clone)").GetComponent<StudioBoardList>();
			Do("click StudioBoardList(Clone)/Grid/0000000000/Image Button");
			// The row count does not change on this click, so the end of the progress indicator is
			// the sign that the request has finished.
			Until(() => !ProgressManager.Instance.isProgress());
			Assert.Equal(2, page.GetValue(list));
			Assert.Equal(12, Rows("StudioBoardList(Clone)/Grid"));
		}
		finally
		{
			// Only the ten added posts are removed, leaving the seeded ones for the empty-board
			// case and other tests.
			State.Boards.RemoveAll(added.Contains);
		}

		Do("click StudioBoardList(Clone)/btnStudioInfo");
		Until(() => GameObject.Find("Studio(Clone)") != null && Text("Studio(Clone)/Name") != "");
		// A copy is taken before Clear so the finally block can restore every post after the
		// empty-board check.
		var board = State.Boards.ToList();
		State.Boards.Clear();
		try
		{
			Board();
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_EMPTY), Text("StudioBoardList(Clone)/Error"));
		}
		finally
		{
			State.Boards.AddRange(board);
		}
	}

	[Fact]
	public void PostShowsItsTextHidesButtonsByWriterAndGradeAndDeletesAfterAConfirm()
	{
		ToBoard("tester");
		OpenPost(2);
		Assert.Equal("Who is coming?", Text("StudioBoardView(Clone)/Content"));
		// As tester, post 2 shows a delete button but no edit button; as friend, post 1 shows
		// neither, and the extra post 3 shows edit.
		Assert.Null(GameObject.Find("StudioBoardView(Clone)/btnEdit"));
		Assert.NotNull(GameObject.Find("StudioBoardView(Clone)/btnDelete"));

		// A post by user 2 is added so there is something to delete; the finally block removes it
		// again if the test stops before the deletion.
		var extra = new GameState.Board { Id = 50, Fam = 7, User = 2, Title = "Old news", Msg = "Delete me", At = "3 10:00:00" };
		State.Boards.Add(extra);
		try
		{
			ToBoard("friend");
			OpenPost(1);
			Assert.Equal("Read the rules first.\nBe kind.", Text("StudioBoardView(Clone)/Content"));
			Assert.Null(GameObject.Find("StudioBoardView(Clone)/btnEdit"));
			Assert.Null(GameObject.Find("StudioBoardView(Clone)/btnDelete"));
			Do("click StudioBoardView(Clone)/btnClose");
			Wait("StudioBoardList(Clone)/Grid/0000000000");
			OpenPost(3);
			Assert.NotNull(GameObject.Find("StudioBoardView(Clone)/btnEdit"));
			// Deleting asks for confirmation in a two-button popup, and only Submit sends the
			// delete.
			Do("click StudioBoardView(Clone)/btnDelete");
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE_CONFIRM), Text("Popup2Button(Clone)/Message"));
			Do("click Popup2Button(Clone)/Submit");
			Until(() => GameObject.Find("Toast_02(Clone)") != null);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_DELETE), Text("Toast_02(Clone)/Content"));
			Wait("StudioBoardList(Clone)/Grid/0000000000");
			Assert.DoesNotContain(extra, State.Boards);
			// After the delete, the extra post is gone from State, the list is rebuilt with 2
			// rows, and the view page is closed.
			Assert.Equal(2, Rows("StudioBoardList(Clone)/Grid"));
			Assert.Null(GameObject.Find("StudioBoardView(Clone)"));
		}
		finally
		{
			State.Boards.Remove(extra);
		}
	}

	[Fact]
	public void WriteAndEditRequireTitleAndBodyMaskSlangAndKeepTheIconAndNotice()
	{
		ToBoard("tester");
		// The current highest id marks the boundary: the new post is the only one above it, and
		// the finally block removes anything above it.
		int last = State.Boards.Max(b => b.Id);
		try
		{
			Do("click StudioBoardList(Clone)/btnWrite");
			// The write page is ready only once its icon table has built all 24 choices.
			Until(() => GameObject.Find("StudioBoardWrite(Clone)").transform.Find("Icons/Table").childCount == 24);
			// An empty title is rejected first; after a title is typed, an empty body gets its own
			// message.
			Do("click StudioBoardWrite(Clone)/btnConfrim");
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_WRITE_TITLE), PopupText());
			ClosePopup();
			Do("type StudioBoardWrite(Clone)/Title Hello idiot");
			Do("click StudioBoardWrite(Clone)/btnConfrim");
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_WRITE_BODY), PopupText());
			ClosePopup();
			Do("type StudioBoardWrite(Clone)/Content You are stupid");
			Do("click StudioBoardWrite(Clone)/btnIcon");
			// Picking child 4 shows "icon_5" on the button, closes the picker, and, as checked
			// below, stores Icon 4.
			UICamera.Click(GameObject.Find("StudioBoardWrite(Clone)").transform.Find("Icons/Table").GetChild(4).gameObject);
			Assert.Equal("icon_5", GameObject.Find("StudioBoardWrite(Clone)/btnIcon/Icon").GetComponent<UISprite>().spriteName);
			Assert.Null(GameObject.Find("StudioBoardWrite(Clone)/Icons"));
			Do("click StudioBoardWrite(Clone)/Notice");
			Do("click StudioBoardWrite(Clone)/btnConfrim");
			Until(() => GameObject.Find("Toast_02(Clone)") != null);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_WRITE), Text("Toast_02(Clone)/Content"));
			Wait("StudioBoardList(Clone)/Grid/0000000003");
			GameState.Board post = State.Boards.Single(b => b.Id > last);
			// Slang is masked one heart per letter: "idiot" becomes five hearts and "stupid" six,
			// and the clicked Notice checkbox is stored as 1.
			Assert.Equal(("Hello ♡♡♡♡♡", "You are ♡♡♡♡♡♡", 4, 1), (post.Title, post.Msg, post.Icon, post.Notice));
			Assert.Equal("Hello ♡♡♡♡♡", Text("StudioBoardList(Clone)/Grid/0000000003/Title"));
			Assert.True(GameObject.Find("StudioBoardList(Clone)/Grid/0000000003/Notice").GetComponent<UISprite>().enabled);

			OpenPost(3);
			Do("click StudioBoardView(Clone)/btnEdit");
			Until(() => GameObject.Find("StudioBoardModify(Clone)").transform.Find("Icons/Table").childCount == 24);
			var writer = typeof(StudioBoardModify).GetField("mstrUserSN", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// mstrUserSN is private and is read by reflection; the edit page must carry the
			// current user's serial number.
			Assert.Equal(PrefsManager.Instance.getUserSN(), writer.GetValue(GameObject.Find("StudioBoardModify(Clone)").GetComponent<StudioBoardModify>()));
			Assert.Equal("You are ♡♡♡♡♡♡", GameObject.Find("StudioBoardModify(Clone)/Content").GetComponent<UIInput>().text);
			Assert.True(GameObject.Find("StudioBoardModify(Clone)/Notice").GetComponent<UICheckbox>().isChecked);
			// Typing appends to the field's text, so " again" after "Hello ♡♡♡♡♡" gives the title
			// checked below.
			Do("type StudioBoardModify(Clone)/Title  again");
			Do("click StudioBoardModify(Clone)/btnConfrim");
			Until(() => GameObject.Find("Toast_02(Clone)") != null);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_MODIFY), Text("Toast_02(Clone)/Content"));
			Wait("StudioBoardList(Clone)/Grid/0000000003");
			Assert.Equal("Hello ♡♡♡♡♡ again", Text("StudioBoardList(Clone)/Grid/0000000003/Title"));
			// Editing only the title must leave the icon at 4 and the notice at 1, and saving
			// closes the view page.
			Assert.Equal((4, 1), (post.Icon, post.Notice));
			Assert.Null(GameObject.Find("StudioBoardView(Clone)"));
		}
		finally
		{
			State.Boards.RemoveAll(b => b.Id > last);
		}
	}

	[Fact]
	public void RepliesPageByTheLastReplyAndSayWhenThereAreNone()
	{
		ToBoard("tester");
		int last = State.Replies.Max(r => r.Id);
		// Ten replies to post 2 are added with ids above the previous maximum, so the reply list
		// has a second page.
		State.Replies.AddRange(Enumerable.Range(1, 10).Select(i => new GameState.Reply { Id = last + i, Post = 2, User = 2, Msg = "More " + i, At = "1 19:00:00" }));
		try
		{
			OpenPost(1);
			Do("click StudioBoardView(Clone)/btnReply");
			// Post 1 has no replies, and its reply page is expected to show the please-reply
			// message in the Error label.
			Until(() => Text("StudioBoardReply(Clone)/Error") != "");
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_PLZ), Text("StudioBoardReply(Clone)/Error"));
			Do("click StudioBoardReply(Clone)/btnClose");

			Wait("StudioBoardList(Clone)/Grid/0000000000");
			OpenPost(2);
			Do("click StudioBoardView(Clone)/btnReply");
			Wait("StudioBoardReply(Clone)/Table/NextBar");
			Func<int> rows = () => GameObject.Find("StudioBoardReply(Clone)/Table").GetComponentsInChildren<StudioReplyBoardReplyitem>().Length;
			Assert.Equal(10, rows());
			// Reply rows are named by reply id, and the first page holds 10 rows without reply 2,
			// which appears with the next page, giving 12.
			Assert.Null(GameObject.Find("StudioBoardReply(Clone)/Table/0000000002"));
			Do("click StudioBoardReply(Clone)/Table/NextBar/Image Button");
			Until(() => rows() == 12);
			string row = "StudioBoardReply(Clone)/Table/0000000001/";
			Assert.Equal(("Tester", "Me!"), (Text(row + "Nick"), Text(row + "Content")));
			// Reply 1, Tester's own, offers edit; reply 2 offers only delete.
			Assert.NotNull(GameObject.Find(row + "btnEdit"));
			row = "StudioBoardReply(Clone)/Table/0000000002/";
			Assert.Null(GameObject.Find(row + "btnEdit"));
			Assert.NotNull(GameObject.Find(row + "btnDelete"));
		}
		finally
		{
			State.Replies.RemoveAll(r => r.Id > last);
		}
	}

	[Fact]
	public void ReplyWriteEditAndDeleteReturnToTheListWithTheChange()
	{
		ToBoard("tester");
		int last = State.Replies.Max(r => r.Id);
		// The new reply will take the next id, so its row name is known before it is written.
		string item = "StudioBoardReply(Clone)/Table/" + (last + 1).ToString("0000000000");
		try
		{
			OpenPost(2);
			Do("click StudioBoardView(Clone)/btnReply");
			Wait("StudioBoardReply(Clone)/Table/NextBar");
			// Leaving the write page by the Cancel button and by the Escape key must both return
			// to the reply list with the count still at 2.
			foreach (string leave in new[] { "click StudioBoardReplyWrite(Clone)/btnCancel", "key Escape" })
			{
				Do("click StudioBoardReply(Clone)/btnReplyWrite");
				Wait("StudioBoardReplyWrite(Clone)");
				Do(leave);
				Wait("StudioBoardReply(Clone)/Table/NextBar");
				Assert.Equal("2", Text("StudioBoardReply(Clone)/ReplyCount"));
			}
			Do("click StudioBoardReply(Clone)/btnReplyWrite");
			Wait("StudioBoardReplyWrite(Clone)");
			// One hundred characters trip the reply length limit, and one hundred backspaces then
			// clear the field before the real text is typed.
			Do("type StudioBoardReplyWrite(Clone)/Content " + new string('x', 100));
			Do("click StudioBoardReplyWrite(Clone)/btnSave");
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_LIMIT), PopupText());
			ClosePopup();
			Do("type StudioBoardReplyWrite(Clone)/Content " + new string('\b', 100) + "Nice idiot");
			Do("click StudioBoardReplyWrite(Clone)/btnSave");
			Until(() => GameObject.Find("Toast_02(Clone)") != null);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_WRITE), Text("Toast_02(Clone)/Content"));
			Wait(item);
			Assert.Equal("Nice ♡♡♡♡♡", Text(item + "/Content"));
			// Writing raises the shown reply count from 2 to 3 and masks "idiot" to five hearts.
			Assert.Equal("3", Text("StudioBoardReply(Clone)/ReplyCount"));

			Do("click " + item + "/btnEdit");
			Wait("StudioBoardReplyModify(Clone)");
			Do("type StudioBoardReplyModify(Clone)/Content !");
			Do("click StudioBoardReplyModify(Clone)/btnSave");
			Until(() => GameObject.Find("Toast_02(Clone)") != null);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_MODIFY), Text("Toast_02(Clone)/Content"));
			Wait(item);
			Assert.Equal("Nice ♡♡♡♡♡!", Text(item + "/Content"));

			Do("click " + item + "/btnDelete");
			Do("click Popup2Button(Clone)/Submit");
			Until(() => GameObject.Find("Toast_02(Clone)") != null);
			Assert.Equal(UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE), Text("Toast_02(Clone)/Content"));
			// The row check below runs only after the toast has closed.
			Until(() => GameObject.Find("Toast_02(Clone)") == null);
			Wait("StudioBoardReply(Clone)/Table/0000000001");
			Assert.Null(GameObject.Find(item));
			// The highest id back at last shows that the written reply was removed from State by
			// the delete.
			Assert.Equal(last, State.Replies.Max(r => r.Id));
		}
		finally
		{
			State.Replies.RemoveAll(r => r.Id > last);
		}
	}
}
