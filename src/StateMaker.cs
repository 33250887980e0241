/*
 * Holds a current state with a start time and duration, plus a per-frame snapshot (stateC,
 * timeout) refreshed by updateValues. Callers compare against the snapshot, so a state set
 * mid-frame is seen from the next updateValues. The GUI overloads also bind method to the handler
 * that matches the new state.
 */
using UnityEngine;

public class StateMaker<T>
{
	public float time;
	public float duration;
	public bool timeout;

	public T state;
	public T stateC;
	public bool stateEnter;
	public bool stateLeave;
	
	public bool debug;

	public delegate void Method();
	public Method method;

	public StateMaker()
	{
	}
	public void setState( T state ){

		setState( state, 0f );
	}
	/// <summary>
	/// Restarts the timer and clears both enter and leave flags.
	/// </summary>
	public void setState( T state, float duration ){

		this.state = state;
		setTimer( duration );

		stateEnter = false;
		stateLeave = false;

		if( debug ) Debug.Log( "StateMaker: Setting: " + state );
	}
	/// <summary>
	/// Reads and clears the flag, so a true result is reported once.
	/// </summary>
	public bool enters(){

		bool c = stateEnter;
		stateEnter = false;
		if( c & debug ) Debug.Log( "StateMaker: Entering: " + state );
		return c;
	}
	public bool leaves(){
			
		bool c = stateLeave;
		stateLeave = false;
		if( c & debug ) Debug.Log( "StateMaker: Leaving: " + state );
		return c;
	}
	public void setTimer( float duration )
	{
		time = Time.time;
		this.duration = duration;
	}
	public void updateValues()
	{
		// The comparison is strict. With duration 0, timeout becomes true once the clock has
		// advanced past the set time.
		timeout = Time.time > time + duration;
		stateC = state;
	}
	/// <summary>
	/// Matches the state against TreeFlow values through Equals. If T is a different type, nothing
	/// matches and method keeps its previous delegate. The other overloads work the same way with
	/// their own enums.
	/// </summary>
	public void setState( T state, GuiTree gt )
	{
		setState( state );
		if( state.Equals( TreeFlow.Disabled	) ) method = gt.flowDisabled;
		if( state.Equals( TreeFlow.Start	) ) method = gt.flowStart;
		if( state.Equals( TreeFlow.Centering) ) method = gt.flowCentering;
		if( state.Equals( TreeFlow.Centered	) ) method = gt.flowCentered;
		if( state.Equals( TreeFlow.Blooming	) ) method = gt.flowBlooming;
		if( state.Equals( TreeFlow.Bloomed	) ) method = gt.flowBloomed;
		if( state.Equals( TreeFlow.Fading	) ) method = gt.flowFading;
	}
	public void setState( T state, GuiDialogs gd )
	{
		setState( state );
		if( state.Equals( DiaBookPage.None		) ) method = gd.pageNone;
		if( state.Equals( DiaBookPage.HomeTree	) ) method = gd.pageHomeTree;
		if( state.Equals( DiaBookPage.HomeAbout	) ) method = gd.pageHomeAbout;
		if( state.Equals( DiaBookPage.HomeProtect	) ) method = gd.pageHomeProtect;
		if( state.Equals( DiaBookPage.HomeMaintain	) ) method = gd.pageHomeMaintain;
		if( state.Equals( DiaBookPage.ResidsTree	) ) method = gd.pageResidsTree;
		if( state.Equals( DiaBookPage.PersonTree	) ) method = gd.pagePersonTree;
		if( state.Equals( DiaBookPage.PersonAbout	) ) method = gd.pagePersonAbout;
		if( state.Equals( DiaBookPage.PersonTalk	) ) method = gd.pagePersonTalk;
		if( state.Equals( DiaBookPage.PersonWishes	) ) method = gd.pagePersonWishes;
		if( state.Equals( DiaBookPage.PersonGive	) ) method = gd.pagePersonGive;
		if( state.Equals( DiaBookPage.CarTree		) ) method = gd.pageCarTree;
	}
	public void setState( T state, GuiPanel gp ){

		setState( state );
		if( state.Equals( PanelFlow.Disabled	) ) method = gp.flowDisabled;
		if( state.Equals( PanelFlow.Start		) ) method = gp.flowStart;
		if( state.Equals( PanelFlow.Inflating	) ) method = gp.flowInflating;
		if( state.Equals( PanelFlow.Inflated	) ) method = gp.flowInflated;
		if( state.Equals( PanelFlow.Texting		) ) method = gp.flowTexting;
		if( state.Equals( PanelFlow.Ready		) ) method = gp.flowReady;
		if( state.Equals( PanelFlow.Closing		) ) method = gp.flowClosing;
	}
	public void setState( T state, GuiChatroom gc ){

		setState( state );
		if( state.Equals( ChatFlow.Disabled		) ) method = gc.flowDisabled;
		if( state.Equals( ChatFlow.ChatStart	) ) method = gc.flowChatStart;
		if( state.Equals( ChatFlow.PersonSpeaks	) ) method = gc.flowPersonSpeaks;
		if( state.Equals( ChatFlow.PlayerChooses) ) method = gc.flowPlayerChooses;
		if( state.Equals( ChatFlow.PlayerAnswers) ) method = gc.flowPlayerAnswers;
		if( state.Equals( ChatFlow.ChatEnd		) ) method = gc.flowChatEnd;
	}
	
}
