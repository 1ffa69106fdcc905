/*
 * A sliding hatch whose flame length, emission and sound volume follow how far the player drags
 * the slider from the center. Start picks a side at random and parks the slider at the far end of
 * that side, so the flame starts at full strength. BehaviourInTouch moves the slider along x
 * within the chosen trashhold and rescales the fire to match. Damage deals tick damage scaled by
 * the current emission fraction.
 */
using System.Collections;
using UnityEngine;

namespace Traps
{
    public class FireHatch : SlidingUpDownTrap
    {
        private const float DAMAGE_TICK = 0.1f;
        public ParticleSystem fire;
        private Transform fireTransform;
        private float fireRate;
        /// <summary>
        /// Half-width of the slide: x at ±range means full flame, and 0 means none.
        /// </summary>
        private float range = 4f;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.FIRE_HATCH_CHANCE;
            radius = TrapSettings.FIRE_HATCH_RADIUS;
            damage = TrapSettings.FIRE_HATCH_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            fireTransform = fire.transform;
            fireRate = fire.emissionRate;
            int rnd = Random.Range(0, 2);
            if (rnd == 0)
            {
                trashhold = new Trashhold(0f, range);
                sliding.localPosition = new Vector3(range, 0f);
            }
            else
            {
                trashhold = new Trashhold(-range, 0f);
                sliding.localPosition = new Vector3(-range, 0f);
            }
        }
        protected override void BehaviourInTouch(Transform t, Touch touch)
        {
            Vector3 lPos = t.localPosition;
            // Scales the touch movement to this frame's duration. A zero touch deltaTime gives NaN
            // or infinity, which falls back to 1.
            float k = Time.deltaTime / touch.deltaTime;
            k = float.IsNaN(k) || float.IsInfinity(k) ? 1f : k;
            float touchDeltaX = touch.deltaPosition.x * k;
            // A swipe of sensitivity pixels moves the slider the full trashhold length.
            float deltaX = touchDeltaX * trashhold.Length / sensitivity;
            float x = Mathf.Clamp(lPos.x + deltaX, trashhold.min, trashhold.max);
            // The slide sound starts only when this step moves more than 0.1 units and the sound
            // is not already playing.
            if (!audios[1].isPlaying)
                if (Mathf.Abs(t.localPosition.x - x) > DAMAGE_TICK)
                    audios[1].Play();
            lPos.x = x;
            t.localPosition = lPos;
            // The flame fraction is |x| / range. At x = -2 the flame has half length, half
            // emission and half volume.
            fireTransform.localScale = new Vector3(Mathf.Abs(x) / range, 1f, 1f);
            fire.emissionRate = Mathf.Abs(x) / range * fireRate;
            audios[0].volume = Mathf.Lerp(0f, 1f, fire.emissionRate / fireRate);
        }
        public override IEnumerator Damage()
        {
            while (enabled)
            {
                // Zero emission gives zero damage, so the player call is skipped while the slider
                // sits at the center.
                float dmg = damage * DAMAGE_TICK * fire.emissionRate / fireRate;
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
