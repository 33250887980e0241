/*
 * Pools of smoke balls and cloud meshes emitted from source objects. SmokingController.start calls
 * Smoking.init, which sets Smoking.sc and then builds 150 ball items and 20 cloud items from the
 * controller's prefabs. Each SmokeItem constructor reads Smoking.sc, so sc has to be set first.
 * startSmoke fills a shared template and passes it to an asleep item found by a round-robin
 * search. Smoking.updateFrame steps every item through Wakeup, then Active, then Fading and back
 * to Asleep, using its StateMaker's timeouts.
 */
using UnityEngine;

#region Smoking Classes

public class SmokingController : MonoBehaviour
{
    #region Public Class Storage

    public GameObject smokingBalls;
    public GameObject smokingClouds;

    public GameObject prefabBall1;
    public GameObject prefabBall2;
    public GameObject prefabCloud;

    public GameObject transformer;

    public Camera mainCamera;

    public SmokeObjects balls;
    public SmokeObjects clouds;

    #endregion

    #region Initialize Config

    /// <summary>
    /// Copies the static pools into this component's fields after init has built them.
    /// </summary>
    public void start ()
    {
        Smoking.init(this);

        this.balls = Smoking.balls;
        this.clouds = Smoking.clouds;
    }

    #endregion
}

public class Smoking
{
    #region Public Class Storage

    public static SmokingController sc;

    #endregion

    const int ballCount = 150;
    const int cloudCount = 20;

    #region Private Class Storage

    /// <summary>
    /// A single template reused by every startSmoke call; start copies its fields, so overwriting
    /// it on the next call is harmless. Its type None makes the constructor return before touching
    /// Smoking.sc, which is still unset when this static field is initialized.
    /// </summary>
    static SmokeItem si = new SmokeItem(0, SmokeType.None);

    #endregion

    public static SmokeObjects balls = new SmokeObjects ();
    public static SmokeObjects clouds = new SmokeObjects ();

    #region Extern Initialize Config

    public static void init(SmokingController scon)
    {
        Smoking.sc = scon;

        Smoking.balls.pos = 0;
        Smoking.clouds.pos = 0;

        // Clouds

        Smoking.clouds.items = new SmokeItem [cloudCount];

        for (int i=0; i < cloudCount; i++)
        {
            Smoking.clouds.items[i] = new SmokeItem (i, SmokeType.Cloud);
        }

        // Balls

        Smoking.balls.items = new SmokeItem [ballCount];

        for (int i=0; i < ballCount; i++)
        {
            Smoking.balls.items[i] = new SmokeItem (i, SmokeType.Ball);
        }
    }

    #endregion

    #region Object Searching

    public static void startSmoke (SmokeType type, GameObject source
                                 , float speed, float radius, float radmax
                                 , float spread, Color color)
    {
        si.type = type;
        si.source = source;
        si.speed = speed
             ; si.radS = radius; si.radSm = radmax;   // Smoke Ball size
             ; si.spread = spread;
             ; si.color = color;


        SmokeItem item = null;

        // Any other type leaves item null, and no smoke is started.
        if (type == SmokeType.Ball) { item = findItem (balls, SmokeState.Asleep); }
        if (type == SmokeType.Cloud){ item = findItem (clouds, SmokeState.Asleep); }

        // When no item of that kind is asleep, the request is dropped.
        if (item != null) item.start (si);
    }

    #endregion

    #region Frame Control

    public static void updateFrame()
    {
        // Every item is updated every frame, including asleep ones.
        foreach (SmokeItem sm in balls.items) { sm.update(); }
        foreach (SmokeItem sm in clouds.items) { sm.update(); }
    }

    #endregion

    #region Intern Searching

