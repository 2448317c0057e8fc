/*
 * Tutorial trigger that pauses the run and shows a prompt for one action, unless the player is
 * already doing it. Input actions (lane change, jump, slide, ability) leave the input controllers
 * running but block the runner, and they resume when matching input arrives. HUD actions (power,
 * swap, fury, fly) disable the controllers and resume when the HUD reports that action as
 * completed. SetInfo has to be called first, and Resume undoes what DisplayInfo set up for the
 * same action type.
 */
using Framework;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class FtueActionInfo : Collectable
    {
        /// <summary>
        /// Static, so at most one prompt is active across all instances; a trigger met while
        /// another prompt is showing does not display.
        /// </summary>
        static bool isInfoActive;

        ERunTutoType runTutoType;
        EFtueActionType actionType;
        string title;
        string desc;
        Texture icon;

        public void SetInfo(ERunTutoType runTutoType, EFtueActionType actionType, string title, string desc, Texture icon)
        {
            this.runTutoType = runTutoType;
            this.actionType = actionType;
            this.title = title;
            this.desc = desc;
            this.icon = icon;
        }

        public override void Collect()
        {
            if (isCollected || Manager<FtueManager>.Instance.GetRunTutoCompleted(runTutoType))
                return;

            // base.Collect runs before the checks, so the trigger is spent even when its prompt is
            // suppressed.
            base.Collect();

            // A true showInfo suppresses the prompt; each case checks whether the player already
            // satisfies the action or cannot take it.
            bool showInfo = false;

            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                    // The prompt shows only when the runner's lane equals this object's Binormal
                    // coordinate.
                    showInfo = Runner.Instance.Coord.X != GetComponent<SplineCoordinate>().Binormal; //player should not be in the lane with info
                    break;

                case EFtueActionType.JUMP:
                    showInfo = !Runner.Instance.IsOnGround; //player should not be in the air
                    break;

                case EFtueActionType.SLIDE:
                    showInfo = Runner.Instance.IsSlidding; //player should not be sliding
                    break;

                case EFtueActionType.ABILITY:
                    showInfo = Runner.Instance.IsUsingAbility; //player should not use the ability
                    break;

                case EFtueActionType.FURY:
                    showInfo = Manager<FtueManager>.Instance.IsFuryUsedInMission; //player should not use league fury
                    break;

                case EFtueActionType.SWAP:
                    var hudScreen = UIManager.GetInstance<FtueHudScreen>();
                    // Suppressed when a swap already happened this mission or the HUD says
                    // swapping is not possible.
                    showInfo = Manager<FtueManager>.Instance.IsSwapUsedInMission || !hudScreen.CanSwapHero; //player should not swap hero
                    break;

                case EFtueActionType.FLY:
                    showInfo = Runner.Instance.IsFreeModeOn; //player should not be flying
                    break;
            }

            // POWER has no case above, so its prompt always shows unless another prompt is active.
            if (!showInfo && !isInfoActive)
                DisplayInfo();
        }

        private void DisplayInfo()
        {
            isInfoActive = true;
            // The run stops and any boss missile's target speed drops to 0, so nothing advances
            // while the prompt is up.
            Runner.Instance.StopRunning();

            if(GameManager.Instance.CurrentBoss != null)
            {
                GameManager.Instance.CurrentBoss.Missile.speed.Target = 0;
            }


            var hudScreen = UIManager.GetInstance<FtueHudScreen>();

            //LEFT OR RIGHT ON RUNNER
            //JUMP
            //SLIDE
            //TAP EVENT (ability)
            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                case EFtueActionType.JUMP:
                case EFtueActionType.SLIDE:
                case EFtueActionType.ABILITY:
                    //disable controls except the good one
                    Runner.Instance.CanControl = false;
                    // The runner ignores controls, but the controllers still raise
                    // OnInputReceived, which is how the right input ends the pause.
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().OnInputReceived += OnInputReceived;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().OnInputReceived += OnInputReceived;
                    break;

                //USE POWER
                //USE BOOSTER (LEAGUE FURY)
                //SWAP HERO
                //TAP EVENT  (fly)
                case EFtueActionType.POWER:
                case EFtueActionType.SWAP:
                case EFtueActionType.FURY:
                case EFtueActionType.FLY:
                    //disable runner controls except for the ftue context
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().CanControl = false;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().CanControl = false;
                    // With both controllers off, only the HUD can end the pause, through
                    // OnActionCompleted.
                    hudScreen.OnActionCompleted += OnActionCompleted;
                    break;
            }

            hudScreen.ShowActionInfo(actionType, title, desc, icon);
        }

        private void OnActionCompleted(EFtueActionType actionType)
        {
            // Ignores completions of other action types.
            if (this.actionType == actionType)
            {
                Resume();
            }
        }


        private void Resume()
        {
            // Clearing the static flag lets the next trigger show its prompt.
            isInfoActive = false;
            Runner.Instance.StartRunning();

            if (GameManager.Instance.CurrentBoss != null)
            {
                // The boss missile's speed target is set to the runner's current speed target, not
                // to a saved value.
                GameManager.Instance.CurrentBoss.Missile.speed.Target = Runner.Instance.Speed.Target;
            }

            var hudScreen = UIManager.GetInstance<FtueHudScreen>();

            switch (actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                case EFtueActionType.JUMP:
                case EFtueActionType.SLIDE:
                case EFtueActionType.ABILITY:
                    //enable controls
                    Runner.Instance.CanControl = true;
                    // Unsubscribing stops later inputs from calling Resume again after the run
                    // restarts.
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().OnInputReceived -= OnInputReceived;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().OnInputReceived -= OnInputReceived;
                    break;

                case EFtueActionType.POWER:
                case EFtueActionType.SWAP:
                case EFtueActionType.FURY:
                case EFtueActionType.FLY:
                    Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().CanControl = true;
                    Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().CanControl = true;
                    hudScreen.OnActionCompleted -= OnActionCompleted;
                    break;
            }

            hudScreen.HideActionInfo();
        }

        /// <summary>
        /// Only input-type actions subscribe here; HUD actions never reach this handler.
        /// </summary>
        private void OnInputReceived(GameInput inputType)
        {
            bool validateAction = false;

            switch(actionType)
            {
                case EFtueActionType.CHANGE_LANE:
                    validateAction = ValidateLaneChange(inputType);
                    break;

                case EFtueActionType.JUMP:
                    validateAction = inputType == GameInput.Up; //validate that the action is up then call resume
                    break;

                case EFtueActionType.SLIDE:
                    validateAction = inputType == GameInput.Down;
                    break;

                case EFtueActionType.ABILITY:
                    validateAction = inputType == GameInput.Tap;
                    break;
            }

            if (validateAction)
                Resume();
        }

        private bool ValidateLaneChange(GameInput inputType)
        {
            // X values 0 and 2 act as the outer lanes: at X 0 only Right counts, at X 2 only Left,
            // and at X 1 either.
            if (inputType == GameInput.Left && Runner.Instance.Coord.X != 0)
                return true;

            if (inputType == GameInput.Right && Runner.Instance.Coord.X != 2)
                return true;

            return false;
        }

        /// <summary>
        /// Only a Runner collects it, bypassing the base missile and flag checks.
        /// </summary>
        protected override void OnTriggerEnter(Collider other)
        {
            var runner = other.gameObject.GetComponent<Runner>();

            if (runner != null)
            {
                Collect();
            }
        }
    }

}
