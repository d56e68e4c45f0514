/*
 * Runs a monster's life cycle: Start reads health, lives and speed from a MonsterCharacterContext,
 * and each Update turns the monster toward the player and walks at them, unless a
 * FindingPathFromRouteNodes component handles movement. While the player is inside the monster's
 * trigger it deals contact damage on a timer, and after a PlayerReliveMessage it backs away from
 * the player for a limited time. Damage goes through TakeDamage, which spends health and then
 * lives, updates MonsterHealthBar and calls Die; Die queues a MonsterDeathMessage, drops items and
 * hands the body to MonsterEffectsManager. Movement stays locked while spawn effects run, until
 * MonsterEffectsManager calls OnEndSpawn.
 */
using UnityEngine;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Players.Messages;
using GameFramework.Helper.Utils;
using GameFramework.Messaging;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Messages;
using GaldaRix.GameStructure.Players.Components;

namespace GaldaRix.GameStructure.Monsters.Components
{
    [RequireComponent (typeof (MonsterShooting))]
    [RequireComponent (typeof (MonsterEffectsManager))]
    [RequireComponent (typeof (Rigidbody))]
    public class MonsterController : MonoBehaviour
    {
        #region Data
        /// <summary>
        /// Set only on monsters that follow route nodes. When it is present, Start skips the
        /// faux-gravity setup and Update leaves turning and walking to that component.
        /// </summary>
        private FindingPathFromRouteNodes flyingScript;
        private MonsterEffectsManager monsterEffects;

        /// <summary>
        /// True from InitEffects until OnEndSpawn. While it is set, TakeDamage ignores hits and
        /// contact attacks are skipped.
        /// </summary>
        private bool isSpawning;
        #endregion

        #region Settings

        [Tooltip ("当与玩家接触（碰撞）时对玩家伤害的频率（两次伤害之间的时间间隔），必须大于零")]
        public float DamageInterval = 1f;

        [Tooltip ("每次伤害的值")]
        public float DamageAmount = .5f;

        #endregion

        #region Comps


        private Transform player;
        private Rigidbody rb;
        private bool fauxGravity;
        /// <summary>
        /// playerInRange is set by the Player trigger and makes MoveToPlayer stop approaching.
        /// attackTimer starts at float.MaxValue so the first Update after contact deals damage at
        /// once.
        /// </summary>
        private bool playerInRange; float attackTimer = float.MaxValue;

        /// <summary>
        /// These fields run the back-off phase. HandlePlayerRelive starts it, and it ends on
        /// timeout, on touching a Building trigger, or once the player is out of backOffDistance.
        /// </summary>
        private bool isCurrentPlayerRelive;
        private float playerReliveTimer;
        /// <summary>
        /// These are fallback values only; Start replaces them with the GaldaRixSettings values.
        /// </summary>
        private float backOffDistance = 3f;
        private float backOffSpeed = 5f;
        private float backOffDiminishingFactor = 0.05f;
        private float backOffMinimumSpeed = 2f;
        /// <summary>
        /// Lowered by backOffDiminishingFactor on each back-off frame, but not below
        /// backOffMinimumSpeed. For example, 5 falls to 2 after 60 frames at 0.05.
        /// HandlePlayerRelive resets it to backOffSpeed.
        /// </summary>
        private float currentBackOffSpeed = 5f;
        private float backOffMaxDuration = 2.5f;

        #endregion

        #region Properties

        public MonsterCharacterContext Context { get; protected set; }
        public bool IsMonsterMovable { get; protected set; }
        public bool IsMonsterDead { get; protected set; }
        /// <summary>
        /// Counts the current life's health plus every full life still left, over the total of all
        /// lives. With DefaultHealth 10, DefaultLives 3, Lives 2 and Health 4, the result is (4 +
        /// 10) / 30 ≈ 0.47.
        /// </summary>
        public float HealthPercentage {
            get {
                return Lives > 0 ? (Health + DefaultHealth * (Lives - 1)) / (DefaultHealth * DefaultLives) : 0f;
            }
        }
        public float DefaultHealth { get; protected set; }
        public float Health { get; protected set; }
        public int DefaultLives { get; protected set; }
        public int Lives { get; protected set; }
        public float DefaultMovingSpeed { get; protected set; }
        public float MovingSpeed { get; protected set; }
        #endregion

