/*
 * Holds a vehicle's device state and drives its exhaust smoke, engine sounds and engine start/stop
 * sequence from the controller's speed and pedals. AutoEngine runs a small state machine whose
 * transitions come from an AutoTimer. The timer's value moves forward while starting and backward
 * while stopping, and named gate positions fire one-shot hits as it crosses them. AutoExhaust and
 * AutoEngine both read the shared AutoDevices on the controller, and AutoEngine also writes into
 * it. Each frame they read the engine and brake pedals and the forward speed as a fraction of the
 * speed limit.
 */
using UnityEngine;

[System.Serializable]
public class AutoDevices
{
	public bool autoCruise;
	
	public AutoDeviceLights lights = new AutoDeviceLights();
	public AutoDeviceEffect sound = new AutoDeviceEffect();
	public AutoDeviceEffect smoke = new AutoDeviceEffect();
	public AutoDeviceSensor engine = new AutoDeviceSensor();
	public AutoDeviceSensor brakes = new AutoDeviceSensor();
}
[System.Serializable]
public class AutoDeviceLights
{
	public bool headLightOn;
	public bool brakeLightOn;
	
	public Light headLight;
	public AutoDeviceLight[] headLights;
	public AutoDeviceLight[] brakeLights;

	public void reset( GameObject autoGob )
	{
		headLight = autoGob.transform.FindChild( "Complex/LightsFront/Light" ).GetComponent<Light>();
		
		headLightOn = false;
		brakeLightOn = false;
	}
}
[System.Serializable]
public class AutoDeviceLight
{
	public Material materialOff;
	public Material materialOn;
	public MeshRenderer renderLeft;
	public MeshRenderer renderRight;
}
[System.Serializable]
public class AutoDeviceEffect
{
	public bool isOn;
	public float level;
	public Vector2 range;
	
	public void reset( float rangeMin, float rangeMax )
	{
		isOn = false;
		level = 0f;
		// Stores the minimum in x and the span in y, so reset(0.2, 1) gives range (0.2, 0.8).
		range = new Vector2( rangeMin, rangeMax - rangeMin );
	}
}
[System.Serializable]
public class AutoDeviceSensor
{
	public bool isOn;
	public bool wasOn;
	public float pedal;
	public float volume;
	public float pitch;
	
	public float foreSpeed;

	public void reset()
	{
		isOn = true; wasOn = true;
		pedal = 0f;
		volume = 0f;
		pitch = 1f;
		
		foreSpeed = 0f;
	}
}
[System.Serializable]
public class AutoExhaust
{
	public float time;
	public GameObject outlet;
	
	private AutoController ac;

	public void init( AutoController acon )
	{
		ac = acon;
		outlet = ac.transform.Find( "Complex/Exhaust/Outlet" ).gameObject;
		time = Time.time;
	}
	public void updateSmokes()
	{
		if( ac.devs.smoke.isOn & ac.devs.engine.isOn )
		{
			// The emission interval shrinks as speed and pedal rise. At rest with no pedal, revs
			// is 0.1 and rate = 0.1/0.25 = 0.4 s. At half speed with full pedal, revs is 0.55 and
			// rate = 0.1/(1.375+1) ≈ 0.042 s.
			float speel = Mathf.Abs( ac.fore.speed ) / ac.fore.limit.y;
			float revs = speel * 0.9f + 0.1f;
			float pedal = ac.devs.engine.pedal;
			float rate = 0.1f / ( revs * 2.5f + pedal * 1.0f );
			
			if( Time.time > time + rate )
			{
				time = Time.time;
				startSmoke( speel, revs, pedal );
			}
		}
	}
	private void startSmoke( float speel, float revs, float boost ) 
	{
		
		float scal = 0.5f + boost * 0.2f + revs * 0.0f;
		
		// Mid-range speeds get a 10% chance of a tinted cloud puff; otherwise a smoke ball is
		// emitted. The ball is darker and more opaque once the pedal reaches 1.
		if( speel > 0.05f & speel < 0.95f & Random.value < 0.1f )
		{
			Smoking.startSmoke( SmokeType.Cloud, outlet, scal * 0.25f, 0.1f, 0.3f, 20f, randCloudColor() );
		}
		else
		{
			Color color;
			if( boost < 1f )
			{
				color = new Color( rand( 0.2f, 0.1f ), rand( 0.2f, 0.1f ), rand( 0.3f, 0.1f ), rand( 0.6f, 0.1f ) );
			}
			else
			{
				color = new Color( rand( 0.1f, 0.05f ), rand( 0.1f, 0.05f ), rand( 0.1f, 0.05f ), rand( 0.92f, 0.80f ) );
			}
			
			Smoking.startSmoke( SmokeType.Ball, outlet, scal, 0.2f, 0.6f, 20f, color );
		}
	}
	private float rand( float value, float range )
	{
		// Uniform value in [value - range, value + range].
		return value + Random.Range( -range, range );
	}
	private Color randCloudColor()
	{
		float a = 0.8f;
		// The integer overload excludes the upper bound, so r is 1 to 4 and picks one of four
		// tints.
		int r = Random.Range( 1, 5 );
		Color color = Color.white;
		if( r == 1 ) color = new Color( 0.84f, 0.94f, 1f, a );
		if( r == 2 ) color = new Color( 0.89f, 0.84f, 1f, a );
		if( r == 3 ) color = new Color( 0.84f, 1f, 0.84f, a );
		if( r == 4 ) color = new Color( 1f, 0.92f, 0.84f, a );
		return color;
	}
}
[System.Serializable]
public class AutoEngine
{
	public bool stateChange;
	public AutoEngineState state;
	
