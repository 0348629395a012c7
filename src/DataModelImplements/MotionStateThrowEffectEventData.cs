/*
 * Throw-effect event of a motion state that adds effect, throw and placement data read from the
 * master record, with vectors copied into arrays once at construction. It does not override
 * Validate, so only the base time and function-name rules apply.
 */
using DataModel;

using Sisters;

namespace DataModelImplements
{
    public class MotionStateThrowEffectEventData : MotionStateEventData, IMotionStateThrowEffectEventData
    {
        private readonly float[] position;
        private readonly float[] scale;
        private readonly float[] rotation;

        public MotionStateThrowEffectEventData(MotionStateEventMaster master, string stateName)
            : base(master, stateName)
        {
            // Missing components default to 0, including scale; rotation stores x, y, z and w in
            // that order.
            position = new[] {             
                master.position_x ?? 0.0f,
                master.position_y ?? 0.0f,
                master.position_z ?? 0.0f
            };

            scale = new[] {             
                master.scale_x ?? 0.0f,
                master.scale_y ?? 0.0f,
                master.scale_z ?? 0.0f
            };

            rotation = new[] {             
                master.rotate_x ?? 0.0f,
                master.rotate_y ?? 0.0f,
                master.rotate_z ?? 0.0f,
                master.rotate_w ?? 0.0f
            };
        }

        /// <summary>
        /// Absent effect and throw types read as 0, and an absent weapon flag reads as false.
        /// </summary>
        public int EffectType { get { return master.effect_type ?? 0; } }

        public bool IsWeaponEffect { get { return master.is_weapon_effect ?? false; } }

        public int ThrowEffectType { get { return master.throw_effect_type ?? 0; } }

        public string NodeName { get { return master.node_name; } }

        public float[] Position { get { return position; } }

        public float[] Scale { get { return scale; } }

        public float[] Rotation { get { return rotation; } }
    }
}