        #region Main

        protected virtual void Awake ()
        {
            fauxGravity = FauxGravityAttractor.IsActive;
            rb = GetComponent<Rigidbody>();
        }

        protected virtual void Start()
        {

            flyingScript = GetComponent<FindingPathFromRouteNodes>();
            // Monsters that follow route nodes are not registered as faux-gravity bodies; only
            // walkers are pulled to the sphere.
            if (fauxGravity && flyingScript == null)
                FauxGravityAttractor.SetAsFauxGravityBody(this.gameObject, rb, bodyFreezeRotation: true);
            Context = GetComponent<MonsterCharacterContext>();
            // Falls back to a child object, so the context may live on the model rather than on
            // the root.
            if (Context == null)
                Context = GetComponentInChildren<MonsterCharacterContext>();
            IsMonsterMovable = true;
            IsMonsterDead = false;
            if (Context != null) {
                // health & speed
                float defaultSpeed = Context.MovingSpeed;
                MovingSpeed = defaultSpeed;
                DefaultMovingSpeed = defaultSpeed;
                float defaultHealth = Context.Health;
                Health = defaultHealth;
                DefaultHealth = defaultHealth;
                // lives
                DefaultLives = Lives = Context.Lives;
            }
            else
            {
                // Without a context there are no stats, so the monster removes itself. Other
                // methods still check Context for null.
                Debug.LogError("Monster Context not found.");
                Destroy(gameObject);
                return;
            }

            // check default values
            if (DamageInterval <= 0)
                DamageInterval = 1f;
            // DefaultHealth and DefaultLives are raised to at least 1 so that HealthPercentage and
            // the health-bar ratio in TakeDamage never divide by zero.
            if (DefaultHealth <= 0)
                DefaultHealth = 1f;
            if (DefaultLives <= 1)
                DefaultLives = 1;

            // monsterEffects must be assigned before InitEffects, which decides from it whether a
            // spawn phase runs.
            monsterEffects = GetComponent<MonsterEffectsManager> ();
            InitEffects ();
            // FindPlayer is only called here, so if no Player-tagged object exists at Start,
            // player stays null and the monster neither turns nor moves.
            FindPlayer();
            // For respawned Player
            GameManager.SafeAddListener<PlayerReliveMessage>(HandlePlayerRelive);
            // setup player back off behaviour
            GaldaRixSettings settings = GaldaRixSettings.Instance;
            // The project-wide settings override the field defaults for the relive back-off.
            backOffDistance = settings.monsterThrusterDistance;
            backOffSpeed = settings.monsterThrusterSpeed;
            backOffDiminishingFactor = settings.monsterThrusterDiminishingFactor;
            backOffMinimumSpeed = settings.monsterThrusterMinimumSpeed;
            backOffMaxDuration = settings.monsterThrusterMaxDuration;
        }

        private void OnDestroy()
        {
            // Removes the listener added in Start, so the message system drops its reference to
            // this destroyed monster.
            GameManager.SafeRemoveListener<PlayerReliveMessage>(HandlePlayerRelive);
        }
        /* ---------------------------------------------------------
         * MessageListener
         * --------------------------------------------------------- */
        // Relive Back Off
        private bool HandlePlayerRelive(BaseMessage message) {
            // Restarts the back-off at full speed with a fresh timer; Update drives it from here.
            currentBackOffSpeed = backOffSpeed;
            isCurrentPlayerRelive = true;
            playerReliveTimer = 0f;
            return true;
        }

