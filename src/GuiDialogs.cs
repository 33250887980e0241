/*
 * Runs a dialog "book" for the GUI: trees (menus) and panels open in turn around the selected
 * object. start() prepares all trees, panels and the chatroom and sets the book to Closed.
 * startDialog() then opens a home or car tree. Each frame, updateFrame() forwards to every tree,
 * panel and the chatroom and steps the book through Opening, Open, OpenClose, Closing and Closed.
 * updateInputs() raycasts pointer presses to tagged buttons, whose handlers shut the current tree
 * or panel and start the next through turnPage, startTree and startPanel. setBook and setPage
 * record each change in the state makers and in the public fields.
 */
using UnityEngine;

public class GuiDialogs : UnityEngine.MonoBehaviour {

    /// <summary>
    /// guiCamera casts the press rays in addInputs_onePointer; mainCamera is only touched by
    /// setCameraDetail.
    /// </summary>
    public Camera guiCamera;
    public Camera mainCamera;

    /// <summary>
    /// Copies of the last values passed to setBook and setPage.
    /// </summary>
    public DiaBook bookState;
    public DiaBookPage pageState;

    /// <summary>
    /// Both are read from this GameObject in start(); gc supplies the anchor objects for trees and
    /// panels.
    /// </summary>
    private GuiController gc;
    private GuiChatroom chatroom;

    public GuiTree treeHome = new GuiTree();
    public GuiTree treeResids = new GuiTree();
    public GuiTree treePerson = new GuiTree();
    public GuiTree treeCar = new GuiTree();

    public GuiPanel panelAbout = new GuiPanel();
    public GuiPanel panelProtect = new GuiPanel();
    public GuiPanel panelMaintain = new GuiPanel ();
    public GuiPanel panelItems = new GuiPanel ();
    public GuiPanel panelStats = new GuiPanel ();

    // state makers:
    public StateMaker<DiaBook> book = new StateMaker<DiaBook> ();
    public StateMaker<DiaBookPage> page = new StateMaker<DiaBookPage> ();

    /// <summary>
    /// Lowercase, so Unity does not call it on its own; it must run before the other public
    /// methods, since they use gc, chatroom and the initialised trees and panels.
    /// </summary>
    public void start()
    {
        gc = GetComponent<GuiController> ();
        chatroom = GetComponent<GuiChatroom> ();

        treeHome.init (this, "TreeHome", TreeType.Home);
        treeResids.init (this, "TreeResids", TreeType.Resids);
        treePerson.init (this, "TreePerson", TreeType.Person);
        treeCar.init (this, "TreeCar", TreeType.Car);

        panelAbout.init (this, "PanelAbout", PanelType.About);
        panelProtect.init (this, "PanelProtect", PanelType.Protect);
        panelMaintain.init (this, "PanelMaintain", PanelType.Maintain);
        panelItems.init (this, "PanelItems", PanelType.Item);
        panelStats.init (this, "PanelStats", PanelType.Stats);

        chatroom.init ();

        // Closed makes updateFrame and updateInputs return at once until startDialog opens the
        // book.
        setBook (DiaBook.Closed);
        setPage (DiaBookPage.None);

    }

    public void startDialog(ObjectType ot, GameObject go)
    {
        // Every tree and panel gets activate(0) before the new tree starts.
        treeHome.activate (0);
        treeResids.activate (0);
        treePerson.activate (0);

        treeCar.activate (0);

        panelAbout.activate (0);
        panelProtect.activate (0);
        panelMaintain.activate (0);
        panelItems.activate (0);
        panelStats.activate (0);

        // Only Home and Car open the book; any other ObjectType runs the reset above but leaves
        // book and page as they were.
        if (ot == ObjectType.Home) { HomesMaster.getCurrentHome ().startup (); treeHome.startup (go, ObjectType.Home); setBook (DiaBook.Opening); setPage (DiaBookPage.HomeTree); }
        if (ot == ObjectType.Car) { Debug.Log ("gd: startDialog() ot = car"); treeCar.startup (go, ObjectType.Car); setBook (DiaBook.Opening); setPage (DiaBookPage.CarTree); }
    }

