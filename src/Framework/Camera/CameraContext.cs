/*
 * Holds one slot for each camera stage and runs the filled slots through a fixed pipeline:
 * positioners, collider, orienters, banker, shaker, field of view. Update also damps position
 * after the collider and rotation after the banker, measured from the incoming transform.
 * AdditiveUpdate runs the same stages from a neutral transform with no dampers. JumpCut starts
 * from the given transform but leaves out the dampers and the shaker. Copy gives a transition its
 * own set of stage objects, and Init readies the modifiers before updates begin; the dampers are
 * not part of Init.
 */
using System;

using UnityEngine;



namespace Framework.Camera
{
    /// <summary>
    /// Camera context.
    /// </summary>
    [System.Serializable]
    [AdvancedInspector]
    public sealed class CameraContext
    {
        #region Members

        /// <summary>
        /// The field of view.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraFieldOfView fieldOfView;

        /// <summary>
        /// The first positioner.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraPositioner positionerA;

        /// <summary>
        /// The second positioner.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraPositioner positionerB;

        /// <summary>
        /// The position damper.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraDamper positionDamper;

        /// <summary>
        /// The first orienter.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraOrienter orienterA;

        /// <summary>
        /// The second orienter.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraOrienter orienterB;

        /// <summary>
        /// The orientation damper.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraDamper orientationDamper;

        /// <summary>
        /// The collider.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraCollider collider;

        /// <summary>
        /// The banker.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraBanker banker;

        /// <summary>
        /// The shaker.
        /// </summary>
        [Inspect]
        [CreateDerived]
        public CameraShaker shaker;

        /// <summary>
        /// The position modifier and orientation modifier balance.
        /// </summary>
        [Inspect]
        [RangeValue(0.0f, 1.0f)]
        public float positionnersWeight = 0.5f;

        /// <summary>
        /// The orientation modifiers balance.
        /// </summary>
        [Inspect]
        [RangeValue(0.0f, 1.0f)]
        public float orientersWeight = 0.5f;

        #endregion



        #region Methods

        /// <summary>
        /// Base constructor.
        /// </summary>
        public CameraContext()
        {

        }

        /// <summary>
        /// Duplicate instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        public CameraContext Copy()
        {
            // The new context starts with every slot null, so a slot that fails the test below
            // stays empty in the copy.
            CameraContext camera = new CameraContext();

            // Each filled slot holds what its Instantiate call returns rather than the original
            // reference, so modifier state such as a damper's velocity is not read through the
            // source context.
            if (banker)         camera.banker         = (CameraBanker)        banker.Instantiate();
            if (shaker)         camera.shaker         = (CameraShaker)        shaker.Instantiate();
            if (collider)       camera.collider       = (CameraCollider)      collider.Instantiate();
            if (positionerA)    camera.positionerA    = (CameraPositioner)    positionerA.Instantiate();
            if (positionerB)    camera.positionerB    = (CameraPositioner)    positionerB.Instantiate();
            if (positionDamper) camera.positionDamper = (CameraDamper)        positionDamper.Instantiate();
            if (orienterA)      camera.orienterA      = (CameraOrienter)      orienterA.Instantiate();
            if (orienterB)      camera.orienterB      = (CameraOrienter)      orienterB.Instantiate();
            if (orientationDamper) camera.orientationDamper = (CameraDamper)  orientationDamper.Instantiate();
            if (fieldOfView)    camera.fieldOfView    = (CameraFieldOfView)   fieldOfView.Instantiate();

            // The two blend weights are plain floats and are copied by value.
            camera.positionnersWeight = positionnersWeight;
            camera.orientersWeight    = orientersWeight;
            
            return camera;
        }

        /// <summary>
        /// Camera initializations, called once.
        /// </summary>
        public void Init()
        {
            // Only the positioners, orienters, collider, banker, shaker and field of view get Init
            // here; the two dampers derive from CameraDamper, which has no Init method.
            if (positionerA     != null)    positionerA.Init();
            if (positionerB     != null)    positionerB.Init();
            if (orienterA       != null)    orienterA.Init();
            if (orienterB       != null)    orienterB.Init();
            if (collider        != null)    collider.Init();
            if (banker          != null)    banker.Init();
            if (shaker          != null)    shaker.Init();
            if (fieldOfView     != null)    fieldOfView.Init();
        }

