/*
 * Animated radial menu made of a center node joined by lines to surrounding nodes. init binds it
 * to a named child of the GuiDialogs object and builds the nodes and lines. startup fills in texts
 * for the current home or person and puts the TreeFlow state at Start; updateFrame calls
 * flow.method() each frame. The flow methods here move through Start, Centering, Centered,
 * Blooming and Bloomed, then after shutdown sets fadeout, through Fading back to Disabled.
 * activity controls what is shown and animated.
 */
using System;
using UnityEngine;


[System.Serializable]
public class GuiTree {
    public Semaphore fadeout = new Semaphore();

    public TreeType type;
    public TreeNode center;
    public TreeNode[] nodes;
    public TreeLine[] lines;
    /// <summary>
    /// Number of nodes in use, counted from the start of nodes. Animation, activation and the
    /// closeness check touch only indices below it, and they index lines with the same i.
    /// </summary>
    public int nodeCount;
    /// <summary>
    /// 0 hides everything, 1 shows only the root and center, and 2 also shows nodes and lines.
    /// Animation runs while it is above 0.
    /// </summary>
    public int activity;
    private GuiDialogs gd;
    private GameObject startGo;

    private Transform root;
    public StateMaker<TreeFlow> flow = new StateMaker<TreeFlow>();

    ObjectType otype;
    HomeController hcon; PersonController pcon; AutoController acon;

    /// <summary>
    /// init must have run first, because customize and the tweens use gd, center and nodes.
    /// Clearing fadeout keeps an earlier shutdown from fading the new tree.
    /// </summary>
    public void startup(GameObject go, ObjectType ot) {
        startGo = go;
        activity = 0;
        fadeout.clear();
        customize(ot, type);
        flow.setState(TreeFlow.Start, this);
    }

    

    /// <summary>
    /// Only the Home object type changes anything, and only for Person or Resids trees. Other
    /// combinations leave the texts as init built them.
    /// </summary>
    private void customize(ObjectType ot, TreeType tt) {
        otype = ot;
        hcon = HomesMaster.getCurrentHome();
        pcon = PersonsMaster.getCurrentPerson();
        acon = CarsMaster.getCurrentAuto();
        if (otype == ObjectType.Home) {
            // customize Center...
            if (tt == TreeType.Person) {
                Debug.Log("GuiTree.customize() ObjectType.Home, TreeType.Person..");
                center.text.lines[0].setText(pcon.name1);
                center.text.lines[1].setText(pcon.name2);
                center.view.iconRen.sprite = pcon.faceSprite;
            }
            // customize Nodes...
            if (tt == TreeType.Resids) {
                Debug.Log("GuiTree.customize() ObjectType.Home, TreeType.Resids..");
                int ixx = 1, rests = hcon.persons.Length;
                // Each of the rests − 1 gaps is 36 + 4·(8 − rests) degrees, so fewer residents
                // spread wider. Example: 3 residents give 2 gaps of 56°, a total of 112°, with 56°
                // steps. A single resident gives 0 and a step of 0.
                float fanDeg = (rests - 1) * (36f + 4f * (8 - rests));
                float fansegDeg = rests > 1 ? fanDeg / (rests - 1) : 0;
                Vector3 vCenter = screenCenter();
                // The fan starts half the total angle to one side of up, and each resident turns
                // it by −fansegDeg, so the positions are symmetric about up. For 112° the
                // residents sit at +56°, 0° and −56°.
                Vector3 fanVec = Quaternion.Euler(0f, 0f, fanDeg * 0.5f) * Vector3.up;
                // Node 0 is skipped by the fan, so residents take nodes 1 and up; residents beyond
                // nodes - 1 are not shown.
                nodeCount = Mathf.Min(nodes.Length, rests + 1);
                for (int i = 0; i < nodes.Length; i++) nodes[i].go.SetActive(i < nodeCount);
                for (int i = 0; i < nodeCount - 1; i++) {
                    // Home positions lie 2.4 from the screen center along the fan direction. ixx
                    // and i + 1 advance together, so resident i goes to node i + 1.
                    nodes[ixx++].move.posHome = vCenter + fanVec * 2.4f;
                    fanVec = Quaternion.Euler(0f, 0f, -fansegDeg) * fanVec;
                    nodes[i + 1].text.lines[0].setText(hcon.persons[i].name1);
                    nodes[i + 1].text.lines[1].setText(hcon.persons[i].name2);
                }
            }
        }
        if (otype == ObjectType.Car) {
            Debug.Log("GuiTree.customize() ObjectType.Car (todo)...");
        }
    }

    /// <summary>
    /// pid indexes hcon.persons as captured by the last customize, not a node index.
    /// </summary>
    public void selectPerson(int pid) {
        PersonController pc = hcon.persons[pid];
        PersonsMaster.setCurrentPerson(pc);
    }

    public void shutdown() {
        fadeout.set();
    }

    public void updateFrame() {
        flow.method();
        if (activity > 0) {
            center.animate();
            // Line i joins the center to node i.
            for (int i = 0; i < nodeCount; i++) {
                nodes[i].animate();
                lines[i].animate();
            }
        }
    }

