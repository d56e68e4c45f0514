using System.Collections.Generic;
using UnityEngine;

namespace GaldaRix.GameStructure.Launcher.Components
{
	/// <summary>
	/// Every 0.15 s this redraws a segmented beam from this transform forward and flashes its
	/// lights, audio and particles; the effects go off again once the timer reaches 0.03 s.
	/// </summary>
	public class LaserShooting : MonoBehaviour
	{
		const float timeBetweenBullets = .15f;      // In seconds
		/// <summary>
		/// Applied as a multiplier: 0.15 * 0.2 = 0.03 s of visible effect per shot.
		/// </summary>
		const float effectsDisplayTime = .2f;       // Fraction of timeBetweenBullets
		const float maxLaserRanges = 10f;
		const float laserRange = 1f;

		public Light faceLight;

		float timer;                                // A timer to determine when to fire.
        Ray shootRay = new Ray ();                  // A ray from the gun end forwards.
        RaycastHit shootHit;                        // A raycast hit to get information about what was hit.
        ParticleSystem gunParticles;                // Reference to the particle system.
        LineRenderer gunLine;                       // Reference to the line renderer.
        AudioSource gunAudio;                       // Reference to the audio source.
        Light gunLight;                             // Reference to the light.

		void Awake ()
		{
			// Set up references.
			gunParticles = GetComponent<ParticleSystem> ();
			gunLine = GetComponent<LineRenderer> ();
			gunAudio = GetComponent<AudioSource> ();
			gunLight = GetComponent<Light> ();
		}

		void PlayEffects(bool value)
        {
            if (faceLight != null)
			{
                faceLight.enabled = value;
			}

            if (gunLight != null)
            {
                gunLight.enabled = value;
            }

            if (gunLine != null)
			{
				gunLine.enabled = value;
			}

			if (value && gunAudio != null)
			{
                gunAudio.Play();
			}

			if (value && gunParticles != null)
			{
				// Stopping first restarts the burst on every shot instead of letting a running
				// emission continue.
				gunParticles.Stop();
				gunParticles.Play();
			}
		}

        void Shoot()
		{
            // Set the shootRay so that it starts at the end of the gun and points forward from the barrel.
            shootRay.direction = transform.forward;
            shootRay.origin = transform.position;

            List<Vector3> points = new List<Vector3>();

            // Ten one-unit steps. Each step adds its start point and either the hit point or the
            // step's end, so the line gets 20 points.
            for (var i = 0; i < maxLaserRanges; i++)
			{
                Vector3 step = shootRay.direction * laserRange;
                points.Add(shootRay.origin + step * i);

                // If the raycast hits...
                if (Physics.Raycast(new Ray(shootRay.origin + step * i, shootRay.direction), out shootHit, laserRange))
                {
                    points.Add(shootHit.point);
                }
                else
                {
                    // If the raycast didn't hit...
                    points.Add(shootRay.origin + step * (i + 1));
                }
            }

            // Assumes a LineRenderer sits on this object; Awake leaves gunLine null otherwise and
            // this throws.
            gunLine.positionCount = points.Count;
            gunLine.SetPositions(points.ToArray());
        }

		void Update ()
		{
			// Add the time since Update was last called to the timer.
			timer += Time.deltaTime;

			// If it's time to fire...
			if (timer >= timeBetweenBullets && Time.timeScale != 0)
			{
				// Reset the timer.
				timer = 0f;
				PlayEffects(true);
				// ... enable the lazer effects.
				Shoot();
			}

			// Also runs on the frame that fired when timeBetweenBullets is near zero; here 0.03 s
			// after a reset the effects turn off.
			if (timer >= timeBetweenBullets * effectsDisplayTime)
			{
                PlayEffects(false);
            }
		}
	}
}
