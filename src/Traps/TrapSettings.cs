/*
 * Shared static tuning for every trap type: a chance, a radius and a base damage per trap or tier.
 * Each trap's Awake reads its entries, and the traps shown multiply damage by
 * LevelInfo.damageMultiplier. Because the fields are static, a change affects every trap that
 * wakes afterwards. No instance is needed to read them, even though the class is a MonoBehaviour.
 * The CHANCE fields have no initializer, so they hold 0 by default.
 */
using UnityEngine;

namespace Traps
{
    public class TrapSettings : MonoBehaviour
    {

        /// <summary>
        /// Saw entries; the rotating and pendulum saws reach further and hit harder than the first
        /// three.
        /// </summary>
        public static float CIRCULAR_SAW_CHANCE;
        public static float CIRCULAR_SAW_RADIUS = 6;
        public static float CIRCULAR_SAW_DAMAGE = 18;

        public static float CIRCULAR_RETURNING_SAW_CHANCE;
        public static float CIRCULAR_RETURNING_SAW_RADIUS = 6;
        public static float CIRCULAR_RETURNING_SAW_DAMAGE = 18;

        public static float MOVING_SAW_CHANCE;
        public static float MOVING_SAW_RADIUS = 5;
        public static float MOVING_SAW_DAMAGE = 18;

        public static float ROTATING_SAW_CHANCE;
        public static float ROTATING_SAW_RADIUS = 9;
        public static float ROTATING_SAW_DAMAGE = 20;

        /// <summary>
        /// The pendulum saw has the largest saw radius, 10, and damage, 25.
        /// </summary>
        public static float PENDULUM_SAW_CHANCE;
        public static float PENDULUM_SAW_RADIUS = 10;
        public static float PENDULUM_SAW_DAMAGE = 25;

        /// <summary>
        /// Spikes use radius 7 and damage 15.
        /// </summary>
        public static float SPIKES_CHANCE;
        public static float SPIKES_RADIUS = 7;
        public static float SPIKES_DAMAGE = 15;

        /// <summary>
        /// Laser reads tier 1, 2 or 3 from laserCount. Damage stays 10 while the radius grows 5, 9,
        /// 13.
        /// </summary>
        public static float LASER_1_CHANCE;
        public static float LASER_1_RADIUS = 5;
        public static float LASER_1_DAMAGE = 10;

        public static float LASER_2_CHANCE;
        public static float LASER_2_RADIUS = 9;
        public static float LASER_2_DAMAGE = 10;

        public static float LASER_3_CHANCE;
        public static float LASER_3_RADIUS = 13;
        public static float LASER_3_DAMAGE = 10;

        /// <summary>
        /// Flashing laser tiers keep damage 8 while the radius grows 11, 13, 15.
        /// </summary>
        public static float FLASHING_LASER_1_CHANCE;
        public static float FLASHING_LASER_1_RADIUS = 11;
        public static float FLASHING_LASER_1_DAMAGE = 8;

        public static float FLASHING_LASER_2_CHANCE;
        public static float FLASHING_LASER_2_RADIUS = 13;
        public static float FLASHING_LASER_2_DAMAGE = 8;

        public static float FLASHING_LASER_3_CHANCE;
        public static float FLASHING_LASER_3_RADIUS = 15;
        public static float FLASHING_LASER_3_DAMAGE = 8;

        /// <summary>
        /// All three fire spray tiers hold identical values.
        /// </summary>
        public static float FIRE_SPRAY_1_CHANCE;
        public static float FIRE_SPRAY_1_RADIUS = 6;
        public static float FIRE_SPRAY_1_DAMAGE = 20;

        public static float FIRE_SPRAY_2_CHANCE;
        public static float FIRE_SPRAY_2_RADIUS = 6;
        public static float FIRE_SPRAY_2_DAMAGE = 20;

        public static float FIRE_SPRAY_3_CHANCE;
        public static float FIRE_SPRAY_3_RADIUS = 6;
        public static float FIRE_SPRAY_3_DAMAGE = 20;

        /// <summary>
        /// WallOfFire scales this 40 further on each tick by the share of fire emission left.
        /// </summary>
        public static float WALL_OF_FIRE_CHANCE;
        public static float WALL_OF_FIRE_RADIUS = 8;
        public static float WALL_OF_FIRE_DAMAGE = 40;

        public static float FIRE_HATCH_CHANCE;
        public static float FIRE_HATCH_RADIUS = 7;
        public static float FIRE_HATCH_DAMAGE = 40;

        /// <summary>
        /// MovingFire maps flame counts 2, 3 and 4 to these tiers, which currently hold identical
        /// values.
        /// </summary>
        public static float MOVING_FIRE_1_CHANCE;
        public static float MOVING_FIRE_1_RADIUS = 6;
        public static float MOVING_FIRE_1_DAMAGE = 20;

        public static float MOVING_FIRE_2_CHANCE;
        public static float MOVING_FIRE_2_RADIUS = 6;
        public static float MOVING_FIRE_2_DAMAGE = 20;

        public static float MOVING_FIRE_3_CHANCE;
        public static float MOVING_FIRE_3_RADIUS = 6;
        public static float MOVING_FIRE_3_DAMAGE = 20;

        public static float FIRE_STRIKE_CHANCE;
        public static float FIRE_STRIKE_RADIUS = 5;
        public static float FIRE_STRIKE_DAMAGE = 15;

        public static float BURNING_PIPE_CHANCE;
        public static float BURNING_PIPE_RADIUS = 7;
        public static float BURNING_PIPE_DAMAGE = 35;

        /// <summary>
        /// Electric traps: damage from 15 to 20, radius from 5 to 10.
        /// </summary>
        public static float MOVING_LIGHTINGS_CHANCE;
        public static float MOVING_LIGHTINGS_RADIUS = 6;
        public static float MOVING_LIGHTINGS_DAMAGE = 17;

        public static float TESLA_COILS_CHANCE;
        public static float TESLA_COILS_RADIUS = 10;
        public static float TESLA_COILS_DAMAGE = 20;

        public static float LIGHTING_STRIKE_CHANCE;
        public static float LIGHTING_STRIKE_RADIUS = 7;
        public static float LIGHTING_STRIKE_DAMAGE = 15;

        public static float ELECTRIC_WIRE_CHANCE;
        public static float ELECTRIC_WIRE_RADIUS = 5;
        public static float ELECTRIC_WIRE_DAMAGE = 15;

        /// <summary>
        /// Chemical traps: the acid spray has the smallest radius here, 4, but damage 40.
        /// </summary>
        public static float ACID_CLOUD_CHANCE;
        public static float ACID_CLOUD_RADIUS = 6;
        public static float ACID_CLOUD_DAMAGE = 35;

        public static float ACID_SPRAY_CHANCE;
        public static float ACID_SPRAY_RADIUS = 4;
        public static float ACID_SPRAY_DAMAGE = 40;

        public static float CHEMICAL_CISTERN_CHANCE;
        public static float CHEMICAL_CISTERN_RADIUS = 6;
        public static float CHEMICAL_CISTERN_DAMAGE = 40;

        /// <summary>
        /// Chemical strike matches the fire and lightning strike values, radius aside.
        /// </summary>
        public static float CHEMICAL_STRIKE_CHANCE;
        public static float CHEMICAL_STRIKE_RADIUS = 7;
        public static float CHEMICAL_STRIKE_DAMAGE = 15;

    }

}
