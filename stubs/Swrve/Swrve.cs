// Stands in for the Swrve analytics SDK (Swrve.Instance): events, user properties and purchases written to the log; the A/B group from the SWRVE_GROUP setting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Swrve
{
	static Swrve instance;
	public static Swrve Instance
	{
		get
		{
			if (instance == null)
				instance = new Swrve();
			return instance;
		}
	}

	const string USER_ID_KEY = "Swrve.UserId";

	/// <summary>
	/// The A/B test group the Swrve dashboard puts this user in. Here it comes from the environment
	/// variable SWRVE_GROUP (an integer, 0 when unset), read at each use, so each group can be run.
	/// </summary>
	public int UserSwrveGroup
	{
		get
		{
			int group;
			return int.TryParse(Environment.GetEnvironmentVariable("SWRVE_GROUP"), NumberStyles.Integer, CultureInfo.InvariantCulture, out group) ? group : 0;
		}
	}

	// The id Swrve gives this install: made once, then kept in the player prefs.
	public string GetUserId()
	{
		string id = PlayerPrefs.GetString(USER_ID_KEY, "");
		if (id == "")
		{
			id = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(USER_ID_KEY, id);
		}
		return id;
	}

	// Swrve's dashboard marks QA users; here the setting SWRVE_QA_USER ("1" or "true") does.
	public bool IsQAUser()
	{
		string value = Environment.GetEnvironmentVariable("SWRVE_QA_USER");
		return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
	}

	public void SendEvent(string name, Dictionary<string, string> payload = null)
	{
		Debug.Log("Swrve event " + name + Format(payload));
	}

	public void UpdateUserProperties(Dictionary<string, string> attributes)
	{
		Debug.Log("Swrve user properties" + Format(attributes));
	}

	// A purchase validated by the app store (Amazon).
	public void IAP(int quantity, string productId, double productPrice, string currency)
	{
		Debug.Log("Swrve IAP " + quantity + " x " + productId + " " + productPrice.ToString(CultureInfo.InvariantCulture) + " " + currency);
	}

	// A Google Play purchase, with its purchase data and signature for Swrve to verify.
	public void IAP(string productId, double productPrice, string currency, string purchaseData, string dataSignature)
	{
		Debug.Log("Swrve IAP " + productId + " " + productPrice.ToString(CultureInfo.InvariantCulture) + " " + currency
			+ " receipt " + purchaseData + " signature " + dataSignature);
	}

	static string Format(Dictionary<string, string> values)
	{
		if (values == null || values.Count == 0)
			return "";
		StringBuilder text = new StringBuilder(" {");
		bool first = true;
		foreach (KeyValuePair<string, string> pair in values)
		{
			if (!first)
				text.Append(", ");
			text.Append(pair.Key).Append('=').Append(pair.Value);
			first = false;
		}
		return text.Append('}').ToString();
	}
}
