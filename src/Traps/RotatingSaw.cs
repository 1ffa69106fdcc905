/*
 * A saw that orbits this trap's position in one randomly chosen direction. Its angular step varies
 * along the orbit and grows with the global speed event. A sound plays as the saw passes a
 * 20-degree window whose center depends on the direction.
 */
using UnityEngine;

namespace Traps
{
    public class RotatingSaw : PushTrap
    {
        private const float ROTATE_SPEED = 100f;
        public Transform saw;
        private int dir;
        private float rotateSpeed;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.ROTATING_SAW_CHANCE;
            radius = TrapSettings.ROTATING_SAW_RADIUS;
            damage = TrapSettings.ROTATING_SAW_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            rotateSpeed = ROTATE_SPEED;
            dir = Random.Range(0, 2) == 0 ? 1 : -1;
            // min and max are equal, so the saw always starts rotated 270 degrees about the pivot.
            saw.RotateAround(transform.position, Vector3.forward, Random.Range(270, 270));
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
            // localRotation.z is the quaternion component, between -1 and 1, so the step ranges
            // from rotateSpeed × dt to three times that. Example: rotateSpeed 100, dt 0.02 and z =
            // 0.5 give 2 + 2 = 4 degrees.
            float dif = Mathf.Abs((saw.localRotation.z * 2f) * rotateSpeed * Time.deltaTime) + (rotateSpeed * Time.deltaTime);
            saw.RotateAround(transform.position, Vector3.forward * dir, dif);
            if (dir == 1)
            {
                // dir 1 plays the sound between 110 and 130 degrees, and dir -1 between 260 and
                // 280.
                if (saw.localRotation.eulerAngles.z > 120f - 10f)
                    if (saw.localRotation.eulerAngles.z < 120f + 10f && !audios[0].isPlaying)
                        audios[0].Play();
            }
            else
            {
                if (saw.localRotation.eulerAngles.z > 270f - 10f)
                    if (saw.localRotation.eulerAngles.z < 270f + 10f && !audios[0].isPlaying)
                        audios[0].Play();
            }
        }
        /// <summary>
        /// Speed 10 raises the base rate from 100 to 130.
        /// </summary>
        private void OnIncreaseSpeed(float speed) => rotateSpeed = ROTATE_SPEED + speed * 3f;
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
