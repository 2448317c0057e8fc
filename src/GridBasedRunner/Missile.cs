/*
 * A projectile that travels a runner module's grid along its spline and acts on the items in the
 * cells it crosses. Each FixedUpdate moves it a cell fraction, eases its damped position and
 * speed, collects items it has pulled in, and may switch lanes. A cell change raises OnChangeCell,
 * which runs ScanRows over the cached SplineCoordinates at its depth row to attract, collect,
 * convert or remove tokens, big tokens and obstacles within a lane distance. A module change
 * raises OnChangeModule, which refreshes that cache. Boomerang mode flips the speed after a timer
 * or on reaching its counts, and protectHero keeps the missile on the Runner's cell and the Runner
 * invincible while it exists.
 */
using System.Collections.Generic;
using Framework;
using Framework.Audio;
using IXSARIA;
using UnityEngine;

namespace GridBasedRunner
{
    public class Missile : MonoBehaviour
    {
        [SerializeField] private AudioTag audioToPlayOnFire;
        [SerializeField] private AudioTag audioToPlayOnConvert;
        [SerializeField] private AudioTag audioToPlayOnDestroy;

        /// <summary>
        /// Grid cell in the current module's pattern: X picks the lane offset, Y the height row and
        /// Z the depth row used for spline sampling.
        /// </summary>
        [SerializeField] private IntVector3 coord;

        [SerializeField] private Module currentModule;
        /// <summary>
        /// Lateral offset used instead of the lane offset while isFreeMode is set.
        /// </summary>
        [SerializeField] private float   freeModePos;
        /// <summary>
        /// Extra offset along the height axis added in PositionVisualTarget; ForceOnGround zeroes
        /// it every FixedUpdate.
        /// </summary>
        [SerializeField] private float   height;
        [SerializeField] private bool    isFreeMode;

        /// <summary>
        /// Run counts tested in ScanRows against NumCollectToDestroy and NumObstacleToDestroy, and
        /// in ChangeToOtherGpi against NumConvertCharge.
        /// </summary>
        private       int           NumCollected;
        private       int           NumDestroyed;
        private       int           NumConverted;
        /// <summary>
        /// Fraction of the way through the depth cell; Move keeps it in 0..1 and carries any
        /// overflow into coord.Z.
        /// </summary>
        [SerializeField] private float         positionInCell;
        public        bool          cantCollectAnything;
        public        bool          protectHero;
        public        bool          followPlayerOnX;
        public        bool          ForceOnGround;
        /// <summary>
        /// Largest lane difference at which a non-token collectable is collected.
        /// </summary>
        public        int           ActDistance;
        /// <summary>
        /// Added to coord.Y on every FixedUpdate step when not following the hero.
        /// </summary>
        public        int           dropDownSpeed;
        [Header("Boomerang Mode"), Space] public bool   isBoomrang;
        /// <summary>
        /// Seconds after Start before the speed flips; zero or less leaves the counter at that
        /// value, so Update never flips it.
        /// </summary>
        public                                 float  timeToReverse;
        public                                 bool   reverseOnCompletion;
        private                                float  timeToReverseCounter;
        [Header("BigToken"), Space] public     bool   ActOnBigToken;
        public                                 bool   ActOnBigTokenOnComeBack;
        public                                 int    ActDistanceBigToken;
        public                                 MissileAction BigTokenActionMode;
        public                                 bool   attractOnTransformBigToken;
        [Header("Obstacles"), Space] public    bool   ActOnObstacles;
        public                                 bool   ActOnObstaclesOnComeBack;
        public                                 int    ActDistanceObstacles;
        public                                 RunnerGPI ChangeTo;
        /// <summary>
        /// Zero turns this completion condition off; the same holds for NumObstacleToDestroy.
        /// </summary>
        public                                 int    NumCollectToDestroy;
        public                                 int    NumObstacleToDestroy;
        /// <summary>
        /// Zero or less allows unlimited conversions.
        /// </summary>
        public                                 int    NumConvertCharge;
        public                                 bool   DestroyedByObstacles;
        public                                 bool   DestroyeOthersOnSameLaneOnly;
        public                                 MissileAction ObstacleActionMode;
        [Header("Token"), Space] public        bool   ActOnToken;
        public                                 bool   ActOnTokenOnComeBack;
        public                                 int    ActDistanceToken;
        public                                 MissileAction TokenActionMode;
        public                                 bool   attractOnTransformToken;
        [Space] public                       bool   DriveAi;
        [HideInInspector] public             GenericEventHandler OnChangeCell;
        [HideInInspector] public             GenericEventHandler OnChangeModule;
        [HideInInspector] public             GenericEventHandler OnTurn;
        /// <summary>
        /// Collectables given an Attractor by this missile; Collect checks them each step and
        /// collects those that come close enough.
        /// </summary>
        private                              List<Collectable>   attracted = new List<Collectable>();
        /// <summary>
        /// Damped world position: PositionVisualTarget sets its Target and writes its Value to the
        /// transform.
        /// </summary>
        [Space(50)] public                   DampedVector3       pos;
        [Space] public                        RunnerGPI          SpawnedGpiOnDestroy;
        [SerializeField] public               DampedFloat        speed;
        /// <summary>
        /// Cached from the current module's pattern by GetSplineCoord and walked by ScanRows.
        /// </summary>
        [HideInInspector] public              SplineCoordinate[] SplineCoordinates;

