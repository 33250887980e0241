/*
 * Shows the coin score and floating prize labels that fly into it. Scoring.init must run first: it
 * wires references from a ScoringController, creates the Score display and a pool of eight Prize
 * objects, and loads the saved coin count. An award arms a sleeping prize, which on its next
 * update is placed and then flies toward the score for 0.75 seconds. On arrival it adds its value,
 * saves the coins and goes back to sleep. Score pulses in size and alpha when its value changes,
 * and both classes consume their stateChange flag through Semaphore.use, so each request is
 * handled once.
 */
using UnityEngine;

#region Scoring System Classes

public class Scoring
{
    #region Public Class Storage

    public static Prize[] prizes;

    public static GameObject parent;

    public static GameObject prizefab;

    public static Score score;

    #endregion

    #region Private Class Storage

    static Camera guiCam;

    static Camera mainCam;

    #endregion

    const int prizeCount = 8;

    #region Extern Initialize Config

    public static void init(ScoringController sc)
    {
        // These fields must be set before the prizes are created, because Prize.init instantiates
        // prizefab under parent.
        parent = sc.scoringGob;
        prizefab = sc.prizePfab;
        guiCam = sc.guiCamera;
        mainCam = sc.mainCamera;

        // Init Score display
        score = new Score();
        score.init(sc.scoreGob);

        // Init Prize displays
        prizes = new Prize[prizeCount];
        for (int i = 0; i < prizeCount; i++)
        {
            prizes[i] = new Prize();
            prizes[i].init(i);
        }

        // Starts the display from the saved coins; this also arms the first pulse.
        score.add(GameData.getInstance().coins);
    }

    #endregion

    #region Intern Functions

    /// <summary>
    /// Linear scan returning the first prize in the given state that is not armed yet, or null when
    /// all eight are busy.
    /// </summary>
    static Prize findPrize (PrizeState state)
    {
        foreach (Prize prize in prizes)
        {
            if (prize.state == state && !prize.stateChange) return prize;
        }
        return null;
    }

    #endregion

    #region Awarding Prize External API

    /// <summary>
    /// Type 1 projects the source's world position into the GUI camera. When all prizes are busy,
    /// the award is dropped.
    /// </summary>
    public static void awardPrizeWorld(GameObject source, int value)
    {
        Prize prize = findPrize(PrizeState.Sleeping);
        if (prize != null) prize.start(source, value, 1);
    }

    /// <summary>
    /// Type 2 uses the source's position directly, without projection.
    /// </summary>
    public static void awardPrizeScreen(GameObject source, int value)
    {
        Prize prize = findPrize(PrizeState.Sleeping);
        if (prize != null) prize.start(source, value, 2);
    }

    #endregion

    #region Frame Control (Extern API)

    public static void updateFrame()
    {
        score.update();
        foreach (Prize prize in prizes) prize.update();
    }

    public static void scoreAdd(int value)
    {
        score.add(value);
        // The float score is cast to int and persisted on every prize arrival.
        GameData.getInstance().coins = (int)score.value;
        GameData.getInstance().Save();
    }

    #endregion

    #region Intern Functions

    /// <summary>
    /// Maps the world point through the main camera's viewport onto the GUI camera at depth 1. A
    /// source at screen centre, viewport (0.5,0.5), lands one unit in front of the centre of the
    /// GUI camera.
    /// </summary>
    public static Vector3 toScreenPos (Vector3 wpos)
    {
        Vector3 vpos = mainCam.WorldToViewportPoint(wpos);
        vpos.z = 1f;
        return guiCam.ViewportToWorldPoint(vpos);
    }

    #endregion
}

[System.Serializable]
public class Score
{
    #region Public Class Storage

    public float value;

    public GameObject go;

    public TextMesh tmesh;

    public ScoreState state;
    public bool stateChange;

    public float angle;
    public float speed;

    #endregion

    #region Initialize Config

    public void init(GameObject go)
    {
        this.value = 0;
        this.go = go;
        this.tmesh = go.GetComponentInChildren<TextMesh>();
        this.tmesh.text = this.value.ToString();

        add(0);
    }

    #endregion

    #region Frame Control (Extern API)

    public void add(int val)
    {
        this.value += val;
        this.tmesh.text = this.value.ToString();
        this.stateChange = true;
    }

    public void update()
    {
        // The state is read before any transition, so a change made this call takes effect on the
        // next one, and at most one phase block runs per call.
        ScoreState state = this.state;
        bool HasChanged = Semaphore.use(ref this.stateChange);

        // -> ScoreState.Inflating
        if (state == ScoreState.Normal && HasChanged)
        {
            // Inflating runs at speed 4, so angle goes from 0 to 1 in about a quarter second.
            setState(ScoreState.Inflating, 4f, 0f);
        }

        // -> ScoreState.Deflating
        if (state == ScoreState.Inflating)
        {
            animate(1);
            // A new change during a pulse puts angle back to 1, the peak, so the pulse restarts
            // its deflation from full size.
            if (HasChanged) { angle = 1f; }
            // Deflating continues from the current angle at speed 1 and ends past 2, about one
            // second later.
            if (angle > 1f) setState(ScoreState.Deflating, 1f, angle);
        }

        // -> ScoreState.Normal
        if (state == ScoreState.Deflating)
        {
            animate(2);
            if (HasChanged) { angle = 1f; }
            if (angle > 2f) setState(ScoreState.Normal, 0f, angle);
        }
    }

