/*
 * Creates a floating Healthbar that tracks this transform and refreshes its fill from the health
 * module's add and damage events.
 */
using UnityEngine;
using UIs.HUD;

namespace Entities
{
    public class HealthbarEntity : MonoBehaviour
    {
        [SerializeField] private HealthModule healthModule;
        
        private Healthbar healthbar;

        private void Start()
        {
            healthbar = Healthbar.Create(transform);
            // Reparents to the grandparent, so this object needs two ancestor levels.
            healthbar.transform.SetParent(transform.parent.parent);
        }

        private void OnEnable()
        {
            // Healing updates the fill without showing the bar; damage may show it.
            healthModule.OnAdd += (cur, value) => UpdateValue(cur, true);
            healthModule.OnDamage += (value) => UpdateValue(value);
        }

        private void UpdateValue(int value, bool dontActivate = false)
        {
            // The event value is ignored; the fill comes from CurrentFillAmount.
            healthbar.Set(healthModule.CurrentFillAmount, dontActivate);
        }
    }
}
