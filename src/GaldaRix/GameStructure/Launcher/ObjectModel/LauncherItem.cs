/*
 * Asset describing one selectable launcher, its clip and unlock rules, with the unlocked flag
 * saved in preferences.
 */
using GameFramework.Preferences;
using GaldaRix.GameStructure.Launcher.Components;
using System;
using UnityEngine;
using UnityEngine.Video;

namespace GaldaRix.GameStructure.Launcher.ObjectModel
{
	[Serializable]
	[CreateAssetMenu(fileName = "Launcher_x", menuName = "GaldaRix/" + nameof(Launcher), order = 201)]
	public class LauncherItem : ScriptableObject
	{
		public bool IsUnlocked
		{
			// Only a stored 2 reads as unlocked. A missing key defaults to -1, which reads as
			// locked.
			get { return PreferencesFactory.GetInt(name + "IsU", -1) == 2; }
			set { PreferencesFactory.SetInt(name + "IsU", value ? 2 : -1); }
		}

		public DefaultBulletLauncher Launcher;
		public VideoClip MoveClip;
		public LauncherUnlockType UnlockType;
		public int UnlockLevelNumber;
		public string UnlockLevelName;
		public int CoinsToUnlock;
	}
}