	public AutoController ac;
	public GameObject outlet;
	public GameObject audiosNew;
	public AutoTimer timer = new AutoTimer();
	
	public AudioSource motorIgnite;
	public AudioSource motorUproar;
	public AudioSource motorIdling;
	public AudioSource motorDriving;
	public AudioSource motorStopping;
	public AudioSource motorBraking;
	
	public void setSounds( bool active )
	{
		if( active )
		{
			Sounds.loop( motorIdling, 0f );
			Sounds.loop( motorDriving, 0f );
			Sounds.loop( motorBraking, 0f );
		}
		else
		{
			Sounds.stop( motorIdling );
			Sounds.stop( motorDriving );
			Sounds.stop( motorBraking );
		}
	}
	public void updateTimer()
	{
		timer.move();
	}
	/// <summary>
	/// Keeps two persistent levels in engine.volume/pitch and brakes.volume and moves them each
	/// frame by a rate times dt, clamped. Idle volume climbs 1/s while gas is on below the speed
	/// limit and otherwise falls 0.4/s, within 0.7–1. Idle pitch rises 0.5/s with gas and falls
	/// 0.25/s, within 1–1.2. Driving volume and pitch follow the speed fraction directly; at half
	/// speed that gives volume 0.5 and pitch 1.15.
	/// </summary>
	public void updateSounds()
	{
		if( Game.Audio.disabled ) return;
		AutoDevices d = ac.devs;
		if( !( d.engine.isOn & d.sound.isOn ) ) return;
		
		float dt = Time.deltaTime;
		float s = d.sound.level;
		
		//---idle & driving---
		var gas = d.engine.pedal > 0f;
		var lim = ac.fore.speed >= ac.fore.limit.y;

		var spe = Mathf.Abs( ac.fore.speed ) / ac.fore.limit.y;
		
		var inc = gas ?  0.5f : -0.25f;
		var voi = gas & !lim ? 1.0f : -0.40f;

		var idleV = Mathf.Clamp( d.engine.volume + voi * dt, 0.7f, 1.0f );
		var idleP = Mathf.Clamp( d.engine.pitch + inc * dt, 1.0f, 1.2f );
		var driveV = Mathf.Clamp( spe, 0f, 1f );
		var driveP = Mathf.Clamp( spe, 0f, 1f ) * 0.3f + 1f;
		
		motorIdling.volume = s * idleV * 0.55f;
		motorIdling.pitch = idleP;
		motorDriving.volume = s * driveV * 0.35f;
		motorDriving.pitch = driveP;
		
		d.engine.volume = idleV;
		d.engine.pitch = idleP;
		
		//---braking---
		var brk = d.brakes.pedal > 0f;
		var now = ac.fore.speed;
		// Deceleration is estimated from the speed saved in brakes.foreSpeed on the previous call,
		// so that field must be written at the end of every call.
		var acc = ( ac.fore.speed - d.brakes.foreSpeed ) / dt;
		// The brake sound ramps up at 6/s only while braking, moving forward and slowing faster
		// than 1 unit/s²; otherwise it fades at 2/s.
		var lev = brk & now > 0f & acc < -1f ? 6.0f : -2.0f;
		
		var brkV = Mathf.Clamp( d.brakes.volume + lev * dt, 0f, 1f );
		
		motorBraking.volume = s * brkV * 0.7f;
		d.brakes.volume = brkV;
		d.brakes.foreSpeed = ac.fore.speed;
	}
	/// <summary>
	/// Compares against the state captured at entry, so a transition made here is acted on only in
	/// the next call. stateChange is a one-shot request that is cleared on every call. Starting
	/// plays the uproar at gate 1 (0.4) and becomes Running at gate 8 (1.4). Stopping runs the
	/// timer backward, so it hits gate 3 (1.0, stop sound), then gate 2 (0.5, loops stopped), then
	/// gate 0 (0.0, Off).
	/// </summary>
	public void updateState()
	{
		AutoEngineState s = state;
		float vol = ac.devs.sound.level;

		if( s == AutoEngineState.Off ) if( stateChange ) setState( AutoEngineState.Starting );
		if( s == AutoEngineState.Starting ) 
		{
			if( timer.gate[ 1 ].hit ) Sounds.play( motorUproar, vol );
			if( timer.gate[ 8 ].hit ) setState( AutoEngineState.Running );
		}
		if( s == AutoEngineState.Running ) if( stateChange ) setState( AutoEngineState.Stopping );
		if( s == AutoEngineState.Stopping ) 
		{
			if( timer.gate[ 2 ].hit ) { Sounds.stop( motorDriving ); Sounds.stop( motorIdling ); }
			if( timer.gate[ 3 ].hit ) Sounds.play( motorStopping, vol );
			if( timer.gate[ 0 ].hit ) setState( AutoEngineState.Off );
		}
		
		stateChange = false;
	}
	private void setState( AutoEngineState sta )
	{
		float spe = 1f;
		state = sta;
		float vol = ac.devs.sound.level;

		if( sta == AutoEngineState.Starting ) { timer.speed = spe; Sounds.play( motorIgnite, vol ); }
		if( sta == AutoEngineState.Running ) 
		{
			// Snaps the timer to the gate positions so Stopping always runs down from 1.4 and Off
			// rests at 0.
			timer.value = timer.gate[ 8 ].pos;
			timer.speed = 0f; 
			Sounds.loop( motorIdling, 1f );
			Sounds.loop( motorDriving, 0.5f );
			Sounds.loop( motorBraking, 0f );
			ac.devs.engine.isOn = true;
		}
		if( sta == AutoEngineState.Stopping ) {	timer.speed = -spe; }
		if( sta == AutoEngineState.Off ) 
		{
			timer.value = timer.gate[ 0 ].pos;
			timer.speed = 0f; 
			Sounds.stop( motorBraking );
			ac.devs.engine.isOn = false;
		}
		
		// Re-evaluates every gate at the new value, which also becomes the previous position for
		// the next move.
		timer.update();
	}
	public void initialize( AutoController ac )
	{
		this.ac = ac;
		stateChange = false;
		state = AutoEngineState.Off;
		this.audiosNew = GameObject.Find( "SceneDynamic/AudiosNew" );
		// Transform.Find returns null for a missing path, and the .gameObject access would then
		// throw.
		this.outlet = ac.transform.Find( "Complex/Exhaust/Outlet" ).gameObject;
	}
	/// <summary>
	/// Only config 0 places gates. Unset gates keep direction 0, and a gate with direction 0 never
	/// hits.
	/// </summary>
	public void initTimings( int config ){
		
		if( config == 0 )
		{//Time / Direction
			timer.setGate( 0,  0.0f, -1 );
			timer.setGate( 1,  0.4f,  1 );
			timer.setGate( 2,  0.5f, -1 );
			timer.setGate( 3,  1.0f, -1 );
			timer.setGate( 8,  1.4f,  1 );
		}
		
		timer.update();
	}
	public void initSounds( int ignite, int uproar, int idle, int drive, int stop, int brake ){
		
		if( Game.Audio.disabled ) return;
		
		newSound( ignite, out motorIgnite );
		newSound( uproar, out motorUproar );
		newSound( idle, out motorIdling );
		newSound( drive, out motorDriving );
		newSound( stop, out  motorStopping );
		newSound( brake, out motorBraking );
	}
	/// <summary>
	/// Clones a prefab source from Sounds.ss and parents it under audiosNew, so initialize must run
	/// first.
	/// </summary>
	private void newSound( int i, out AudioSource src )
	{
		src = GameObject.Instantiate( Sounds.ss[ i ] );
		src.transform.parent = this.audiosNew.transform;
	}
}
[System.Serializable]
public class AutoTimer
{
	public float value;
	public float speed;
	/// <summary>
	/// The gates are structs in an array, so gate[i].set and update change the stored elements in
	/// place.
	/// </summary>
	public AutoTimerGate[] gate = new AutoTimerGate[ 9 ];
	