        private void FindPlayer() {
            if (player != null)
                return;
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null) {
                // Uses the tagged object's parent when there is one, so a tagged child collider
                // resolves to the player's root transform for aiming and distance checks.
                player = playerObj.transform.parent ?? playerObj.transform;
            }
        }

        protected virtual void InitEffects() {
            if (monsterEffects != null && monsterEffects.enabled) {
                // Movement is locked and damage is ignored until the effects manager reports that
                // the spawn effect has ended.
                IsMonsterMovable = false;
                isSpawning = true;
                monsterEffects.OnSpawn();
            } else {
                IsMonsterMovable = true;
                isSpawning = false;
            }
        }

        /// <summary>
        /// Called from MonsterEffectsManager.OnEndSpawn; this ends the lock set in InitEffects.
        /// </summary>
        public void OnEndSpawn() {
            IsMonsterMovable = true;
            isSpawning = false;
        }

        public virtual void TakeDamage(float amount) {
            // Hits during spawning or after death are ignored, so they do not even play the hurt
            // effect.
            if (IsMonsterDead || isSpawning || Context == null) return;

            if (monsterEffects != null) {
                monsterEffects.OnHurt();
            }
            // Any damage beyond the current life is discarded. With Health 2, DefaultHealth 10 and
            // Lives 3, a hit of 5 leaves Lives 2 and Health 10.
            Health -= amount;
            if (Health <= 0) {
                Lives--;
                if (Lives > 0)
                    Health = DefaultHealth;
                else
                    Die();
            }

            // update the health bar
            if (MonsterHealthBar.Instance != null) {
                // Only monsters with several lives show a fill; a single-life monster sends lives
                // 0, which empties the bar and hides its background.
                if (DefaultLives > 1)
                    MonsterHealthBar.Instance.SetHealth(Lives, Health / DefaultHealth);
                else
                    MonsterHealthBar.Instance.SetHealth(0, 0f);
            }
        }

        public virtual void Die() {
            // The message is built from the context's type, coins and score before the state is
            // cleared.
            GameManager.SafeQueueMessage(new MonsterDeathMessage(Context.MonsterType, Context.Coins, Context.Score));
            IsMonsterMovable = false;
            IsMonsterDead = true;
            Health = 0f;
            Lives = 0;

            // The Die trigger is set after IsMonsterDead, which is why SetDeath does not check
            // that flag. Items drop from the position before the body sinks.
            SetDeath();
            DropItems();
            // faded
            Sink();
        }

        protected virtual void Sink() {
            // Turning off every collider stops further triggers and hits. Making the body
            // kinematic stops physics from moving the corpse.
            Collider[] colliders = GetComponentsInChildren<Collider>();

            foreach (Collider col in colliders)
                col.enabled = false;

            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
                rb.isKinematic = true;

            // Death effects
            if (monsterEffects != null && monsterEffects.enabled) {
                monsterEffects.OnDeath();
            } else {
                // Without effects nothing else would remove the body, so it is destroyed after 0.1
                // s.
                Destroy(gameObject, 0.1f);
            }

        }

        protected virtual void DropItems() {
            if (Context == null)
                return;
            // A single index runs across all entries, so each item gets the next slot in the ring
            // instead of overlapping the previous one.
            int drop_index = 0;
            foreach (MonsterCharacterContext.DropsEntry entry in Context.Drops) {
                // LuckyValue raises every entry's chance. A Rate of 0.3 with a luck of 0.1 drops
                // the item when Random.value is at most 0.4. Each entry drops at most one item.
                float rate = entry.Rate + PlayerController.Instance.LuckyValue;
                if (entry.Prefab != null && rate >= UnityEngine.Random.value)
                    drop_index = Drop(entry.Prefab, 1, drop_index);
            }
        }

