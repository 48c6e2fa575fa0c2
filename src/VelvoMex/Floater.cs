/*
 * Bobs its transform back and forth along a line each update, as a sine wave around a rest point.
 * ProcessUpdate advances angle by cyclePerSec full turns per second and sets localPosition to
 * offset plus direction times radius times the sine of angle, so it overwrites any other change to
 * localPosition each update.
 */
using UnityEngine;

namespace VelvoMex
{
    public class Floater : UpdateCycler
    {
        public const string PROP_NAME_RADIUS = "_radius";
        public const string PROP_NAME_CYCLE_PER_SEC = "_cyclePerSecond";
        public const string PROP_NAME_DIR = "_direction";
        public const string PROP_NAME_OFFSET = "_offset";
        public const string PROP_NAME_DIR_SPACE = "_directionSpace";
        public const string PROP_NAME_OFFSET_SPACE = "_offsetSpace";



        [SerializeField]
        [HideInInspector]
        private Space _directionSpace;
        [SerializeField]
        [HideInInspector]
        private float _radius = 0.1f;
        [SerializeField]
        [HideInInspector]
        private float _cyclePerSecond = 0.5f;

        [SerializeField]
        [HideInInspector]
        private Vector3 _direction = Vector3.up;
        [SerializeField]
        [HideInInspector]
        private Vector3 _offset = Vector3.zero;
        [SerializeField]
        [HideInInspector]
        private Space _offsetSpace = Space.Self;



        public Vector3 dir
        {
            get
            {
                // The getter normalizes again, so a value set directly through the serialized
                // field also acts as a unit vector.
                return _direction.normalized;
            }
            set
            {
                _direction = value.normalized;
            }
        }
        public Vector3 offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        public Space dirSpace
        {
            get
            {
                return _directionSpace;
            }
            set
            {
                _directionSpace = value;
            }
        }
        public Space offsetSpace
        {
            get
            {
                return _offsetSpace;
            }
            set
            {
                _offsetSpace = value;
            }
        }

        public float radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
            }
        }
        public float cyclePerSec
        {
            get
            {
                return _cyclePerSecond;
            }
            set
            {
                _cyclePerSecond = value;
            }
        }

        public float angle { get; set; }



        protected override void ProcessUpdate()
        {
            base.ProcessUpdate();

            // Degrees per second are cyclePerSec × 360: the default 0.5 gives 180°, one full swing
            // out and back every 2 seconds, peaking at plus or minus radius (0.1 by default).
            angle += cyclePerSec * 360f * deltaTime;

            // When dirSpace is not Self the direction goes through transform.TransformDirection;
            // when offsetSpace is not Self the offset is taken as a world point and converted into
            // the parent's local space, or used as is when there is no parent.
            Vector3 direction = dirSpace == Space.Self ? dir : transform.TransformDirection(dir);
            Vector3 offset = offsetSpace == Space.Self ? this.offset : (transform.parent != null ? transform.parent.InverseTransformPoint(this.offset) : this.offset);

            direction.Normalize();

            transform.localPosition = offset + direction * radius * Mathf.Sin(angle * Mathf.Deg2Rad);
        }
    }
}
