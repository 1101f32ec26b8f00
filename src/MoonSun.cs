/*
 * Every frame, forces the direct and indirect sun lights of the TimeOfDay instance to the Colour
 * field, turning off colour temperature so the plain colour is used.
 */
using UnityEngine;

namespace ChromeCompany
{
    class MoonSun : MonoBehaviour
    {
        public Color Colour = Color.white;
        /// <summary>
        /// LateUpdate runs after all Update calls, so this colour overrides any set earlier in the
        /// same frame.
        /// </summary>
        void LateUpdate()
        {
            var tod = TimeOfDay.Instance;
            if (tod == null) return;
            foreach (var light in new[] { tod.sunDirect, tod.sunIndirect })
            {
                if (light == null) continue;
                light.useColorTemperature = false;
                if (light.color != Colour) light.color = Colour;
            }
        }
    }
}
