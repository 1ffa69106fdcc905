/*
 * A spinning saw that slides up and down along local y between -10 and 10, reversing at each end.
 * Its travel speed follows the global speed event. Update spins the saw unless OnStop has paused
 * it, and the sliding also halts while the base's isStopped is set.
 */
using UnityEngine;

namespace Traps
{
    public class MovingSaw : PushTrap
    {
        private const float MOVE_SPEED = 5f;
        private const float ROTATE_SPEED = 600f;
        private const float MOVEMENT_TRASHHOLD = 10f;
        public Transform saw;
        private int dir;
        private float moveSpeed;
        private bool isPaused;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.MOVING_SAW_CHANCE;
            radius = TrapSettings.MOVING_SAW_RADIUS;
            damage = TrapSettings.MOVING_SAW_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            dir = Random.Range(0, 2) == 0 ? 1 : -1;
            moveSpeed = MOVE_SPEED;
            // The saw starts at a random height inside the travel range, in a random direction.
            saw.localPosition = new Vector3(saw.localPosition.x, Random.Range(-MOVEMENT_TRASHHOLD, MOVEMENT_TRASHHOLD));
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
            if (isPaused) return;
            saw.Rotate(Vector3.forward, ROTATE_SPEED * Time.deltaTime, Space.Self);
            // Past this point the saw only slides. A stopped saw that is not paused keeps
            // spinning.
            if (isStopped) return;
            Vector3 move = Vector3.up * dir * moveSpeed * Time.deltaTime;
            saw.localPosition += move;
            // Leaving the range flips direction and undoes this frame's step, so y stays within
            // ±10.
            if (Mathf.Abs(saw.localPosition.y) > MOVEMENT_TRASHHOLD)
            {
                dir = dir * -1;
                saw.localPosition -= move;
            }
        }
        /// <summary>
        /// Travel speed becomes the event value itself, in units per second.
        /// </summary>
        private void OnIncreaseSpeed(float speed) => moveSpeed = speed;
        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            saw.GetComponent<Collider>().enabled = false;
        }
        protected override void OnStart()
        {
            enabled = true;
            isPaused = false;
            GetComponent<Collider>().enabled = true;
            saw.GetComponent<Collider>().enabled = true;
        }
        protected override void OnStop()
        {
            enabled = false;
            isPaused = true;
        }
    }
}
