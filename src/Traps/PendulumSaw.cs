/*
 * A saw that swings as a pendulum around this trap's position. It moves fastest low in its arc and
 * turns back when it rises above local y 5. Start picks a random direction and starting angle.
 * Update advances the swing each frame and plays a swish sound inside an angle window that depends
 * on the direction.
 */
using UnityEngine;

namespace Traps
{
    public class PendulumSaw : PushTrap
    {
        private const float ROTATE_SPEED = 30f;
        private const float STOP_RANGE = 0.2f;
        public Transform saw;
        private int dir;
        private float rotateSpeed;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.PENDULUM_SAW_CHANCE;
            radius = TrapSettings.PENDULUM_SAW_RADIUS;
            damage = TrapSettings.PENDULUM_SAW_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            // (-1)^0 or (-1)^1, so dir is 1 or -1.
            dir = (int)Mathf.Pow(-1, Random.Range(0, 2));
            rotateSpeed = ROTATE_SPEED;
            // The integer Random.Range gives a start of 0 to 89 degrees.
            saw.RotateAround(transform.position, Vector3.forward, Random.Range(0, 90));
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
            if (isStopped) return;
            // The step grows as the saw descends. With rotateSpeed 30, dt about 0.0167 and y = -5,
            // the step is 30 × 0.0167 × 10 + 0.1, about 5.1 degrees. The constant 0.1 keeps the
            // saw moving near the top, where 5 - y approaches 0.
            float dif = (rotateSpeed * Time.deltaTime) * (-saw.localPosition.y + 5f) + (STOP_RANGE / 2f);
            saw.RotateAround(transform.position, Vector3.forward * dir, dif);
            // Above y 5 the swing reverses, and the saw is rotated back by the same step in the
            // new direction.
            if (saw.localPosition.y > 5f)
            {
                dir = dir * -1;
                saw.RotateAround(transform.position, Vector3.forward * dir, dif);
            }
            // The swish plays while the z angle is between 325 and 345 for dir 1, or between 15
            // and 35 for dir -1, unless it is already playing.
            if (dir == 1)
            {
                if (saw.localRotation.eulerAngles.z > 325f)
                    if (saw.localRotation.eulerAngles.z < 345f && !audios[0].isPlaying)
                        audios[0].Play();
            }
            else
            {
                if (saw.localRotation.eulerAngles.z > 15f)
                    if (saw.localRotation.eulerAngles.z < 35f && !audios[0].isPlaying)
                        audios[0].Play();
            }
        }
        /// <summary>
        /// Speed adds linearly to the base rate: speed 10 gives 50.
        /// </summary>
        private void OnIncreaseSpeed(float speed) => rotateSpeed = ROTATE_SPEED + speed * 2f;
        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            saw.GetComponent<Collider>().enabled = false;
        }
        protected override void OnStart()
        {
            enabled = true;
            isStopped = false;
            GetComponent<Collider>().enabled = true;
            saw.GetComponent<Collider>().enabled = true;
        }
        protected override void OnStop()
        {
            enabled = false;
            isStopped = true;
        }
    }
}
