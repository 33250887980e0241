/*
 * Node and line pieces of the GUI tree, and the motion that drives them. setTween gives a node a
 * start, a target and an initial velocity. Each frame, animate then accelerates the node toward
 * its target with drag, eases it in once it is within 0.5, snaps it onto the target within 0.05,
 * and moves its alpha toward the target alpha. TreeNodeText keeps a node's labels pushed away from
 * its aim node, or below a central node. TreeLine stretches and rotates a sprite between two
 * nodes.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TreeNode {
    public int id;
    /// <summary>
    /// Only alive nodes animate. activate sets this flag together with the GameObject's active
    /// state.
    /// </summary>
    public bool alive;
    public bool central;
    public GameObject go;

    public TreeNodeText text;
    public TreeNodeView view = new TreeNodeView();
    public TreeNodeMove move = new TreeNodeMove();
    public TreeNodeTween tween = new TreeNodeTween();

    public TreeNode(int idx, GameObject gob, bool isCenter) {
        id = idx; alive = false; central = isCenter;
        go = gob;
        view.init(gob);
        // posHome starts at the scene position. GuiTree overwrites it for fanned resident nodes.
        move.posHome = gob.transform.position;
        GameObject gotext = ObjectLoader.loadGameObject(gob.transform, "Text");
        // The Text child is optional. Without it, text stays null and every text call is guarded.
        if (gotext != null) 
            text = new TreeNodeText(gotext);
    }

    public void align(TreeNode node1, TreeNode node2) {
        if (text != null) 
            text.align(node1, node2);
    }

    /// <summary>
    /// Resets motion for a new flight: position and alpha jump to their start values. Velocity
    /// points from pos1 to pos2, turned by rot degrees about z, with magnitude speedS·speedSc. If
    /// pos1 equals pos2, the direction is zero and the node counts as reached immediately.
    /// </summary>
    public void setTween(Vector3 pos1, Vector3 pos2, float rot, float speedS, float speedSc,
        float alfa1, float alfa2) {
        move.pos = pos1; move.alpha = alfa1;
        tween.pos1 = pos1; tween.alpha1 = alfa1; tween.pos2 = pos2; tween.alpha2 = alfa2;
        Vector3 dir = (pos2 - pos1).normalized;
        Vector3 vel = Quaternion.Euler(0f, 0f, rot) * dir;
        move.vel = vel * speedS * speedSc;
        move.speedSc = speedSc;
        move.isClose = false;
        move.reached = false;
        // Places the object and sets its alphas right away, before the first animate.
        updatePosition();
        updateAlphas();
    }

    public void animate() {
        if (alive) {
            // Frame time is scaled by speedSc, so speedSc speeds up both the motion and the fade.
            float dT = Time.deltaTime * move.speedSc;
            if (!move.reached) {
                // big attraction...
                Vector3 spVec = (tween.pos2 - move.pos).normalized;
                // Acceleration toward the target is 12 per scaled second. Each frame, drag
                // multiplies velocity by 1 − dT, capped at halving it; for example, dT 0.02 gives
                // 0.98.
                Vector3 acc = spVec * 12f * dT;
                float drag = 1f - Mathf.Clamp(1f * dT, 0f, 0.5f);
                // tiny attraction and the speed will die....
                if (move.isClose) {
                    move.pos = Vector3.MoveTowards(move.pos, tween.pos2, 2f * dT);
                    move.vel = Vector3.MoveTowards(move.vel, Vector2.zero, 2f * dT);
                }
                // Position moves with the old velocity before acceleration and drag update it.
                move.pos += move.vel * dT;
                move.vel = (move.vel + acc) * drag;
                updatePosition();
            }
            // Alpha moves at 1.2 per scaled second even after the position is reached. A full 0 to
            // 1 fade takes about 0.83 s at speedSc 1.
            move.alpha = Mathf.MoveTowards(move.alpha, tween.alpha2, 1.2f* dT);
            updateAlphas();
            if (text != null)
                text.animate();
        }
    }

    public void activate(bool a) {
        alive = a;
        go.SetActive(a);
    }

    /// <summary>
    /// isClose and reached are cleared only by setTween. Once reached is set, the node sits exactly
    /// on the target and animate stops moving it.
    /// </summary>
    public void updatePosition() {
        float pDist = Vector3.Distance(move.pos, tween.pos2);
        if (pDist < 0.5f) move.isClose = true;
        if (pDist < 0.050f) {
            move.reached = true;
            move.pos = tween.pos2;
        }
        go.transform.position = move.pos;
    }

    /// <summary>
    /// Ring and fill get 80% and 50% of the node alpha as absolute values, while their RGB is kept.
    /// </summary>
    public void updateAlphas() {
        Color c0 = view.iconRen.color;
        view.iconRen.color = new Color(c0.r, c0.g, c0.b, move.alpha);
        Color c1 = view.ringRen.color;
        view.ringRen.color = new Color(c1.r, c1.g, c1.b, move.alpha * 0.8f);
        Color c3 = view.fillRen.color;
        view.fillRen.color = new Color(c3.r, c3.g, c3.b, move.alpha * 0.5f);
        if (text != null)
            text.setAlphas(move.alpha);
    }
}


/// <summary>
/// Multi-line label of a node, built from the objects ObjectLoader loads under the text object. At
/// least one line is expected.
/// </summary>
public class TreeNodeText {
    public GameObject go;
    public TreeNodeTexLine[] lines;
    private TreeNode node;
    private TreeNode naim;

    public TreeNodeText(GameObject textGo) {
        go = textGo;
        GameObject[] las = ObjectLoader.loadGameObjects(go.transform);
        if (las.Length < 1) Debug.LogError("TreeNodeText(): Found gameObject '" + go 
                                             +"', but without textline-gameObjects!");
        lines = new TreeNodeTexLine[las.Length];
        for (int i = 0; i < lines.Length; i++)
            lines[i] = new TreeNodeTexLine(las[i]);
    }
    public void setPos(float px, float py) {
        go.transform.position = new Vector3(px, py, go.transform.position.z);
    }
    public void setPosLoc(float px, float py) {
        go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
    }
    public void setAlphas(float a) {
        foreach (TreeNodeTexLine tl in lines)
            tl.setAlpha(a);
    }
    public void setText1(string text) {
        lines[0].setText(text);
    }
    public void align(TreeNode node, TreeNode naim) {
        this.node = node;
        this.naim = naim;
    }
    /// <summary>
    /// Places the label on the far side of the node from its aim node, or straight below for the
    /// center. The distance grows with the label's size.
    /// </summary>
    public void animate() {
        Vector3 nv = node.go.transform.position;
        Vector3 vn = naim.go.transform.position;
        // If the node and its aim share a position, the direction is zero and the label sits on
        // the node.
        Vector3 vd = node.central ? -Vector3.up * 0.65f : (nv - vn).normalized;
        Vector3 txyz = getTextVector(vd);
        setPos(nv.x + txyz.x, nv.y + txyz.y);
    }

    private Vector3 getTextVector(Vector3 dir) {  // center: (-up); other: (anti-way)...
        Vector3 res = Vector3.zero;
        Vector3 dim = Vector3.zero;
        if (lines.Length == 1) {
            dim = lines[0].tm.GetComponent<Renderer>().bounds.size;
            res.x = (dim.x + 1.7f) * dir.x * 0.5f;
            res.y = (dim.y + 1.7f) * dir.y * 0.5f + Mathf.Abs(dir.y) * 0.1f;
        }
        if (lines.Length == 2) {
            dim.x = Mathf.Max(lines[0].tm.GetComponent<Renderer>().bounds.size.x, lines[1].tm.GetComponent<Renderer>().bounds.size.x);
            dim.y = lines[0].tm.GetComponent<Renderer>().bounds.size.y + lines[1].tm.GetComponent<Renderer>().bounds.size.y;
            res.x = (dim.x + 2.0f) * dir.x * 0.5f;
            res.y = (dim.y + 1.6f) * dir.y * 0.5f;
        }
        return res;
    }
}
/// <summary>
/// One text line plus shadow copies from the children sh1 and sh2, set and faded together. Each
/// copy keeps its own captured alpha.
/// </summary>
public class TreeNodeTexLine {
    public TextMesh tm, tm1, tm2;                                                   //regular, shadow1, shadow2
    public Color co, co1, co2;

    public TreeNodeTexLine(GameObject tgo) {
        tm = tgo.GetComponent<TextMesh>();
        tm1 = ObjectLoader.loadGameObject(tgo.transform, "sh1").GetComponent<TextMesh>();
        tm2 = ObjectLoader.loadGameObject(tgo.transform, "sh2").GetComponent<TextMesh>();
        co = tm.color; co1 = tm1.color; co2 = tm2.color;
    }
    public void setAlpha(float a) {
        Color o = tm.color;
        tm.color = new Color(o.r, o.g, o.b, co.a * a);
        Color o1 = tm1.color;
        tm1.color = new Color(o1.r, o1.g, o1.b, co1.a * a);
        Color o2 = tm2.color;
        tm2.color = new Color(o2.r, o2.g, o2.b, co2.a * a);
    }
    public void setText(string text) {          // sets shadows texts also.....
        tm.text = text; tm1.text = text; tm2.text = text;
    }
}

[System.Serializable]
public class TreeLine {
    public int id;
    public bool alive;
    public GameObject go;
    public SpriteRenderer goRen;
    public TreeNode node1;
    public TreeNode node2;

    public TreeLine(int idx, GameObject gob) {
        id = idx;
        alive = false;
        go = gob;
        goRen = gob.GetComponent<SpriteRenderer>();
    }

    public void connect(TreeNode n1, TreeNode n2) {
        node1 = n1;
        node2 = n2;
    }

    public void activate(bool a) {
        alive = a;
        go.SetActive(a);
    }

    /// <summary>
    /// Centers the sprite between the nodes and rotates it to the angle from +x, negative when
    /// node2 is below node1. Its x scale is 15 times the distance minus 1.4, never below zero.
    /// Example: nodes 3 apart horizontally give 0° and an x scale of (3 − 1.4) × 15 = 24.
    /// </summary>
    public void animate() {
        Vector3 n1 = node1.go.transform.position;
        Vector3 n2 = node2.go.transform.position;
        Vector3 d12 = n2 - n1;
        Vector3 nc = Vector3.Lerp(n1, n2, 0.5f);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, d12));
        float deg = Vector3.Angle(Vector3.right, n2 - n1) * sign;
        float len = Mathf.Clamp(Vector3.Distance(n1, n2) - 1.4f, 0, 1000f);
        go.transform.position = nc;
        go.transform.eulerAngles = new Vector3(0f, 0f, deg);
        go.transform.localScale = new Vector3(len * 15, 1.5f, 1f);
    }
}




[System.Serializable]
public class TreeNodeTween {
    public Vector3 pos1, pos2;
    public float alpha1, alpha2;
}


[System.Serializable]
public class TreeNodeMove {
    public Vector3 vel, pos, posHome;
    public float speedSc, alpha;
    public bool isClose, reached;
}


[System.Serializable]
public class TreeNodeView {
    public GameObject icon, ring, fill;
    public SpriteRenderer iconRen, ringRen, fillRen;

    /// <summary>
    /// Requires children named Icon, Ring and Fill, each with a SpriteRenderer. updateAlphas uses
    /// all three.
    /// </summary>
    public void init(GameObject gob) {
        icon = gob.transform.Find("Icon").gameObject;
        ring = gob.transform.Find("Ring").gameObject;
        fill = gob.transform.Find("Fill").gameObject;
        iconRen = icon.GetComponent<SpriteRenderer>();
        ringRen = ring.GetComponent<SpriteRenderer>();
        fillRen = fill.GetComponent<SpriteRenderer>();
    }
}
