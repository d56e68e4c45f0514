/*
 * Replaces projectile firing with a beam made of raycast segments. Fire and EndFire only switch a
 * firing state; while firing, Update shoots the beam every timeBetweenBullets seconds, plays
 * sound, lights and particles, and drains energy for sparing launchers. Shoot walks a cursor
 * object forward one laserRange step at a time, up to maxLaserRanges steps, keeping it at the
 * launcher's starting height over the faux gravity sphere. It raycasts each step and stops at the
 * first building, monster or player, whom TakeDamageOrDestroy handles. The collected points become
 * the LineRenderer path, which stays visible until EndFire.
 */
using System.Collections.Generic;
using UnityEngine;
using ProPooling.Components;
using GameFramework.GameObjects.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.Helper.Utils;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;

namespace GaldaRix.GameStructure.Launcher.Components
{
    /// <summary>
    ///     <para>激光子弹发射架。</para>
    /// Fires a bending laser made of short raycast segments that follow the surface of the faux
    /// gravity attractor.
    /// </summary>
    public class LaserBulletLauncher : DefaultBulletLauncher
    {
        [Tooltip("缓冲池中的子弹撞击粒子效果预制体。")]
        public GameObject HitParticleSystem;

        public GameObject faceParticles;    // The particle system for the front face of the handheld laser.
        public Light faceLight;     // The light for the front face of the handheld laser.

        public float timeBetweenBullets = 0.15f;        // The time between each shot in seconds.
        /// <summary>
        /// Fraction of timeBetweenBullets that the lights stay on after a shot: with 0.15 and 0.2
        /// they go off after 0.03 seconds.
        /// </summary>
        public float effectsDisplayTime = 0.2f;
        /// <summary>
        /// A count of beam segments, not a distance; the reach is about maxLaserRanges times
        /// laserRange, which is 10 units with the defaults.
        /// </summary>
        public float maxLaserRanges = 10.0f;
        /// <summary>
        /// Length of each segment and of each raycast.
        /// </summary>
        public float laserRange = 1.0f;

        private RaycastHit shootHit;
        private Ray shootRay = new Ray();
        private ParticleSystem gunParticles;        // Reference to the particle system that is used for when the gun fires.
        private LineRenderer gunLine;               // Reference to the line renderer.
        private AudioSource gunAudio;               // Reference to the audio source.
        private Light gunLight;                     // Reference to the light of the gun.
        /// <summary>
        /// Helper object stepped along the beam path; it is a separate scene object, so OnDestroy
        /// removes it with the launcher.
        /// </summary>
        private GameObject cursor;
        /// <summary>
        /// Height above the attractor surface, taken from the launcher's position at Start, at
        /// which the cursor is kept.
        /// </summary>
        private float cursorHoveringHeight;
        private bool isFireStarted;
        private bool playLaserAudio;

        protected override void GameSetup()
        {
            cursor = new GameObject("~cursor" + gameObject.GetInstanceID());
            // Each of these may be missing: PlayEffects checks for null, and Update does nothing
            // without a LineRenderer.
            gunParticles = GetComponent<ParticleSystem>();
            gunLine = GetComponent<LineRenderer>();
            gunAudio = GetComponent<AudioSource>();
            gunLight = GetComponent<Light>();
        }

        private void OnDestroy()
        {
            if (cursor != null)
            {
                Destroy(cursor);
            }
        }
        
        private void Start()
        {
            if (FauxGravityAttractor.IsActive)
            {
                // Example: a launcher 12 units from the attractor's centre with radius 10 gives a
                // hover height of 2.
                cursorHoveringHeight = Vector3.Distance(transform.position, FauxGravityAttractor.Instance.transform.position) - FauxGravityAttractor.Instance.Radius;
            }
        }

        private void PlayEffects(bool value)
        {
            if (faceLight != null)
            {
                faceLight.enabled = value;
            }

            if (gunLight != null)
            {
                gunLight.enabled = value;
            }

            if (value && gunAudio != null)
            {
                gunAudio.Play();
            }

            if (value && gunParticles != null)
            {
                // Stopping first restarts the burst on every shot, even if the previous one is
                // still playing.
                gunParticles.Stop();
                gunParticles.Play();
            }
        }