        private int Drop (GameObject prefab, int count, int start = 0)
        {

            Vector3 rotation = transform.rotation.eulerAngles;
            Vector3 position = transform.position;
            // Items are placed in rings of six, 60° apart. The first ring sits 0.75 units out
            // along the facing, and each further ring is 0.5 units farther. For example, index 6
            // starts a second ring at 1.25.
            int each_circle = 6;
            int angle = 360 / each_circle;
            float height = 0.25f;

            // Replays the ring steps of the slots already used, so that height matches the ring
            // that start falls in.
            for (int i = 0; i < start; i++) {
                if (i % each_circle == 0)
                        height += 0.5f;
            }

            

            int j = start;
            for (; j < count + start; j++)
            {
                int i = j % each_circle;
                if (i == 0)
                    height += 0.5f;
                // Only the yaw changes. Pitch and roll come from the monster, so the ring lies in
                // the monster's own plane.
                rotation.y = i * angle;
                GameObject drop = Instantiate(prefab);
                drop.transform.position = position;
                drop.transform.rotation = Quaternion.Euler(rotation);
                // Here height is the distance out from the monster along the item's rotated
                // forward, not a vertical offset.
                drop.transform.position += drop.transform.forward * height;
                FauxGravityAttractor.SetAsFauxGravityBody(drop);
            }
            // Returns the next free slot index for the following call.
            return j;
        }

        public MonsterRagedBulletLauncher CreateRagedLauncher(DefaultBulletLauncherData data)
        {
            if (Context == null || Context.RagedLaunchPoints == null || Context.RagedLaunchPoints.Length == 0)
                return null;

            // Builds one player-targeting launcher on each raged launch point and groups them in
            // one MonsterRagedBulletLauncher.
            MonsterRagedBulletLauncher launcher = new MonsterRagedBulletLauncher();
            foreach (Transform t in Context.RagedLaunchPoints) {
                GameObject g = new GameObject("Launcher");
                DefaultBulletLauncher dbl = g.AddComponent<DefaultBulletLauncher>();
                dbl.DamageTarget = DamageTargetType.Player;
                dbl.SetLauncherData(data);
                dbl.Setup(t);
                launcher.Launchers.Add(dbl);
            }
            return launcher;
        }
        public DefaultBulletLauncher CreateBulletLauncher (DefaultBulletLauncherData data, MonsterLaunchPointType launchPointType)
        {
            if (Context == null)
                return null;
            Transform launchPoint = null;
            // Special and any other type get no launch point here, so this overload logs a warning
            // and returns null for them.
            switch (launchPointType) {
                case MonsterLaunchPointType.Default:
                    launchPoint = Context.DefaultLaunchPoint;
                    break;
                case MonsterLaunchPointType.Barrage:
                    launchPoint = Context.BarrageLaunchPoint;
                    break;
                case MonsterLaunchPointType.Raged:
                    launchPoint = Context.RagedLaunchPoint;
                    break;
                default:
                    break;
            }
            if (launchPoint == null) {
                Debug.LogWarningFormat("Can't found launcher point for {0}", launchPointType);
                return null;
            }
                

            GameObject g = new GameObject("Launcher");
            DefaultBulletLauncher launcher = g.AddComponent<DefaultBulletLauncher>();
            launcher.DamageTarget = DamageTargetType.Player;
            launcher.SetLauncherData (data);
            if (launchPointType == MonsterLaunchPointType.Barrage) {
                // Barrage bullets spawn 10% beyond the model radius; a radius of 2 gives an offset
                // of 2.2.
                launcher.BulletSpawnOffset = Context.ModelRadius * 1.1f;
            }
            launcher.Setup (launchPoint);
            return launcher;
        }
        /// <summary>
        /// Copies a configured launcher instead of building one from data, and unlike the other
        /// overload it also accepts Special.
        /// </summary>
        public DefaultBulletLauncher CreateBulletLauncher(DefaultBulletLauncher original, MonsterLaunchPointType launchPointType) {
            if (Context == null)
                return null;
            Transform launchPoint = null;
            switch (launchPointType) {
                case MonsterLaunchPointType.Special:
                    launchPoint = Context.SpecialLaunchPoint;
                    break;
                case MonsterLaunchPointType.Default:
                    launchPoint = Context.DefaultLaunchPoint;
                    break;
                case MonsterLaunchPointType.Barrage:
                    launchPoint = Context.BarrageLaunchPoint;
                    break;
                case MonsterLaunchPointType.Raged:
                    launchPoint = Context.RagedLaunchPoint;
                    break;
                default:
                    break;
            }
            if (launchPoint == null) {
                Debug.LogWarningFormat("Can't found launcher point for {0}", launchPointType);
                return null;
            }


            // The clone keeps the original's settings; only the damage target, the barrage offset
            // and the launch point are set again.
            GameObject g = Instantiate(original.gameObject);
            DefaultBulletLauncher launcher = g.GetComponent<DefaultBulletLauncher>();
            launcher.DamageTarget = DamageTargetType.Player;
            if (launchPointType == MonsterLaunchPointType.Barrage) {
                launcher.BulletSpawnOffset = Context.ModelRadius * 1.1f;
            }
            launcher.Setup(launchPoint);
            return launcher;
        }
        #endregion

