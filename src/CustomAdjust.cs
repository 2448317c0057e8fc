/*
 * Starts the Adjust SDK at load. AdjustInitializer's Awake keeps its object across scenes, picks a
 * helper subclass by device model, adds it, and calls Init with the sandbox flag. Each subclass
 * builds a config with its own token and starts Adjust, while the base Init does nothing.
 */
using UnityEngine;
using com.adjust.sdk;

public class AdjustHelper : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so Instance returns the most recently awakened helper.
	/// </summary>
	protected static AdjustHelper instance;
	public static AdjustHelper Instance 
	{
		get { 
			return instance; 
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public virtual void Init(bool isSandbox)
	{
		
	}
}
public class AdjustAmazon : AdjustHelper
{
	const string AMAZON_APP_TOKEN = "YOUR_AMAZON_APP_TOKEN";
	
	public override void Init(bool isSandbox)
	{
		Adjust.start(GetConfig(isSandbox));
	}
	
	private AdjustConfig GetConfig(bool isSandbox)
	{
		AdjustConfig config = null;
		// The flag only chooses between the sandbox and production environments; every other
		// setting is the same.
		if (isSandbox == true)
		{
			config = new AdjustConfig(AMAZON_APP_TOKEN, AdjustEnvironment.Sandbox);
		}
		else
		{
			config = new AdjustConfig(AMAZON_APP_TOKEN, AdjustEnvironment.Production);
		}
		
		config.setEventBufferingEnabled(false);
		config.setSendInBackground(true);
		
		config.setLaunchDeferredDeeplink(true);
		config.setLogLevel(AdjustLogLevel.Info);
		config.setLogDelegate(msg => Debug.Log(msg));
		
		return config;
	}
}
public class AdjustAndroid : AdjustHelper
{
	const string ANDROID_APP_TOKEN = "YOUR_ANDROID_APP_TOKEN";
	
	public override void Init(bool isSandbox)
	{
		Adjust.start(GetConfig(isSandbox));
	}
	
	private AdjustConfig GetConfig(bool isSandbox)
	{
		AdjustConfig config = null;
		if (isSandbox == true)
		{
			config = new AdjustConfig(ANDROID_APP_TOKEN, AdjustEnvironment.Sandbox);
		}
		else
		{
			config = new AdjustConfig(ANDROID_APP_TOKEN, AdjustEnvironment.Production);
		}
		
		config.setEventBufferingEnabled(false);
		config.setSendInBackground(true);
		
		config.setLaunchDeferredDeeplink(true);
		config.setLogLevel(AdjustLogLevel.Info);
		config.setLogDelegate(msg => Debug.Log(msg));
		
		return config;
	}
}
public class AdjustInitializer : MonoBehaviour
{
	public bool isSandbox = false;
	
	void Awake()
	{
		// Marks this component's GameObject, which also carries the helper added below, to survive
		// scene loads.
		DontDestroyOnLoad(this);
		
		AdjustHelper adjustHelper;
		
		// Lowercasing makes the model match case-insensitive; any other device gets the Android
		// helper.
		if (SystemInfo.deviceModel.ToLower().Contains("amazon") == true)
		{
			adjustHelper = gameObject.AddComponent<AdjustAmazon>();
		}
		else
		{
			adjustHelper = gameObject.AddComponent<AdjustAndroid>();
		}
		
		adjustHelper.Init(isSandbox);
	}
}