    /// <summary>
    /// The search starts at so.pos and checks at most every slot once, returning null when none
    /// matches. pos stays on the item found, so the next search begins there. Example: with 20
    /// clouds and pos 19 asleep, item 19 is returned and pos stays 19.
    /// </summary>
    static SmokeItem findItem (SmokeObjects so, SmokeState state)
    {
        int findc = so.items.Length;

        while (findc > 0)
        {
            if (so.items[so.pos].sm.state == state) break;
            
            so.pos = (so.pos + 1) % so.items.Length;
            findc--;
        }

        return findc>0 ? so.items[so.pos] : null;
    }

    #endregion
}

[System.Serializable]
public class SmokeObjects
{
    #region Public Class Storage

    public int pos;

    public SmokeItem [] items;

    #endregion
}

[System.Serializable]
public class SmokeItem
{
    #region Public Class Storage

    public StateMaker<SmokeState> sm = new StateMaker<SmokeState>();

    public int id;

    public float speed;
    public float spread;
    public float radS;
    public float radSm;
    public float radD;

    public Vector3 vel;
    public Vector3 rot;
    public Vector3 dirD;
    public float rangeD;

    public Color color;

    public GameObject go;
    public GameObject goc;
    public GameObject source;

    public SpriteRenderer sren;
    public MeshRenderer mren;
    public Material mmat;

    public SmokeType type;

    #endregion

    #region Initialize Config

    public SmokeItem (int i, SmokeType t)
    {
        type = t;
        // Every item starts asleep so findItem can hand it out.
        sm.setState (SmokeState.Asleep);

        if (t == SmokeType.None) return;

        if (t == SmokeType.Ball)
        {
            // Select Random Ball
            int r = UnityEngine.Random.Range(1, 3);

            if (r == 1)
            {
            instantiate
             (i, "A"
             , Smoking.sc.prefabBall1
             , Smoking.sc.smokingBalls);
            }
            if (r == 2)
            {
            instantiate
             (i, "B"
             , Smoking.sc.prefabBall2
             , Smoking.sc.smokingBalls);
            }

            sren = goc.GetComponent<SpriteRenderer>();
        }
        if (t == SmokeType.Cloud)
        {
            instantiate
             (i, "C"
             , Smoking.sc.prefabCloud
             , Smoking.sc.smokingClouds);

            mren = goc.GetComponent<MeshRenderer>();
            // Taking the renderer's material gives this cloud its own instance, so colouring it
            // affects only this cloud.
            mmat = mren.material;
        }

        // Start Deactivated
        go.SetActive(false);
    }

    void instantiate (int i, string prefix, GameObject prefab, GameObject parent)
    {
        this.id = i;
        
        this.go = MonoBehaviour.Instantiate(prefab);
            this.go.name = prefix + (i + 1).ToString("000");
            this.go.transform.parent = parent.transform;

        // The prefab needs a child named Item. go moves and rotates, while goc is offset and
        // scaled inside it.
        this.goc = this.go.transform.FindChild("Item").gameObject;
    }

    public void start (SmokeItem si)
    {
        this.source = si.source;
        this.speed = si.speed;
        this.radS = si.radS;
        this.radSm = si.radSm;
        this.spread = si.spread;
        this.color = si.color;

        // Only arms the item; the next update does the placement.
        this.sm.setState(SmokeState.Wakeup);
    }

    #endregion

    #region Frame Control

    public void update ()
    {
        sm.updateValues();

        // Emit smoke
        if (sm.stateC == SmokeState.Wakeup)
        {
            // Places the item at the source and picks its direction and spin.
            activate ();

            // Active lasts until the StateMaker times out for 2f, and then fading begins.
            sm.setState(SmokeState.Active, 2f);
        }

        // Animate
        if (sm.stateC == SmokeState.Active)
        {
            animate(false);

            if (sm.timeout)
            {
                sm.setState(SmokeState.Fading, 2f);
            }
        }

        // Dissolve ?
        if (sm.stateC == SmokeState.Fading)
        {
            animate(true);

            if (sm.timeout) {

                sm.setState(SmokeState.Asleep);
                // Hiding the item and setting it asleep returns it to the pool for findItem.
                go.SetActive(false);
            }
        }
    }

