/*
 * Wraps an effect event of a motion state, adding placement vectors and stricter validation to the
 * shared event fields. The constructor copies the master's optional position, scale and rotation
 * values into arrays once. Validate then layers effect-specific requirements on top of the base
 * checks.
 */
using System;

using DataModel;

using Sisters;

namespace DataModelImplements
{
    public class MotionStateEffectEventData : MotionStateEventData, IMotionStateEffectEventData
    {
        private readonly float[] position;
        private readonly float[] scale;
        private readonly float[] rotation;

        public MotionStateEffectEventData(MotionStateEventMaster master, string stateName)
            : base(master, stateName)
        {
            // Any missing component becomes 0, so an unset scale is zero rather than one; rotation
            // holds four components in the order x, y, z, w.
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

        public int EffectType { get { return master.effect_type ?? 0; } }

        public string AssetPath { get { return master.asset_path; } }

        public string NodeName { get { return master.node_name; } }

        /// <summary>
        /// These return the stored arrays themselves, so a caller that writes into one changes what
        /// every later reader sees.
        /// </summary>
        public float[] Position { get { return position; } }

        public float[] Scale { get { return scale; } }

        public float[] Rotation { get { return rotation; } }

        public override bool Validate()
        {
            if (base.Validate())
            {
                // A missing effect_type reads as 0, so an event with no effect type fails
                // validation.
                if (EffectType == 0)
                {
                    return false;
                }

                if (EffectType == 2 && String.IsNullOrEmpty(Extra))
                {
                    return false;
                }

                if (String.IsNullOrEmpty(AssetPath))
                {
                    return false;
                }

                if (String.IsNullOrEmpty(NodeName))
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