        /// <summary>
        /// Update the specified transform, elapsedTime and deltaTime.
        /// </summary>
        /// <param name="transform">Transform.</param>
        /// <param name="deltaTime">Delta time.</param>
        public CameraTransform Update (CameraTransform transform, float deltaTime)
        {
            // Result is built as a separate value so the stages below never change transform,
            // whose position and rotation the dampers read later as the start of the smoothing.
            CameraTransform result = new CameraTransform(transform.fieldOfView, transform.position, transform.rotation);

            // One filled positioner slot is used alone. If both are filled, each processes the
            // same input and CameraTransform.Merge blends the two outputs by positionnersWeight,
            // 0.5 by default. If neither is filled, result passes through unchanged.
            if (positionerA != null && positionerB == null)
            {
                result = positionerA.Process(result);
            }
            else if (positionerA == null && positionerB != null)
            {
                result = positionerB.Process(result);
            }
            else if (positionerA != null && positionerB != null)
            {
                result = CameraTransform.Merge(positionerA.Process(result), positionerB.Process(result), positionnersWeight);
            }

            // The collider runs after the positioners, so it corrects the final wanted position
            // and not either positioner's output alone.
            if (collider != null)
            {
                result = collider.Process(result);
            }

            // The damper moves from last frame's position toward the corrected target. It is
            // skipped outside Play mode, so in the editor the camera snaps straight to the target.
            if(positionDamper != null && Application.isPlaying)
            {
                result.position = positionDamper.Process(transform.position, result.position, deltaTime);
            }

            // Orienters run only after the position is settled because some of them read it; the
            // look-at orienter aims from transform.position toward its target.
            if (orienterA != null && orienterB == null)
            {
                result = orienterA.Process(result);
            }
            else if (orienterA == null && orienterB != null)
            {
                result = orienterB.Process(result);
            }
            else if (orienterA != null && orienterB != null)
            {
                result = CameraTransform.Merge(orienterA.Process(result), orienterB.Process(result), orientersWeight);
            }

            // Banking is applied after the orienters, so it works on the merged rotation.
            if (banker != null)
            {
                result = banker.Process(result);
            }

            // Like the position damper, this smooths from the previous frame's rotation toward the
            // new one, and only while playing.
            if(orientationDamper != null && Application.isPlaying)
            {
                result.rotation = orientationDamper.Process(transform.rotation, result.rotation, deltaTime);
            }

            // The shaker runs after the orientation damper, so its offsets reach the output
            // without being smoothed away.
            if (shaker != null)
            {
                result = shaker.Process(result);
            }

            // Field of view goes last, so a modifier such as the velocity field of view reads the
            // final, damped position.
            if (fieldOfView != null)
            {
                result = fieldOfView.Process(result);
            }

            // The returned value is what the caller applies to the camera; this context keeps none
            // of it except the state held inside its modifiers.
            return result;
        }

        /// <summary>
        /// Update is used for additive camera mode.
        /// </summary>
        public CameraTransform AdditiveUpdate()
        {
            // Additive mode starts from zero field of view, zero position and identity rotation,
            // so each stage writes its contribution on a neutral base that the caller combines
            // with the main context.
            CameraTransform result = new CameraTransform(0.0f, Vector3.zero, Quaternion.identity);

            // The positioner slot rules are the same as in Update: one alone, both merged by
            // positionnersWeight, none leaves result unchanged.
            if (positionerA != null && positionerB == null)
            {
                result = positionerA.Process(result);
            }
            else if (positionerA == null && positionerB != null)
            {
                result = positionerB.Process(result);
            }
            else if (positionerA != null && positionerB != null)
            {
                result = CameraTransform.Merge(positionerA.Process(result), positionerB.Process(result), positionnersWeight);
            }

            // No dampers run in this path, so additive offsets follow their modifiers without
            // smoothing.
            if (collider != null)
            {
                result = collider.Process(result);
            }

            if (orienterA != null && orienterB == null)
            {
                result = orienterA.Process(result);
            }
            else if (orienterA == null && orienterB != null)
            {
                result = orienterB.Process(result);
            }
            else if (orienterA != null && orienterB != null)
            {
                result = CameraTransform.Merge(orienterA.Process(result), orienterB.Process(result), orientersWeight);
            }

            if (banker != null)
            {
                result = banker.Process(result);
            }

            // Unlike JumpCut, the additive path keeps the shaker.
            if (shaker != null)
            {
                result = shaker.Process(result);
            }

            if (fieldOfView != null)
            {
                result = fieldOfView.Process(result);
            }

            return result;
        }

        /// <summary>
        /// Update is used for jump cut.
        /// </summary>
        public CameraTransform JumpCut(CameraTransform transform)
        {
            // A jump cut starts from the given transform but places the camera in one step, so
            // neither damper runs.
            CameraTransform result = new CameraTransform(transform.fieldOfView, transform.position, transform.rotation);

            if (positionerA != null && positionerB == null)
            {
                result = positionerA.Process(result);
            }
            else if (positionerA == null && positionerB != null)
            {
                result = positionerB.Process(result);
            }
            else if (positionerA != null && positionerB != null)
            {
                result = CameraTransform.Merge(positionerA.Process(result), positionerB.Process(result), positionnersWeight);
            }

            if (collider != null)
            {
                result = collider.Process(result);
            }

            // Orienters again follow the collider, so aiming uses the final position.
            if (orienterA != null && orienterB == null)
            {
                result = orienterA.Process(result);
            }
            else if (orienterA == null && orienterB != null)
            {
                result = orienterB.Process(result);
            }
            else if (orienterA != null && orienterB != null)
            {
                result = CameraTransform.Merge(orienterA.Process(result), orienterB.Process(result), orientersWeight);
            }

            if (banker != null)
            {
                result = banker.Process(result);
            }

            // The shaker is left out, so the cut frame holds no shake offset.
            if (fieldOfView != null)
            {
                result = fieldOfView.Process(result);
            }

            return result;
        }

        #endregion
    }

}
