/*
 * Contract for entities holding a HealthModule that take integer damage and a death call.
 */
namespace Entities
{
    public interface IDamagable
    {
        HealthModule Health { get; set; }
        void ApplyDamage(int damage);
        void ApplyDeath();
    }
}
