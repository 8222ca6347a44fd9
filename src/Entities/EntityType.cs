/*
 * Classifies an entity as Ground, Air or Both; Ground is the zero default.
 */
namespace Entities
{
    public enum EntityType
    {
        Ground,
        Air,
        Both
    }
}
