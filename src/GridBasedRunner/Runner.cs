/*
 * Moves a character forward through a chain of grid modules, handling lane dashes, curve-driven
 * jumps and double jumps, slides, fast falls, gravity, hits and shields, and raising events for
 * each. FixedUpdate is the main loop. It advances the jump curve timers, damps the transform
 * toward TargetPosition, and lets Run advance PositionInCell, Coord.Z and the current module. It
 * then handles one buffered input, rebuilds TargetPosition from the spline, and lets ApplyGravity
 * and ApplyJumpCurve rewrite HeightOffset. Update handles the slide camera offset, the magnet
 * pull, keyboard shortcuts and the respawn invincibility timer. Awake publishes the component
 * through the static Instance and BoxCol, which Slide and EndSlide resize.
 */
using Framework;
using Framework.Audio;
using Framework.Cheat;
using Framework.Camera;
using Framework.Core;
using Framework.UI;
using IXSARIA;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace GridBasedRunner
{
	/// <summary>
	/// Awake stores the last-awakened Runner in the static instance, and OnDestroy clears it to
	/// null.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class Runner : MonoBehaviour
	{
		/// <summary>
		/// Height of a volume block: MinHeightAtCurrentPos returns it where the pattern has a
		/// volume at Coord, and the dash checks let the runner pass a neighbouring volume once
		/// HeightOffset reaches it.
		/// </summary>
		private const float PlatformsHeight = 3.0f;
		/// <summary>
		/// Static so other code reaches the collider without a reference; Slide shrinks it and
		/// EndSlide restores it.
		/// </summary>
		public static BoxCollider BoxCol;

		public bool CanControl;
		public bool CanDblJump;

		/// <summary>
		/// X is the lane, clamped to 0..2 by the dashes. Y is the vertical cell, 0 normally and 15
		/// in fly mode. Z is the depth cell inside CurrentModule and is reset to 0 on each module
		/// change.
		/// </summary>
		public IntVector3 Coord;

		public Hero CurrentHero;
		public Module CurrentModule;
		/// <summary>
		/// Incremented by Run each time it moves on to CurrentModule.Next.
		/// </summary>
		public int CurrentModuleIndex;

		public AnimationCurve DblJumpCurve;
		public bool DebugJumpCurves;

		public float fastFallSpeed;

		/// <summary>
		/// Lateral offset used instead of the lane offset while IsFreeModeOn is set.
		/// </summary>
		public float FreeFromLanesPosition;

		/// <summary>
		/// Must be negative: it is added to HeightVelocity each step, and JumpImpulse takes the
		/// square root of -Gravity.
		/// </summary>
		public float Gravity;
		/// <summary>
		/// Vertical displacement along the spline's up axis, added on top of Coord.Y *
		/// GridSizeHeight by PositionPlayerVisualTarget.
		/// </summary>
		public float HeightOffset;

		public bool IsFreeModeOn;

		public AnimationCurve JumpCurve;
		public AnimationCurve JumpCurveOverride;

		// reference to the camera that override the main camera when there is no other override camera
		public CameraOverrider MainCameraOverrider;

		public GenericEventHandler OnChangeCell; // triggered when change cell

		public ObjectEventHandler OnCollect; // triggered when we hit a collectable
		public GenericEventHandler OnDash; // Triggered when dash (used for score count)

		public GenericEventHandler OnDblJump;
		public GenericEventHandler OnGetHit;
		public GenericEventHandler OnCouldGetHit;

		public GenericEventHandler OnJump;

		public GenericEventHandler OnModuleFinished;

		public GenericEventHandler OnPassZ_Cell;
		public event GenericEventHandler OnLanding; // triggered when hit the ground

		public GenericEventHandler OnSliide;

		public event FloatEventHandler OnRun;

		public GenericEventHandler OnStartRunning; // triggered when we call startRunning

		public GenericEventHandler OnStopRunning; // triggered when we call stopRunning

		public GenericEventHandler OnStumble; // Triggered when stumble

		public GenericEventHandler OnForceStopPowers;

		public ObjectEventHandler OnUseAbililty;

		public ObjectEventHandler OnUsePower; //Triggered when we use a power

		[SerializeField]
		public float oriTargetSpeed;
		public bool PositionDamperIgnoreTimeScale;
		public bool isMagnet = false;
		public bool isIndestructable = false;


    public event SenderEventHandler OnShieldUpdated;


		/// <summary>
		/// Fraction (0..1) of the current depth cell already covered; Run wraps it and increments
		/// Coord.Z when it passes 1.
		/// </summary>
		public float PositionInCell;

		public RunnerController RunnerController;

		public Material ShieldSphereMat;

		public AnimationCurve SlidderCameraCurve;
		public float SlideDownCamVelocity;

		/// <summary>
		/// Distance per second along the spline; Run divides it by GridSizeDepth to get cells per
		/// second.
		/// </summary>
		public DampedFloat Speed;

		// Ref to the spline coordinate for camera pos
		public SplineCoordinate[] SplineCoordinates;

		/// <summary>
		/// Rebuilt by PositionPlayerVisualTarget; ApplyDamping smooths the transform toward it, so
		/// the transform lags by positionDamp.
		/// </summary>
		public Vector3 TargetPosition;
		public float TimeSinceSlidde;

		public bool UseJumpCurveOverride;

		public Transform VisualTransform;

		/// <summary>
		/// FIFO of player inputs; ProcessInputBuffer removes at most one per call, from FixedUpdate
		/// and AnimStateEnded.
		/// </summary>
		public Queue<GameInput> InputBuffer = new Queue<GameInput>();

		private bool isInvincible;
		/// <summary>
		/// Counts outstanding IsInvincible requests so that overlapping sources don't cancel each
		/// other.
		/// </summary>
		private int invincibilityCount;

		public float JumpHeight = 3.1f;
		private static Runner instance;

		/// <summary>
		/// Seconds elapsed on DblJumpCurve; values past the last key (99, 999, 9990 are used) mark
		/// the curve as finished.
		/// </summary>
		private float DblJumpFrame;

		private float DblJumpStartHeight;

		[SerializeField]
		private bool haveShield = false;

		private float HeightVelocity;
		private bool InDoubleJump;

		private float InitialSpeed;

		private bool isFastFalling;
		private bool isOnGround;
		private bool isRunning;

		/// <summary>
		/// Seconds elapsed on the jump curve; treated the same way as DblJumpFrame.
		/// </summary>
		private float JumpFrame;

		private Vector3 LookDirection;
		private Vector3 LookDirectionTarget;
		private Vector3 LookDirectionVel;

		private Vector3 LookUpVector;
		private Vector3 LookUpVectorTarget;
		private Vector3 LookUpVectorVel;

		/// <summary>
		/// Floor height at takeoff, which JumpCurve values are added to so that a jump from a
		/// platform keeps its base.
		/// </summary>
		private float OriginalJumpGroundHeight;

		private Vector3 PositionVel;

		[FormerlySerializedAs("SliddingCoolDown")] [SerializeField]
		private Cooldown sliddingCoolDown;

		public float positionDamp = 0.025f;
		private List<MagnetItem> currentlyAttrack = new List<MagnetItem>();

		public float RotationDamp = 0.15f;

		public DampedFloat SliddeDownCamEffect = new DampedFloat();

		/// <summary>
		/// Seconds of post-hit protection left; any value of zero or less means inactive.
		/// </summary>
		private float RespawnInvincibilityTimer = -1;

		public static Runner Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Point on the spline at the runner's depth, ignoring lane and height; without a spline
		/// only the transform's z is kept.
		/// </summary>
		public Vector3 CameraTarget
		{
			get
			{
				if (CurrentModule != null)
				{
					if (CurrentModule.Spline != null)
					{
						return CurrentModule.Spline.GetPosition(SplineSamplePos);
					}
					else
					{
						return new Vector3(0, 0, transform.position.z);
					}
				}
				else
				{
					return Vector3.zero;
				}
			}
		}

		/// <summary>
		/// Center point in the runner's local space, 1 unit up normally and 0.4 while sliding,
		/// matching the lowered collider.
		/// </summary>
		public Vector3 ChrCenter
		{
			get
			{
				Debug.DrawRay(transform.localToWorldMatrix.MultiplyPoint(Vector3.up), Vector3.up, Color.yellow);
				if (IsSlidding)
				{
					return transform.localToWorldMatrix.MultiplyPoint(Vector3.up*0.4f);
				}
				else
				{
					return transform.localToWorldMatrix.MultiplyPoint(Vector3.up);
				}
			}
		}

		public IntVector2 CurrentCell
		{
			get { return new IntVector2(Coord.X, Coord.Y); }
		}

		/// <summary>
		/// Setting it raises OnShieldUpdated every time, even when the value does not change.
		/// </summary>
		public bool HaveShield
		{
			get { return haveShield; }
			set
			{
				haveShield = value;
				if (OnShieldUpdated != null)
				{
					OnShieldUpdated(this);
				}
			}
		}

        public float HeightVelocityValue
		{
			get { return HeightVelocity; }
		}

		// bool that indicates that the player can't get hit( Good when use a skill)
		public bool IsInvincible
		{
			get
			{
				return isInvincible;
			}
			set
			{
				if(value)
				{
					invincibilityCount++;
					isInvincible = true;
				}
				else
				{
					invincibilityCount--;
					if(invincibilityCount <= 0)
					{
						invincibilityCount = 0;
						isInvincible = false;
					}
				}
			}
		}

		/// <summary>
		/// Forwards only real changes of the grounded state to the costume, so repeated sets don't
		/// retrigger it.
		/// </summary>
		public bool IsOnGround
		{
			get { return isOnGround; }
			set
			{
				if (value != isOnGround && CurrentHero != null && CurrentHero.CurrentCostume != null)
				{
					CurrentHero.CurrentCostume.SetOnGround(value);
				}
				isOnGround = value;
			}
		}

		public bool IsRunning
		{
			get { return isRunning; }
			set { isRunning = value; }
		}

		public bool IsSlidding
		{
			get
			{
				if (CurrentHero != null && CurrentHero.CurrentCostume != null)
				{
					return CurrentHero.CurrentCostume.IsSliding();
				}
				else
				{
					return false;
				}
			}
		}

		public bool IsUsingAbility
		{
			get { return isUsingAbility; }
		}

		/// <summary>
		/// The getter also clears IsOnGround when HeightOffset is above the floor. Example:
		/// standing at 3 on a platform whose volume has ended gives a floor of 0, so IsOnGround
		/// becomes false and ApplyGravity starts the fall.
		/// </summary>
		public float MinHeightAtCurrentPos
		{
			get
			{
				bool volumeHere = (CurrentModule != null) && CurrentModule.Pattern.isVolumeAtCoord(Coord);
				if (IsOnGround && HeightOffset > ((volumeHere) ? PlatformsHeight : 0))
				{
					IsOnGround = false;
				}
				return ((volumeHere)? PlatformsHeight : 0);
			}
		}

		/// <summary>
		/// Without a spline, the position is a straight line along world forward from the module
		/// origin.
		/// </summary>
		public Vector3 PositionOnSpline
		{
			get
			{
				if (CurrentModule.Spline !=null)
				{
					return CurrentModule.Spline.GetPosition(SplineSamplePos);
				}
				else
				{
					return CurrentModule.transform.position + Vector3.forward*SplineSamplePos;
				}
			}
		}

		/// <summary>
		/// Distance into the module in world units. Example: Coord.Z 4, PositionInCell 0.5 and
		/// GridSizeDepth 2 give 4*2 + 0.5*2 = 9.
		/// </summary>
		public float SplineSamplePos
		{
			get
			{
				if (CurrentModule != null && CurrentModule.Pattern != null)
				{
					return Coord.Z*CurrentModule.Pattern.GridSizeDepth + (PositionInCell)*CurrentModule.Pattern.GridSizeDepth;
				}
				else
				{
					return 0.0f;
				}
			}
		}

		/// <summary>
		/// Lane 0 is the left edge. A volume in the lane to the left at the current depth blocks
		/// the dash unless HeightOffset is already at platform height.
		/// </summary>
		private bool CanDashLeft
		{
			get
			{
				if (Coord.X == 0)
				{
					return false;
				}
				bool nextWall = instance.CurrentModule.Pattern.isVolumeAtCoord(new IntVector3(Coord.X - 1, 0, Coord.Z));
				if (nextWall && HeightOffset < PlatformsHeight)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Mirrors CanDashLeft, with lane 2 as the right edge.
		/// </summary>
		private bool CanDashRight
		{
			get
			{
				if (Coord.X == 2)
				{
					return false;
				}
				bool nextWall = instance.CurrentModule.Pattern.isVolumeAtCoord(new IntVector3(Coord.X + 1, 0, Coord.Z));
				if (nextWall && HeightOffset < PlatformsHeight)
				{
					return false;
				}
				return true;
			}
		}

		private bool inRespawnInvincibility
		{
			get { return RespawnInvincibilityTimer > 0; }
		}

		private bool IsInDblJumpCurve
		{
			// Compares the elapsed time with the time of the curve's last key, so the curve needs
			// at least one key.
			get { return DblJumpFrame < DblJumpCurve.keys[DblJumpCurve.keys.Length - 1].time; }
		}

		private bool IsInJumpCurve
		{
			// Checks whichever curve ApplyJumpCurve will sample, based on UseJumpCurveOverride.
			get
			{
				if (UseJumpCurveOverride)
				{
					return JumpCurveOverride.keys[JumpCurveOverride.keys.Length - 1].time > JumpFrame;
				}
				else
				{
					return JumpCurve.keys[JumpCurve.keys.Length - 1].time > JumpFrame;
				}
			}
		}

		public bool IsInTheAir
		{
			// The 0.1 margin keeps small float errors near the floor from counting as airborne;
			// this also runs the MinHeightAtCurrentPos side effect.
			get { return HeightOffset > MinHeightAtCurrentPos + 0.1f; }
		}

		private bool isUsingAbility
		{
			// True while any active skill that is an Ability is in use; ApplyGravity then suspends
			// gravity while the runner is airborne.
			get
			{
				if (CurrentHero == null)
				{
					return false;
				}
				for (int i = 0; i < CurrentHero.ActiveSkillList.Count; i++)
				{
					Skill active = CurrentHero.ActiveSkillList[i];
					if (active is Ability && active.IsInUse)
					{
						return true;
					}
				}
				return false;
			}
		}

	    /// <summary>
	    /// Loads the "Prefab/Runner" resource and instantiates it; the copy's Awake then sets
	    /// Instance.
	    /// </summary>
	    public static void Instanciate()
	    {
	        var runnerGo = (GameObject) Resources.Load("Prefab/Runner");
	        Instantiate(runnerGo);
	    }

	    /// <summary>
	    /// Gives buffered input a second chance to run when an animation state ends, in addition to
	    /// FixedUpdate.
	    /// </summary>
	    public void AnimStateEnded()
		{
			ProcessInputBuffer();
		}

		/// <summary>
		/// Puts both curve timers back to 0 and snaps HeightOffset to the jump curve's start value,
		/// then rebuilds the target immediately instead of waiting for the next FixedUpdate.
		/// </summary>
		public void CancelJump()
		{
			DblJumpFrame = 0;
			JumpFrame = 0;
			HeightOffset = JumpCurve.Evaluate(JumpFrame);
			PositionPlayerVisualTarget();
		}

		[Cheat("GetPower", KeyCode.P, KeyCode.LeftAlt)]
		public void CheatPower()
		{
			Debug.Log("Cheated power");
			CurrentHero.CurrentPower.FillCooldown(999999f);
		}

		public void Collect(Collectable collectable)
		{
			if (OnCollect != null)
			{
				OnCollect(this, collectable);
			}
		}

		/// <summary>
		/// Ignored without control or in free mode. A blocked dash turns into a stumble, and the
		/// dash animation plays only when the runner is grounded and not sliding.
		/// </summary>
		public void DashLeft()
		{
			if (!CanControl)
				return ;
			if (IsFreeModeOn)
				return ;
			if (!CanDashLeft)
			{
				Stumble();
				return;
            }

            AudioManager.Play(AudioTag.SFX_SWAP_LEFT);

            if (OnDash != null)
			{
				OnDash();
			}
			Coord += IntVector3.left;
			if (Coord.X < 0)
			{
				Coord.X = 0;
			}

			if (!IsSlidding && !IsInTheAir)
			{
				CurrentHero.CurrentCostume.PlayDashLeft();
			}
		}

		public void DashRight()
		{
			if (!CanControl)
				return ;
			if (IsFreeModeOn)
				return ;
			if (!CanDashRight)
			{
				Stumble();
				return;
			}
			AudioManager.Play(AudioTag.SFX_SWAP_RIGHT);
			if (OnDash != null)
			{
				OnDash();
			}
			Coord += IntVector3.right;
			if (Coord.X > 2)
			{
				Coord.X = 2;
			}

			if (!IsSlidding && !IsInTheAir)
			{
				CurrentHero.CurrentCostume.PlayDashRight();
			}
		}

		public void FlyModeOff()
		{
			IsFreeModeOn = false;
			MoveToCell(Coord.X, 0);
		}

		/// <summary>
		/// Cancels the jump first so no curve keeps writing HeightOffset, then lifts the runner to
		/// vertical cell 15.
		/// </summary>
		public void FlyModeOn()
		{
			CancelJump();
			IsFreeModeOn = true;
			MoveToCell(Coord.X, 15);
		}

		// Get all the spline coordinates in the current module
		public void GetSplineCoords()
		{
			if (CurrentModule != null)
			{
				SplineCoordinates = CurrentModule.Pattern.GetComponentsInChildren<SplineCoordinate>();
			}
		}

		/// <summary>
		/// The checks run in order. Indestructible skips everything, even OnCouldGetHit, while that
		/// event still fires for hits later ignored by god mode, a dead team or either
		/// invincibility. A shield absorbs the hit. Otherwise the runner plays a death animation,
		/// stops, notifies the hero and gets 1 second of respawn protection.
		/// </summary>
		public void Hit(RunnerGPI runnerGpi, BlockingType blockingType, bool slowDown = true)
		{
			if(isIndestructable)
			{
				return;
			}
			if (OnCouldGetHit != null)
			{
				OnCouldGetHit();
			}
			if (RunnerGameManager.Instance.UseGodMode || RunnerGameManager.Instance.UseGodMode)
			{
				return;
			}
			if (!RunnerGameManager.Instance.IsTeamAlive)
			{
				return;
			}
			if (inRespawnInvincibility)
			{
				Debug.Log("Hero is inRespawnInvincibility");
				return;
			}
			if (IsInvincible)
			{
				Debug.Log("Hero is invincible!!");
				return;
			}
			if (HaveShield)
			{
				IngameHudScreen screen = UIManager.GetInstance<IngameHudScreen>();
				screen.ActivateShield(false);

				HaveShield = false;

				OverridableCamera.Instance.FlashColor (Color.white, 3f);
				if(slowDown)
				{
					// Slowdown for powerUp/Shield
					Speed.Velocity = 0.0f;
					Speed.Value = 0.0f;
				}
				if (runnerGpi != null)
				{
					Destroy(runnerGpi.gameObject);
				}
			}
			else
			{
				if (FXManager.Instance.playerHitFX != null)
				{
					FXManager.Instance.playerHitFX.Spawn (this.gameObject);
				}

				if (blockingType == BlockingType.Leg)
				{
					CurrentHero.CurrentCostume.PlayDeathLegBlock();
				}
				else if (blockingType == BlockingType.Slam)
				{
					CurrentHero.CurrentCostume.PlayDeathBodyBlock();
				}
				if(slowDown)
				{
					// stop Runner
					Speed.Velocity = 0.0f;
					Speed.Value = 0.0f;
					if(GameManager.Instance.CurrentBoss !=null)
					{
						// Copies the runner's damping to the boss missile and stops it too, so
						// both accelerate back together.
						GameManager.Instance.CurrentBoss.Missile.speed.Damping = Speed.Damping;
						GameManager.Instance.CurrentBoss.Missile.speed.Velocity = 0.0f;
						GameManager.Instance.CurrentBoss.Missile.speed.Value = 0.0f;
					}
				}
				if (OnGetHit != null)
				{
					OnGetHit();
				}
				if (runnerGpi != null)
				{
					Destroy(runnerGpi.gameObject);
				}
				CurrentHero.GetHit(blockingType);
				SetRespawnInvincibilityTime(1.0f);
			}
		}

		/// <summary>
		/// Works only from the ground. JumpFrame 999 skips the jump curve so gravity alone shapes
		/// the arc. Example: Impulse 5 and Gravity -20 give sqrt(5*0.0415*20) ≈ 2.04, added to
		/// HeightOffset each FixedUpdate until gravity reverses it.
		/// </summary>
		public void JumpImpulse(float Impulse)
		{
			if (!CanControl)
				return;
			if (IsFreeModeOn)
				return;
			if (!IsOnGround)
				return ;
			if (OnJump != null)
			{
				OnJump();
			}
			JumpCurveOverride = null;

			AudioManager.Play(AudioTag.SFX_JUMP);
			CurrentHero.CurrentCostume.animator.Play("TrampolineJump");

			JumpFrame = 999;
			HeightVelocity = Mathf.Sqrt(Impulse*0.0415f*-Gravity);
			IsOnGround = false;
		}

		/// <summary>
		/// On the ground, this starts JumpCurve from the current floor. In the air, it allows one
		/// double jump until Land clears InDoubleJump. JumpFrame 99 ends the first curve so
		/// DblJumpCurve continues from the current height.
		/// </summary>
		public void JumpWithCurve()
		{
            
			if (!CanControl)
				return;
			if (IsFreeModeOn)
				return;
			if (IsOnGround)
			{
				OriginalJumpGroundHeight = MinHeightAtCurrentPos;
				if (OnJump != null)
				{
					OnJump();
				}
				Jump();
				JumpFrame = 0;
				HeightVelocity = 0f;
				IsOnGround = false;
			}
			else if (!InDoubleJump && CanDblJump && !IsInDblJumpCurve)
			{
				if (OnDblJump != null)
				{
					OnDblJump();
				}
				DblJumpStartHeight = HeightOffset;
				AudioManager.Play(AudioTag.SFX_JUMP);
				CurrentHero.CurrentCostume.animator.Play("TrampolineJump");
				JumpFrame = 99;
				DblJumpFrame = 0;
				InDoubleJump = true;
			}
		}
        
		/// <summary>
		/// The event fires before Coord changes, so handlers still see the old cell; Z is always
		/// kept.
		/// </summary>
		public void MoveToCell(IntVector2 coord)
		{
			if (OnChangeCell!= null)
			{
				OnChangeCell();
			}
			Coord = new IntVector3(coord.X, coord.Y, Coord.Z);
		}

		public void MoveToCell(int X, int Y)
		{
			MoveToCell(new IntVector2(X, Y));
		}

		public void SetRespawnInvincibilityTime(float time)
		{
			RespawnInvincibilityTimer = time;
		}

		/// <summary>
		/// Only in vertical cell 0. In the air it becomes a fast fall; on the ground it waits for
		/// the cooldown and halves the collider height until the cooldown's OnReady calls EndSlide.
		/// </summary>
		public void Slide()
		{
			if (!CanControl)
				return;
			if (IsFreeModeOn)
				return ;
			if (CurrentCell.Y != 0)
				return ;
			if (IsInTheAir)
			{
				FastFall();
			}
			else
			{
				if (!sliddingCoolDown.IsReady)
				{
					return;
				}
				if (OnSliide!= null)
				{
					OnSliide();
				}
				sliddingCoolDown.Use();
				AudioManager.Play(AudioTag.SFX_SLIDE);
				TimeSinceSlidde = 0.0f;
				SliddeDownCamEffect.Velocity = SlideDownCamVelocity;

				if (CurrentHero != null && CurrentHero.CurrentCostume)
				{
					CurrentHero.CurrentCostume.PlaySlide();
				}
				BoxCol.center = Vector3.up * 0.5f;
				BoxCol.size = new Vector3(1.0f, 0.5f, 1.0f);
			}
		}

		/// <summary>
		/// The run animation starts only on the transition, but OnStartRunning fires on every call.
		/// </summary>
		public void StartRunning()
		{
			if (!isRunning)
			{
				isRunning = true;
				CurrentHero.CurrentCostume.PlayRun();
			}
			if (OnStartRunning != null)
			{
				OnStartRunning();
			}
		}

		public void StopRunning()
		{
			if (isRunning)
			{
				isRunning = false;
				CurrentHero.CurrentCostume.PlayIdle();
			}
			if (OnStopRunning != null)
			{
				OnStopRunning();
			}
		}

		public void UsePower(Power power)
		{
			if (OnUsePower != null)
			{
				OnUsePower(this, power);
			}
		}

		// call this method if you want powers to stop.
		public void ForceStopPowers()
		{
			if (OnForceStopPowers != null)
			{
				OnForceStopPowers();
			}
		}
        	/// <summary>
        	/// Called from FixedUpdate, so it smooths toward the TargetPosition built during the
        	/// previous step.
        	/// </summary>
        	private void ApplyDamping()
		{
			// LateUpdate the position
			if (PositionDamperIgnoreTimeScale)
			{
				// With this flag, the smoothing time is scaled by Time.timeScale.
				transform.position = Vector3.SmoothDamp(transform.position, TargetPosition, ref PositionVel, positionDamp*Time.timeScale);
			}
			else
			{
				transform.position = Vector3.SmoothDamp(transform.position, TargetPosition, ref PositionVel, positionDamp);
			}

			// LateUpdate the rotation
			LookDirection = Vector3.SmoothDamp(LookDirection, LookDirectionTarget, ref LookDirectionVel, RotationDamp);
			LookUpVector = Vector3.SmoothDamp(LookUpVector, LookUpVectorTarget, ref LookUpVectorVel, RotationDamp);

			// Look toward where the player is going
			if (LookDirection != Vector3.zero && LookUpVector != Vector3.zero)
			{
				Quaternion rot = Quaternion.LookRotation(LookDirection, LookUpVector);
				transform.rotation = rot;
			}

			// Apply dammping on the rest
			Speed.ApplyDamping();
		}
		/// <summary>
		/// One SphereCast of radius 10 along world forward records the first Token hit, once. Each
		/// recorded token is lerped toward the runner with a factor that grows by deltaTime, so
		/// after about 1 second it is no longer moved. Destroyed entries are dropped, and the
		/// backward loop keeps RemoveAt from skipping items.
		/// </summary>
		private void Magnet()
		{
			if(!isMagnet)
				return;

			RaycastHit hit = new RaycastHit();
			if(Physics.SphereCast(transform.position, 10f, Vector3.forward, out hit))
			{
				Collectable coll = hit.collider.GetComponent<Collectable>();
				if(coll != null && coll is Token)
				{
					bool alreadyAttrack = false;
					for(int i = 0; i < currentlyAttrack.Count; ++i)
					{
						if(currentlyAttrack[i].coll == coll)
						{
							alreadyAttrack = true;
							break;
						}
					}

					if(!alreadyAttrack)
					{
						MagnetItem newItem = new MagnetItem();
						newItem.coll = coll;
						newItem.currentTime = 0;
						currentlyAttrack.Add(newItem);
					}
				}
			}

			for(int i = currentlyAttrack.Count - 1; i >= 0; --i)
			{
				if(currentlyAttrack[i].currentTime < 1f)
				{
					if(currentlyAttrack[i].coll == null)
					{
						currentlyAttrack.RemoveAt(i);
						continue;
					}

					currentlyAttrack[i].currentTime += Time.deltaTime;
					currentlyAttrack[i].coll.transform.position = Vector3.Lerp(currentlyAttrack[i].coll.transform.position, Instance.transform.position, currentlyAttrack[i].currentTime);

				}
			}
		}
		/// <summary>
		/// Fast fall ignores the jump curve and ability states. Otherwise gravity waits while a
		/// curve or an airborne ability controls height. Velocity is added to HeightOffset once per
		/// step, and landing needs the runner to be at or below the floor, airborne and moving
		/// down.
		/// </summary>
		private void ApplyGravity()
		{
			if (isFastFalling)
			{
				// Apply fast fall Gravity
				HeightVelocity += Time.deltaTime*Gravity;
				HeightOffset += HeightVelocity;

				// Detect land
				if (HeightOffset <= MinHeightAtCurrentPos && !IsOnGround && HeightVelocity < 0)
				{
					Land();
				}
			}
			else
			{
				// Apply normal Gravity only if not in jump curve
				if (IsInJumpCurve || (isUsingAbility && !IsOnGround))
					return ;
				if (!IsOnGround)
				{
					HeightVelocity += Time.deltaTime*Gravity;
					HeightOffset += HeightVelocity;
				}
				else if (MinHeightAtCurrentPos > 0)
				{
					// Floor it
					HeightOffset = MinHeightAtCurrentPos;
				}
	
				// Detect land
				if (HeightOffset <= MinHeightAtCurrentPos && !IsOnGround && HeightVelocity < 0)
				{
					Land();
				}

			}
		}
		/// <summary>
		/// Zeroing the velocity while a curve runs means gravity takes over from rest when the
		/// curve ends. The double jump is applied last, so it wins when both curves are active, and
		/// the override curve gives absolute heights with no ground base.
		/// </summary>
		private void ApplyJumpCurve()
		{
			// Reset the velocity so that it wont go imposible-jump higher
			if (IsInJumpCurve || IsInDblJumpCurve)
			{
				ResetVelocity();
			}

			if (isFastFalling)
				return ;

			if (IsInJumpCurve)
			{
				if (UseJumpCurveOverride)
				{
					// Apply jump curve override if there is one
					HeightOffset = JumpCurveOverride.Evaluate(JumpFrame);
				}
				// Apply jump curve
				else
				{
					// If the curve is above the ground level, keep it that way
					HeightOffset = OriginalJumpGroundHeight + JumpCurve.Evaluate(JumpFrame);
				}
			}

			// Apply double jump curve
			if (IsInDblJumpCurve)
			{
				HeightOffset = DblJumpStartHeight + DblJumpCurve.Evaluate(DblJumpFrame);
			}
        }

		/// <summary>
		/// Timers of 9990 start both curves as finished.
		/// </summary>
		private void Awake()
		{
			instance = this;
			BoxCol = GetComponent<BoxCollider>();
			JumpFrame = 9990;
			DblJumpFrame = 9990;
			InitialSpeed = Speed.Target;
			VisualTransform = transform.Find("Visual");
			BoxCol = GetComponent<BoxCollider>();
		}
		private void EndSlide()
		{
			BoxCol.center = Vector3.up;
			BoxCol.size = new Vector3(1.0f, 2.0f, 1.0f);
		}
		/// <summary>
		/// Enqueuing Down makes the next ProcessInputBuffer call Slide again: it re-enters FastFall
		/// each step while the runner is airborne, then performs a ground slide once it has landed.
		/// </summary>
		private void FastFall()
		{
			if (!CanControl)
				return;
			
			// Special power of the hero that stop all moves and close to the ground
			isFastFalling = true;
			HeightVelocity = -fastFallSpeed;
			DblJumpFrame = 999;
			JumpFrame = 999;

			InputBuffer.Enqueue(GameInput.Down);
		}
		/// <summary>
		/// Dashes and jumps change Coord and curve timers in ProcessInputBuffer before
		/// PositionPlayerVisualTarget runs, so the new target uses them in the same step. In free
		/// mode, the step stops after gravity, leaving the slide cooldown and jump curves frozen.
		/// </summary>
		private void FixedUpdate()
		{
			// Update the frames of both jump curves
			if(IsInDblJumpCurve)
			{
				DblJumpFrame += Time.fixedDeltaTime;
			}
			// The first curve advances only while no double jump curve is running.
			if(!IsInDblJumpCurve && IsInJumpCurve)
			{
				JumpFrame += Time.fixedDeltaTime;
			}

			ApplyDamping();

			Run();
			ProcessInputBuffer();
			PositionPlayerVisualTarget();

			// Update effects
			if (CurrentHero != null)
			{
				CurrentHero.Update();
			}

			ApplyGravity();

			// Jump Curve should not happen and cooldown should not be affect when in free mode
			if (IsFreeModeOn)
				return ;
			sliddingCoolDown.Fill(Time.fixedDeltaTime);

			ApplyJumpCurve();

			if (!IsSlidding)
			{
				SliddeDownCamEffect.Damping = 0.5f;
			}
		}

		private void Jump()
		{
			AudioManager.Play(AudioTag.SFX_JUMP);
			if (CurrentHero != null && CurrentHero.CurrentCostume != null)
			{
				CurrentHero.CurrentCostume.PlayJump();
			}
		}

		/// <summary>
		/// Resets every jump state and snaps HeightOffset and the jump base to the floor. The
		/// landing animation plays only while running outside free mode.
		/// </summary>
		private void Land()
		{
			isFastFalling = false;
			IsOnGround = true;
			InDoubleJump = false;
			HeightVelocity = 0.0f;

			// Set orignal ground height
			OriginalJumpGroundHeight = MinHeightAtCurrentPos;	// Force it
			HeightOffset = MinHeightAtCurrentPos;

			// No more overrides
			UseJumpCurveOverride = false;

		    if (isRunning && CurrentHero.CurrentCostume != null && !IsFreeModeOn)
			{
				CurrentHero.CurrentCostume.PlayLand();
			}
			if (OnLanding != null)
			{
				OnLanding();
			}
		}
		private void OnDestroy()
		{
			instance = null;
			CurrentHero.Dispose();
		}

		/// <summary>
		/// Builds a frame from the spline. The variable up takes the rotation's first column, or
		/// local x axis. The variable right becomes the vertical axis, forward the lateral one, and
		/// prev the re-orthogonalised tangent. Without a spline the tangent is (0,0,1) and up is
		/// (1,0,0), so right is the cross product (0,1,0).
		/// </summary>
		private void PositionPlayerVisualTarget()
		{
			if (CurrentModule == null)
				return;
			// Apply position on spline
			var pos = CurrentModule.transform.position + Vector3.forward*SplineSamplePos;
			var rot = Quaternion.identity;
			Vector3 prev = Vector3.forward;
			if (CurrentModule.Spline != null)
			{
				pos = CurrentModule.Spline.GetPosition(SplineSamplePos);
				rot = CurrentModule.Spline.GetOrientation(SplineSamplePos);
				prev = CurrentModule.Spline.GetTangeant(SplineSamplePos);
			}

			// Keep direction
			var posMat = Matrix4x4.TRS(pos, rot, Vector3.one);
			var up = new Vector3(posMat.m00, posMat.m10, posMat.m20);
			var forward = up.normalized;
			var right = Vector3.Cross(prev, up).normalized;
			prev = prev.normalized;
			forward = Vector3.Cross(right, prev).normalized;
			prev = Vector3.Cross(forward, right).normalized;

			// Lanes sit at (X - Width/2) * GridSizeWidth along forward, so the lane where X equals
			// Width/2 is centred on the spline.
			var posOffset = (float) (Coord.X - CurrentModule.Pattern.Width/2)*forward*CurrentModule.Pattern.GridSizeWidth;
			if (IsFreeModeOn)
			{
				posOffset = FreeFromLanesPosition*forward;
			}

			var pos2 = pos + Coord.Y*right*CurrentModule.Pattern.GridSizeHeight + HeightOffset*right + posOffset;
			Debug.DrawRay(pos2, right);


			TargetPosition = pos2;
			LookDirectionTarget = prev;
			LookUpVectorTarget = right;
		}

		/// <summary>
		/// The input is dequeued even when control is off or the team is dead, so it is discarded
		/// rather than kept.
		/// </summary>
		private void ProcessInputBuffer()
		{
			if (InputBuffer.Count < 1)
				return;

			GameInput inp = InputBuffer.Dequeue();
			if(!CanControl || !RunnerGameManager.Instance.IsTeamAlive)
			{
				return;
			}

			if (inp == GameInput.Up)
			{
				JumpWithCurve();
			}
			else if (inp == GameInput.Right)
			{
				DashRight();
			}
			else if (inp == GameInput.Down)
			{
				Slide();
			}
			else if (inp == GameInput.Left)
			{
				DashLeft();
			}
			else if (inp == GameInput.Tap)
			{
				if (CurrentHero.UseAbility())
				{
					RunnerGameManager.Instance.AbilityUsed();
					if (OnUseAbililty != null)
					{
						OnUseAbililty(this, CurrentHero.CurrentAbility);
					}
				}
			}
		}

		private void ResetVelocity()
		{
			HeightVelocity = 0;
		}

		/// <summary>
		/// Leaving the module resets Z and PositionInCell, and Next may be null, which the forward
		/// step guards. The wrap keeps only the fractional part: 1.3 becomes 0.3 and Coord.Z goes
		/// up by one. GPIs in the current lane at vertical cells 0 to 3 of the new depth are
		/// entered.
		/// </summary>
		private void Run()
		{
			if (CurrentModule == null || CurrentModule.Pattern == null || !isRunning)
				return ;
			if (OnRun != null)
			{
				OnRun(this, Speed.Value*Time.deltaTime);
			}
			// If we are at the end of the module, pass to the next module
			if (SplineSamplePos >= CurrentModule.ModuleLength)
			{
				Coord.Z = 0;
				PositionInCell = 0.0f;
				CurrentModule = CurrentModule.Next;

				// Tell that we passed to the next module
				if (OnModuleFinished != null)
				{
					OnModuleFinished();
				}
				CurrentModuleIndex++;
			}

			// Else move forward
			if (CurrentModule != null && CurrentModule.Pattern != null)
			{
				PositionInCell += (Speed.Value/CurrentModule.Pattern.GridSizeDepth)*Time.deltaTime;

                float playerSpeed = (Speed.Value/CurrentModule.Pattern.GridSizeDepth)*Time.deltaTime;
                Shader.SetGlobalFloat("CharacterSpeed",playerSpeed);
            }

			// When reach the next cell
			if (PositionInCell < 1.0f)
			{
				return ;
			}
			PositionInCell = PositionInCell%1.0f;
			Coord.Z++;

			// Enter the next gpis that we have reach
			for (int i = 0; i < 4; i++)
			{
				IntVector3 coord = new IntVector3(Coord.X, i, Coord.Z);
				RunnerGPI gpi = CurrentModule.Pattern.GetGpiAtCoord(coord);
				if (gpi != null)
				{
					gpi.Enter();
				}
			}

			if (OnPassZ_Cell != null)
			{
				OnPassZ_Cell();
			}
		}

		/// <summary>
		/// Damping runs every frame, but the offsets are applied only while a total override camera
		/// exists, with the downward offset limited to -2.5.
		/// </summary>
		private void SliddeCameraOffset()
		{
			SliddeDownCamEffect.ApplyDamping();
			if (OverridableCamera.Instance.TotalOverrideCamera == null)
				return ;

			OverridableCamera.Instance.TargetPositionTrackerOffset = Vector3.up *Mathf.Max(SliddeDownCamEffect.Value, -2.5f);
			OverridableCamera.Instance.TargetAimTrackerOffset = Vector3.up *Mathf.Max(SliddeDownCamEffect.Value, -2.5f);
		}

		/// <summary>
		/// Refreshes SplineCoordinates each time a module finishes, and restores the collider when
		/// the slide cooldown is ready.
		/// </summary>
		private void Start()
		{
			oriTargetSpeed = Speed.Target;
			sliddingCoolDown.OnReady += EndSlide;
			OnModuleFinished += GetSplineCoords;
		}

		private void Stumble()
		{
			if (OnStumble != null)
			{
				OnStumble();
			}
			if (CurrentHero.CurrentCostume != null)
			{
				CurrentHero.CurrentCostume.PlayStumble();
			}
		}

		/// <summary>
		/// Speed.Target is rewritten every frame, to 60 while O is held and to oriTargetSpeed
		/// otherwise. The slide camera damping follows SlidderCameraCurve over the time since the
		/// last slide.
		/// </summary>
		private void Update()
		{
			// update offset
			SliddeCameraOffset();
			if (Input.GetKeyDown(KeyCode.J))
			{
				JumpImpulse(5.0f);
			}

			if (Input.GetKey(KeyCode.P))
			{
				CheatPower();
			}
			if(Input.GetKey(KeyCode.O))
			{
				Speed.Target = 60;
			}
			else
			{
				Speed.Target = oriTargetSpeed;
			}
			if(Input.GetKeyDown(KeyCode.H))
			{
				Hit(null,BlockingType.Slam);
			}

			Magnet();
			TimeSinceSlidde += Time.deltaTime;
			SliddeDownCamEffect.Damping = SlidderCameraCurve.Evaluate(TimeSinceSlidde);
			// Counts down in scaled time, so respawn protection runs slower in slow motion.
			RespawnInvincibilityTimer -= Time.deltaTime*Time.timeScale;
		}

		/// <summary>
		/// Transition objects are always activated. Only while indestructible, collectables touched
		/// are collected and any other object that is not a Runner is destroyed.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (other.GetComponent<ModuleTransitionObject>() != null)
			{
				other.GetComponent<ModuleTransitionObject>().Activate();
			}
			if(!isIndestructable)
				return;

			if(other.gameObject.GetComponent<Runner>() != null)
				return;

			Collectable coll = other.gameObject.GetComponent<Collectable>();
			if(coll != null)
			{
				coll.Collect();
				return;
			}

			Destroy(other.gameObject);
		}
        /// <summary>
        /// Does nothing when there is no child named "Shadow".
        /// </summary>
        public void ShowShadow(bool show)
        {
            Transform shadowTransform = transform.FindChild("Shadow");
            if (shadowTransform)
            {
                shadowTransform.gameObject.SetActive(show);
            }
        }                                                                                                                                                  
    }
}
