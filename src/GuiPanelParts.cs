/*
 * Wrappers that lay out and fade GUI panel pieces built from sprites and text meshes. Each wrapper
 * captures its renderers' starting colors when it is built, so setAlpha(a) scales that original
 * alpha rather than the current one, and repeated fades do not compound. A PanelButton of type 1
 * is a text mesh with six PanelPatch pieces in top and bottom rows that adaptShape fits to the
 * text width. Type 2 is a single sprite. Every setPos, setScale and setRect keeps the object's
 * existing z position or z scale.
 */
using System;
using UnityEngine;


[System.Serializable]
public class PanelPatch {
    public GameObject go;
    public PanelSprite[] sprites;

    public PanelPatch(GameObject gob) {
        go = gob;
        GameObject[] gos = ObjectLoader.loadGameObjects(gob.transform);
        sprites = ObjectLoader.loadSprites(gos);
    }
    public void setRect(float px, float py, float sx, float sy) {
        go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
        go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
    }
    public void setAlpha(float a) {
        foreach (PanelSprite q in sprites) {
            q.setAlpha(a);
        }
    }
}




public class PanelSprite {
    private GameObject go;
    private SpriteRenderer ren;
    /// <summary>
    /// Alpha captured at construction. For example, with an original alpha of 0.8, setAlpha(0.5)
    /// gives 0.4 each time it is called, and setAlpha(1) restores 0.8.
    /// </summary>
    private Color color;

    public PanelSprite(GameObject gob) {
        go = gob;
        ren = gob.GetComponent<SpriteRenderer>();
        color = ren.color;
    }
    public void setPos(float px, float py) {
        go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
    }
    public void setScale(float sx, float sy) {
        go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
    }
    public void setAlpha(float a) {
        Color col = ren.color;
        // RGB comes from the current color, so tints applied elsewhere survive. Only alpha is
        // rebased on the stored original.
        ren.color = new Color(col.r, col.g, col.b, color.a * a);
    }
}




[System.Serializable]
public class PanelSymbol {
    public GameObject go;
    public SpriteRenderer ren0, ren1;
    public Color color0, color1;
    public bool shadowed;

    public PanelSymbol(GameObject gob) {
        go = gob;
        ren1 = gob.GetComponent<SpriteRenderer>();
        color1 = ren1.color;
        Transform sTrans = go.transform.Find("shadow");
        // ren0 and color0 are assigned only when the shadow child exists, so setAlpha checks this
        // flag before touching them.
        shadowed = sTrans != null;
        if (shadowed) {
            ren0 = sTrans.gameObject.GetComponent<SpriteRenderer>();
            color0 = ren0.color;
        }
    }
    public void setPos(float px, float py) {
        go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
    }
    public void setScale(float sx, float sy) {
        go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
    }
    public void setRect(float px, float py, float sx, float sy) {
        go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
        go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
    }
    public void setAlpha(float a) {
        Color col1 = ren1.color;
        ren1.color = new Color(col1.r, col1.g, col1.b, color1.a * a);
        if (shadowed) {
            Color col0 = ren0.color;
            ren0.color = new Color(col0.r, col0.g, col0.b, color0.a * a);
        }
    }
}



[System.Serializable]
public class PanelButton {
    public GameObject go;
    public CapsuleCollider capsC;
    public SpriteRenderer sren;
    public TextMesh tmesh;
    public Color color;
    public int type;
    public PanelPatch pa1, pa2, pa3, pa7, pa8, pa9;

    public PanelButton(GameObject gob, int type) {
        go = gob;
        this.type = type;
        // Type 1 needs children named Text, P1, P2, P3, P7, P8 and P9. If one is missing, Find
        // returns null and the .gameObject access throws.
        if (type == 1) {
            capsC = go.GetComponent<CapsuleCollider>();
            tmesh = go.transform.Find("Text").gameObject.GetComponent<TextMesh>();
            color = tmesh.color;
            pa1 = new PanelPatch(go.transform.Find("P1").gameObject);
            pa2 = new PanelPatch(go.transform.Find("P2").gameObject);
            pa3 = new PanelPatch(go.transform.Find("P3").gameObject);
            pa7 = new PanelPatch(go.transform.Find("P7").gameObject);
            pa8 = new PanelPatch(go.transform.Find("P8").gameObject);
            pa9 = new PanelPatch(go.transform.Find("P9").gameObject);
        }
        if (type == 2) {
            capsC = go.GetComponent<CapsuleCollider>();
            sren = ObjectLoader.loadGameObject(gob.transform, "Sprite").GetComponent<SpriteRenderer>();
            color = sren.color;
        }
    }
    public void setRect(float px, float py, float sx, float sy) {
        go.transform.localPosition = new Vector3(px, py, go.transform.localPosition.z);
        go.transform.localScale = new Vector3(sx, sy, go.transform.localScale.z);
    }
    /// <summary>
    /// Usable only on type 1 buttons, the only type that assigns tmesh. The frame is refitted only
    /// when resize is above 0.
    /// </summary>
    public void setText(string text, int resize) {
        tmesh.text = text;
        if (resize > 0) adaptShape();
    }
    /// <summary>
    /// Fits the frame to the rendered text. The middle patches stretch to the text width and the
    /// end patches sit 0.25 beyond its half-width. Example: text 2 wide gives wx = 1.25, so the
    /// ends are at x = ±1.25, the middles are scaled to 2, the rows are at y = ±0.25, and the
    /// capsule height becomes 3.
    /// </summary>
    public void adaptShape() {
        float bWidth = tmesh.GetComponent<Renderer>().bounds.size.x;
        float bHeight = 0.5f;
        float qWidth = bWidth;
        float wx = qWidth * 0.5f + 0.25f;
        float wy = bHeight * 0.5f;
        pa1.setRect(-wx, +wy, 0.5f, 0.5f);
        pa2.setRect(0, +wy, qWidth, 0.5f);
        pa3.setRect(+wx, +wy, 0.5f, 0.5f);
        pa7.setRect(-wx, -wy, 0.5f, 0.5f);
        pa8.setRect(0, -wy, qWidth, 0.5f);
        pa9.setRect(+wx, -wy, 0.5f, 0.5f);
        capsC.height = bWidth + 1;
    }
    /// <summary>
    /// Fades every piece of the button by the same factor, each relative to the color it had when
    /// the button was built.
    /// </summary>
    public void setAlpha(float a) {
        if (type == 1) {
            pa1.setAlpha(a);
            pa2.setAlpha(a);
            pa3.setAlpha(a);
            pa7.setAlpha(a);
            pa8.setAlpha(a);
            pa9.setAlpha(a);
            Color col = tmesh.color;
            tmesh.color = new Color(col.r, col.g, col.b, color.a * a);
        }
        if (type == 2) {
            Color col = sren.color;
            sren.color = new Color(col.r, col.g, col.b, color.a * a);
        }
    }
}
