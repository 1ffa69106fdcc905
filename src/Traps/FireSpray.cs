/*
 * A rotating head of two to four fire jets that deals constant damage while enabled; the player
 * can switch single jets off and on. count chooses one of three settings tiers in Awake and sets
 * how many children of origin Start collects as jets. Update spins origin unless paused, at a
 * speed set by the global speed event. Each tap toggles the next jet in turn, cycling through the
 * jets by index.
 */
using System.Collections;
using UnityEngine;

namespace Traps
{
    public class FireSpray : PushTrap
    {
        private const float ROTATE_SPEED = 20f;
        private const float DAMAGE_TICK = 0.1f;
        /// <summary>
        /// Number of jets. It selects the settings tier and must not exceed origin's child count,
        /// since Start reads that many children.
        /// </summary>
        [Range(2, 4)]
        public int count;
        public Transform origin;
        private Collider[] colliders;
        private ParticleSystem[] particles;
        private ParticleCollision[] partsColls;
        /// <summary>
        /// Index of the jet the next tap toggles. It wraps to 0 after the last jet.
        /// </summary>
        private int id;
        private bool isPause;
        private float rotateSpeed;
        public override void Awake()
        {
            base.Awake();
            // A count outside 2..4 matches no case, so chance, radius and damage are not assigned
            // here.
            switch (count)
            {
                case 2:
                    chance = TrapSettings.FIRE_SPRAY_1_CHANCE;
                    radius = TrapSettings.FIRE_SPRAY_1_RADIUS;
                    damage = TrapSettings.FIRE_SPRAY_1_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 3:
                    chance = TrapSettings.FIRE_SPRAY_2_CHANCE;
                    radius = TrapSettings.FIRE_SPRAY_2_RADIUS;
                    damage = TrapSettings.FIRE_SPRAY_2_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 4:
                    chance = TrapSettings.FIRE_SPRAY_3_CHANCE;
                    radius = TrapSettings.FIRE_SPRAY_3_RADIUS;
                    damage = TrapSettings.FIRE_SPRAY_3_DAMAGE * LevelInfo.damageMultiplier;
                    break;
            }
        }
        protected override void Start()
        {
            base.Start();
            rotateSpeed = ROTATE_SPEED;
            particles = new ParticleSystem[count];
            colliders = new Collider[count];
            partsColls = new ParticleCollision[count];
            for (int i = 0; i < count; i++)
            {
                Transform t = origin.GetChild(i);
                particles[i] = t.GetComponent<ParticleSystem>();
                colliders[i] = t.GetComponent<Collider>();
                partsColls[i] = t.GetComponent<ParticleCollision>();
            }
            GameEvents.IncreaseSpeed += OnIncreaseSpeed;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
        }
        protected override void Update()
        {
            base.Update();
            if (isPause)
                return;
            // Rotates about local forward at rotateSpeed degrees per second, which is 20 until the
            // speed event fires.
            origin.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
        }
        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            base.OnTouchStart(t, touchId, fingerId);
            if (!isInteractable)
                return;
            // Emission, collider and particle collision are flipped together, so a jet is either
            // fully on or fully off. Example with count 3: taps toggle jets 0, 1, 2, then 0 again,
            // which turns jet 0 back on.
            particles[id].enableEmission = !particles[id].enableEmission;
            colliders[id].enabled = !colliders[id].enabled;
            partsColls[id].enabled = !partsColls[id].enabled;
            id++;
            if (id == count)
                id = 0;
        }
        /// <summary>
        /// Multiplies the base rate by speed: speed 10 gives 200 degrees per second.
        /// </summary>
        private void OnIncreaseSpeed(float speed) => rotateSpeed = ROTATE_SPEED * speed;
        public override IEnumerator Damage()
        {
            while (enabled)
            {
                // Damage does not depend on how many jets are lit: each 0.1 s tick deals a tenth
                // of damage.
                float dmg = damage * DAMAGE_TICK;
                if (dmg > 0f)
                    Player.Instance.TakeDamage(damageType, dmg, ref defused);
                yield return new WaitForSeconds(DAMAGE_TICK);
            }
        }
        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            foreach (var c in colliders)
                c.enabled = false;
        }
        protected override void OnStart()
        {
            enabled = true;
            GetComponent<Collider>().enabled = true;
            for (int i = 0; i < count; i++)
            {
                particles[i].Play();
                // Colliders are re-enabled here, but emission states left by earlier taps are not
                // changed.
                colliders[i].enabled = true;
            }
            isPause = false;
        }
        protected override void OnStop()
        {
            enabled = false;
            for (int i = 0; i < count; i++)
            {
                particles[i].Pause();
            }
            isPause = true;
        }
    }
}