    public void updateFrame()
    {
        if (book.state == DiaBook.Closed) { return; }

        // updateValues runs first so the stateC checks below see this frame's values.
        book.updateValues ();
        page.method ();

        treeHome.updateFrame ();
        treeResids.updateFrame ();
        treePerson.updateFrame ();
        treeCar.updateFrame ();

        panelAbout.updateFrame ();
        panelProtect.updateFrame ();
        panelMaintain.updateFrame ();
        panelItems.updateFrame ();
        panelStats.updateFrame ();

        chatroom.updateFrame ();

        // The first frame that sees Opening sets Open.
        if (book.stateC == DiaBook.Opening) { setBook (DiaBook.Open); }
        if (book.stateC == DiaBook.Open) { }
        // TreeScene buttons set OpenClose; this shuts every tree and panel once, then waits in
        // Closing. The chatroom is not shut here.
        if (book.stateC == DiaBook.OpenClose) {
            treeHome.shutdown ();
            treeResids.shutdown ();
            treePerson.shutdown ();
            treeCar.shutdown ();

            panelAbout.shutdown ();
            panelProtect.shutdown ();
            panelMaintain.shutdown ();
            panelItems.shutdown ();
            panelStats.shutdown ();

            setBook (DiaBook.Closing);
        }
        if (book.stateC == DiaBook.Closing) {
            // Closed is set only after allPagesClosed reports no activity.
            if (allPagesClosed ()) { setBook (DiaBook.Closed); }
        }
    }

    /// <summary>
    /// Only treeHome and treeCar activity is summed; for example, home 0 and car 0 give true
    /// whatever the other trees and panels report.
    /// </summary>
    bool allPagesClosed()
    {
        int activity = 0;
        activity += treeHome.activity;
        activity += treeCar.activity;
        
        return (activity == 0);
    }

    /// <summary>
    /// This method and each page method below have empty bodies.
    /// </summary>
    public void pageNone()
    {

    }

    public void pageHomeTree()
    {

    }

    public void pageHomeAbout()
    {

    }

    public void pageHomeProtect()
    {

    }

    public void pageHomeMaintain()
    {

    }

    public void pageResidsTree()
    {

    }

    public void pagePersonTree()
    {
 
    }

    public void pagePersonAbout()
    {

    }

    public void pagePersonTalk()
    {

    }

    public void pagePersonWishes()
    {

    }

    public void pagePersonGive()
    {
    }

    public void pageCarTree()
    {

    }

