/*
 * Wall of fire that the player puts out by tilting a water spray. Dragging rotates the sliding
 * part between 0 and 45 degrees; water emission grows with the tilt and drains the fire's emission
 * rate. Damage every 0.1 seconds scales with the fire's remaining share of its starting emission.
 * Releasing the touch locks interaction and rotates the part back to trashhold.min.
 * GameEvents.IncreaseSpeed shortens timeToExtinction from 0.7 toward 0.35.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Traps
{
    public class WallOfFire : SlidingUpDownTrap
    {

        const float DAMAGE_TICK = 0.1f;
        const float MAX_TIME = 0.7f;
        const float MIN_TIME = 0.35f;

        public ParticleSystem water;
        public ParticleSystem fire;
        public Transform waterOrigin;
        private float maxWaterRate;
        private float maxFireRate;
        /// <summary>
        /// Divides the per-frame drain, so smaller values put the fire out faster.
        /// </summary>
        public float timeToExtinction;

        public override void Awake()
        {
            base.Awake();

            chance = TrapSettings.WALL_OF_FIRE_CHANCE;
            radius = TrapSettings.WALL_OF_FIRE_RADIUS;
            damage = TrapSettings.WALL_OF_FIRE_DAMAGE * LevelInfo.damageMultiplier;
        }

        protected override void Start()
        {
            base.Start();

            trashhold = new Trashhold(0, 45);

            // The emission rates set in the Inspector are captured as maxima before Update starts
            // changing them.
            maxWaterRate = water.emissionRate;
            maxFireRate = fire.emissionRate;

            timeToExtinction = MAX_TIME;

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

            var totalAngle = Mathf.DeltaAngle(trashhold.min, trashhold.max);
            // At 45 degrees currentAngle is 0 and Lerp gives full water; at 0 degrees it is 45,
            // giving 45 / 45 = 1 and no water.
            var currentAngle = Mathf.DeltaAngle(sliding.localRotation.eulerAngles.z, trashhold.max);

            water.emissionRate = Mathf.Round( Mathf.Lerp(maxWaterRate, 0, currentAngle / totalAngle) );
            water.transform.position = waterOrigin.position;

            // Draining stops once the rate reaches 0 or below; nothing here refills the fire.
            if (fire.emissionRate > 0)
                fire.emissionRate -= water.emissionRate * Time.deltaTime / timeToExtinction;

            // Both volumes track their emission rate as a share of its maximum.
            audios[0].volume = Mathf.Lerp(0, 1, fire.emissionRate / maxFireRate);
            audios[1].volume = Mathf.Lerp(0, 1, water.emissionRate / maxWaterRate);
        }

        protected override void BehaviourInTouch(Transform sliding, Touch touch)
        {
            var euler = sliding.localRotation.eulerAngles;

            // Scales the finger's movement to this frame's length. A zero touch.deltaTime yields
            // NaN or infinity, which falls back to 1.
            var coeff = Time.deltaTime / touch.deltaTime;
            if ( float.IsNaN(coeff) || float.IsInfinity(coeff) )
                coeff = 1;

            var deltaY = touch.deltaPosition.y * coeff;
            // The rotation is subtracted below, so dragging upward lowers the z angle.
            var rotation = deltaY * trashhold.Length / sensitivity * 2;
            // The clamp keeps the angle within the same 0 to 45 range as trashhold.
            var angle = Mathf.Clamp(euler.z - rotation, 0, 45);
            if (!audios[2].isPlaying)
            {
                // The drag sound plays only when the angle actually moves by more than half a
                // degree.
                if (Mathf.Abs(sliding.localRotation.eulerAngles.z - angle) > 0.5f)
                    audios[2].Play();
            }
            sliding.localRotation = Quaternion.Euler(0, 0, angle);
        }

        public override void OnTouchEnd(int touchId, int fingerId)
        {
            if (this.touchId == -1 || !isInteractable)
                return;

            // If another finger ends with a lower touch index, this trap's stored index shifts
            // down by one to track the shrinking touch list.
            if (this.fingerId == fingerId)
            {
                isInteractable = false;
                this.touchId = -1;
                this.fingerId = -1;
                StartCoroutine(Return(sliding));

                if (!audios[2].isPlaying)
                    audios[2].Play();
            }
            else if (this.touchId > touchId)
                this.touchId--;
        }

        protected override IEnumerator Return(Transform sliding)
        {
            float t = 0;
            var from = sliding.localRotation.eulerAngles.z;
            var to = trashhold.min;
            // Lerp clamps t, so the last frame lands exactly on trashhold.min; isInteractable is
            // not restored here.
            while (t < 1.1f)
            {
                t += Time.deltaTime * MOVE_SPEED;
                sliding.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(from, to, t));
                yield return new WaitForEndOfFrame();
            }
        }

        public override IEnumerator Damage()
        {
            while (enabled)
            {
                // With damage 40, multiplier 1 and the fire at half rate: 40 * 0.5 * 0.1 = 2 per
                // tick.
                var dmg = damage * (fire.emissionRate / maxFireRate) * DAMAGE_TICK;
                if (dmg > 0)
                    Player.Instance.TakeDamage(damageType, dmg, ref defused);

                yield return new WaitForSeconds(DAMAGE_TICK);
            }
        }

        private void OnIncreaseSpeed(float speed)
        {
            // Speed 10 gives 0.7, 25 gives 0.35 and 17.5 gives 0.525; Lerp clamps speeds outside
            // that range.
            var t = (speed - 10) / (25 - 10);
            timeToExtinction = Mathf.Lerp(MAX_TIME, MIN_TIME, t);
        }

        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            // Also turns off the fire object's own collider.
            fire.GetComponent<Collider>().enabled = false;
        }


        protected override void OnStart()
        {
            this.enabled = true;
            GetComponent<Collider>().enabled = true;
            fire.GetComponent<Collider>().enabled = true;
            water.Play();
            fire.Play();
        }

        protected override void OnStop()
        {
            // While the component is disabled Update stops, so draining and volume changes pause
            // along with the particles.
            this.enabled = false;
            water.Pause();
            fire.Pause();
        }
    }
}
