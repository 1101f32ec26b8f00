/*
 * Spreads the hand's twist about the forearm across three wrist joints, so the twist builds up
 * gradually from forearm to hand. For records each joint's rest rotation and position relative to
 * the forearm, the hand's rest rotation and the forearm-to-hand axis, and returns null if any bone
 * is missing. Apply extracts the current twist from the hand and gives each joint a growing share
 * of it.
 */
using UnityEngine;

namespace ChromeCompany
{
    /// <summary>
    /// Splits forearm twist across three wrist joints.
    /// </summary>
    internal class ForearmTwist
    {
        /// <summary>
        /// Joint i receives this fraction of the twist, so a 60 degree twist gives 15, 30 and 48
        /// degrees.
        /// </summary>
        static readonly float[] Share = { 0.25f, 0.5f, 0.8f };

        Transform forearm, hand;
        readonly Transform[] joints = new Transform[3];
        readonly Quaternion[] restRotation = new Quaternion[3];
        readonly Vector3[] restPosition = new Vector3[3];
        Quaternion restHand;
        Vector3 axis;

        public float LastTwist;

        public string Info
        {
            get { return forearm.name + " twist " + LastTwist.ToString("0") + " deg"; }
        }

        public static ForearmTwist For(ViewModel view, string side, string prefix)
        {
            var twist = new ForearmTwist { forearm = view.Bone(side + "ForeArm"), hand = view.Bone(side + "Hand") };
            if (twist.forearm == null || twist.hand == null) return null;

            var inverse = Quaternion.Inverse(twist.forearm.rotation);
            for (int i = 0; i < 3; i++)
            {
                twist.joints[i] = view.Bone(prefix + "Wrist_" + i + "_JNT");
                if (twist.joints[i] == null) return null;
                twist.restRotation[i] = inverse * twist.joints[i].rotation;
                twist.restPosition[i] = twist.forearm.InverseTransformPoint(twist.joints[i].position);
            }

            twist.restHand = inverse * twist.hand.rotation;
            twist.axis = twist.forearm.InverseTransformPoint(twist.hand.position).normalized;
            return twist;
        }

        public void Apply()
        {
            // The hand's rotation relative to the forearm with its rest pose removed, which is
            // identity at rest.
            var delta = Quaternion.Inverse(forearm.rotation) * hand.rotation * Quaternion.Inverse(restHand);

            // Twist component about the forearm's own axis.
            var dot = Vector3.Dot(new Vector3(delta.x, delta.y, delta.z), axis);
            // Projecting the vector part onto the axis keeps only the rotation about it; a
            // near-zero result means no twist, and the joints keep their current pose.
            var twist = new Quaternion(axis.x * dot, axis.y * dot, axis.z * dot, delta.w);
            float norm = Mathf.Sqrt(Quaternion.Dot(twist, twist));
            if (norm < 0.00001f) return;
            twist = new Quaternion(twist.x / norm, twist.y / norm, twist.z / norm, twist.w / norm);
            // Flipping to a positive w takes the shorter way round, keeping LastTwist within 0 to
            // 180 degrees.
            if (twist.w < 0f) twist = new Quaternion(-twist.x, -twist.y, -twist.z, -twist.w);
            LastTwist = Quaternion.Angle(Quaternion.identity, twist);

            for (int i = 0; i < 3; i++)
            {
                var portion = Quaternion.Slerp(Quaternion.identity, twist, Share[i]);
                joints[i].rotation = forearm.rotation * portion * restRotation[i];
                // Positions are rotated too, so joints set off the axis swing round with the
                // twist.
                joints[i].position = forearm.TransformPoint(portion * restPosition[i]);
            }
        }
    }
}
