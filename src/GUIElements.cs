/// <summary>
/// Every dialog and panel that DialogsManager opens; the name is the prefab's under Prefabs/UI/.
/// </summary>
public enum GUIElements
{
    OptionsPanel,
    ShopPanel,
    LeaderboardsPanel,
    TimeMachinePanel,
    LvlUpPanel,
    VipDailyRewardPanel,
    Tutorial1Panel,
    Tutorial2Panel,
    InternetNotAvailablePanel,
    YesNoPanel,
    ConvertMoneyPanel,
    PaymentConfirmationPanel,
    PurchaseAmountPanel,
    LegendaryUpgradePanel,
    GameEndPanel
}
