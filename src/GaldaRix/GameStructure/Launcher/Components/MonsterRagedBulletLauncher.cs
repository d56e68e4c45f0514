/*
 * Groups several bullet launchers so that one Fire call fires each of them once, at angle 0, in
 * list order.
 */
using System.Collections.Generic;

namespace GaldaRix.GameStructure.Launcher.Components
{
    public class MonsterRagedBulletLauncher
    {
        public readonly List<DefaultBulletLauncher> Launchers = new List<DefaultBulletLauncher>();

        public void Fire()
        {
            foreach (var launcher in Launchers)
            {
                launcher.Fire(0f, false);
            }
        }
    }
}
