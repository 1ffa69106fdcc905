/*
 * A floor plate that throws fire when the player's hit box enters its trigger; the player disarms
 * it by holding the plate down. Pressing lowers the platform and disables both the box trigger and
 * the flame collider, and releasing restores them.
 */
using UnityEngine;

namespace Traps
{
    public class FireStrike : PushTrap
    {
        public Transform platform;
        public ParticleSystem particle;
        public Collider particleCollider;
        private BoxCollider col;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.FIRE_STRIKE_CHANCE;
            radius = TrapSettings.FIRE_STRIKE_RADIUS;
            damage = TrapSettings.FIRE_STRIKE_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            col = GetComponent<BoxCollider>();
        }
        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            // Only touches on the platform count, and the base receives this trap's own transform
            // rather than the platform.
            if (t != platform)
                return;
            base.OnTouchStart(transform, touchId, fingerId);
            if (!isInteractable)
                return;
            // With the box collider off, OnTriggerEnter cannot fire while the plate is held.
            col.enabled = false;
            particleCollider.enabled = false;
            // Drops the plate 0.05 units while held. Release puts it back at its local origin.
            platform.localPosition = new Vector3(0f, -0.05f);
            audios[1].Play();
        }
        public override void OnTouchEnd(int touchId, int fingerId)
        {
            base.OnTouchEnd(touchId, fingerId);
            if (isInteractable)
                return;
            col.enabled = true;
            particleCollider.enabled = true;
            platform.localPosition = Vector3.zero;
        }
        public void OnTriggerEnter(Collider col)
        {
            // Only an object tagged PlayerHitBox sets off the flame burst and its sound.
            if (col.tag == "PlayerHitBox")
            {
                particle.Play();
                audios[0].Play();
            }
        }
        protected override void OnPlayerDead()
        {
            // The base handler is not called here. The box, flame and platform colliders are all
            // switched off.
            col.enabled = false;
            particleCollider.enabled = false;
            platform.GetComponent<Collider>().enabled = false;
        }
        protected override void OnStart()
        {
            enabled = true;
            col.enabled = true;
            particleCollider.enabled = true;
            platform.GetComponent<Collider>().enabled = true;
        }
        protected override void OnStop()
        {
            enabled = false;
        }
    }
}
