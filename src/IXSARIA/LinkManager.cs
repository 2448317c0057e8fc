/*
 * Supplies the outbound links the game opens: privacy policy, terms of use, store page and
 * customer-service mail. Each link is a constant string. The two policy links are chosen by the
 * current LocalizationManager.Language code, while the store link does not vary.
 */
using System;
using IXSARIA;
using Framework;
using Framework.Core;
using Framework.Localization;
using UnityEngine;

namespace IXSARIA
{
	[Serializable]
	public class LinkManager : Manager<LinkManager>
	{
		const string CUSTOMER_SERVICE = "mailto:customerservice@publisher.example";

		/// <summary>
		/// Each supported language has its own constant, so one locale's target can change without
		/// touching the switch statements below.
		/// </summary>
		const string PRIVACY_DE		= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_EN		= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_ES_MX	= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_ES_ES	= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_FR		= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_JA		= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_IT		= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_PT_BR	= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_RU		= "https://policies.publisher.example/privacy/children/";
		const string PRIVACY_ZH		= "https://policies.publisher.example/privacy/children/";

		/// <summary>
		/// Store targets for each platform, written with each store's app URI scheme rather than a
		/// web address.
		/// </summary>
		const string STORE_ANDROID		= "market://details?id=com.example.goog.jlar";
		const string STORE_IOS			= "itms-apps://itunes.apple.com/us/app/justice-league-action-run/idAPP_STORE_ID?ls=1&mt=8";
		const string STORE_AMAZON		= "amzn://apps/android?p=com.example.amzn.jlar";

		const string TERMS_OF_USE_DE	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_EN	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_ES_MX	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_ES_ES	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_FR	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_JA	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_IT	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_PT_BR	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_RU	= "https://www.publisher.example/terms";
		const string TERMS_OF_USE_ZH	= "https://www.publisher.example/terms";
		
		/// <summary>
		/// Language codes must match exactly, with an underscore before the region as in es_MX. Any
		/// other code, such as plain es or pt, falls back to the English constant.
		/// </summary>
		public string privacyPolicyLink
		{
			get
			{
				switch (LocalizationManager.Language)
				{
					case "de":		return PRIVACY_DE;
					case "en":		return PRIVACY_EN;
					case "es_MX":	return PRIVACY_ES_MX;
					case "es_ES":	return PRIVACY_ES_ES;
					case "fr":		return PRIVACY_FR;
					case "ja":		return PRIVACY_JA;
					case "it":		return PRIVACY_IT;
					case "pt_BR":	return PRIVACY_PT_BR;
					case "ru":		return PRIVACY_RU;
					case "zh":		return PRIVACY_ZH;
					default:		return PRIVACY_EN;
				}
			}
		}

		/// <summary>
		/// Returns the Android store target whatever the runtime platform; pointing other platforms
		/// at their stores means changing this getter.
		/// </summary>
		public string storeLink
		{
			get
			{
				return STORE_ANDROID;
			}
		}

		/// <summary>
		/// Uses the same language codes and English fallback as privacyPolicyLink.
		/// </summary>
		public string termsOfUseLink
		{
			get
			{
				switch (LocalizationManager.Language)
				{
					case "de":		return TERMS_OF_USE_DE;
					case "en":		return TERMS_OF_USE_EN;
					case "es_MX":	return TERMS_OF_USE_ES_MX;
					case "es_ES":	return TERMS_OF_USE_ES_ES;
					case "fr":		return TERMS_OF_USE_FR;
					case "ja":		return TERMS_OF_USE_JA;
					case "it":		return TERMS_OF_USE_IT;
					case "pt_BR":	return TERMS_OF_USE_PT_BR;
					case "ru":		return TERMS_OF_USE_RU;
					case "zh":		return TERMS_OF_USE_ZH;
					default:		return TERMS_OF_USE_EN;
				}
			}
		}

		/// <summary>
		/// A mailto URI rather than a web page.
		/// </summary>
		public string customerServiceLink
		{
			get
			{
				return CUSTOMER_SERVICE;
			}
		}
	}
}
