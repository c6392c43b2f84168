using UnityEngine;
using System.Collections;
	
	/// <summary>
	/// On Start, damages and pushes every collider within explosionRadius once, then destroys its
	/// own GameObject after explosionTimeout.
	/// </summary>
	public class ExplosionDamage : MonoBehaviour {
		 
	 
	    GameObject player1;
	    [HideInInspector]
	    public bool isRemote;
		public float explosionRadius = 5F;
		public float explosionPower = 10F;
		public float explosionDamage = 100.0F;
		public float explosionTimeout = 2.0F;

	    IEnumerator Start () {
	    	Vector3 explosionPosition = transform.position;
		   
		   Collider[] colliders = Physics.OverlapSphere (explosionPosition, explosionRadius);
		   foreach (Collider hit in colliders) {
		      Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPosition);
		      float distance = Vector3.Distance(closestPoint, explosionPosition);
		      
		      // The hit points we apply decrease with distance from the explosion point
		      float hitPoints = 1.0F - Mathf.Clamp01(distance / explosionRadius);
		      // Damage falls off linearly from the nearest bounds point. With radius 5 and damage
		      // 100, a collider 2.5 away gets 50, and one at 5 or beyond gets 0.
		      hitPoints *= explosionDamage;
		      
		      // Tell the hit object and its parents that they were hit by SendMessageUpwards
		      // This way you don't need CharacterControllers or rigidbodies on every damagable object.
		      if (!isRemote)
				{
				hit.SendMessageUpwards("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
				}
		   } 
		   
		   
			colliders = Physics.OverlapSphere (explosionPosition, explosionRadius);
			foreach (Collider hit in colliders) {
				// Only colliders with a Rigidbody are pushed. The upwards modifier of 3 also lifts
				// them.
				if (hit.GetComponent<Rigidbody>())
				hit.GetComponent<Rigidbody>().AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3.0F);
				
			}
			if (GetComponent<ParticleEmitter>())
			{
			GetComponent<ParticleEmitter>().emit = true;
			yield return new WaitForSeconds(0.5f);
			GetComponent<ParticleEmitter>().emit = false;
			}
		   // The timeout starts after the half-second emit, so an object with an emitter lives
		   // about 2.5 s.
		   Destroy (gameObject, explosionTimeout);
		}
		}	
