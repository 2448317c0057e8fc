/*
 * Base asset for a challenge: it holds display data and a reward, tracks active and complete
 * flags, and raises start, complete and end events. Start fires OnStart, hooks StartGame to the
 * game manager's start-game event and marks the challenge active. Complete and StopChallenge both
 * clear the active flag and finish through End, which unhooks StartGame and fires OnEnd.
 */
using System;
using UnityEngine;

/// <summary>
/// Challenge. Each performed through another class where the goal is defined
/// </summary>
public abstract class Chalenge : ScriptableObject
{
    public Framework.Localization.TextID Name;

    /// <summary>
    /// What the player gets when he complete the challenge
    /// </summary>
    public IXSARIA.Reward Reward;

    public Framework.Localization.TextID Description;

    public Framework.Core.TextureReference IconRef;

    public bool SkipChallenge;

    /// <summary>
    /// Runtime state only: Unity doesn't serialize these fields, so they are not stored in the
    /// asset.
    /// </summary>
    [NonSerialized]
    public bool IsComplete;

    [NonSerialized]
    public bool IsActive;

    [NonSerialized]
    public Framework.ObjectEventHandler OnStart;

    [NonSerialized]
    public Framework.ObjectEventHandler OnComplete;
    
    public Framework.SerializableGuid guid;

    [NonSerialized]
    public Framework.ObjectEventHandler OnEnd;

    /// <summary>
    /// The icon loaded through IconRef
    /// </summary>
    public Texture Icon { get { return IconRef.Object; } }

    public abstract int Progress { get;}

    public abstract int OldProgress { get; }

    public abstract int Objective { get; }

    public abstract string ReplacedDescription { get; }

    [Framework.Inspect]
    public virtual void Start()
    {
        // OnStart fires before the game hook is added and before IsActive turns true.
        if (OnStart != null) OnStart(this, this);

        IXSARIA.GameManager.Instance.OnStartGame += StartGame;

        IsActive = true;
    }

    public virtual void StopChallenge(bool isComplete)
    {
        IsActive = false;
        IsComplete = isComplete;

        End();
    }

    protected virtual void StartGame()
    {
    }

    public virtual void Complete()
    {
        IsActive = false;
        IsComplete = true;

        // The completion notice goes to the in-game HUD when one exists, otherwise to the main
        // screen, otherwise nowhere; OnComplete then fires before End.
        IXSARIA.IngameHudScreen ingameScreen = Framework.UI.UIManager.GetInstance<IXSARIA.IngameHudScreen>();
        if (ingameScreen != null)
            ingameScreen.ChallengeComplete(this);
        else if (IXSARIA.MainScreen.Instance != null)
            IXSARIA.MainScreen.Instance.ChallengeComplete(this);

        if (OnComplete != null) OnComplete(this, this);

        End();
    }

    public virtual void End()
    {
        IXSARIA.GameManager.Instance.OnStartGame -= StartGame;

        if (OnEnd != null) OnEnd(this, this);
    }
}
