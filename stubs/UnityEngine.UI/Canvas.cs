// Stand-in for Unity's UnityEngine.Canvas and UnityEngine.CanvasGroup: state only, no drawing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        /// <summary>False makes the Selectables on this object and below not interactable.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }
}
