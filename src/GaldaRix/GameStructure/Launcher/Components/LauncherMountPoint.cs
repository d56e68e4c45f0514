/*
 * Serializable pairing of a mount transform with the bullet launcher attached at that point.
 */
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Launcher.Components
{
	[Serializable]
	public class LauncherMountPoint
	{
		[Tooltip("武器挂载点")]
		public Transform Point;
		[Tooltip("挂载的武器（子弹发射器）")]
		public DefaultBulletLauncher Launcher;
	}
}
