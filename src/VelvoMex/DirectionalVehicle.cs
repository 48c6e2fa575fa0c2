/*
 * Moves its transform in a straight line on every move step, along either its own forward axis or
 * a stored direction, at a set speed in world or local space. ProcessMove, an override of the
 * Vehicle base, adds one step's displacement to the position and adds its length to totalMoveDist;
 * since isArrive is always false, the movement never reports arrival.
 */
using UnityEngine;

namespace VelvoMex
{
	public class DirectionalVehicle : Vehicle
    {
        /// <summary>
        /// These strings equal the names of the serialized fields below, which are hidden from the
        /// default Inspector.
        /// </summary>
        public const string PROP_NAME_SPEED_PER_SEC = "_speedPerSecond";
        public const string PROP_NAME_USE_MY_FORWARD = "_useMyForward";
        public const string PROP_NAME_SPACE = "_space";
        public const string PROP_NAME_DIR = "_direction";



        [SerializeField]
        [HideInInspector]
        private Space _space;
        [SerializeField]
        [HideInInspector]
        private float _speedPerSecond = 1f;
        [SerializeField]
        [HideInInspector]
        private bool _useMyForward = true;

        [SerializeField]
        [HideInInspector]
        private Vector3 _direction = Vector3.forward;



        public override Vector3 dir
        {
            get
            {
                return useMyForward ? transform.forward : serializedDir;
            }
        }
        public override bool isArrive
        {
            get
            {
                return false;
            }
        }

        public virtual Space space
        {
            get
            {
                return _space;
            }
            set
            {
                _space = value;
            }
        }
        public virtual Vector3 serializedDir
        {
            get
            {
                return _direction;
            }
            set
            {
                // Normalized on set, so (0, 0, 5) is stored as (0, 0, 1) and speed alone sets the
                // step length.
                _direction = value.normalized;
            }
        }

        public virtual Vector3 currSpacePos
        {
            get
            {
                // World reads and writes transform.position and Self the local position, so under
                // Self the same speed moves in the parent's units.
                return space == Space.World ? transform.position : transform.localPosition;
            }
            set
            {
                switch (space)
                {
                    case Space.World:
                        transform.position = value;
                        break;
                    case Space.Self:
                        transform.localPosition = value;
                        break;
                }
            }
        }

        public virtual Vector3 deltaMovement
        {
            get
            {
                // One step's displacement: speed 2, deltaTime 0.5 and dir (0, 0, 1) give (0, 0,
                // 1).
                return dir * speedPerSec * deltaTime;
            }
        }
        public virtual float speedPerSec
        {
            get
            {
                return _speedPerSecond;
            }
            set
            {
                _speedPerSecond = value;
            }
        }
        public virtual bool useMyForward
        {
            get
            {
                return _useMyForward;
            }
            set
            {
                _useMyForward = value;
            }
        }


        protected override void ProcessMove()
        {
            currSpacePos += deltaMovement;

            totalMoveDist += deltaMovement.magnitude;
        }
    }
}
