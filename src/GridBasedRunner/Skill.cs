using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

using System.Linq;
using Framework;
using Framework.Core;
using Framework.UI;
using Framework.Localization;
using IXSARIA;

namespace GridBasedRunner
{
	public abstract class Skill : ScriptableObject, IUsable, iUnlockable
	{
		[SerializeField]
		Framework.Core.TextureReference background;
		[SerializeField]
		SerializableGuid guid;
		[UnityEngine.Serialization.FormerlySerializedAs("RequiredLevel")]
		[SerializeField]
		int requiredLevel; 
		[SerializeField]
		[Inspect("UsingCooldown")]
		[UnityEngine.Serialization.FormerlySerializedAs("Cooldown")]
		Cooldown cooldown;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("UseDuration")]
		bool useDuration;
		[Inspect("UsingDuration")]
		[UnityEngine.Serialization.FormerlySerializedAs("Duration")]
		[SerializeField]
		Cooldown duration;
		
		bool isInUse;

		[UnityEngine.Serialization.FormerlySerializedAs("Icon")]
		[SerializeField]
		TextureReference icon;
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("IconHud")]
		TextureReference iconHud;
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("IconHudBackground")]
		TextureReference iconHudBackground;
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("Id")]
		int id;
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("SkillName")]
		TextID skillName;
		[UnityEngine.Serialization.FormerlySerializedAs("DescName")]
		[SerializeField]
		TextID descName;

		[SerializeField]
		bool useCooldown = true;
		public bool isTemporarlyUnlocked
		{
			get{ return UserManager.Instance.isTemporarlyUnlocked(this);}
		}
		public bool IsLocked
		{
			get{
				if(isTemporarlyUnlocked)
					return false;
				return!UserManager.Instance.UnlockedAbilities.Contains(Id);
			}
		}

		public virtual Texture2D GetIcon
		{
			get{return null;}
		}

		public Texture2D GetBackground
		{
			get{return background.Object;}
		}

		[SerializeField]
		public string GetTitle
		{
			get {return LocalizationManager.GetText(skillName.bundleID,skillName.id);}
		}

		[SerializeField]
		public string GetDescription
		{
			get {return LocalizationManager.GetText(descName.bundleID,descName.id);}
		}

		public SerializableGuid Id
		{ 
			get
			{ 
				if ((Guid)guid == Guid.Empty)
				{
					guid = Guid.NewGuid();
				}
				return guid;
			}
		}


		public int RequiredLevel
		{
			get
			{
				return requiredLevel;
			}
		}

		public Cooldown Cooldown
		{
			get
			{
				return cooldown;
			}
		}

		public Cooldown Duration
		{
			get
			{
				return duration;
			}
		}
		bool UsingDuration()
		{
			return useDuration;
		}	
		bool UsingCooldown()
		{
			return useCooldown;
		}
		public bool IsInUse
		{
			get{return isInUse;}
			set{isInUse = value;}
		}
		public TextureReference Icon
		{
			get{return icon;}
		}
		public TextureReference IconHud
		{
			get{return iconHud;}
		}
		public TextureReference IconHudBackground
		{
			get{return iconHudBackground;}
		}
		public TextID SkillName
		{
			get
			{
				return skillName;
			}
		}
		public TextID DescName
		{
			get
			{
				return descName;
			}
		}

		public event SenderEventHandler OnSkillDone;
	
		public virtual void Deactivate()
		{
			isInUse = false; 
			if(OnSkillDone != null)
				OnSkillDone(this);
			if(useDuration)
				duration.OnReady -= Deactivate;
		}

		public virtual void Update()
		{
			if(isInUse == false) 
			{
				return;
			}
			if(useDuration)
				duration.Fill(Time.deltaTime);
			else Deactivate();
		}

		public virtual void OnHit()
		{

		}

		void SetActive()
		{
			isInUse = true;
			if(useCooldown)
				cooldown.Use();
			if(useDuration)
				duration.Use();
		}
		public virtual void Use()
		{
			SetActive();
			if(useDuration)
				duration.OnReady += Deactivate;
		}

		public void SetCooldownReady()
		{
			cooldown.SetReady();
		}

		public void FillCooldown(float value)
		{
			cooldown.Fill(value);
		}

		public void ResetCooldown()
		{
			cooldown.Use();
		}



		public void EquipFreeTryout()
		{
			Hero h = DataManager.Instance.FindHeroWithSkill(this);
			h.CurrentAbility = (this) as Ability;
			if(!GameManager.Instance.Team.Contains(h))
			{
				SwapHeroTryoutViewInfo info = new SwapHeroTryoutViewInfo();
				info.hero = h;
				UIManager.ShowView<SwapHeroTryOutScreen>(ViewLayers.Prompt,info);
			}
		}
		public void UnequipFreeTryout()
		{
			Hero h = DataManager.Instance.FindHeroWithSkill(this);
			if(h.CurrentAbility.guid.Value == guid.Value)
			{
				for(int i = 0; i < h.Abilitys.Count; i ++)
				{
					Ability a = h.Abilitys[i];
					if(!a.IsLocked)
					{
						h.CurrentAbility = a;
						break;
					}
				}
			}
			h.UnequipFreeTryout();
		}
	}
}
