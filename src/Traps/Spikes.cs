/*
 * A floor plate that drives spikes up when the player's hit box enters its trigger; the player
 * disarms it by holding the plate down. Pressing drops the plate and turns off the trigger
 * collider, and releasing restores it. Each trigger entry starts an Empale animation that moves
 * the spikes to their local origin.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Traps
{
    public class Spikes : PushTrap
    {
        public Transform platform;
        public Transform spikes;
        private BoxCollider col;
        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.SPIKES_CHANCE;
            radius = TrapSettings.SPIKES_RADIUS;
            damage = TrapSettings.SPIKES_DAMAGE * LevelInfo.damageMultiplier;
        }
        protected override void Start()
        {
            base.Start();
            col = GetComponent<BoxCollider>();
        }
        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            // Only touches on the platform are handled, and the base receives this trap's own
            // transform.
            if (t != platform)
                return;
            base.OnTouchStart(transform, touchId, fingerId);
            if (!isInteractable)
                return;
            col.enabled = false;
            // The plate sinks 0.15 units while held and returns to its local origin on release.
            platform.localPosition = new Vector3(0f, -0.15f);
            audios[1].Play();
        }
        public override void OnTouchEnd(int touchId, int fingerId)
        {
            base.OnTouchEnd(touchId, fingerId);
            if (isInteractable)
                return;
            col.enabled = true;
            platform.localPosition = Vector3.zero;
        }
        public void OnTriggerEnter(Collider col)
        {
            if (col.tag == "PlayerHitBox")
            {
                // A new Empale coroutine starts on every qualifying entry.
                StartCoroutine(Empale());
                audios[0].Play();
            }
        }
        /// <summary>
        /// t climbs by ten times deltaTime, so the spikes reach zero in about 0.1 s. Lerp clamps t,
        /// and the loop has no exit, so the coroutine keeps setting that position every frame for
        /// as long as it runs.
        /// </summary>
        private IEnumerator Empale()
        {
            float t = 0f;
            Vector3 from = spikes.localPosition;
            Vector3 to = Vector3.zero;
            while (true)
            {
                t += Time.deltaTime * 10f;
                spikes.localPosition = Vector3.Lerp(from, to, t);
                yield return new WaitForEndOfFrame();
            }
        }
        /// <summary>
        /// The base handler is not called here. The trigger, platform and spike colliders all go
        /// off.
        /// </summary>
        protected override void OnPlayerDead()
        {
            col.enabled = false;
            platform.GetComponent<Collider>().enabled = false;
            spikes.GetComponent<Collider>().enabled = false;
        }
        protected override void OnStart()
        {
            enabled = true;
            col.enabled = true;
            platform.GetComponent<Collider>().enabled = true;
            spikes.GetComponent<Collider>().enabled = true;
        }
        protected override void OnStop()
        {
            enabled = false;
        }
    }
}
