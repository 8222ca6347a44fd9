using System;
using Entities;
using TMPro;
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

        [SerializeField] private TextMeshProUGUI coinTxt;
        [SerializeField] private TextMeshProUGUI heartTxt;
        [SerializeField] private TextMeshProUGUI waveTxt;

        public TowerPlacement SelectedPlacement { get; private set; }
        public Tower SelectedTower { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            StaticWave.ResetData();
            VariablesHandler.WaveCount.Update(0, VariableState.StateBehaviour.Set);
            VariablesHandler.Coin.Update(startCoins, VariableState.StateBehaviour.Set);
            VariablesHandler.Heart.SetRange(new Vector2Int(0, int.MaxValue));
            VariablesHandler.Heart.Update(startHearts, VariableState.StateBehaviour.Set);
            VariablesHandler.WaveCount.OnValueChanged += ShowValues;
            VariablesHandler.Coin.OnValueChanged += ShowValues;
            VariablesHandler.Heart.OnValueChanged += ShowValues;
            ShowValues(0, VariableState.StateBehaviour.Set);

            Tower.SetTarget(GetTarget);
            SphereDamage.SetTargetAction((origin, range) =>
                Entity2DHelper.GetTargets(EntityType.Both, EntityType.Both, origin, range));
            Entity2D.SetOnKillAction(entity =>
                VariablesHandler.Coin.Update(entity.RewardCoin, VariableState.StateBehaviour.Add));
            EntityWaypointInput.SetEndwayPointAction(entity =>
                VariablesHandler.Heart.Update(entity.heartDamage, VariableState.StateBehaviour.Mines));
            TowerPlacement.SetAction(PlacementPanel);

            for (int i = 0; i < cardButtons.Length; i++)
            {
                TowerCard card = cards[i];
                cardButtons[i].onClick.AddListener(() => Build(card));
            }

            upgradeBtn.onClick.AddListener(UpgradeTower);
            removeBtn.onClick.AddListener(RemoveTower);

            buildPanel.SetActive(false);
            towerPanel.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            VariablesHandler.WaveCount.OnValueChanged -= ShowValues;
            VariablesHandler.Coin.OnValueChanged -= ShowValues;
            VariablesHandler.Heart.OnValueChanged -= ShowValues;
        }

        /// <summary>
        /// Towers look for the nearest entity of their types through Entity2DHelper.
        /// </summary>
        private static Transform GetTarget(EntityType priorityFilter, EntityType filter, Vector2 origin,
            float distance, Func<Transform, bool> canBeTarget)
        {
            Entity2D target = Entity2DHelper.GetTarget(priorityFilter, filter, origin, distance, canBeTarget);
            return target ? target.transform : null;
        }

        private void ShowValues(int value, VariableState.StateBehaviour state)
        {
            if (coinTxt)
            {
                coinTxt.text = VariablesHandler.Coin.Value.ToString();
            }

            if (heartTxt)
            {
                heartTxt.text = VariablesHandler.Heart.Value.ToString();
            }

            if (waveTxt)
            {
                waveTxt.text = VariablesHandler.WaveCount.Value.ToString();
            }
        }

        public void PlacementPanel(TowerPlacement placement)
        {
            SelectedPlacement = placement;
            SelectedTower = null;
            towerPanel.SetActive(false);
            buildPanel.SetActive(true);

            for (int i = 0; i < cardButtons.Length; i++)
            {
                cardButtons[i].interactable = VariablesHandler.Coin.Value >= cards[i].LevelProperty(0).Price;
            }
        }

        public void TowerPanel(Tower tower)
        {
            SelectedTower = tower;
            SelectedPlacement = null;
            buildPanel.SetActive(false);
            towerPanel.SetActive(true);

            upgradeBtn.interactable = tower.AllowUpgrade
                                      && VariablesHandler.Coin.Value >= tower.UpgradeCard.Price;
        }

        /// <summary>
        /// Pays the card's first level and builds it on the selected placement after the card's
        /// build time. The tower is parented like an upgraded one, under the placement's parent.
        /// </summary>
        public void Build(TowerCard card)
        {
            TowerPlacement placement = SelectedPlacement;
            int price = card.LevelProperty(0).Price;
            if (!placement || VariablesHandler.Coin.Value < price)
            {
                return;
            }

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
            Tower tower = SelectedTower;
            if (!tower || !tower.AllowUpgrade || VariablesHandler.Coin.Value < tower.UpgradeCard.Price)
            {
                return;
            }

            VariablesHandler.Coin.Update(tower.UpgradeCard.Price, VariableState.StateBehaviour.Mines);
            TowerPanel(tower.Upgrade());
        }

        public void RemoveTower()
        {
            Tower tower = SelectedTower;
            if (!tower)
            {
                return;
            }

            VariablesHandler.Coin.Update(tower.Property.PriceSell, VariableState.StateBehaviour.Add);
            tower.Remove();
            ClosePanels();
        }

        public void ClosePanels()
        {
            SelectedPlacement = null;
            SelectedTower = null;
            buildPanel.SetActive(false);
            towerPanel.SetActive(false);
        }
    }
}
