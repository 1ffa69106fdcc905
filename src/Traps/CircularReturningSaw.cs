/*
 * A saw trap that slides out from above or below its slot and spins as it goes, and its sound is
 * louder the nearer its local y is to zero. Awake loads its settings and picks a side at random.
 * Start points the slide target and the slot at that side, and Update spins the blade each frame
 * until OnStop halts it. On Normal difficulty, touching the saw while it is disabled restarts its
 * hide coroutine, which first sends StartCooldown.
 */
using UnityEngine;
using System.Collections;

namespace Traps
{
    public class CircularReturningSaw : SlidingUpDownTrap
    {
        private const float ROTATE_SPEED = 600f;
        private const float RETURN_DELAY = 1f;

        public Transform slot;
        private bool isStopped;

        public override void Awake()
        {
            base.Awake();
            chance = TrapSettings.CIRCULAR_RETURNING_SAW_CHANCE;
            radius = TrapSettings.CIRCULAR_RETURNING_SAW_RADIUS;
            damage = TrapSettings.CIRCULAR_RETURNING_SAW_DAMAGE*LevelInfo.damageMultiplier;
            
            // Range with int arguments excludes the upper bound, so this picks the YAxis value 0
            // or 1.
            yAxis = (YAxis)Random.Range(0, 2);
        }

        protected override void Start()
        {
            base.Start();
            // Each blade gets a random starting angle before the slide start point is recorded.
            sliding.Rotate(Vector3.forward, Random.Range(0f, 360f));
            from = sliding.localPosition;
            if (yAxis == YAxis.Bottom)
            {
                trashhold = new Trashhold(-radius, 0f);
                to = new Vector3(0f, trashhold.min);
                slot.rotation = Quaternion.identity;
            }
            else
            {
                trashhold = new Trashhold(0f, radius);
                to = new Vector3(0f, trashhold.max);
                slot.rotation = Quaternion.Euler(0f, 0f, 180f);
            }
        }

        protected override void Update()
        {
            base.Update();
            if (isStopped)
                return;
            sliding.Rotate(Vector3.forward, Time.deltaTime * ROTATE_SPEED);
            // Volume falls as the blade moves away from local y zero. With radius 2 and y at -0.5,
            // t is 0.25 and volume is 0.75, and beyond the radius Lerp clamps it to 0.
            audios[0].volume = Mathf.Lerp(1f, 0f, Mathf.Abs(sliding.localPosition.y) / radius);
        }

        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            base.OnTouchStart(t, touchId, fingerId);
            if (transform == t && disabled && SLManager.GetDifficulty() == Difficulty.Normal)
            {
                StopAllCoroutines();
                StartCoroutine(Hide(sliding));
            }
        }

        protected override IEnumerator Hide(Transform sliding)
        {
            SendMessage("StartCooldown");
            yield return StartCoroutine(base.Hide(sliding));
        }

        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            sliding.GetComponent<Collider>().enabled = false;
        }

        protected override void OnStart()
        {
            enabled = true;
            isStopped = false;
            GetComponent<Collider>().enabled = true;
            sliding.GetComponent<Collider>().enabled = true;
        }

        protected override void OnStop()
        {
            enabled = false;
            isStopped = true;
        }
    }
}
