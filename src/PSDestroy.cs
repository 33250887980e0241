/*
 * Destroys its GameObject once the attached particle system is no longer alive.
 */
using UnityEngine;

public class PSDestroy : MonoBehaviour {
	
	ParticleSystem ps;
	public PSDestroy()
	{
	}
	
	public void Start()
	{
		ps = this.GetComponent<ParticleSystem>();
	}
	
	public void Update()
	{
		if (ps && !ps.IsAlive()) 
			Destroy(this.gameObject);
	}
}
