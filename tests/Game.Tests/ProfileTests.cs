using System.Collections.Generic;
using Framework.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ProfileTests
	{
		[Fact]
		public void ValuesSavedInOneStartAreReadInTheNext()
		{
			using (var run = new GameRun())
			{
				Application.persistentDataPath = run.DataPath;
				Preference.Load("Default");
				Preference.ActiveProfile.SetValue("xp", 120);
				Preference.ActiveProfile.SetValue("team", new List<string> { "a", "b", "c" });
				Preference.Save();

				Preference.Load("Default");
				Assert.Equal(120, Preference.ActiveProfile.GetValue<int>("xp"));
				Assert.Equal(new List<string> { "a", "b", "c" }, Preference.ActiveProfile.GetValue<List<string>>("team"));
				Assert.False(Preference.ActiveProfile.HasKey("missing"));
			}
		}
	}
}
