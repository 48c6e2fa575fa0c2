namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Designed to work in conjunction with a ToggleGroup
    /// Only allowes one element in the group to be active
    /// </summary>
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter))]
    [RequireComponent(typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        //the transition type of the accordion
        public enum Transition
        {
            Instant,
            Tween,
        }

        /// <summary>
        /// Defaults to Instant, so no duration applies unless Tween is chosen.
        /// </summary>
        [SerializeField]
        private Transition m_Transition = Transition.Instant;

        //The duration of the anim
        [SerializeField]
        private float m_TransitionDuration = 0.3f;

        /// <summary>
        /// The type of transition that will be applied to items in the group
        /// </summary>
        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        /// <summary>
        ///  The duration of the current transition mode 
        /// </summary>
        public float transitionDuration
        {
            get { return m_TransitionDuration; }
            // The value is stored as given, with no check, so zero or negative durations are
            // accepted.
            set { m_TransitionDuration = value; }
        }
    }
}