        public IntVector3 Coord
        {
            get => coord;
            set => coord = value;
        }

        public Module CurrentModule
        {
            get => currentModule;
            set => currentModule = value;
        }

        public float FreeModePos
        {
            get => freeModePos;
            set => freeModePos = value;
        }

        public float Height
        {
            get => height;
            set => height = value;
        }

        public bool IsFreeMode
        {
            get => isFreeMode;
            set => isFreeMode = value;
        }

        public DampedVector3 Pos
        {
            get => pos;
            set => pos = value;
        }

        public float PositionInCell
        {
            get => positionInCell;
            set => positionInCell = value;
        }

        /// <summary>
        /// Depth distance along the module, (Z + positionInCell) * GridSizeDepth; for example Z 3,
        /// positionInCell 0.5 and GridSizeDepth 2 give 7. Without a module or pattern it is 0.
        /// </summary>
        public float SplineSamplePos
        {
            get
            {
                if (currentModule != null && currentModule.Pattern != null)
                    return coord.Z * currentModule.Pattern.GridSizeDepth + positionInCell * currentModule.Pattern.GridSizeDepth;
                return 0;
            }
        }

        public enum MissileAction
        {
            Destroy,
            CollectInstant,
            Attract,
            TurnToOtherGpi
        }

        /// <summary>
        /// Refills the cache from Start and on each module change; with no module the previous
        /// array is kept.
        /// </summary>
        public void GetSplineCoord()
        {
            if (currentModule != null)
            {
                SplineCoordinates = currentModule.Pattern.GetComponentsInChildren<SplineCoordinate>();
            }
        }

        /// <summary>
        /// Moves only when the forward cell holds a GPI: lane 0 and lane 2 step to 1, and lane 1
        /// steps to 0 if the cell forward plus left is empty, otherwise to 2. Each step raises
        /// OnTurn once; lanes outside 0..2 are left alone.
        /// </summary>
        protected virtual void DriveAI()
        {
            if (!DriveAi) return;


            if (CurrentModule == null) return;


            var isForwardAvailable = CurrentModule.Pattern.GetGpiAtCoord(Coord + IntVector3.forward) != null;


            if (!isForwardAvailable) return;


            var y = Coord.Y;
            var z = Coord.Z;


            if (Coord.X == 0)
            {
                Coord = new IntVector3(1, y, z);

                if (OnTurn != null)
                    OnTurn();

                return;
            }

            if (Coord.X == 1)
            {
                if (CurrentModule.Pattern.GetGpiAtCoord(Coord + IntVector3.forward + IntVector3.left) == null)
                {
                    Coord = new IntVector3(0, y, z);

                    if (OnTurn != null)
                        OnTurn();

                    return;
                }

                Coord = new IntVector3(2, y, z);

                if (OnTurn != null)
                    OnTurn();

                return;
            }

            if (Coord.X == 2)
            {
                Coord = new IntVector3(1, y, z);

                if (OnTurn != null)
                    OnTurn();

                return;
            }
        }