        public void SetMoveable(bool value)
        {
            // Once SetDying has run, movement and the walk animation are frozen.
            if (isDying)
                return;
            IsMonsterMovable = value;
            SetWalking(value); // animator walking
        }
        public virtual void SetWalking (bool value)
        {
            if (isDying)
                return;
            if (!IsMonsterDead && Context != null && Context.Animator != null)
                Context.Animator.SetBool("IsWalking", value);
        }

        public virtual void SetAnger ()
        {
            if (isDying)
                return;
            if (!IsMonsterDead && Context != null && Context.Animator != null)
                Context.Animator.SetTrigger("Anger");
        }

        /// <summary>
        /// SetMoveable runs before isDying is set, because once isDying is true SetMoveable and
        /// SetWalking return early and the walk animation would not stop.
        /// </summary>
        private bool isDying; public virtual void SetDying()
        {
            SetMoveable(false);
            isDying = true;
        }

        public virtual void SetAnimatorTrigger (string name) {
            if (Context != null && Context.Animator != null)
                Context.Animator.SetTrigger(name);
        }

        public virtual void SpeedNew(float newSpeed) {
            MovingSpeed = newSpeed;
            // The animator speed is a ratio to the default speed. For example, 6 against a default
            // of 4 plays at 1.5.
            if (!IsMonsterDead && Context != null && Context.Animator != null && DefaultMovingSpeed > 0)
                Context.Animator.SetFloat("MoveSpeed", newSpeed / DefaultMovingSpeed);
        }

        public virtual void SpeedReset() {
            MovingSpeed = DefaultMovingSpeed;
            if (Context != null && Context.Animator != null)
                Context.Animator.SetFloat("MoveSpeed", Context.AnimatorMoveSpeed);
        }

        public virtual void PlayAnimatorClip(string name) {
            if (!IsMonsterDead && Context != null && Context.Animator != null)
                Context.Animator.Play(name);
        }

        public virtual void SetDeath() {
            if (Context != null && Context.Animator != null)
                Context.Animator.SetTrigger("Die");
        }

        private void ResetAnimationSpeed() { 
            if (Context != null && Context.Animator != null)
                Context.Animator.SetFloat("MoveSpeed", Context.AnimatorMoveSpeed);
        }

        public virtual void SetRelive ()
        {
            if(Context != null && Context.Animator != null) {
                // Rebind reinitialises the animator, so the MoveSpeed value has to be applied
                // again afterwards.
                Context.Animator.Rebind();
                ResetAnimationSpeed();
            }
        }

