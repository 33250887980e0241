/*
 * Taps through the home tree, the residents and person trees, the chat and the car tree, reading
 * shown texts and flow states to check what each tap opens or changes. DialogTests plays all of
 * this in a fresh scene. DialogRuleTests builds a home or a person directly to check cost-string
 * parsing, level stepping and leap costs, chat page links, StateMaker flags and timeout, and tween
 * arrival. Most taps are followed by up to 200 frames so the blooms and panel moves can finish
 * before anything is read.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class DialogTests
{
	/// <summary>
	/// The dialog component lives on the Game object.
	/// </summary>
	static GuiDialogs Dialogs(Play p) { return p.Get<GuiDialogs>("Game"); }

	/// <summary>Double-taps the first home and opens its tree from the object icon.</summary>
	static Play HomeTree()
	{
		Play p = new Play();
		// The 30 frames between the double tap and the icon tap let the home selection settle; the
		// last 150 let the tree bloom.
		p.Do("frames 30", "tap Homes/Home1", "tap Homes/Home1", "frames 30", "tap Dashboard/IconObject", "frames 150");
		return p;
	}

	[Fact]
	public void DoubleTapsSelectAHomeOrOnEmptyGroundTheCar()
	{
		Play p = new Play();
		p.Do("frames 30", "tap Homes/Home1", "tap Homes/Home1");
		// After a double tap on the home, the object icon shows the home sprite.
		Assert.Equal("ObjectHome", p.Get<SpriteRenderer>("Dashboard/IconObject/Sprite").sprite.name);
		Assert.Equal(ObjectType.Home, ObjectMaster.oi.type);
		// A double touch at screen point 640,700 lands on empty ground and switches the object
		// icon back to the car. Each touch is lifted a frame later so the two touches count as
		// separate taps.
		p.Do("frames 30", "touch 640 700", "frames 1", "lift", "frames 1", "touch 640 700", "frames 1", "lift", "frames 1");
		Assert.Equal("ObjectCar", p.Get<SpriteRenderer>("Dashboard/IconObject/Sprite").sprite.name);
		p.Clean();
	}

	[Fact]
	public void HomeTreeBloomsAndItsPanelsShowAndChangeTheLevels()
	{
		Play p = HomeTree();
		GuiDialogs d = Dialogs(p);
		Assert.Equal(DiaBook.Open, d.book.state);
		Assert.Equal(TreeFlow.Bloomed, d.treeHome.flow.state);
		// The home tree is centred on the game-space origin.
		Assert.Equal(GameScene.G(0, 0), p.Find("Game/TreeHome/Center").transform.position);

		p.Do("tap Game/TreeHome/Nodes/Node1", "frames 200");
		Assert.Equal("The Yellow Cottage", p.Text("Game/PanelAbout/Head/Title"));
		Assert.Equal("A small home by the road,", p.Text("Game/PanelAbout/BodyLines/L1"));
		// Tapping the panel body closes the panel and brings the tree back to Bloomed.
		p.Do("tap Game/PanelAbout/Buttons/Body", "frames 200");
		Assert.Equal(TreeFlow.Bloomed, d.treeHome.flow.state);

		p.Do("tap Game/TreeHome/Nodes/Node2", "frames 200");
		Assert.Equal("Current level:", p.Text("Game/PanelProtect/BodyCaps/L1"));
		Assert.Equal("Basic", p.Text("Game/PanelProtect/BodyCaps/L2"));
		Assert.Equal("The Home is under basic shelter,", p.Text("Game/PanelProtect/BodyLines/L1"));
		// From Basic, one step right offers High for 70.
		p.Do("tap Game/PanelProtect/Buttons/Right", "frames 60");
		Assert.Equal("Upgrade to:", p.Text("Game/PanelProtect/BodyCaps/L1"));
		Assert.Equal("High", p.Text("Game/PanelProtect/BodyCaps/L2"));
		Assert.Equal("Pay 70", p.Text("Game/PanelProtect/Buttons/Get/Text"));
		Assert.True(p.Find("Game/PanelProtect/Icons/Star2").activeSelf);
		// Two steps left from High reach Community, which gives 50 back.
		p.Do("tap Game/PanelProtect/Buttons/Left", "tap Game/PanelProtect/Buttons/Left", "frames 60");
		Assert.Equal("Reduce to:", p.Text("Game/PanelProtect/BodyCaps/L1"));
		Assert.Equal("Get 50", p.Text("Game/PanelProtect/Buttons/Get/Text"));
		// Get applies the selected level: the home drops to level 0 and the score gains 50.
		p.Do("tap Game/PanelProtect/Buttons/Get", "frames 60");
		Assert.Equal("Current level:", p.Text("Game/PanelProtect/BodyCaps/L1"));
		Assert.Equal("Community", p.Text("Game/PanelProtect/BodyCaps/L2"));
		Assert.Equal(0, p.Get<HomeController>("Homes/Home1").protectLevel);
		Assert.Equal(50f, Scoring.score.value);
		p.Do("tap Game/PanelProtect/Buttons/Cross", "frames 200");

		p.Do("tap Game/TreeHome/Nodes/Node3", "frames 200");
		Assert.Equal("50%", p.Text("Game/PanelMaintain/BodyCaps/L3"));
		// 50% maintenance stepped up to 75% costs 75; paying it takes the score from 50 to −25.
		p.Do("tap Game/PanelMaintain/Buttons/Right", "frames 60");
		Assert.Equal("75%", p.Text("Game/PanelMaintain/BodyCaps/L3"));
		Assert.Equal("Pay 75", p.Text("Game/PanelMaintain/Buttons/Get/Text"));
		p.Do("tap Game/PanelMaintain/Buttons/Get", "frames 60");
		Assert.Equal(75, p.Get<HomeController>("Homes/Home1").maintainPercent);
		Assert.Equal(-25f, Scoring.score.value);
		p.Do("tap Game/PanelMaintain/Buttons/Cross", "frames 200");

		float z = p.Car("MiniYellow").transform.position.z;
		// A car switch tapped while the home tree is open leaves car 1 selected.
		p.Do("hold UpArrow", "tap Dashboard/Keys/IconN", "frames 30", "release UpArrow");
		Assert.Equal(1, p.Cars.selected.id);
		// Node0 closes the book and hides the tree.
		p.Do("tap Game/TreeHome/Nodes/Node0", "frames 200");
		Assert.Equal(DiaBook.Closed, d.book.state);
		Assert.False(p.Find("Game/TreeHome").activeSelf);
		p.Clean();
	}

	[Fact]
	public void ADialogOpenedAgainIsNotClosedByTheLastOnesCloseRequest()
	{
		Play p = HomeTree();
		// The tree is closed and then reopened through the object icon. Opening About then shows
		// the panel, and the page is still HomeAbout, so the earlier close request does not reach
		// the new dialog.
		p.Do("tap Game/TreeHome/Nodes/Node0", "frames 200", "tap Dashboard/IconObject", "frames 200", "tap Game/TreeHome/Nodes/Node1", "frames 200");
		Assert.True(p.Find("Game/PanelAbout").activeSelf);
		Assert.Equal(DiaBookPage.HomeAbout, Dialogs(p).page.state);
		p.Clean();
	}

	[Fact]
	public void ResidentsFanOutAndAPersonShowsNameFaceAndAbout()
	{
		Play p = HomeTree();
		p.Do("tap Game/TreeHome/Nodes/Node4", "frames 200");
		// This home has three residents: nodes 1 to 3 are filled and node 4 is hidden.
		Assert.Equal("Mick", p.Text("Game/TreeResids/Nodes/Node1/Text/Line1"));
		Assert.Equal("Smith", p.Text("Game/TreeResids/Nodes/Node3/Text/Line2"));
		Assert.False(p.Find("Game/TreeResids/Nodes/Node4").activeSelf);
		p.Do("tap Game/TreeResids/Nodes/Node2", "frames 200");
		// Node2 holds the second resident; her tree shows her first name and her face sprite.
		Assert.Equal("Anna", p.Text("Game/TreePerson/Center/Text/Line1"));
		Assert.Equal("AnnaBakerFace", p.Get<SpriteRenderer>("Game/TreePerson/Center/Icon").sprite.name);
		p.Do("tap Game/TreePerson/Nodes/Node1", "frames 200");
		Assert.Equal("Anna Baker", p.Text("Game/PanelAbout/Head/Title"));
		Assert.Equal("Anna lives in the village", p.Text("Game/PanelAbout/BodyLines/L1"));
		p.Do("tap Game/PanelAbout/Buttons/Body", "frames 200");
		Assert.Equal(TreeFlow.Bloomed, Dialogs(p).treePerson.flow.state);
		// Node0 steps back one tree at a time, first to the residents tree and then to the home
		// tree.
		p.Do("tap Game/TreePerson/Nodes/Node0", "frames 200", "tap Game/TreeResids/Nodes/Node0", "frames 200");
		Assert.Equal(DiaBookPage.HomeTree, Dialogs(p).page.state);
		Assert.Equal(TreeFlow.Bloomed, Dialogs(p).treeHome.flow.state);

		// A home with more residents than the tree has nodes shows as many as fit.
		HomeController home = p.Get<HomeController>("Homes/Home1");
		// Six entries, with the first three repeated.
		home.persons = new PersonController[] { home.persons[0], home.persons[1], home.persons[2], home.persons[0], home.persons[1], home.persons[2] };
		p.Do("tap Game/TreeHome/Nodes/Node4", "frames 200");
		Assert.Equal(TreeFlow.Bloomed, Dialogs(p).treeResids.flow.state);
		// Node4 gets the fourth entry, which is persons[0] again, hence Mick.
		Assert.Equal("Mick", p.Text("Game/TreeResids/Nodes/Node4/Text/Line1"));
		p.Clean();
	}

	[Fact]
	public void MickDriverTellsHisStoryAsksAndHearsTheAnswer()
	{
		Play p = HomeTree();
		// Node2 of Mick's tree opens the chat; 20 frames in, the first line is only partly typed.
		p.Do("tap Game/TreeHome/Nodes/Node4", "frames 200", "tap Game/TreeResids/Nodes/Node1", "frames 200", "tap Game/TreePerson/Nodes/Node2", "frames 20");
		TextMesh l1 = p.Get<TextMesh>("Game/Chat/Speaker/Lines/l1");
		Assert.True(l1.text.Length > 0 && l1.text.Length < "Hya Buddy, I'm Mick Driver".Length);
		p.Frames(100);
		Assert.Equal("Hya Buddy, I'm Mick Driver", l1.text);
		// Right moves to the next page and Left goes back; two quick Rights move on two pages.
		p.Do("tap Game/Chat/Browser/Right", "frames 100");
		Assert.Equal("I hope you are sitting comfortable -", l1.text);
		p.Do("tap Game/Chat/Browser/Left", "frames 100");
		Assert.Equal("Hya Buddy, I'm Mick Driver", l1.text);
		p.Do("tap Game/Chat/Browser/Right", "tap Game/Chat/Browser/Right", "frames 100");
		Assert.Equal("Sorry Pal, I've been such an awful host!", l1.text);
		p.Do("tap Game/Chat/Browser/Right", "frames 10");
		// The page after "Sorry Pal" is a question offering answer buttons.
		Assert.Equal("Yes.", p.Text("Game/Chat/Options/Buttons/Option1/Text"));
		Assert.Equal("Sorry I need to go... repair bicycle.", p.Text("Game/Chat/Options/Buttons/Option4/Text"));
		// Choosing an answer shows its text and hides the options.
		p.Do("tap Game/Chat/Options/Buttons/Option3", "frames 10");
		Assert.Equal("Thanks a lot", p.Text("Game/Chat/Answer/Line/l1"));
		Assert.False(p.Find("Game/Chat/Options").activeSelf);
		p.Do("tap Game/Chat/Browser/Right", "frames 100");
		Assert.Equal("Dude I like your attitude ;) ..Enjoy!", l1.text);
		// Two more pages end the chat: its flow is disabled and the speaker is hidden. After 200
		// frames the person tree has bloomed again.
		p.Do("tap Game/Chat/Browser/Right", "frames 100", "tap Game/Chat/Browser/Right", "frames 10");
		Assert.Equal(ChatFlow.Disabled, p.Get<GuiChatroom>("Game").flow.state);
		Assert.False(p.Find("Game/Chat/Speaker").activeSelf);
		p.Do("frames 200");
		Assert.Equal(DiaBookPage.PersonTree, Dialogs(p).page.state);
		Assert.Equal(TreeFlow.Bloomed, Dialogs(p).treePerson.flow.state);

		// The scene has no Wishes node; its button opens the items panel.
		ButtonInfo wishes = new GameObject("Wishes").AddComponent<ButtonInfo>();
		wishes.type = ButtonType.TreeWishes;
		// The node's message is sent by hand with a TreeWishes button, which opens the items
		// panel.
		p.Find("Game").SendMessage("onTreePersonButton", wishes);
		p.Frames(200);
		Assert.Equal(PanelFlow.Ready, Dialogs(p).panelItems.flow.state);
		Assert.True(p.Find("Game/PanelItems").activeSelf);
		p.Clean();
	}

	[Fact]
	public void CarStatisticsShowRangeLoadAndCondition()
	{
		Play p = new Play();
		// A full tank makes the range read its maximum.
		p.Car("MiniYellow").tank.fuel.level = 1f;
		GuiDialogs d = Dialogs(p);
		// The car dialog is opened directly, anchored on the object icon, without any taps.
		d.startDialog(ObjectType.Car, p.Find("Dashboard/IconObject"));
		p.Frames(150);
		Assert.Equal(TreeFlow.Bloomed, d.treeCar.flow.state);
		p.Do("tap Game/TreeCar/Nodes/Node1", "frames 200");
		Assert.Equal("- Car Statistics -", p.Text("Game/PanelStats/Head/Title"));
		// Range, load and condition each come out as "current / maximum" or as a plain number.
		Assert.Equal("15000 / 15000 ft.", p.Text("Game/PanelStats/Body/Range/L2"));
		Assert.Equal("0 / 8 lbs", p.Text("Game/PanelStats/Body/Load/L2"));
		Assert.Equal("100", p.Text("Game/PanelStats/Body/Condition/L2"));
		p.Do("tap Game/PanelStats/Buttons/Cross", "frames 200");
		Assert.Equal(DiaBookPage.CarTree, d.page.state);
		Assert.Equal(TreeFlow.Bloomed, d.treeCar.flow.state);
		// Inventory has no panel: the car tree comes back.
		p.Do("tap Game/TreeCar/Nodes/Node2", "frames 200");
		Assert.Equal(DiaBookPage.CarTree, d.page.state);
		Assert.Equal(TreeFlow.Bloomed, d.treeCar.flow.state);
		p.Do("tap Game/TreeCar/Nodes/Node0", "frames 200");
		Assert.Equal(DiaBook.Closed, d.book.state);
		p.Clean();
	}
}

public class DialogRuleTests
{
	/// <summary>
	/// Builds a bare home from cost strings of the form "price,percent,scale"; the protection
	/// strings carry 0 in the middle field. init parses them into the protection and maintenance
	/// levels.
	/// </summary>
	static HomeController Home()
	{
		Player.NewScene();
		HomeController hc = new GameObject("Home").AddComponent<HomeController>();
		hc.protectCosts = new string[] { "0,0,1", "50,0,1", "120,0,1.2", "200,0,1.5" };
		hc.maintainCosts = new string[] { "0,25,1", "40,50,1", "90,75,1.2", "150,100,1.5" };
		hc.init();
		return hc;
	}

	[Fact]
	public void ProtectionSelectsWithinItsLevelsAndCostsTheLeap()
	{
		// The costs read the same on a device whose culture writes a decimal comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The invariant culture's number format is read-only, so it is cloned before the
		// separators are changed.
		CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ".";
		HomeController hc = Home();
		// The culture is restored right after init, so only the parsing runs under the decimal
		// comma; the assertions below run under the original culture.
		CultureInfo.CurrentCulture = culture;
		// "120" and "1.5" still parse as 120 and 1.5 under the comma culture.
		Assert.Equal(120f, hc.protect.levelInfo[2].price);
		Assert.Equal(1.5f, hc.protect.levelInfo[3].pscale);
		int level = 1;
		hc.protect.setLevel(ref level);
		// Starting from level 1, two steps up reach the top level 3, and a third step reports
		// false.
		Assert.True(hc.protect.selectLevel(1));
		Assert.True(hc.protect.selectLevel(1));
		Assert.False(hc.protect.selectLevel(1));
		// Going from level 1 (price 50) to level 3 (price 200) costs 200 − 50 = 150.
		Assert.Equal(150f, hc.getLevelLeapCosts(PanelType.Protect));
		hc.protect.applyLevel();
		Assert.Equal(3, hc.protectLevel);
		// Once the level is applied, the selection equals the current level and costs nothing.
		Assert.Equal(0f, hc.getLevelLeapCosts(PanelType.Protect));
		// Four steps down from 3 stop at 0, and leaving 200 for 0 comes out as −200.
		for (int i = 0; i < 4; i++) hc.protect.selectLevel(-1);
		Assert.Equal(0, hc.protect.select.level);
		Assert.Equal(-200f, hc.getLevelLeapCosts(PanelType.Protect));
		Assert.Equal("Community", hc.protect.getLevelName());
		// A panel type without levels costs 0.
		Assert.Equal(0f, hc.getLevelLeapCosts(PanelType.About));
	}

	[Fact]
	public void MaintenanceStepsBetweenNeighbourPercentsAndStepsDownToZeroFree()
	{
		HomeController hc = Home();
		// findLevel returns the first level whose percent is at least the value: 60 gives level 2
		// (75%), 25 gives 0, 100 gives 3, and anything over 100 gives −1.
		Assert.Equal(2, hc.maintain.select.findLevel(60));
		Assert.Equal(0, hc.maintain.select.findLevel(25));
		Assert.Equal(3, hc.maintain.select.findLevel(100));
		Assert.Equal(-1, hc.maintain.select.findLevel(110));
		int percent = 60;
		hc.maintain.setPercent(ref percent);
		// 60% lies between the neighbouring percents 50 and 75.
		hc.maintain.select.findNeighbours();
		Assert.Equal(50, hc.maintain.select.p1);
		Assert.Equal(75, hc.maintain.select.p2);
		Assert.True(hc.maintain.selectLevel(1));
		Assert.Equal(75, hc.maintain.select.percent);
		Assert.Equal(15, hc.maintain.getPosition());
		// The expected costs match the price difference from the level that 60% falls in (level 2,
		// price 90), plus the gap in percent: to 75% that is 0 + 15, to 100% it is 60 + 40, and to
		// 50% it is −50 − 10.
		Assert.Equal(0f + 15f, hc.getLevelLeapCosts(PanelType.Maintain));
		hc.maintain.selectLevel(1);
		Assert.Equal(100, hc.maintain.select.percent);
		Assert.Equal(60f + 40f, hc.getLevelLeapCosts(PanelType.Maintain));
		// No level lies above 100%.
		Assert.False(hc.maintain.selectLevel(1));
		hc.maintain.selectLevel(-1); hc.maintain.selectLevel(-1); hc.maintain.selectLevel(-1);
		Assert.Equal(50, hc.maintain.select.percent);
		Assert.Equal(-50f - 10f, hc.getLevelLeapCosts(PanelType.Maintain));
		hc.maintain.selectLevel(-1);
		Assert.Equal(25, hc.maintain.select.percent);
		// Stepping down to the lowest level, 25%, costs nothing.
		Assert.Equal(0f, hc.getLevelLeapCosts(PanelType.Maintain));
		hc.maintain.applyLevel();
		Assert.Equal(25, hc.maintainPercent);
		Assert.Equal("Barely", hc.maintain.getLevelName());
	}

	static ChatBook Mick()
	{
		Player.NewScene();
		PersonController pc = new GameObject("MickDriver").AddComponent<PersonController>();
		pc.name1 = "Mick"; pc.name2 = "Driver";
		// init fills pc.book; the test below reads five pages from it.
		pc.init();
		return pc.book;
	}

	[Fact]
	public void ChatPagesAreNumberedLinkedAndTyped()
	{
		ChatBook book = Mick();
		Assert.Equal(new int[] { 0, 1, 2, 3, 4 }, book.pages.ConvertAll(pg => pg.pid).ToArray());
		ChatPage p0 = book.pages[0], p2 = book.pages[2], p4 = book.pages[4];
		Assert.Equal(ChatPagePos.Top, p0.pos);
		Assert.Equal(ChatPagePos.Mid, p2.pos);
		Assert.Equal(ChatPagePos.End, p4.pos);
		// The first page opens the story and is not its end; the last page follows on and ends it.
		Assert.True(p0.isStoryFirst() && p0.isStoryNotEnd() && !p0.isStoryFollow());
		Assert.True(p4.isStoryFinal() && p4.isStoryFollow() && !p4.isStoryNotEnd());
		Assert.True(p2.isQuestion() && !p2.isStoryNotEnd());
		// On the question page each option links to its next page and carries an answer value, and
		// the page keeps a back link to page 1.
		Assert.Same(book.pages[3], p2.options[1].next);
		Assert.Equal(ChatAnswer.SorryNeedToGo, p2.options[3].answer);
		Assert.Same(book.pages[1], p2.prev);
		book.gotoPage(p2);
		Assert.Same(p2, book.getCurrentPage());
		// An answer value with no text gives "---".
		Assert.Equal("---", ChatMaster.getAnswerText((ChatAnswer)99));
	}

	[Fact]
	public void StateMakerFlagsReadOnceAndTimesOutStrictlyAfterTheDuration()
	{
		Player.NewScene();
		StateMaker<TreeFlow> sm = new StateMaker<TreeFlow>();
		sm.setState(TreeFlow.Start, 0.5f);
		sm.stateEnter = true;
		sm.stateLeave = true;
		// enters() and leaves() each return true once and then clear their flag.
		Assert.True(sm.enters()); Assert.False(sm.enters());
		Assert.True(sm.leaves()); Assert.False(sm.leaves());
		sm.updateValues();
		Assert.False(sm.timeout);
		Player.Frames(30);
		sm.updateValues();
		// updateValues leaves timeout false after 30 frames and sets it on the next frame.
		Assert.False(sm.timeout);
		Player.Frame();
		sm.updateValues();
		Assert.True(sm.timeout);
		Assert.Equal(TreeFlow.Start, sm.stateC);
		// setState does not change stateC straight away; the state it sets is not yet current.
		sm.setState(TreeFlow.Centering);
		Assert.Equal(TreeFlow.Start, sm.stateC);
	}

	[Fact]
	public void TweensReachTheirAimInEitherDirection()
	{
		PanelTween up = new PanelTween();
		up.set(0, 1, 2, true);
		// reached() turns true on the move that would pass the aim, and the value ends exactly on
		// the aim instead of beyond it.
		up.move(0.3f); Assert.False(up.reached());
		up.move(0.3f); Assert.True(up.reached()); Assert.Equal(1f, up.value);
		PanelTween down = new PanelTween();
		down.set(1, 0, 2, true);
		// The same holds going downward: one move that overshoots 0 stops at 0.
		down.move(0.6f); Assert.True(down.reached()); Assert.Equal(0f, down.value);

		BubbleTween b = new BubbleTween();
		b.set(1, -0.4f, 1, true);
		// From 1 to −0.4 is 1.4, more than the first move covers; the second reaches the aim,
		// switches on off and lands on −0.4.
		b.moveUntilReached(1f); Assert.True(b.on);
		b.moveUntilReached(1f); Assert.False(b.on); Assert.Equal(-0.4f, b.value);
	}
}