        /// <summary>
        /// Counts the boomerang timer down; on reaching zero it turns the missile around and
        /// switches to the come-back act flags.
        /// </summary>
        protected virtual void Update()
        {
            if (isBoomrang && timeToReverseCounter > 0)
            {
                timeToReverseCounter -= Time.deltaTime;
                if (timeToReverseCounter <= 0)
                {
                    timeToReverseCounter = 0;

                    // Value and Target are both negated so damping does not ease the speed back
                    // toward the old direction.
                    speed.Value  *= -1;
                    speed.Target *= -1;
                    ActOnObstacles = ActOnObstaclesOnComeBack;
                    ActOnToken     = ActOnTokenOnComeBack;
                    ActOnBigToken  = ActOnBigTokenOnComeBack;
                }
            }
        }

        /// <summary>
        /// Move has to run before the damping calls so they ease toward this step's new target;
        /// Collect and DriveAI then use the updated cell and position.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (ForceOnGround) height = 0;

            Move();
            pos.ApplyDamping();

            speed.ApplyDamping();

            Collect();
            DriveAI();
        }

        /// <summary>
        /// For each cached coordinate in the same depth row (Distance equal to coord.Z), lane reach
        /// is the absolute X difference, checked against each category's distance.
        /// </summary>
        protected virtual void ScanRows()
        {
            for (var i = 0; i < SplineCoordinates.Length; i++)
            {
                var coord = SplineCoordinates[i];

                IntVector3 splCoord;

                // Only X is read from this value, for the lane distance.
                splCoord = new IntVector3();

                splCoord.X = coord.Binormal;
                splCoord.Y = coord.Height;
                splCoord.Z = coord.Distance;

                if (coord == null) continue;


                var collectable = coord.gameObject.GetComponent<Collectable>();
                var obstacle    = coord.gameObject.GetComponent<Obstacle>();
                var sameHeight  = coord.Distance == this.coord.Z;
                var sameLane    = sameHeight;

                var distance = Mathf.Abs(Coord.X - splCoord.X);

                if (!sameLane)
                    continue;


                var collectableIsThere = collectable != null;
                var obstacleIsThere    = obstacle    != null;


                var destroySelf = false;

                if (collectableIsThere)
                    if (!cantCollectAnything)
                    {
                        // A big token is a Token with IsBigToken; small tokens follow
                        // TokenActionMode and big tokens BigTokenActionMode, each with its own
                        // flag and reach.
                        var isToken    = collectable as Token;
                        var isBigToken = isToken != null && isToken.IsBigToken;
                        if (isToken && ActOnToken && !isBigToken && distance <= ActDistanceToken)
                            switch (TokenActionMode)
                            {
                                case MissileAction.Attract:
                                    AttractCollectable(coord, collectable);
                                    break;
                                case MissileAction.CollectInstant:
                                    collectable.Collect();
                                    break;
                                case MissileAction.TurnToOtherGpi:
                                    ChangeToOtherGpi(coord, ChangeTo, attractOnTransformToken);
                                    break;
                                case MissileAction.Destroy:
                                    // Here Destroy means removing the scanned item, not the
                                    // missile: destroySelf later removes coord's object from the
                                    // pattern.
                                    destroySelf = true;
                                    break;
                            }

                        if (isBigToken && ActOnBigToken && distance <= ActDistanceBigToken)
                            switch (BigTokenActionMode)
                            {
                                case MissileAction.Attract:
                                    AttractCollectable(coord, collectable);
                                    break;
                                case MissileAction.CollectInstant:
                                    collectable.Collect();
                                    break;
                                case MissileAction.TurnToOtherGpi:
                                    ChangeToOtherGpi(coord, ChangeTo, attractOnTransformBigToken);
                                    break;
                                case MissileAction.Destroy:
                                    destroySelf = true;
                                    break;
                            }

                        // Plain collectables get no mode choice: they are collected only if within
                        // ActDistance and CanBeCollectedByAbility allows it.
                        if (!isToken && ! isBigToken && distance <= ActDistance && collectable.CanBeCollectedByAbility)
                            collectable.Collect();

                        // Incremented for every collectable in the row once cantCollectAnything is
                        // off, whether or not an action ran.
                        NumCollected++;
                    }

                if (obstacleIsThere)
                    if (ActOnObstacles && distance <= ActDistanceObstacles)
                    {
                        // Unity's Destroy takes effect at the end of the frame, so the rest of
                        // this scan still runs.
                        if (DestroyedByObstacles) Destroy(gameObject);

                        switch (ObstacleActionMode)
                        {
                            case MissileAction.TurnToOtherGpi:
                                ChangeToOtherGpi(coord, ChangeTo);
                                break;
                            case MissileAction.Destroy:
                                AudioManager.Play(audioToPlayOnDestroy);
                                destroySelf = true;
                                obstacle.PlayHitAudio();
                                break;
                        }

                        // Counts each obstacle within reach whatever ObstacleActionMode did.
                        NumDestroyed++;
                    }

                // With NumCollectToDestroy 3, the third counted collectable meets this; a
                // threshold of 0 never does.
                var collectedCondition  = NumCollected >= NumCollectToDestroy && NumCollectToDestroy != 0;
                var destroyedConditions = NumDestroyed >= NumObstacleToDestroy && NumObstacleToDestroy != 0;

                // With boomerang reversal on completion, meeting a count switches to the come-back
                // flags, and speed flips only if the timer had not already done so; zeroing the
                // counter stops Update from flipping it again.
                if (reverseOnCompletion)
                {
                    if (isBoomrang)
                        if (collectedCondition || destroyedConditions)
                        {
                            ActOnObstacles = ActOnObstaclesOnComeBack;
                            ActOnToken     = ActOnTokenOnComeBack;
                            ActOnBigToken  = ActOnBigTokenOnComeBack;

                            if (timeToReverseCounter > 0)
                            {
                                timeToReverseCounter = 0;

                                speed.Value  *= -1;
                                speed.Target *= -1;
                            }
                        }
                }
                else
                {
                    // Otherwise completion removes the missile: the current item is first swapped
                    // for SpawnedGpiOnDestroy when one is set, then that cell's GPI is removed
                    // from the pattern.
                    if (collectedCondition || destroyedConditions)
                    {
                        if (SpawnedGpiOnDestroy!=null)
                            {
                                ChangeToOtherGpi(coord,SpawnedGpiOnDestroy);
                            }
                        coord.pattern.RemoveGpi(coord.IntVector3);
                        Destroy(gameObject);
                    }
                }

                // Removes the scanned item that a Destroy action marked.
                if (destroySelf)
                {
                    coord.pattern.RemoveGpi(coord.IntVector3);
                    Destroy(coord.gameObject);
                }

                // Once the missile is set for removal, the remaining coordinates are not scanned.
                if (!reverseOnCompletion && (collectedCondition || destroyedConditions)) return;
            }
        }