        #region Monster Behaviours
        public void LookAtPlayer() {
            // The monster does not turn while the level is not running, the player is unknown, or
            // the monster is dead.
            if (!LevelManager.IsActive || !LevelManager.Instance.IsLevelRunning ||
                player == null || Context == null || IsMonsterDead)
                return;

            // On a flat level the monster looks straight at the player. On a sphere it needs a
            // target along the surface so that it stays upright.
            if(!fauxGravity)
                transform.LookAt(player);
            else
            {
                // find a point that is vertical (parallel to the floor) 
                Vector3 sphereCenter = FauxGravityAttractor.Instance.transform.position;
                float sphereRadius = FauxGravityAttractor.Instance.Radius;
                Vector3 endPoint = player.position;
                int step = 1000; // avoid infinite while loop
                // Each pass replaces endPoint with the midpoint of the arc from the monster to
                // endPoint, so the target slides along the great circle toward the monster. The
                // look direction then approaches the surface tangent. The step limit caps this at
                // 999 passes when 0.05 is never reached.
                while (--step > 0 && Vector3.Distance(transform.position, endPoint) > 0.05f)
                {
                    endPoint = GetCenterPoint(transform.position, endPoint, sphereCenter, sphereRadius);
                }
                // The up vector points from the sphere centre out through the monster, so the
                // monster stays upright on the surface.
                transform.LookAt(endPoint, (transform.position - sphereCenter).normalized);
            }
        }

        /// <summary>
        /// 获取一个跟from和to相比离中心点更远的点
        /// 从from到to划一个弧(符合圆的方程)，求弧的中点并且将其延长到半径的距离
        /// </summary>
        private Vector3 GetCenterPoint(Vector3 from, Vector3 to, Vector3 center, float radius)
        {
            // This is the normal of the plane through the centre, from and to, which is the plane
            // of the great circle between them.
            Vector3 vecPerpendicularFromTo = Vector3.Cross(from - center, to - center);
            Vector3 normVecPerpFromTo = vecPerpendicularFromTo.normalized;

            Vector3 vecFromTo = (from - to).normalized;
            // Lies in that plane, at right angles to the chord from to to from, and points toward
            // the midpoint of the arc.
            Vector3 cross = Vector3.Cross(normVecPerpFromTo, vecFromTo);

            // Scaling to radius puts the result on the sphere's surface above the arc midpoint.
            return cross.normalized * radius + center;
        }

        /// <summary>
        /// 向player的反方向后退。
        /// </summary>
        /// <param name="distance">当小于此距离时开始后退</param>
        /// <param name="speed">后退速度</param>
        private bool BackOffFromPlayer(float distance, float speed) {
            if (player == null)
                return false;
            if (Vector3.Distance (transform.position, player.position) < distance) {
                // A negative speed moves backwards along the monster's facing, timed as in
                // MoveToPlayer. This relies on LookAtPlayer having just turned it toward the player.
                MoveToPlayer(Mathf.Max(Time.deltaTime, Time.fixedDeltaTime), -1 * speed);
                // Clearing velocity keeps the physics engine from adding drift on top of the
                // scripted step.
                rb.velocity = Vector3.zero;
                return true;
            }
            return false;
        }

        private void MoveToPlayer (float deltaTime, float speed) {
            // Moves along the current facing, so a caller must turn the monster first; a negative
            // speed moves it backwards.
            rb.MovePosition(transform.position + transform.forward * speed * deltaTime);
        }