	public void setGate( int i, float pos, int dir ){
		
		// Out-of-range indices are ignored.
		if( i >= 0 & i < gate.Length ) gate[ i ].set( pos, dir );
	}
	public void move(){
		
		value += speed * Time.deltaTime;
		update();
	}
	public void update(){
		
		for( int i = 0; i < gate.Length; i++ ) gate[ i ].update( value );
	}
}
public struct AutoTimerGate 
{
	public float pos;
	public float posL;
	public int dir;
	public bool inn;
	public bool hit;
	
	public void set( float position, int direction ){
		
		this.pos = position;
		this.posL = position;
		this.dir = direction;
		this.inn = false;
		this.hit = false;
		update( position );
	}
	/// <summary>
	/// hit is true only on the update where the value crosses pos in the gate's direction. The
	/// value must go from strictly before pos to at or past it, e.g. with pos 0.4 and dir 1, a move
	/// from 0.38 to 0.41. inn stays true while the value is at or past pos. set calls this with the
	/// previous value equal to pos, so it sets inn without a hit.
	/// </summary>
	public void update( float position ){
		
		float act = position;
		this.hit = false;
		this.inn = false;
		if( this.dir > 0 )
		{
			this.hit |= this.posL < this.pos & act >= this.pos;
			this.inn |= act >= this.pos;
		}
		if( this.dir < 0 )
		{
			this.hit |= this.posL > this.pos & act <= this.pos;
			this.inn |= act <= this.pos;
		}
		this.posL = position;
	}
}