        protected virtual void Start()
        {
            if (protectHero) Runner.Instance.IsInvincible = true;
            GetSplineCoord();
            // ScanRows reads the array that GetSplineCoord fills, and the second handler keeps
            // that array in step with module changes.
            OnChangeCell   += ScanRows;
            OnChangeModule += GetSplineCoord;

            // Arms the boomerang timer read by Update.
            if (isBoomrang) timeToReverseCounter = timeToReverse;
            AudioManager.Play(audioToPlayOnFire);
        }

        protected virtual void OnDestroy()
        {
            // Runner.Instance is checked because the Runner may already be gone when the missile
            // is destroyed.
            if (protectHero && Runner.Instance != null) Runner.Instance.IsInvincible = false;
        }

        /// <summary>
        /// Adds an Attractor to the item that eases it from its current position toward this
        /// missile with damping 0.025, and records the item so Collect can pick it up within 2
        /// units.
        /// </summary>
        private void AttractCollectable(SplineCoordinate splCoord, Collectable collectable)
        {
            var attractor = splCoord.gameObject.AddComponent<Attractor>();
            attractor.Target         = transform;
            attractor.Pos.Damping    = 0.025f;
            attractor.Pos.Value      = splCoord.transform.position;
            attractor.Pos.Target     = attractor.Target.position;

            attracted.Add(collectable);
        }