        public void MoveToPlayer()
        {
            // 永不靠近
            if (playerInRange)
                return;

            // don't move when the game is over 
            // or the player is dead 
            // or self is dead
            // or target target is null
            // or the monster is not movable
            if (!LevelManager.IsActive || !LevelManager.Instance.IsLevelRunning ||
                player == null || Context == null || IsMonsterDead || !IsMonsterMovable)
            {
                // When stopped for any of these reasons, the monster also drops its walking
                // animation.
                rb.velocity = Vector3.zero;
                SetWalking(false);
                return;
            }

            // Environment Buffer Event update monster speed
            float movingSpeed = MovingSpeed;
            if (EnvironmentBufferManager.IsActive) {
                EnvironmentBufferData bufferData = EnvironmentBufferManager.Instance.GetBufferData(EnvironmentBufferType.MonsterDeceleration);
                if (bufferData != null) {
                    // The buffer scales the monster's speed by a percentage. For example, with
                    // speed 4, a value of -0.3 gives 2.8.
                    movingSpeed = movingSpeed * (1 + bufferData.MonsterSpeedAddPercent);
                }
            }
            // MovePosition takes effect at the next physics step and the last call before it
            // counts, so a frame moves by its own time, but by no less than one physics step.
            MoveToPlayer(Mathf.Max(Time.deltaTime, Time.fixedDeltaTime), movingSpeed);
            rb.velocity = Vector3.zero;
            // walking animation
            SetWalking(true);
        }

        private void OnTriggerEnter(Collider other)
        {
            // During the back-off, reaching a Building ends the phase, and this entry is not
            // counted as player contact.
            if(isCurrentPlayerRelive && other.CompareTag("Building")) {
                isCurrentPlayerRelive = false;
                playerReliveTimer = 0f;
               return;
            }
            // approach direct
            if (other.CompareTag("Player"))
            {
                // Each new contact resets the timer, so the first hit lands on the next Update.
                attackTimer = float.MaxValue;
                playerInRange = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // Leaving contact pauses the timer. Update stops adding to it, and MoveToPlayer
                // resumes the approach.
                playerInRange = false;
            }
        }

        private void Update()
        {
            // The back-off phase is checked first and takes the whole frame while it lasts.
            if(PlayerController.IsActive && isCurrentPlayerRelive) {
                playerReliveTimer += Time.deltaTime;
                if (playerReliveTimer >= backOffMaxDuration) {
                    isCurrentPlayerRelive = false;
                    playerReliveTimer = 0;
                    return;
                }
                // Route-following monsters keep their own facing. Walkers turn to the player first
                // so that the backwards move points away from them.
                if (flyingScript == null)
                    LookAtPlayer();
                // The phase ends when it is switched off in the settings, when the speed has
                // reached zero, or when the player is already beyond backOffDistance.
                if (backOffDistance <= 0 
                    || currentBackOffSpeed <= 0 
                    || !BackOffFromPlayer(backOffDistance, currentBackOffSpeed)) {
                    isCurrentPlayerRelive = false;
                    playerReliveTimer = 0;
                }
                else {
                    currentBackOffSpeed = Mathf.Max(
                        currentBackOffSpeed - backOffDiminishingFactor,
                        backOffMinimumSpeed);
                    // Returning here skips the approach and the contact attack, so the player
                    // cannot be hurt by this monster while it backs off.
                    return;
                }
            }

            // Player is not dead. The game is running. The monster is alive. that's the pre-condition.
            // The player is immune to the attack of monsters when being relived.
            if (!PlayerController.IsActive || !PlayerController.Instance.IsReady || IsMonsterDead)
                return;
            // find player in ShootingBehaviour
            if (flyingScript == null && IsMonsterMovable) {
                // LookAtPlayer must run before MoveToPlayer because the move follows the facing.
                LookAtPlayer();
                MoveToPlayer();
            }
            // Velocity is cleared every frame, so pushes from collisions never build up; motion
            // comes only from MovePosition.
            rb.velocity = Vector3.zero;


            // attack
            if (!isSpawning && playerInRange && DamageAmount > 0)
            {
                // The timer only runs while the player is in contact and spawning is over. One hit
                // lands each DamageInterval, and the timer restarts from 0 after each hit.
                attackTimer += Time.deltaTime;
                if (attackTimer >= DamageInterval)
                {
                    PlayerController.Instance.TakeDamage(DamageAmount);
                    attackTimer = 0f;
                    if (DamageInterval <= 0)
                        playerInRange = false;
                }
            }
        }

        #endregion
    }
}