    #endregion

    #region Animation System

    void animate(int mode)
    {
        // Along the sine, scale goes from 0.9 at angle 0 to 1.3 at angle 1 and back at angle 2,
        // and alpha goes from 0.8 to 1.2.
        float scale = (Mathf.Sin(angle * Mathf.PI * 0.5f) * 0.4f) + 0.9f;
        float alpha = (Mathf.Sin(angle * Mathf.PI * 0.5f) * 0.4f) + 0.8f;

        // angle advances after the values are computed, so what is shown trails the angle by one
        // step.
        angle += this.speed * Time.deltaTime;

        go.transform.localScale = Vector3.one * scale;
        tmesh.color = new Color(tmesh.color.r, tmesh.color.g, tmesh.color.b, alpha);
    }

    #endregion

    #region State Control

    void setState(ScoreState state, float speed, float angle)
    {
        this.state = state;
        this.speed = speed;
        this.angle = angle;
    }

    #endregion
}

[System.Serializable]
public class Prize
{
    #region Public Class Storage

    public int id;

    public int value;
    
    public Vector3 delta = Vector3.zero;
    public float time;
    public float dura;
    public float speed;
    public float alpha;

    public TextMesh tmesh;

    public GameObject go;

    public GameObject source;

    public PrizeState state;

    public bool stateChange;

    public int type;

    #endregion

    #region Initialize Config

    public void init(int i)
    {
        this.id = i;
        this.go = MonoBehaviour.Instantiate(Scoring.prizefab);
        this.tmesh = go.GetComponentInChildren<TextMesh>();
        this.go.name = "Prize" + (i+1).ToString("00");
        this.go.transform.parent = Scoring.parent.transform;
        this.go.SetActive(false);

        setValue(0);
        setMove(0f,0f);
        setState(PrizeState.Sleeping, 0f);
    }

    #endregion

    #region Awarding Start (Extern)

    /// <summary>
    /// Only records the request; the next update positions the label and starts the flight.
    /// </summary>
    public void start (GameObject source, int value, int type)
    {
        this.source = source;
        this.setValue(value);
        this.stateChange = true;
        this.type = type;
    }

    #endregion

    #region Frame Control

    public void update ()
    {
        PrizeState state = this.state;
        // Reading and clearing the flag here means a start call is acted on exactly once.
        bool HasChanged = Semaphore.use(ref this.stateChange);

        if (state == PrizeState.Sleeping && HasChanged)
        {
            if (this.type == 1) this.go.transform.position = Scoring.toScreenPos(this.source.transform.position);
            if (this.type == 2) this.go.transform.position = this.source.transform.position;
            
            if (this.type == 1) this.setMove(1f, 1f);
            // Type 2 launches faster upward than type 1.
            if (this.type == 2) this.setMove(1.6f, 1.0f);

            this.go.SetActive(true);
            // The flight lasts 0.75 seconds, after which stateTimeout ends it.
            setState(PrizeState.Moving, 0.75f);
        }

        if (state == PrizeState.Moving)
        {
            animate();
            if (stateTimeout())
            {
                Scoring.scoreAdd(this.value);
                go.SetActive(false);
                setState(PrizeState.Sleeping, 0f);
            }
        }
    }

    #endregion

    #region Animation System

    void animate()
    {
        float dt = Time.deltaTime;

        Score score = Scoring.score;

        Vector3 p1 = score.go.transform.position;
        Vector3 p0 = this.go.transform.position;
        Vector3 deltaNow = (p1-p0).normalized;

        // Only x and y steer. delta starts straight up, and every frame adds 0.35 times speed
        // toward the score, so the label rises and then curves in; the added amount is per frame,
        // not per second.
        delta.x += (deltaNow.x * 0.35f) * speed;
        delta.y += (deltaNow.y * 0.35f) * speed;
        
        go.transform.position = p0 + delta * dt;
        
        float a0 = this.alpha;
        float a1 = 0f;
        // Alpha falls by dura times 0.65 per second. With dura 0.75 that is about 0.49 per second,
        // so alpha goes from 1 to about 0.63 by the timeout.
        float v = dura * 0.65f;

        this.alpha = Mathf.MoveTowards(a0, a1, v*dt);
        
        setAlpha();
    }

    void setAlpha()
    {
        Color prev = this.tmesh.color;
        this.tmesh.color = new Color(prev.r, prev.g, prev.b, alpha);
    }

    #endregion

    #region State Control

    void setValue(int value)
    {
        this.value = value;
        this.tmesh.text = value.ToString();
    }

    void setMove (float speed, float alpha)
    {
        this.speed = speed;
        this.alpha = alpha;
        
        // Each launch resets the velocity to straight up at the launch speed.
        delta = new Vector3(0,speed,0);
    }

    void setState (PrizeState state, float duration)
    {
        // The state start time is recorded so that stateTimeout can compare Time.time against
        // start plus duration.
        this.time = Time.time;
        this.dura = duration;
        this.state = state;
    }

    bool stateTimeout ()
    {
        return (Time.time > time + dura);
    }

    #endregion
}

#endregion
