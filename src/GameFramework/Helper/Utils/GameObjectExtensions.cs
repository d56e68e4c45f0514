namespace GameFramework.Helper.Utils
{
    using UnityEngine;

    /// <summary>
    /// GameObject helpers.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// How long the effects of the object and its children last: the longest particle system's
        /// duration plus its particles' lifetime, and at least the given minimum.
        /// </summary>
        public static float GetEffectsDuration(this GameObject gameObject, float minimum = 0f)
        {
            var duration = minimum;
            foreach (var particleSystem in gameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                var main = particleSystem.main;
                duration = Mathf.Max(duration, main.duration + main.startLifetimeMultiplier);
            }
            return duration;
        }
    }
}