        private void ChangeToOtherGpi(SplineCoordinate splCoord, RunnerGPI runnerGPI, bool attracted = false)
        {
            // With NumConvertCharge 2, the third call returns without converting.
            if (NumConvertCharge > 0 && NumConverted >= NumConvertCharge) return;

            NumConverted++;

            AudioManager.Play(audioToPlayOnConvert);

            // The replacement copies the old item's spline coordinate and world position and gets
            // a PosAndScaleAnim; the old object is destroyed last.
            var go    = Instantiate(runnerGPI.gameObject);
            var coord = go.GetComponent<SplineCoordinate>();

            if (coord == null)
                coord = go.AddComponent<SplineCoordinate>();

            coord.Binormal = splCoord.Binormal;
            coord.Height   = splCoord.Height;
            coord.Distance = splCoord.Distance;

            // The new object is parented to the pattern first and then placed at the old item's
            // world position.
            go.transform.parent   = currentModule.Pattern.transform;
            go.transform.position = splCoord.transform.position;

            go.AddComponent<PosAndScaleAnim>();

            var col = coord.gameObject.GetComponent<Collectable>();
            // Converted items that are collectables can be pulled in straight away when the caller
            // asks for attraction.
            if (attracted && col != null) AttractCollectable(coord, col);

            Destroy(splCoord.gameObject);
        }


        /// <summary>
        /// Drops entries whose objects were destroyed (Unity objects compare equal to null then),
        /// then collects any attracted item within 2 units of the missile.
        /// </summary>
        private void Collect()
        {
            if (!cantCollectAnything)
            {
                for (var i = 0; i < attracted.Count; i++)
                    if (attracted[i] == null)
                        attracted.Remove(attracted[i]);


                for (var i = 0; i < attracted.Count; i++)
                {
                    if (attracted[i] == null)
                        continue;

                    if ((attracted[i].transform.position - transform.position).magnitude < 2f)
                        attracted[i].Collect();
                }
            }
        }