        private void Shoot()
        {
            shootRay.direction = transform.forward;
            shootRay.origin = transform.position;

            var positions = new List<Vector3>();

            // The cursor starts at the muzzle with its orientation and marks the end of the
            // current segment.
            cursor.transform.position = transform.position;
            cursor.transform.rotation = transform.rotation;

            var stopped = false;
            for (var i = 0; i < maxLaserRanges; i++)
            {
                if (Physics.Raycast(shootRay, out shootHit, laserRange))
                {
                    // Any hit adds its point, even on a collider that doesn't stop the beam, so
                    // the line passes through it.
                    positions.Add(shootHit.point);

                    // Buildings, monsters and players end the beam at the hit point; other
                    // colliders let it continue.
                    if (TakeDamageOrDestroy(shootHit.collider))
                    {
                        PlayHitParticleSystem(shootHit.point);
                        stopped = true;
                        break;
                    }
                }
                else
                {
                    // A clear segment adds its start point; its end is added by the next step or
                    // after the loop.
                    positions.Add(shootRay.origin);
                }

                // Advances one segment along the cursor's heading before correcting it onto the
                // curved surface.
                cursor.transform.position += cursor.transform.forward * laserRange;

                // Without an attractor, up is the direction from the world origin.
                var up = cursor.transform.position.normalized;

                if (FauxGravityAttractor.IsActive)
                {
                    // Puts the cursor back at radius plus hover height from the attractor's
                    // centre, so the beam follows the sphere at a constant altitude.
                    cursor.transform.position = (cursor.transform.position - FauxGravityAttractor.Instance.transform.position).normalized
                        * (FauxGravityAttractor.Instance.Radius + cursorHoveringHeight)
                        + FauxGravityAttractor.Instance.transform.position;

                    up = (cursor.transform.position - FauxGravityAttractor.Instance.transform.position).normalized;
                }

                // Tilts the cursor so its up matches the new surface normal while keeping its
                // heading, which sets the next segment's direction.
                cursor.transform.rotation = Quaternion.FromToRotation(cursor.transform.up, up) * cursor.transform.rotation;

                shootRay.direction = cursor.transform.forward;
                shootRay.origin = cursor.transform.position;
            }

            // A beam that nothing stopped ends at the end of its last segment.
            if (!stopped)
            {
                positions.Add(shootRay.origin);
            }

            gunLine.positionCount = positions.Count;
            gunLine.SetPositions(positions.ToArray());
        }

        protected virtual void PlayHitParticleSystem(Vector3 position)
        {
            if (HitParticleSystem == null) { return; }

            GameObject hitParticleSystem = null;
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                hitParticleSystem = GlobalPools.Instance.Spawn(HitParticleSystem, position, Quaternion.identity, null);
            }

            if (hitParticleSystem == null)
            {
                hitParticleSystem = Instantiate(HitParticleSystem, position, Quaternion.identity);
                hitParticleSystem.AddComponent<DelayDestroy>().DestroySelf(hitParticleSystem.GetEffectsDuration(0.25f));
            }
        }

        private bool TakeDamageOrDestroy(Collider target)
        {
            // Buildings block the beam without taking damage.
            if (shootHit.collider.CompareTag("Building"))
            {
                return true;
            }
            else if (target.CompareTag("Monster"))
            {
                // A monster always stops the beam, but takes the level's bulletDamageAmount only
                // when the launcher targets monsters and damage is allowed; each beam tick damages
                // at most once.
                if (DamageTarget == DamageTargetType.Monster && IsDamagable)
                {
                    var monster = shootHit.collider.gameObject.GetComponent<MonsterController>();

                    if (monster != null)
                    {
                        monster.TakeDamage(bulletDamageAmount);
                    }
                }

                return true;
            }
            else if (target.CompareTag("Player"))
            {
                if (DamageTarget == DamageTargetType.Player && IsDamagable && PlayerController.IsActive)
                {
                    PlayerController.Instance.TakeDamage(bulletDamageAmount);
                }

                return true;
            }
            return false;
        }


        private bool IsDamagable
        {
            get { return bulletDamageAmount > 0 && LevelManager.IsActive && LevelManager.Instance.IsLevelRunning; }
        }

        public override void Fire(float rotateAngle = 0.0f, bool playAudioEffect = false)
        {
            playLaserAudio = playAudioEffect;
            isFireStarted = true;
        }

        /// <summary>
        /// Also called from Reset during Awake, before GameSetup has found gunLine, which the null
        /// checks allow.
        /// </summary>
        public override void EndFire()
        {
            playLaserAudio = false;
            isFireStarted = false;
            PlayEffects(false);

            if (faceParticles != null && faceParticles.activeSelf)
            {
                faceParticles.SetActive(false);
            }
            if (gunLine != null)
            {
                gunLine.enabled = false;
            }
        }

        private void Update()
        {
            if (!isFireStarted || gunLine == null)
            {
                return;
            }
            
            // timer starts at float.MaxValue after Reset or a level change, so the first Update
            // after Fire shoots at once.
            timer += Time.deltaTime;

            if (timer >= timeBetweenBullets)
            {
                timer = 0;

                if (playLaserAudio && fireAudioEffect != null && GameManager.IsActive)
                {
                    GameManager.Instance.PlayEffect(fireAudioEffect);
                }

                if (faceParticles != null && !faceParticles.activeSelf)
                {
                    faceParticles.SetActive(true);
                }
                
                PlayEffects(true);

                // The line stays enabled between ticks and shows the last path until EndFire.
                gunLine.enabled = true;

                Shoot();

                if (IsSparingLauncher && DecreaseEnergySpeed > 0)
                {
                    Energize(-1 * DecreaseEnergySpeed);
                }
            }

            // Checked every frame, so the lights switch off once effectsDisplayTime of the
            // interval has passed, while the line and face particles stay on.
            if (timer >= timeBetweenBullets * effectsDisplayTime)
            {
                PlayEffects(false);
            }
        }
    }
}
