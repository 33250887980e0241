/*
 * Tracks a vehicle's fuel level and animates a fill-up pump gauge. Fuel always drains with speed
 * and pedal. Only while selected does the tank also take fill-up requests and animate the pump. A
 * StateMaker separates Consuming from a 0.4 s Filling lockout.
 */
using UnityEngine;

[System.Serializable]
public class AutoTank
{
	private AutoController ac; 
	
	public bool connected;
	public bool fillup;
	public bool isfull;
	public float levfull;
	
	public AutoTankFuel fuel = new AutoTankFuel();
	public AutoTankPump pump = new AutoTankPump();
	
	StateMaker<AutoTankState> sm = new StateMaker<AutoTankState>();

	public void init( AutoController acon, float capacity, float fuellevel, float consumption )
	{
		ac = acon;
		fuel.init( capacity, fuellevel, consumption );
		pump.init();
		
		connected = false;
		fillup = false;
		isfull = false;
		levfull = 0.995f;
		
		sm.setState( AutoTankState.Consuming );
	}
	public void updateFrame( bool selected )
	{
		if( selected )
		{
			sm.updateValues();
			pumpAnimate();
			// stateC changes only in updateValues, so a switch to Filling takes effect next frame.
			// A fillup request made during Filling stays pending until Consuming resumes.
			if( sm.stateC == AutoTankState.Consuming ) 
			{
				fuelConsumeEvent();
				if( fillup )
				{
					fillupEvent();
					sm.setState( AutoTankState.Filling, 0.4f );
				}
			}
			if( sm.stateC == AutoTankState.Filling ) 
			{
				if( sm.timeout )
				{
					sm.setState( AutoTankState.Consuming );
				}
			}
		}
		else
		{
			fuelConsumeEvent();
		}
	}
	private void fillupEvent()
	{
		fillup = false;
		
		if( fuel.level < levfull )
		{
			isfull = false;
		
			// Each request adds one twelfth of a full tank and kicks the pump spring. The isfull
			// flag makes the full sound play once until the level drops again.
			float inc = 1f / 12f;
			pump.pos = Mathf.Clamp( pump.pos, 0.5f, 10f );
			pump.vel = Mathf.Clamp( 2f - pump.pos, 0f, 2f ) * 2f;
			fuel.level = Mathf.MoveTowards( fuel.level, 1f, inc );
			Sounds.play( Sounds.TankFillUp10 );
		}
		if( fuel.level >= levfull & !isfull ) 
		{
			isfull = true;
			Sounds.play( Sounds.TankFillUp11 ); 
		}
	}
	private void pumpAnimate()
	{
		float  dt = Time.deltaTime;
		
		// A spring pulls pos back to 0 with stiffness 25 and stops at 0. The gauge scale grows
		// with pos.
		float trg = -pump.pos * 25f;
		float s = 1f + pump.pos * 0.5f;
		pump.pos += pump.vel * dt;
		pump.vel += trg * dt;
		if( pump.pos < 0f )
		{
			pump.pos = 0f;
			pump.vel = 0f;
		}
		
		pump.gscale.Set( 2f * s, 1.6f * s, 1f );
		pump.gcolor = Color.Lerp( pump.color4, pump.color3, ( s - 1f ) * 2f );
		
		// Bands cover 0–0.25, 0.25–0.5 and 0.5–0.75. Later checks override earlier ones, and
		// Color.Lerp clamps t, so levels above 0.75 stay color4. For example, level 0.6 gives t =
		// 0.4 between color3 and color4.
		if( fuel.level < 0.25f )
		{
			pump.bcolor = Color.Lerp( pump.color1, pump.color2, fuel.level * 4f );
		}
		if( fuel.level >= 0.25f )
		{
			pump.bcolor = Color.Lerp( pump.color2, pump.color3, ( fuel.level - 0.25f ) * 4f );
		}
		if( fuel.level >= 0.5f )
		{
			pump.bcolor = Color.Lerp( pump.color3, pump.color4, ( fuel.level - 0.5f ) * 4f );
		}

		pump.ncolor = pump.bcolor;
	}
	private void fuelConsumeEvent() 
	{
		float  dt = Time.deltaTime;
		
		//engine consumption
		float spe = Mathf.Abs( ac.fore.speed ) / ac.fore.limit.y;
		float ped = ac.devs.engine.pedal;
		// At full speed and full pedal, fuel drains by needs per second; MoveTowards keeps the
		// level from going below 0.
		float eng = spe * 0.5f + ped * 0.5f;
		float dfl = fuel.needs * eng * dt;
		fuel.level = Mathf.MoveTowards( fuel.level, 0f, dfl );
	}
}
[System.Serializable]
public class AutoTankPump
{
	public Vector3 gscale;
	public Color gcolor;
	public Color bcolor;
	public Color ncolor;
	
	public float pos;
	public float vel;
	
	public Color color1;
	public Color color2;
	public Color color3;
	public Color color4;
	
	public void init()
	{
		pos = 0f;
		vel = 0f;
		color1 = new Color( 1.0f, 0.5f, 0.5f, 0.8f );
		color2 = new Color( 1.0f, 0.8f, 0.5f, 1.0f );
		color3 = new Color( 0.8f, 1.0f, 0.5f, 1.0f );
		color4 = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
	}
}
[System.Serializable]
public class AutoTankFuel
{
	public float level;
	public float capacity;
	public float needs;
	
	public void init( float capacity, float level, float consumption )
	{
		this.capacity = capacity;
		this.level = level;
		this.needs = consumption;
	}
}
