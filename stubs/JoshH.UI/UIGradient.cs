// Stand-in for the UIGradient effect (JoshH.UI): keeps its two colours, and shows them when it is
// enabled or ForceUpdateGraphic is called.
using UnityEngine;

namespace JoshH.UI
{
    public class UIGradient : MonoBehaviour
    {
        public Color LinearColor1 { get; set; }
        public Color LinearColor2 { get; set; }
        internal Color shownColor1, shownColor2;

        public void ForceUpdateGraphic()
        {
            shownColor1 = LinearColor1;
            shownColor2 = LinearColor2;
        }

        void OnEnable() => ForceUpdateGraphic();
    }
}
