/*
 * Asset describing one tower type across its levels, with one prefab per level in towers and stats
 * derived from the base Property and PropertyPercent through TowerProperty.Create. Create spawns a
 * level's prefab and assigns those stats, while LevelProperty returns the stats without spawning.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TowerCard", menuName = "Cards/TowerCard", order = 1)]
public class TowerCard : ScriptableObject
{
    [field: SerializeField] public float BuildTime { get; private set; } = 3;
    public GameObject[] towers;

    [field: SerializeField] public TowerProperty Property { get; private set; }
    [field: SerializeField] public TowerPropertyPercent PropertyPercent { get; private set; }

    public Tower Create(int index, Vector2 position, Quaternion rotation)
    {
        return Create(towers[index], position, rotation, Property.Create(index, PropertyPercent));
    }

    private Tower Create(GameObject prefab, Vector2 position, Quaternion rotation, TowerProperty property)
    {
        Tower tower = Instantiate(prefab, position, rotation).GetComponent<Tower>();
        tower.Set(property);

        return tower;
    }

    public TowerProperty LevelProperty(int level)
    {
        return Property.Create(level, PropertyPercent);
    }
}