    public GameObject getNodeGo(int i) {
        return nodes[i].go;
    }

    public void flowDisabled() {
        //empty
    }

    public void flowStart() {
        // The center flies from the start object to the screen center while fading from 0 to 1.
        // Its launch direction is turned −4°, and its initial speed is 4 × 2 = 8.
        center.setTween(startGo.transform.position, screenCenter(), -4f, 4f, 2f, 0f, 1f); 
        activate(1);
        flow.setState(TreeFlow.Centering, this); 
    }

    public void flowCentering() {
        if (center.move.isClose) 
            flow.setState(TreeFlow.Centered, this); 
    }

    public void flowCentered() {
        // Nodes leave from the center's current position with their velocity turned 35° off the
        // direct path, which curves the bloom.
        for (int i = 0; i < nodeCount; i++)
            nodes[i].setTween(center.move.pos, nodes[i].move.posHome, 35f, 2.5f, 1f, 0f, 1f);
        activate(2);
        flow.setState(TreeFlow.Blooming, this); 
    }

    public void flowBlooming() {
        if (nodesAreClose()) 
            flow.setState(TreeFlow.Bloomed, this); 
    }

    public void flowBloomed() {
        // Fading only begins once blooming has finished; a shutdown request made since startup
        // stays pending in the semaphore until then.
        if (fadeout.use()) {
            // The center's tween has equal ends and zero speed, so it counts as reached at once
            // and only fades from 1 to 0. The nodes are pulled back into the center while fading.
            center.setTween(center.move.pos, center.move.pos, 0f, 0f, 1f, 1f, 0f);
            for (int i = 0; i < nodeCount; i++)
                nodes[i].setTween(nodes[i].move.pos, center.move.pos, 0f, 1f, 1f, 1f, 0f);
            flow.setState(TreeFlow.Fading, this);
        }
    }

    public void flowFading() {
        // Only the nodes are checked, since the center reached its target when the fade began.
        if (nodesAreClose()) {
            activate(0);
            flow.setState(TreeFlow.Disabled, this);
        }
    }

    /// <summary>
    /// True when every node in use has come within 0.5 of its target. With nodeCount 0 it is true
    /// at once.
    /// </summary>
    private bool nodesAreClose() {
        bool ret = true;
        for (int i = 0; i < nodeCount; i++)
            ret = ret & nodes[i].move.isClose;
        return ret;
    }

    /// <summary>
    /// Takes the screen center through the main camera's viewport into the GUI camera's world at
    /// distance 1. The tree therefore centers where the main view's center appears.
    /// </summary>
    private Vector3 screenCenter() {
        Vector3 v = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        Vector3 r = gd.mainCamera.ScreenToViewportPoint(v);
        r.z = 1f;
        return gd.guiCamera.ViewportToWorldPoint(r);
    }

    /// <summary>
    /// Only the first nodeCount nodes and lines are toggled. The rest keep whatever state customize
    /// gave them.
    /// </summary>
    public void activate(int a) {
        activity = a;
        bool cent = a < 1 ? false : true;
        bool nods = a < 2 ? false : true;
        root.gameObject.SetActive(cent);
        center.activate(cent);
        for (int i = 0; i < nodeCount; i++) {
            nodes[i].activate(nods);
            lines[i].activate(nods);
        }
    }

    /// <summary>
    /// Expects a child named rootName under the GuiDialogs object, holding Center, Nodes and Lines.
    /// A missing root is logged, but the Find on it right after then throws.
    /// </summary>
    public void init(GuiDialogs gd, string rootName, TreeType tt) {
        this.gd = gd;
        root = gd.gameObject.transform.Find(rootName);
        if (root == null) {
            Debug.LogError("GuiTrees.init() Tree " + rootName + " not found!");
        }
        type = tt;
        Transform tCenter = root.transform.Find("Center");
        Transform tNodes = root.transform.Find("Nodes");
        Transform tLines = root.transform.Find("Lines");
        GameObject goCenter = tCenter.gameObject;
        GameObject[] goNodes = new GameObject[tNodes.childCount];
        GameObject[] goLines = new GameObject[tLines.childCount];
        int ix = 0;
        // Objects keep their sibling order. Nodes and Lines need equal child counts, or connect or
        // the per-index loops run out of range.
        foreach (Transform c in tNodes) goNodes[ix++] = c.gameObject;
        int iz = 0;
        foreach (Transform c in tLines) goLines[iz++] = c.gameObject;

        center = new TreeNode(0, goCenter, true);
        // The center's text is aimed at the center itself. TreeNodeText places text below a
        // central node whatever the direction.
        center.align(center, center);

        nodes = new TreeNode[goNodes.Length];
        lines = new TreeLine[goLines.Length];
        for (int i = 0; i < nodes.Length; i++) {
            nodes[i] = new TreeNode(i, goNodes[i], false);
            nodes[i].align(nodes[i], center);
        }
        for (int i = 0; i < lines.Length; i++) {
            lines[i] = new TreeLine(i, goLines[i]);
            lines[i].connect(center, nodes[i]);
        }
        nodeCount = nodes.Length;
        flow.setState(TreeFlow.Disabled, this);
        activate(0);
    }

}