        /// <summary>
        /// A hero-protecting missile copies the Runner's cell each step; any other missile advances
        /// its own depth position and raises OnChangeCell when it crosses a cell boundary.
        /// </summary>
        private void Move()
        {
            if (currentModule == null || currentModule.Pattern == null) return;


            if (protectHero)
            {
                // The Runner's cell, fraction, free mode and free position are copied as they are,
                // so the missile overlaps the hero.
                coord           = Runner.Instance.Coord;
                positionInCell  = Runner.Instance.PositionInCell;
                IsFreeMode      = Runner.Instance.IsFreeModeOn;
                FreeModePos     = Runner.Instance.FreeFromLanesPosition;
                if (currentModule != Runner.Instance.CurrentModule)
                {
                    currentModule = Runner.Instance.CurrentModule;
                    if (OnChangeModule != null) OnChangeModule();
                }

                PositionVisualTarget();

                // In this mode the event fires on every step, so ScanRows runs every FixedUpdate.
                if (OnChangeCell != null) OnChangeCell();
            }
            else
            {
                if (followPlayerOnX)
                {
                    IsFreeMode =  Runner.Instance.IsFreeModeOn;
                    FreeModePos = Runner.Instance.FreeFromLanesPosition;
                    coord.X =    Runner.Instance.Coord.X;
                }

                coord.Y += dropDownSpeed;

                // Past the module's end it moves to Next at row 0; a null Next is handled by the
                // guards in the later steps.
                if (SplineSamplePos >= currentModule.ModuleLength)
                {
                    coord.Z        = 0;
                    positionInCell = 0;
                    currentModule  = currentModule.Next;

                    if (OnChangeModule != null) OnChangeModule();
                }

                // Before the module's start it moves to the last row of Previous at fraction 1;
                // with no Previous it stops moving for this step.
                if (SplineSamplePos < 0)
                {
                    positionInCell = 1;
                    if (currentModule.Previous == null) return;
                    currentModule  = currentModule.Previous;
                    coord.Z        = currentModule.Pattern.Length - 1;
                    if (OnChangeModule != null) OnChangeModule();
                }

                if (currentModule != null && currentModule.Pattern != null)
                    positionInCell += speed.Value / currentModule.Pattern.GridSizeDepth * Time.deltaTime;

                PositionVisualTarget();


                // Strictly inside the cell there is no cell change and no event.
                if (positionInCell < 1 && positionInCell > 0)
                    return;

                // A value of 1.1 becomes 0.1 and Z goes up by one; exactly 0 or 1 skip both
                // branches but still raise the event.
                if (positionInCell > 1)
                {
                    positionInCell =  positionInCell % 1;
                    coord.Z++;
                }
                else
                {
                    if (positionInCell < 0)
                    {
                        // A value of -0.1 becomes 0.9 and Z goes down by one, keeping the same
                        // depth distance.
                        positionInCell *= -1;
                        positionInCell =  positionInCell % 1;
                        positionInCell =  1f - positionInCell;
                        coord.Z--;
                    }
                }

                if (OnChangeCell != null) OnChangeCell();
            }
        }


        /// <summary>
        ///     Position the visual target
        /// </summary>
        private void PositionVisualTarget()
        {
            // Builds the target from the module's spline, or from a straight line forward if the
            // module has none, and then moves the transform to the damped position.
            if (currentModule == null) return;


            //set defaults in case there is no spline
            var pos  = currentModule.transform.position + SplineSamplePos * Vector3.forward;
            var rot  = Quaternion.identity;
            var dir  = Vector3.forward;


            // if there is spline then get spline values
            if (currentModule.Spline != null)
            {
                pos = currentModule.Spline.GetPosition(SplineSamplePos);
                rot = currentModule.Spline.GetOrientation(SplineSamplePos);
                dir = currentModule.Spline.GetTangeant(SplineSamplePos);
            }


            //build axis based on rotation and direction
            var matrix = Matrix4x4.TRS(pos, rot, Vector3.one);
            // The first column of the rotation matrix is the orientation's local X axis in world
            // space.
            var up     = new Vector3(matrix.m00, matrix.m10, matrix.m20);


            // Despite the names, "forward" becomes the lane axis, "right" the height axis and
            // "upward" the tangent; the crosses below make all three perpendicular.
            Vector3 forward = up.normalized;
            Vector3 right   = Vector3.Cross(dir, up).normalized;
            Vector3 upward  = dir.normalized;


            forward = Vector3.Cross(right, upward).normalized;
            upward  = Vector3.Cross(forward, right).normalized;

            // calculate cell offset from center
            var posOffset = (coord.X - currentModule.Pattern.Width / 2) * forward * currentModule.Pattern.GridSizeWidth;


            //if inside a free zone (may be only the player character) then use free values for the offset
            if (isFreeMode) posOffset = freeModePos * forward;


            // Lane offset counts lanes from the centre lane Width / 2 (integer division): with
            // Width 3, lane 0 is one lane width on the negative side. Y rows and height add along
            // the height axis.
            var targetPos = pos + coord.Y * right * currentModule.Pattern.GridSizeHeight + height * right +
                            posOffset;
            this.pos.Target = targetPos;


            // The transform shows the damped Value from the previous step, because the damping for
            // this target runs after Move in FixedUpdate.
            transform.position = this.pos.Value;
        }
    }
}
