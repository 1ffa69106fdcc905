/*
 * A pipe trap whose flame damages the player in proportion to its particle emission, which the
 * player throttles by holding a valve. Touching starts the Gate coroutine, which closes the valve
 * and drains emission to zero. Releasing runs it in reverse, back to the rate captured in Start.
 * Each touch stops the previous Gate before starting a new one, and the new animation starts from
 * the current emission and angle. The global speed event shortens how long the valve takes to
 * move, and Damage reads the live emission on every tick.
 */
using System.Collections;
using UnityEngine;

namespace Traps
{
    public class BurningPipe : PushTrap
    {
        private const float MIN_VALVE_TIME = 0.15f;
        private const float MAX_VALVE_TIME = 0.3f;
        private const float DAMAGE_TICK = 0.1f;
        public ParticleSystem fire;
        public Transform valve;
        private bool isShuttingDown;
        /// <summary>
        /// Seconds a full valve swing takes. It starts at the shortest value and is recomputed by
        /// OnIncreaseSpeed.
        /// </summary>
        private float timeToShutdown;
        /// <summary>
        /// Emission rate the particle system has in Start. It is both the reopen target in Gate and
        /// the denominator of the damage fraction.
        /// </summary>
        private float maxRate;
        private Coroutine coroutine;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.BURNING_PIPE_CHANCE;
            radius = TrapSettings.BURNING_PIPE_RADIUS;
            damage = TrapSettings.BURNING_PIPE_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            timeToShutdown = MIN_VALVE_TIME;
            maxRate = fire.emissionRate;
            GameEvents.IncreaseSpeed += OnIncreaseSpeed;
        }
        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            base.OnTouchStart(t, touchId, fingerId);
            // isShuttingDown blocks a second close while one is already running or held.
            if (!isInteractable || isShuttingDown)
                return;
            if (coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(Gate(true));
            isShuttingDown = true;
        }
        public override void OnTouchEnd(int touchId, int fingerId)
        {
            base.OnTouchEnd(touchId, fingerId);
            if (isInteractable)
                return;
            if (coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(Gate(false));
            isShuttingDown = false;
        }
        private IEnumerator Gate(bool shutdown)
        {
            // t grows by deltaTime / timeToShutdown, so a swing takes about timeToShutdown
            // seconds. The loop runs to 1.1, but Mathf.Lerp clamps t to 1, so the last frames just
            // hold the end values. Starting from the current values lets a reversal mid-swing
            // continue smoothly.
            float t = 0f;
            float fireFrom = fire.emissionRate;
            float valveFrom = valve.localRotation.eulerAngles.z;
            float fireTo;
            float valveTo;
            if (shutdown)
            {
                fireTo = 0f;
                valveTo = 125f;
            }
            else
            {
                fireTo = maxRate;
                valveTo = 0f;
            }
            while (t < 1.1f)
            {
                t += Time.deltaTime / timeToShutdown;
                fire.emissionRate = Mathf.Lerp(fireFrom, fireTo, t);
                valve.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(valveFrom, valveTo, t));
                yield return new WaitForEndOfFrame();
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
        }
        private void OnIncreaseSpeed(float speed)
        {
            // Maps speed 10..25 onto 0..1. Mathf.Lerp clamps, so speeds outside that range give
            // the end times. Example: speed 17.5 gives 0.5 and a 0.225 s swing.
            float percent = (speed - 10f) / (25f - 10f);
            timeToShutdown = Mathf.Lerp(MAX_VALVE_TIME, MIN_VALVE_TIME, percent);
        }
        public override IEnumerator Damage()
        {
            while (enabled)
            {
                // Each 0.1 s tick deals a tenth of damage, scaled by the open fraction. With
                // damage 10 and emission at half of maxRate, a tick deals 0.5, so 5 per second. A
                // closed valve yields 0 and skips the call.
                float dmg = damage * fire.emissionRate / maxRate * DAMAGE_TICK;
                if (dmg > 0f)
                    Player.Instance.TakeDamage(damageType, dmg, ref defused);
                yield return new WaitForSeconds(DAMAGE_TICK);
            }
        }
        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            fire.GetComponent<Collider>().enabled = false;
        }
        protected override void OnStart()
        {
            enabled = true;
            fire.Play();
            GetComponent<Collider>().enabled = true;
            fire.GetComponent<Collider>().enabled = true;
        }
        protected override void OnStop()
        {
            enabled = false;
            fire.Pause();
        }
    }
}
