/*
 * Runs one tower-defence round through shared static hooks. Awake sets the starting values and
 * installs the callbacks that towers, area damage, kills and path ends call back into. A placement
 * click stores that placement for the card buttons, and the tower panel keeps one selected tower
 * for upgrading or selling. ClosePanels clears both selections, so each action acts only on what
 * the latest panel was opened for.
 */
using Entities;
using UnityEngine;
using UnityEngine.UI;

namespace ScreensState
{
    /// <summary>
    /// HUD of the tower-defence round. On Awake it starts the round's values and joins the shared
    /// hooks: tower and area-damage targets, kill rewards, path ends and placement clicks. A clicked
    /// placement opens the build panel (one button per card), a clicked tower opens the tower panel
    /// (upgrade or remove).
    /// </summary>
    public class HUDScreenState : ScreenState
    {
        [SerializeField] private int startCoins = 200;
        [SerializeField] private int startHearts = 20;

        [SerializeField] private GameObject buildPanel;
        [SerializeField] private TowerCard[] cards;
        [SerializeField] private Button[] cardButtons;

        [SerializeField] private GameObject towerPanel;
        [SerializeField] private Button upgradeBtn;
        [SerializeField] private Button removeBtn;

        private TowerPlacement selectedPlacement;
        private Tower selectedTower;

        protected override void Awake()
        {
            base.Awake();

            // Set replaces the stored values, while the hooks below adjust them with Add and
            // Mines; with the defaults a round starts at wave 0, 200 coins and 20 hearts.
            StaticWave.ResetData();
            VariablesHandler.WaveCount.Update(0, VariableState.StateBehaviour.Set);
            VariablesHandler.Coin.Update(startCoins, VariableState.StateBehaviour.Set);
            VariablesHandler.Heart.Update(startHearts, VariableState.StateBehaviour.Set);

            // Unity's truth test on target turns both a missing and a destroyed entity into a null
            // Transform for the tower.
            Tower.SetTarget((priorityFilter, filter, origin, distance, canBeTarget) =>
            {
                Entity2D target = Entity2DHelper.GetTarget(priorityFilter, filter, origin, distance, canBeTarget);
                return target ? target.transform : null;
            });
            // Area damage collects entities of either type within range of the origin.
            SphereDamage.SetTargetAction((origin, range) =>
                Entity2DHelper.GetTargets(EntityType.Both, EntityType.Both, origin, range));
            // Each kill adds that entity's RewardCoin, and an entity reaching the path's end
            // subtracts its heartDamage from the hearts.
            Entity2D.SetOnKillAction(entity =>
                VariablesHandler.Coin.Update(entity.RewardCoin, VariableState.StateBehaviour.Add));
            EntityWaypointInput.SetEndwayPointAction(entity =>
                VariablesHandler.Heart.Update(entity.heartDamage, VariableState.StateBehaviour.Mines));
            TowerPlacement.SetAction(PlacementPanel);

            // The loop runs over cardButtons, so cards needs at least as many entries. Copying
            // cards[i] into a local gives each listener its own card, where capturing i would
            // leave every button reading the final index.
            for (int i = 0; i < cardButtons.Length; i++)
            {
                TowerCard card = cards[i];
                cardButtons[i].onClick.AddListener(() => Build(card));
            }

            upgradeBtn.onClick.AddListener(UpgradeTower);
            removeBtn.onClick.AddListener(RemoveTower);

            // The round opens with both panels hidden and nothing selected.
            ClosePanels();
        }

        public void PlacementPanel(TowerPlacement placement)
        {
            ClosePanels();
            selectedPlacement = placement;
            buildPanel.SetActive(true);
        }

        public void TowerPanel(Tower tower)
        {
            ClosePanels();
            selectedTower = tower;
            towerPanel.SetActive(true);
        }

        /// <summary>
        /// Pays the card's first level and builds it on the selected placement after the card's
        /// build time. The tower is parented like an upgraded one, under the placement's parent.
        /// </summary>
        public void Build(TowerCard card)
        {
            // The placement is copied before ClosePanels clears selectedPlacement, because the
            // build callback runs later, after the build time.
            TowerPlacement placement = selectedPlacement;
            // With 150 coins and a price of 200 nothing happens and the build panel stays open.
            int price = card.LevelProperty(0).Price;
            if (VariablesHandler.Coin.Value < price)
            {
                return;
            }

            // Coins are taken at once, before the build time has passed.
            VariablesHandler.Coin.Update(price, VariableState.StateBehaviour.Mines);
            ClosePanels();

            placement.Build(card.BuildTime, () =>
            {
                Tower tower = card.Create(0, placement.transform.position, placement.transform.rotation);
                tower.SetPlacement(placement);
                tower.transform.SetParent(placement.transform.parent);
            });
        }

        public void UpgradeTower()
        {
            Tower tower = selectedTower;
            if (!tower.AllowUpgrade || VariablesHandler.Coin.Value < tower.UpgradeCard.Price)
            {
                return;
            }

            VariablesHandler.Coin.Update(tower.UpgradeCard.Price, VariableState.StateBehaviour.Mines);
            // TowerPanel receives the tower that Upgrade returns, so the panel reopens on that
            // tower after the selection is cleared.
            TowerPanel(tower.Upgrade());
        }

        public void RemoveTower()
        {
            // The sell price is credited before Remove, while selectedTower still holds the tower.
            VariablesHandler.Coin.Update(selectedTower.Property.PriceSell, VariableState.StateBehaviour.Add);
            selectedTower.Remove();
            ClosePanels();
        }

        private void ClosePanels()
        {
            selectedPlacement = null;
            selectedTower = null;
            buildPanel.SetActive(false);
            towerPanel.SetActive(false);
        }
    }
}