    #endregion

    #region State Management

    void activate ()
    {
        Transform goT = this.source.transform;
        
        // The shared transformer object is used as scratch space to compute the direction, and its
        // pose is overwritten on each activation.
        Transform dirT = Smoking.sc.transformer.transform;
        dirT.position = goT.position;
        dirT.rotation = goT.rotation;

        dirT.Rotate(0, Random.Range(-spread, spread), 0);
        dirT.Rotate(Random.Range(-180f, 180f), 0,0);

        float rang = 0f;
        this.radD = 0f;
        // dirT.right, the source's right axis turned by a random yaw within plus or minus spread
        // degrees, sets both the drift velocity and the direction in which goc is offset.
        this.dirD = dirT.right;
        this.rangeD = Random.Range(0.06f , 0.24f);

        if (this.type == SmokeType.Ball)
        {
            rang = 4.0f;
            this.sren.color = new Color(color.r, color.g, color.b, color.a);
        }

        if (this.type == SmokeType.Cloud)
        {
            rang = 3.0f;
            this.mmat.color = new Color(color.r, color.g, color.b, color.a);
        }

        this.vel = dirT.right * speed;
        // This is the spin applied every frame, up to 4 degrees per axis for balls and 3 for
        // clouds.
        this.rot = new Vector3 (Random.Range(-rang,rang)
                               ,Random.Range(-rang,rang)
                               ,Random.Range(-rang,rang));

        go.transform.position = goT.position;
        go.transform.rotation = goT.transform.rotation;
    }

    void animate (bool fade)
    {
        float dt = Time.deltaTime;

        Vector3 vacc = Vector3.up * dt * 0.5f;      // Acceleration
        // At 60 frames per second, dt is about 0.0167, so velocity keeps about 98.3 percent per
        // frame and gains about 0.008 upward. The clamp keeps the factor at 0.5 or more.
        float vdam = 1f - Mathf.Clamp (dt, 0f, 0.5f);   // Movement Damping
        
        go.transform.position += vel * dt;
        go.transform.Rotate(rot);

        if (this.type == SmokeType.Ball)
        {
            goc.transform.localPosition = dirD * radD;
            // Turning the sprite toward the main camera keeps it facing the viewer while its
            // parent spins.
            goc.transform.LookAt(Smoking.sc.mainCamera.transform.position);
            goc.transform.localScale = new Vector3(radS, radS, radS);
            if (fade) sren.color = fadedColor(sren.color, dt);
        }
        if (this.type == SmokeType.Cloud)
        {
            // Quaternion components lie between -1 and 1, so each axis scale stays between 0.6 and
            // 1.4 times radS.
            float sx = go.transform.localRotation.x * 0.4f + 1f;
            float sy = go.transform.localRotation.y * 0.4f + 1f;
            float sz = go.transform.localRotation.z * 0.4f + 1f;
            goc.transform.localScale = new Vector3(radS*sx, radS*sy, radS*sz);
            if (fade) mmat.color = fadedColor(mmat.color, dt);
        }

        // The item becomes visible only on its first animate call, after activate has positioned
        // it.
        if (go.activeSelf == false) { go.SetActive(true); }

        // Update values
        vel = (vel + vacc) * vdam;
        // The size grows toward radSm at 0.25 per second, and the offset toward rangeD at 0.4 per
        // second; going from 0.5 to 1.5 takes 4 seconds.
        radS = Mathf.MoveTowards(radS, radSm, dt * 0.25f);
        radD = Mathf.MoveTowards(radD, rangeD, dt * 0.40f);
    }

    Color fadedColor (Color c, float dt)
    {
        // Alpha drops by 0.5 per second, so full opacity reaches 0 after 2 seconds of fading.
        return new Color (c.r, c.g, c.b, Mathf.MoveTowards (c.a, 0f, 0.5f * dt));
    }

    #endregion
}

#endregion
