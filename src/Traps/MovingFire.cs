/*
 * Fire trap whose flame emitters ride on fireOrigin, which spins all the time and slides up and
 * down within 11 local units of center, reversing at the edges. Awake picks chance, radius and
 * damage from TrapSettings by flame count, 2 to 4. Start picks a random direction and start height
 * and subscribes to GameEvents.IncreaseSpeed, which replaces both speeds. While enabled, Damage
 * hits the player every 0.1 seconds. OnStop pauses the emitters and freezes motion; OnStart
 * replays them and re-enables the colliders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Traps
{
    public class MovingFire : PushTrap
    {
        const float MOVE_SPEED = 5;
        const float ROTATE_SPEED = 20;
        /// <summary>
        /// Half-range of vertical travel, in fireOrigin local units.
        /// </summary>
        const float MOVEMENT_TRASHHOLD = 11;
        const float DAMAGE_TICK = 0.1f;

        public Transform fireOrigin;
        private ParticleSystem[] fires;

        private int dir;
        private float moveSpeed;
        private float rotateSpeed;

        [Range(2, 4)]
        public int count;

        private bool isPaused;

        public override void Awake()
        {
            base.Awake();

            // Counts 2, 3 and 4 map to the tier 1, 2 and 3 settings.
            switch (count)
            {
                case 2:
                    chance = TrapSettings.MOVING_FIRE_1_CHANCE;
                    radius = TrapSettings.MOVING_FIRE_1_RADIUS;
                    damage = TrapSettings.MOVING_FIRE_1_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 3:
                    chance = TrapSettings.MOVING_FIRE_2_CHANCE;
                    radius = TrapSettings.MOVING_FIRE_2_RADIUS;
                    damage = TrapSettings.MOVING_FIRE_2_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 4:
                    chance = TrapSettings.MOVING_FIRE_3_CHANCE;
                    radius = TrapSettings.MOVING_FIRE_3_RADIUS;
                    damage = TrapSettings.MOVING_FIRE_3_DAMAGE * LevelInfo.damageMultiplier;
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();

            // (-1)^0 or (-1)^1, giving a direction of 1 or -1.
            dir = (int)Mathf.Pow(-1, UnityEngine.Random.Range(0, 2));
            moveSpeed = MOVE_SPEED;
            rotateSpeed = ROTATE_SPEED;
            fireOrigin.localPosition = new Vector3(0, UnityEngine.Random.Range(-MOVEMENT_TRASHHOLD, MOVEMENT_TRASHHOLD));
            fires = fireOrigin.GetComponentsInChildren<ParticleSystem>();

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

            if (isPaused)
                return;

            // Rotation continues while isStopped is set but not while the trap is paused.
            fireOrigin.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime, Space.World);

            if (isStopped)
                return;

            var movement = Vector3.up * dir * moveSpeed * Time.deltaTime;
            fireOrigin.localPosition += movement;
            // An overshoot is undone: at y 10.95, moving up 0.1 reaches 11.05, so the direction
            // flips and the step is taken back to 10.95.
            if (Mathf.Abs(fireOrigin.localPosition.y) > MOVEMENT_TRASHHOLD)
            {
                dir *= -1;
                fireOrigin.localPosition -= movement;
            }
        }

        private void OnIncreaseSpeed(float speed)
        {
            // The speed replaces the move speed outright but scales rotation: a speed of 2 gives 2
            // units per second of travel and 40 degrees per second of spin.
            moveSpeed = speed;
            rotateSpeed = ROTATE_SPEED * speed;
        }

        public override IEnumerator Damage()
        {
            while (enabled)
            {
                // At tier 1, 20 * multiplier * 0.1 gives 2 * multiplier per tick, or 20 *
                // multiplier per second.
                var dmg = damage * DAMAGE_TICK;
                if (dmg > 0)
                    Player.Instance.TakeDamage(damageType, dmg, ref defused);

                yield return new WaitForSeconds(DAMAGE_TICK);
            }
        }

        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();

            // Turns off colliders on the first count children of fireOrigin only.
            for (int i = 0; i < count; i++)
            {
                fireOrigin.GetChild(i).GetComponent<Collider>().enabled = false;
            }
        }

        protected override void OnStart()
        {
            this.enabled = true;
            isPaused = false;
            GetComponent<Collider>().enabled = true;
            for (int i = 0; i < count; i++)
            {
                fireOrigin.GetChild(i).GetComponent<Collider>().enabled = true;
                // fires[i] is the i-th particle system found under fireOrigin, paired here with
                // the i-th child.
                fires[i].Play();
            }
        }

        protected override void OnStop()
        {
            this.enabled = false;
            isPaused = true;
            for (int i = 0; i < count; i++)
            {
                fires[i].Pause();
            }
        }
    }

}
