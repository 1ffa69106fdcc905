/*
 * Touch-toggled laser trap with one to three beams, each a child holding a LineRenderer,
 * ParticleSystem and Collider. Awake takes chance, radius and damage from TrapSettings according
 * to beam count. Start caches the children and, with two or three beams, switches off every second
 * beam from a random start so that lit and dark beams alternate. Each accepted touch flips every
 * beam, swapping the lit set, and plays a random clip; Resume flips them all again.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

namespace Traps
{
    public class Laser : PushTrap
    {

        [Range(1, 3)]
        public int laserCount;
        public AudioClip[] clips;
        /// <summary>
        /// A random 0 or 1 in Start marks the first beam to switch off; it goes up by one on each
        /// accepted touch.
        /// </summary>
        private int id;
        private LineRenderer[] lines;
        private ParticleSystem[] particles;
        private Collider[] colliders;

        public override void Awake()
        {
            base.Awake();

            // A laserCount outside 1 to 3 leaves chance, radius and damage as the base class set
            // them.
            switch (laserCount)
            {
                case 1:
                    chance = TrapSettings.LASER_1_CHANCE;
                    radius = TrapSettings.LASER_1_RADIUS;
                    damage = TrapSettings.LASER_1_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 2:
                    chance = TrapSettings.LASER_2_CHANCE;
                    radius = TrapSettings.LASER_2_RADIUS;
                    damage = TrapSettings.LASER_2_DAMAGE * LevelInfo.damageMultiplier;
                    break;
                case 3:
                    chance = TrapSettings.LASER_3_CHANCE;
                    radius = TrapSettings.LASER_3_RADIUS;
                    damage = TrapSettings.LASER_3_DAMAGE * LevelInfo.damageMultiplier;
                    break;
            }

            damageType = DamageType.Thermal;
            yAxis = YAxis.Fill;
        }

        protected override void Start()
        {
            base.Start();

            lines = new LineRenderer[laserCount];
            particles = new ParticleSystem[laserCount];
            colliders = new Collider[laserCount];
            for (int i = 0; i < laserCount; i++)
            {
                var t = transform.GetChild(i);
                lines[i] = t.GetComponent<LineRenderer>();
                particles[i] = t.GetComponent<ParticleSystem>();
                colliders[i] = t.GetComponent<Collider>();
            }

            if (laserCount > 1)
            {
                // With three beams, id 0 turns off beams 0 and 2 and leaves 1 lit, while id 1
                // turns off only beam 1.
                id = UnityEngine.Random.Range(0, 2);

                for (int i = id; i < laserCount; i += 2)
                {
                    lines[i].enabled = false;
                    particles[i].enableEmission = false;
                    colliders[i].enabled = false;
                }
            }
        }

        public override void OnTouchStart(Transform t, int touchId, int fingerId)
        {
            base.OnTouchStart(t, touchId, fingerId);

            // A lone beam that is off cannot be relit by touch while hasCooldown is set.
            if (!isInteractable || (laserCount == 1 && !lines[0].enabled && hasCooldown))
                return;

            id++;
            for (int i = 0; i < laserCount; i++)
            {
                lines[i].enabled = !lines[i].enabled;
                particles[i].enableEmission = !particles[i].enableEmission;
                colliders[i].enabled = !colliders[i].enabled;
            }

            // The looping source audios[0] is muted while a single beam is dark; with more beams
            // some are always lit.
            if (laserCount == 1 && !lines[0].enabled)
                audios[0].volume = 0;
            else
                audios[0].volume = 1;

            var clip = clips[ UnityEngine.Random.Range(0, clips.Length) ];
            audios[1].PlayOneShot(clip);
        }

        protected override void Resume()
        {
            base.Resume();

            // Flips every beam just as a touch does, and restores full volume.
            for (int i = 0; i < laserCount; i++)
            {
                lines[i].enabled = !lines[i].enabled;
                particles[i].enableEmission = !particles[i].enableEmission;
                colliders[i].enabled = !colliders[i].enabled;
            }
            audios[0].volume = 1;
        }

        protected override void OnPlayerDead()
        {
            base.OnPlayerDead();
            // On player death only the colliders go off, so the beams stay visible.
            for (int i = 0; i < colliders.Length; i++)
            {
                
                colliders[i].enabled = false;
            }
        }

        protected override void OnStart()
        {
            this.enabled = true;
            GetComponent<Collider>().enabled = true;
            for (int i = 0; i < laserCount; i++)
            {
                // Re-enables colliders only on lit beams, so dark beams stay harmless.
                colliders[i].enabled = lines[i].enabled;
            }
        }

        protected override void OnStop()
        {
            // Only disables the component; the on/off state of the beams is kept.
            this.enabled = false;
        }
    }

}
