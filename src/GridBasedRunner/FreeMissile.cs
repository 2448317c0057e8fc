/*
 * Drives a short-lived projectile that runs alongside the Runner: after an optional start delay it
 * moves along z at `speed`, can track the player on chosen axes, and can turn back as a boomerang
 * for the second half of `time`. While it is active it pulls Token collectables toward itself or
 * the player and collects collectables it touches. It also destroys obstacles, either through
 * trigger contact or through a swept per-physics-step check against RunnerGameManager.AllObjects.
 * The countdown fields `countdownDestroy` and `countdownCollect`, together with `currentTime`, are
 * shared by those paths. They decide when the missile stops collecting, stops destroying, or
 * removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IXSARIA;
using Framework.Audio;
namespace GridBasedRunner {
	public class FreeMissile : MonoBehaviour {
		public bool canDestroyBomb;

		/// <summary>
		/// 0 means unlimited obstacle and bomb hits and a positive value is the hit limit. The
		/// default -1 makes CanDestroy false, so no obstacle is destroyed.
		/// </summary>
		public int      destroyCount = -1;
		public bool     destroyOnBoomrang;
		public bool     destroyOnCountDone;
		/// <summary>
		/// The default -1 destroys each obstacle as soon as it is hit. Any other value gathers
		/// obstacles on the first hit, then destroys them together with the missile once this many
		/// seconds have run down in Update.
		/// </summary>
		public float    delayDestroy = -1;
		public bool     useCollisionOverhead;
		/// <summary>
		/// 0 means unlimited and a positive value is a cap on collections. With -1, OnTriggerEnter
		/// collects only MissionTokens, and only while the current mission is of type Target.
		/// </summary>
		public int      collectCount = -1;
		public bool     collectOnBoomrang;
		public bool     isMagnet;
		/// <summary>
		/// Serves as the SphereCast radius for the magnet and as the OverlapSphere radius when the
		/// delayed obstacle batch is gathered.
		/// </summary>
		public float    magnetRadius;
		/// <summary>
		/// Acts as the duration in seconds of each pull, not as a speed: MagnetObject lerps with
		/// elapsed/magnetSpeed.
		/// </summary>
		public float    magnetSpeed = 1;
		public bool     magnetToPlayer = true;
		public bool     isBoomrang;
		public bool     isInvisibleOnBoomrang;
		public bool     followPLayerX;
		public bool     followPLayerY;
		public bool     followPLayerZ;
		public Vector3  offsetPosition = new Vector3(0,0,0);
		public bool     protectPlayer;
		private GameObject visual;
		public bool     bypassCanBeCollectedByAbility;

		public float startDelay;
		/// <summary>
		/// Active lifetime in seconds; with isBoomrang the missile reverses once half of it has
		/// passed.
		/// </summary>
		public float    time;
		public float endDelay;
		public float    speed;
		public GameObject fxOnDestroyObject;
		private int     countdownDestroy;
		private int     countdownCollect;
		private float   currentTime;
		private bool    isActive;

		/// <summary>
		/// Tokens being pulled, each entry with its own pull timer; a collectable is added only
		/// once.
		/// </summary>
		private List<MagnetItem> currentlyAttrack = new List<MagnetItem>();

		private List<GameObject> objectToDestroy = new List<GameObject>();

		private bool isVisible = true;

		private Vector3 tempVector = Vector3.zero;

		//-------------------< GETTER / SETTER >-----------------//
		private bool IsHalfWay {
			get {
				// Example: with time 4 the missile counts down from 4, so this turns true once
				// currentTime reaches 2, after two active seconds.
				if(isBoomrang && currentTime <= time/2)
				return true;
				return false;
			}
		}
		private Vector3 oldPos;

		//----------------------< METHODS >----------------------//

		void Awake(){
			// Only a direct child named "Visual" is hidden during startDelay and endDelay; if it
			// is missing, those steps are skipped.
			Transform child = this.transform.FindChild("Visual");
			if(child)
			{
				visual = child.gameObject;
			}
		}
		//------------------< INHERITED METHODS >----------------//
		System.Collections.IEnumerator Start () {
			// Without a positive start delay the missile activates on its first Start frame.
			if(startDelay > 0)
			{
				if(visual)
				{
					visual.SetActive(false);
				}
				yield return new WaitForSeconds(startDelay);
			}					
			if(visual)
			{
				visual.SetActive(true);
			}
			Activate();
		}


		/// <summary>
		/// Sets up the state that Update and FixedUpdate depend on; until this runs, Update only
		/// snaps to the player.
		/// </summary>
		private void Activate() {
			isActive = true;
			if(protectPlayer && Runner.Instance != null)
				Runner.Instance.IsInvincible = true;
			countdownDestroy = 0;
			countdownCollect = 0;
			currentTime = time;
			// Seeds the swept check in FixedUpdate so the first step measures from where the
			// missile became active.
			oldPos = this.transform.position;
		}
		
		void Update(){
			//-- check if this missile isn't active yet
			if (!isActive){
				// Keeps a missile that is still waiting on startDelay attached to the player, so
				// it launches from the player's current position.
				this.transform.position = Runner.Instance.transform.position;
				return;
			}

			// Followed axes copy the player position plus offsetPosition each frame; the other
			// axes keep the missile's own position.
			tempVector.x = this.followPLayerX ? Runner.Instance.transform.position.x + offsetPosition.x : this.transform.position.x;
			tempVector.y = this.followPLayerY ? Runner.Instance.transform.position.y + offsetPosition.y : this.transform.position.y;
			tempVector.z = this.followPLayerZ ? Runner.Instance.transform.position.z  + offsetPosition.z: this.transform.position.z;

			if(!followPLayerZ)
				tempVector.z += (IsHalfWay ? -1 : 1) * speed * Time.deltaTime;
			this.transform.position = tempVector;
			
			// `isVisible` makes the children switch off once rather than every frame.
			if(IsHalfWay && isInvisibleOnBoomrang && isVisible)
			{
				isVisible = false;
				for(int i=0; i< this.transform.childCount; i++)
				{
					this.transform.GetChild(i).gameObject.SetActive(false);
				}
			}

			if(isMagnet)
			{
				// Checks the collect cap in the same way as OnTriggerEnter, so the magnet stops
				// once the cap is reached; with -1 the magnet never runs.
				if(collectCount == 0 || (collectCount > 0 && collectCount > countdownCollect))
				{
					if(collectOnBoomrang && IsHalfWay || !collectOnBoomrang)
					{
						RaycastHit hitInfo = new RaycastHit();

						// Looks ahead along world forward for one hit per frame; only Tokens are
						// taken into the pull list.
						if (Physics.SphereCast(transform.position, magnetRadius, Vector3.forward, out hitInfo))
						{						
							Collectable coll = hitInfo.collider.GetComponent<Collectable>();
							if( coll != null && coll is IXSARIA.Token )
							{
								bool isObjectInArray = false;
								for(int i=0; i<currentlyAttrack.Count; i++)
								{
									if(currentlyAttrack[i].coll == coll)
									{
										isObjectInArray = true;
										break;
									}
								}
								if(!isObjectInArray)
								{
									MagnetItem item = new MagnetItem();
									item.coll = coll;
									item.currentTime = 0;
									currentlyAttrack.Add(item);
								}							
							}
						}
						MagnetObject();
					}
				}			
			}

			// This countdown runs only after DestroyObstacle has filled objectToDestroy, so the
			// delay starts from the first obstacle hit.
			if(delayDestroy != -1 && objectToDestroy != null && objectToDestroy.Count > 0)
			{
				delayDestroy -= Time.deltaTime;
				if(delayDestroy < 0)
				{
					for(int i=0; i< objectToDestroy.Count; i++)
					{
						if(objectToDestroy[i] == null) continue;
						DestroyObject(objectToDestroy[i].gameObject);						
						if(fxOnDestroyObject != null) 
						{
							// Turning the effect off and on again re-runs its enable, so an effect
							// that is already playing restarts for each destroyed object.
							fxOnDestroyObject.SetActive(false);
							fxOnDestroyObject.SetActive(true);
						}
					}
					GameObject.Destroy(this.gameObject);
				}
		
			}

			currentTime -= Time.deltaTime;
			
			// With endDelay the visual hides at once and the object is removed by DelayDestroy
			// once endDelay seconds have passed; otherwise it is removed in this frame.
			if(currentTime <= 0) {
				if(endDelay > 0)
				{
					if(visual)
					{
						visual.SetActive(false);
					}
					StartCoroutine("DelayDestroy");
				}
				else GameObject.Destroy(this.gameObject);
			}
		}

		private System.Collections.IEnumerator DelayDestroy()
		{
			yield return new WaitForSeconds(endDelay);
			GameObject.Destroy(this.gameObject);
		}

		private void MagnetObject()
		{
			// Iterates backwards so that RemoveAt does not skip entries.
			for(int i=currentlyAttrack.Count-1; i>=0; i--)
			{
				// Items stop being moved once their timer reaches magnetSpeed, and null entries
				// are dropped only before that point.
				if(currentlyAttrack[i].currentTime < this.magnetSpeed)
				{
					if(currentlyAttrack[i].coll == null)
					{
						currentlyAttrack.RemoveAt(i);
						continue;
					}
					currentlyAttrack[i].currentTime += Time.deltaTime;
					// Lerps from the current position each frame, so the item eases in. For
					// example, with magnetSpeed 1 and 0.5 s elapsed, it covers half of the
					// remaining gap in that frame.
					currentlyAttrack[i].coll.transform.position = Vector3.Lerp(currentlyAttrack[i].coll.transform.position, magnetToPlayer ? Runner.Instance.transform.position : this.transform.position, currentlyAttrack[i].currentTime/magnetSpeed);
				}

			}
		}

		void OnTriggerEnter( Collider other ) {

			// Contact with the player itself is ignored.
			if( other.gameObject.GetComponent<Runner>() != null )
				return;

			Collectable collectable = other.gameObject.GetComponent<Collectable>();
			if( collectable != null ){
				// Example: with collectCount 3, collection is allowed while countdownCollect is 0,
				// 1 or 2, so three items are collected.
				if(collectCount == 0 || (collectCount > 0 && collectCount > countdownCollect))
				{
					if(collectOnBoomrang && IsHalfWay|| !collectOnBoomrang)
					{
						if(collectable != null)
						{
							if( collectable.CanBeCollectedByAbility || bypassCanBeCollectedByAbility )
							{
								countdownCollect ++;
								collectable.Collect();
							}
						}
					}
				}
				else if(collectCount == -1)
				{
					// Reached only when collectCount is -1; a cap that has been reached (positive
					// and used up) falls through without collecting.
					IXSARIA.MissionToken missionToken = other.gameObject.GetComponent<IXSARIA.MissionToken>();
					bool canCollect = missionToken != null && IXSARIA.GameManager.Instance.CurrentMission.Mission_Type == IXSARIA.Mission.MissionType.Target;
			
					if(canCollect)
					{
						if(collectOnBoomrang && IsHalfWay|| !collectOnBoomrang)
						{
							if(collectable != null)
							{
								if( collectable.CanBeCollectedByAbility || bypassCanBeCollectedByAbility )
								{
									countdownCollect ++;
									collectable.Collect();
								}
							}
						}
					}

				}
			}

			// Bombs obey the same limit and boomerang rules as CanDestroy, and a positive
			// destroyCount removes the missile at the limit.
			if(collectable != null && collectable is IXSARIA.DefuseMissionToken && canDestroyBomb)
			{
				if(destroyCount == 0 || (destroyCount > 0 && destroyCount > countdownDestroy))
				{
					if(destroyOnBoomrang && IsHalfWay|| !destroyOnBoomrang)
					{
						collectable.Collect();
						if(destroyCount > 0)
						{
							countdownDestroy ++;
							if(countdownDestroy >= destroyCount)
							{
								GameObject.Destroy(this.gameObject);
							}
						}
					}
				}
				
			}
		

			//-- get Obstacle component
			Obstacle obstacle = other.gameObject.GetComponent<Obstacle>();
			// Trigger hits destroy obstacles directly; FixedUpdate covers the case where the
			// missile moves past an obstacle between physics steps.
			if( obstacle != null && CanDestroy ){
				DestroyObstacle(obstacle);
				return;
			}
		}

		void FixedUpdate() {
			//-- only check overlaps, if the object needs overhead collision
			if( !useCollisionOverhead || !CanDestroy )
				return;
			
			//-- loop through all of currently active objects in the game
			for( int i = RunnerGameManager.AllObjects.Count-1; i >= 0 ; i-- ){
				//-- make sure object isn't null
				if( RunnerGameManager.AllObjects[i] == null )
					continue;

				//-- check if object has an Obstacle component
				Obstacle obstacle = RunnerGameManager.AllObjects[i].GetComponent<Obstacle>();
				if( obstacle != null ){
					// An obstacle counts when it lies within 1 unit on x and 2 units on y and its
					// z lies between the previous and current z. Example: oldPos.z 10, now 10.8,
					// obstacle at 10.5 is hit.
					float x = this.transform.position.x - obstacle.transform.position.x;
					if(x > 1 || x < -1)continue;
					float y = this.transform.position.y - obstacle.transform.position.y;
					if(y > 2 || y < -2)continue;
					if(oldPos.z <= obstacle.transform.position.z)
					{
						if(this.transform.position.z >= obstacle.transform.position.z)
						{
							DestroyObstacle(obstacle);
							// Stops scanning once the destroy limit has been used up.
							if(!CanDestroy)break;
						}
					}
				}
			}
			// Updated only after a full check, so the next step sweeps from here.
			oldPos = this.transform.position;
		}

		private bool CanDestroy
		{
			get{
				// Returns true when hits remain (0 is unlimited) and, if destroyOnBoomrang is set,
				// only on the return half.
				if(destroyCount == 0 || (destroyCount > 0 && destroyCount > countdownDestroy))
				{
					if(destroyOnBoomrang && IsHalfWay|| !destroyOnBoomrang)
					{
						return true;
					}
				}
				return false;
			}
		}

		private void DestroyObstacle(Obstacle obstacle)
		{
			// Only the immediate mode counts hits; in delayed mode countdownDestroy stays
			// unchanged, and the missile is removed by the delayDestroy countdown instead.
			if(delayDestroy == -1)
			{
				DestroyObject(obstacle.gameObject);
				if(destroyCount > 0)
				{
					countdownDestroy ++;
					if(countdownDestroy >= destroyCount)
					{
						GameObject.Destroy(this.gameObject);
					}
				}
			}
			else 
			{
				// The nearby obstacles are gathered only on the first hit; later hits add nothing
				// to the batch.
				if(objectToDestroy.Count == 0)
				{	
					Collider[] hitInfos = Physics.OverlapSphere(transform.position, magnetRadius);
					if(hitInfos != null && hitInfos.Length > 0)
					{
						for(int i=0; i<hitInfos.Length; i++)
						{
							Obstacle obst = hitInfos[i].GetComponent<Obstacle>();
							if(obst != null && !objectToDestroy.Contains(obst.gameObject))
								objectToDestroy.Add(obst.gameObject);
						}
					}
				}			
			}
		}

		private void DestroyObject(GameObject obj)
		{
			Obstacle obstacle = obj.GetComponent<Obstacle>();
			// Plays the obstacle's hit sound and restarts the destroy effect before the object is
			// removed.
			if(obstacle)obstacle.PlayHitAudio();
			if(fxOnDestroyObject != null)
			{
				fxOnDestroyObject.SetActive(false);
				fxOnDestroyObject.SetActive(true);
			}
			GameObject.Destroy(obj);
		}

		void OnDestroy(){
			// Clears the invincibility that Activate set, whatever path destroyed the missile.
			if(protectPlayer && Runner.Instance != null)
				Runner.Instance.IsInvincible = false;
		}
	}

	/// <summary>
	/// Tracks one pulled collectable and how long it has been pulled, which MagnetObject uses as
	/// the lerp fraction.
	/// </summary>
	public class MagnetItem{
		public Collectable coll;
		public float currentTime;	
	}
}