    public void updateInputs()
    {
        if (book.state == DiaBook.Closed) { return; }

        // Either mouse or touch input is read, never both.
        bool touches = Game.Controls.touchSupport;

        if (!touches)
        {
            bool down = Input.GetMouseButtonDown(0);
            bool hold = Input.GetMouseButton(0);
            Vector3 spos = Input.mousePosition;

            addInputs_onePointer(down, hold, spos);
        }

        if (touches)
        {
            // At most two touches count; with three fingers down, only touches 0 and 1 are passed
            // on, each as its own pointer.
            int touchCount = Mathf.Clamp(Input.touchCount, 0, 2);
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.touches[i];

                // Only Began counts as down, so a press acts once and not on every held frame.
                bool down = (touch.phase == TouchPhase.Began);
                bool hold = (touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary);
                Vector3 spos = touch.position;

                addInputs_onePointer(down, hold, spos);
            }
        }
    }

    /// <summary>
    /// 1 sets the far clip to 400 and 2 sets it to 50; any other value leaves it unchanged.
    /// </summary>
    void setCameraDetail(int normalReduced)
    {
        if (normalReduced == 1) { mainCamera.farClipPlane = 400; }
        if (normalReduced == 2) { mainCamera.farClipPlane = 50; }
    }

    void addInputs_onePointer(bool down, bool hold, Vector3 spos)
    {
        if (down)
        {
            RaycastHit hit;
            // Only colliders within 2.0 units of the gui camera along the ray can be hit.
            bool hitSomething = Physics.Raycast(guiCamera.ScreenPointToRay(spos), out hit, 2.0f);
            Collider col = hit.collider;

            if (hitSomething)
            {
                // ButtonInfo, and other fields:
                ButtonInfo bin = col.gameObject.GetComponent<ButtonInfo>();

                // this hit a TreeHome thing:
                if (col.CompareTag("TreeHomeButton")) { onTreeHomeButton(bin); }

                // this hit a TreeResids thing:
                if (col.CompareTag("TreeResidsButton")) { onTreeResidsButton(bin); }

                // this hit a TreePerson thing:
                if (col.CompareTag("TreePersonButton")) { onTreePersonButton(bin); }

                // this hit a TreeCar thing:
                if (col.CompareTag("TreeCarButton")) { onTreeCarButton(bin); }

                // this hit a PanelAbout thing:
                if (col.CompareTag("PanelAboutButton")) { onPanelAboutButton(bin); }

                // this hit a PanelProtect thing:
                if (col.CompareTag("PanelProtectButton")) { onPanelProtectButton(bin); }

                // this hit a PanelMaintain thing:
                if (col.CompareTag("PanelMaintainButton")) { onPanelMaintainButton(bin); }

                // this hit a PanelStats thing:
                if (col.CompareTag("PanelStatsButton")) { onPanelStatsButton(bin); }

                // this hit a Bubble thing:
                if (col.CompareTag("BubblesButton")) { onBubblesButton(bin); }
            }
        }
    }

    void onTreeHomeButton(ButtonInfo bi)
    {
        ButtonType bt = bi.type;

        // Clears the page and starts closing the whole book.
        if (bt == ButtonType.TreeScene) { setPage(DiaBookPage.None); setBook(DiaBook.OpenClose); }

        if (bt == ButtonType.TreeAbout) { turnPage(treeHome, PanelType.About, DiaBookPage.HomeAbout); }
        if (bt == ButtonType.TreeProtect) { turnPage(treeHome, PanelType.Protect, DiaBookPage.HomeProtect); }
        if (bt == ButtonType.TreeMaintain) { turnPage(treeHome, PanelType.Maintain, DiaBookPage.HomeMaintain); }

        if (bt == ButtonType.TreeResidents) { turnPage(treeHome, TreeType.Resids, DiaBookPage.ResidsTree); }
    }

    void onTreeResidsButton(ButtonInfo bin)
    {
        ButtonType bt = bin.type;

        if (bt == ButtonType.TreeHome) { turnPage(treeResids, TreeType.Home, DiaBookPage.HomeTree); }
        if (bt == ButtonType.TreePerson) {
            // Button ids start at 1, so id 1 selects person 0.
            treeResids.selectPerson(bin.id - 1);
            turnPage(treeResids, TreeType.Person, DiaBookPage.PersonTree);
        }

    }

    void onTreePersonButton(ButtonInfo bin)
    {
        ButtonType bt = bin.type;

        if (bt == ButtonType.TreeResidents) { turnPage(treePerson, TreeType.Resids, DiaBookPage.ResidsTree); }
        if (bt == ButtonType.TreeAbout) { turnPage(treePerson, PanelType.About, DiaBookPage.PersonAbout); }
        // Talk hides the person tree and hands over to the chatroom instead of a panel.
        if (bt == ButtonType.TreeTalk) { treePerson.shutdown(); startChat(DiaBookPage.PersonTalk); }
        if (bt == ButtonType.TreeWishes) { treePerson.shutdown(); startPanel(TreeType.Person, PanelType.Item, DiaBookPage.PersonWishes); }
        if (bt == ButtonType.TreeGive) { }

    }

    void onTreeCarButton(ButtonInfo bi)
    {
        ButtonType bt = bi.type;

        Debug.Log ("onTreeCarButton() button pressed: " + bt);

        if (bt == ButtonType.TreeScene) { setPage(DiaBookPage.None); setBook(DiaBook.OpenClose); }

        if (bt == ButtonType.TreeStats) { turnPage(treeCar, PanelType.Stats, DiaBookPage.CarStats); }
        if (bt == ButtonType.TreeInventory) { turnPage(treeCar, PanelType.Inventory, DiaBookPage.CarInventory); }
        if (bt == ButtonType.TreeMissions) { turnPage(treeCar, PanelType.Missions, DiaBookPage.CarMissions); }
    }

    void onBubblesButton(ButtonInfo bin)
    {
        ButtonType bt = bin.type;

        if (bt == ButtonType.BubbleSpeakerArea) { }
        if (bt == ButtonType.BubbleBrowserPrev) { chatroom.setBrowse(-1); }
        // After a step forward, a finished chat returns to the person tree.
        if (bt == ButtonType.BubbleBrowserNext) { chatroom.setBrowse(1); if (chatroom.flow.state == ChatFlow.ChatEnd) { startTree(TreeType.Person, DiaBookPage.PersonTree); } }

        // Choosing an answer also advances the chat by one step.
        if (bt == ButtonType.BubbleOptionsAnswer) { chatroom.selectOption(bin.id); chatroom.setBrowse(1); }
    }

    void onPanelAboutButton(ButtonInfo bin)
    {
        ButtonType bt = bin.type;           
 
        if (bt == ButtonType.PaneBack)
        {
            // The page that opened About decides where Back goes; on any other page Back does
            // nothing.
            if (page.state == DiaBookPage.HomeAbout) { turnPage(panelAbout, TreeType.Home, DiaBookPage.HomeTree); }
            if (page.state == DiaBookPage.PersonAbout) { turnPage(panelAbout, TreeType.Person, DiaBookPage.PersonTree); }
        }
    }

    void onPanelProtectButton(ButtonInfo bin)
    {
        onPanelPropertyButton(bin.type, panelProtect);
    }

    void onPanelMaintainButton(ButtonInfo bin)
    {
        onPanelPropertyButton(bin.type, panelMaintain);
    }

    /// <summary>
    /// Protect and Maintain share these rules and always return to the home tree.
    /// </summary>
    void onPanelPropertyButton(ButtonType bt, GuiPanel panel)
    {
        if (bt == ButtonType.PaneClose) { turnPage(panel, TreeType.Home, DiaBookPage.HomeTree); }
        if (bt == ButtonType.PanePrev) { panel.selectLevel(-1); }
        if (bt == ButtonType.PaneNext) { panel.selectLevel(1); }
        if (bt == ButtonType.PaneGet)
        {
            // Get closes the panel only once a level is held; otherwise it accepts the selected
            // level and the panel stays open.
            if (panel.gotLevel()) { turnPage(panel, TreeType.Home, DiaBookPage.HomeTree); }
            else { panel.acceptLevel(); }
        }
    }

    void onPanelStatsButton(ButtonInfo bin)
    {
        ButtonType bt = bin.type;

        if (bt == ButtonType.PaneClose) { turnPage(panelStats, TreeType.Car, DiaBookPage.CarTree); }
    }

    /// <summary>
    /// The panel is started with the closing tree's own type as its owner.
    /// </summary>
    void turnPage(GuiTree tree, PanelType ptype, DiaBookPage bpage)
    {
        // In each overload the source shuts before the target starts.
        tree.shutdown();
        startPanel(tree.type, ptype, bpage);
    }

    void turnPage(GuiTree tree, TreeType ttype, DiaBookPage bpage)
    {
        tree.shutdown();
        startTree(ttype, bpage);
    }

    void turnPage(GuiPanel panel, TreeType ttype, DiaBookPage bpage)
    {
        panel.shutdown();
        startTree(ttype, bpage);
    }

    void startTree(TreeType tt, DiaBookPage bp)
    {
        // Trees anchor on gc.iconObjectGo, panels on gc.iconCenter.
        GameObject go = gc.iconObjectGo;

        if (tt == TreeType.Home) { treeHome.startup(go, ObjectType.Home); setPage(bp); }
        if (tt == TreeType.Resids) { treeResids.startup(go, ObjectType.Home); setPage(bp); }
        // Resids and Person trees are started with ObjectType.Home, like the home tree.
        if (tt == TreeType.Person) { treePerson.startup(go, ObjectType.Home); setPage(bp); }

        if (tt == TreeType.Car) { treeCar.startup(go, ObjectType.Car); setPage(bp); }
    }

    /// <summary>
    /// Panels anchor on gc.iconCenter. Only About, Protect, Maintain, Item and Stats are handled;
    /// Inventory and Missions requests start the shut tree again and keep the old page.
    /// </summary>
    void startPanel(TreeType tt, PanelType pt, DiaBookPage bp)
    {
        GameObject go = gc.iconCenter;
        Debug.Log ("startPanel() tt = " + tt + " pt = " + pt + " bp = " + bp);

        if (pt == PanelType.About) { panelAbout.startup(go, tt); setPage(bp); }

        if (pt == PanelType.Protect) { panelProtect.startup(go, tt); setPage(bp); }
        if (pt == PanelType.Maintain) { panelMaintain.startup(go, tt); setPage(bp); }
        if (pt == PanelType.Item) { panelItems.startup(go, tt); setPage(bp); }

        if (pt == PanelType.Stats) { panelStats.startup(go, tt); setPage(bp); }
        // The single | evaluates both comparisons; the result is the same as with ||.
        if (pt == PanelType.Inventory | pt == PanelType.Missions) { startTree(tt, page.state); }
    }

    void startChat(DiaBookPage bp)
    {
        // The page is set before the chat starts.
        setPage(bp);
        chatroom.startChat ();
    }

    /// <summary>
    /// setPage also passes this dialog to the state maker.
    /// </summary>
    void setPage(DiaBookPage bp) { page.setState(bp, this); pageState = bp; }
    void setBook(DiaBook db) { book.setState(db); bookState = db; }
}
