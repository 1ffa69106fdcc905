/*
 * A bank of three to five lasers that switch on and off one after another in a sweeping wave; the
 * player halts the sweep by tapping. Start builds the laser arrays from the first laserCount
 * children, picks a random start laser and direction, and launches the Active coroutine. Taps,
 * transform-less pauses, OnStart and OnStop stop or restart that coroutine through the shared
 * coroutine handle. active tells Active whether to flip colliders along with the visuals, and
 * frequency, driven by the speed event, sets the delay between steps.
 */
using System.Collections;
using UnityEngine;

namespace Traps
{
    public class FlashingLaser : PushTrap
    {
        private const float MIN_FREQUENCY = 0.15f;
        /// <summary>
        /// Delay per step in seconds. The smaller value is the faster sweep, so MAX_FREQUENCY gives
        /// the highest rate.
        /// </summary>
        private const float MAX_FREQUENCY = 0.05f;
        [Range(3, 5)]
        public int laserCount;
        public AudioClip[] clips;
        private bool active;
        private int laserId;
        public LineRenderer[] lines;
        public ParticleSystem[] particles;
        public Collider[] colliders;
        private float frequency;
        private int dir;
        private Coroutine coroutine;
        public override void Awake()
        {
            base.Awake();
            switch (laserCount)
            {
                case 3:
                    chance = TrapSettings.FLASHING_LASER_1_CHANCE;
                    radius = TrapSettings.FLASHING_LASER_1_RADIUS;
                    damage = TrapSettings.FLASHING_LASER_1_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 4:
                    chance = TrapSettings.FLASHING_LASER_2_CHANCE;
                    radius = TrapSettings.FLASHING_LASER_2_RADIUS;
                    damage = TrapSettings.FLASHING_LASER_2_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 5:
                    chance = TrapSettings.FLASHING_LASER_3_CHANCE;
                    radius = TrapSettings.FLASHING_LASER_3_RADIUS;
                    damage = TrapSettings.FLASHING_LASER_3_DAMAGE * LevelInfo.damageMultiplier;
                    break;
            }
        }
        protected override void Start()
        {
            base.Start();
            // These arrays replace any set in the inspector, with one entry per child.
            lines = new LineRenderer[laserCount];
            particles = new ParticleSystem[laserCount];
            colliders = new Collider[laserCount];
            laserId = Random.Range(0, laserCount);
            dir = Random.Range(0, 2) == 0 ? 1 : -1;
            for (int i = 0; i < laserCount; i++)
            {
                Transform t = transform.GetChild(i);
                lines[i] = t.GetComponent<LineRenderer>();
                particles[i] = t.GetComponent<ParticleSystem>();
                colliders[i] = t.GetComponent<Collider>();
                // Lasers before the start index, in sweep direction, begin off. Example with 5
                // lasers, laserId 2 and dir 1: lasers 0 and 1 start off and 2 to 4 start on, so
                // the first steps turn 2, 3 and 4 off in turn.
                if (dir == 1 && i < laserId || dir == -1 && i > laserId)
                {
                    lines[i].enabled = false;
                    particles[i].enableEmission = false;
                    colliders[i].enabled = false;
                }
            }
            active = true;
            frequency = MAX_FREQUENCY;
            coroutine = StartCoroutine("Active");
            GameEvents.IncreaseSpeed += OnIncreaseSpeed;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
        }
        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            base.OnTouchStart(t, touchId, fingerId);
            if (!isInteractable)
                return;
            if (active)
            {
                active = false;
                StopCoroutine(coroutine);
            }
            else
            {
                active = true;
                coroutine = StartCoroutine("Active");
            }
        }
        private IEnumerator Active()
        {
            while (true)
            {
                // While the component is disabled, the sweep waits frame by frame without
                // advancing.
                while (!enabled)
                    yield return new WaitForEndOfFrame();
                lines[laserId].enabled = !lines[laserId].enabled;
                particles[laserId].enableEmission = !particles[laserId].enableEmission;
                // When active is false, lines and particles still flip but colliders keep their
                // current state.
                if (active)
                    colliders[laserId].enabled = !colliders[laserId].enabled;
                // Advances and wraps: with 4 lasers and dir -1, laser 3 comes after laser 0.
                laserId += dir;
                if (laserId == laserCount)
                    laserId = 0;
                else if (laserId == -1)
                    laserId = laserCount - 1;
                AudioClip clip = clips[Random.Range(0, clips.Length)];
                audios[0].PlayOneShot(clip);
                // A longer 0.25 s gap is inserted when the sweep returns to its first laser and
                // that laser is off, just before the wave starts relighting the lasers.
                if (dir == 1 && laserId == 0 && !lines[0].enabled || 
                    dir == -1 && laserId == laserCount - 1 && !lines[laserCount - 1].enabled)
                    yield return new WaitForSeconds(0.25f);
                else
                    yield return new WaitForSeconds(frequency);
            }
        }
        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            // Clearing active keeps colliders from being flipped back on while the sweep continues
            // visually.
            foreach (var c in colliders)
                c.enabled = false;
            active = false;
        }
        private void OnIncreaseSpeed(float speed)
        {
            // Speed 10 gives 0.15 s per step, 25 gives 0.05 s, and 17.5 gives 0.1 s. Lerp clamps
            // speeds outside that range.
            float percent = (speed - 10f) / (25f - 10f);
            frequency = Mathf.Lerp(MIN_FREQUENCY, MAX_FREQUENCY, percent);
        }
        protected override void OnPause(bool pause, Transform t)
        {
            base.OnPause(pause, t);
            // Only a pause without a transform halts the sweep. Pauses that carry a transform
            // leave it running.
            if (t == null)
            {
                if (pause)
                {
                    active = false;
                    StopCoroutine(coroutine);
                }
                else
                {
                    active = true;
                    coroutine = StartCoroutine("Active");
                }
            }
        }
        protected override void OnStart()
        {
            enabled = true;
            active = true;
            GetComponent<Collider>().enabled = true;
            for (int i = 0; i < colliders.Length; i++)
            {
                // Colliders are resynced to line visibility, so only lit lasers have an active
                // collider.
                colliders[i].enabled = lines[i].enabled;
            }
            coroutine = StartCoroutine("Active");
        }
        protected override void OnStop()
        {
            enabled = false;
            StopCoroutine(coroutine);
        }
    }
}
